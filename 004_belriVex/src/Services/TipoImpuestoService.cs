/*
 * Lists TipoImpuesto records: a filter dictionary goes to the repository, and AutoMapper's static
 * Mapper turns the domain objects into TipoImpuestoDTO.
 */
using AutoMapper;
using belriVex.Domain;
using belriVex.Infra.Factory;
using belriVex.Repositories.Contratos;
using belriVex.Transport;
using alteVia.Service.Contratos;
using System;
using System.Collections.Generic;
using System.Linq;

namespace belriVex.Services
{
    public class TipoImpuestoService : IEntityServiceBase<TipoImpuestoDTO>, ITipoImpuestoService
    {
        private ITipoImpuestoRepository tipoImpuestoRepository;
        public TipoImpuestoService(ITipoImpuestoRepository tipoImpuestoRepository)
        {
            this.tipoImpuestoRepository = tipoImpuestoRepository;
        }

        public IEnumerable<TipoImpuestoDTO> ListarTipoImpuesto(Dictionary<string, object> parameters)
        {
            try
            {
                var lista = tipoImpuestoRepository.ListarTipoImpuesto(parameters);
                // Needs a TipoImpuesto-to-TipoImpuestoDTO map registered in the static AutoMapper
                // configuration. ToList materializes the result, so the repository sequence is
                // enumerated here, inside the try, and not later by the caller.
                return Mapper.Map<IEnumerable<TipoImpuesto>, IEnumerable<TipoImpuestoDTO>>(lista).ToList();
            }
            catch (Exception ex)
            {
                // Any repository or mapping error reaches the caller as the same exception object.
                throw ex;
            }

        }

        public void Create(TipoImpuestoDTO entity) { throw new NotImplementedException(); }
        public void Delete(TipoImpuestoDTO entity) { throw new NotImplementedException(); }
        public TipoImpuestoDTO GetById(int id) { throw new NotImplementedException(); }
        public void Insert(List<TipoImpuestoDTO> entity) { throw new NotImplementedException(); }
        public List<TipoImpuestoDTO> SearchFor(Dictionary<string, object> parameterList, string orderBy = null) { throw new NotImplementedException(); }
        public void Update(TipoImpuestoDTO entity) { throw new NotImplementedException(); }
    }
}
