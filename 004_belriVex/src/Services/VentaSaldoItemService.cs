/*
 * Lists VentaSaldoItem records through the repository's ListarSaldoItem with a filter dictionary
 * and maps them to VentaSaldoItemDTO with AutoMapper's static Mapper.
 */
using AutoMapper;
using belriVex.Infra.Factory;
using belriVex.Repositories.Contracts;
using belriVex.Services.Contratos;
using belriVex.Transport;
using System;
using System.Collections.Generic;
using System.Linq;

namespace belriVex.Services
{
    public class VentaSaldoItemService : IEntityServiceBase<VentaSaldoItemDTO>, IVentaSaldoItemService
    {
        /// <summary>
        /// Set once by the constructor; the listing method is its only reader in this class.
        /// </summary>
        private IVentaSaldoItemRepository ventaSaldoItemRepository;
        public VentaSaldoItemService(IVentaSaldoItemRepository ventaSaldoItemRepository)
        {
            this.ventaSaldoItemRepository = ventaSaldoItemRepository;
        }

        public IEnumerable<VentaSaldoItemDTO> ListarSaldoItem(Dictionary<string, object> parameters)
        {
            try
            {
                var lista = ventaSaldoItemRepository.ListarSaldoItem(parameters);
                // The source type is written as Domain.VentaSaldoItem because belriVex.Domain is
                // not imported. ToList runs the enumeration and mapping inside the try, so their
                // errors are caught here.
                return Mapper.Map<IEnumerable<Domain.VentaSaldoItem>, IEnumerable<VentaSaldoItemDTO>>(lista).ToList();
            }
            catch (Exception ex)
            {
                // The caught exception is rethrown as the same object, with no logging.
                throw ex;
            }

        }

        public void Create(VentaSaldoItemDTO entity) { throw new NotImplementedException(); }
        public void Delete(VentaSaldoItemDTO entity) { throw new NotImplementedException(); }
        public VentaSaldoItemDTO GetById(int id) { throw new NotImplementedException(); }
        public void Insert(List<VentaSaldoItemDTO> entity) { throw new NotImplementedException(); }
        public List<VentaSaldoItemDTO> SearchFor(Dictionary<string, object> parameterList, string orderBy = null) { throw new NotImplementedException(); }
        public void Update(VentaSaldoItemDTO entity) { throw new NotImplementedException(); }
    }
}
