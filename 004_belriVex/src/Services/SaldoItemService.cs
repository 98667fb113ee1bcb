/*
 * Returns SaldoItem data as DTOs. ListarSaldoItem forwards the caller's parameter dictionary
 * unchanged to the repository and maps the result to SaldoItemDTO through the static AutoMapper
 * Mapper. The keys the dictionary needs are set by the repository query, not checked here.
 */
using AutoMapper;
using belriVex.Domain;
using belriVex.Infra.Factory.Core;
using belriVex.Repositories.Contracts;
using belriVex.Services.Contratos;
using belriVex.Transport;
using System;
using System.Collections.Generic;

namespace belriVex.Services
{
    public class SaldoItemService : IServiceBase<SaldoItemDTO>, ISaldoItemService
    {
        /// <summary>
        /// Set once by the constructor and used by ListarSaldoItem.
        /// </summary>
        private ISaldoItemRepository saldoItemRepository;

        public SaldoItemService(ISaldoItemRepository saldoItemRepository)
        {
            this.saldoItemRepository = saldoItemRepository;
        }

        public IEnumerable<SaldoItemDTO> ListarSaldoItem(Dictionary<string, object> parameters)
        {
            try
            {
                // Exceptions from the repository or the mapper are caught and rethrown, so they
                // reach the caller with the same type.
                return Mapper.Map<IEnumerable<SaldoItemDTO>>(saldoItemRepository.ListarSaldoItem(parameters));
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public SaldoItemDTO GetById(int id) { throw new NotImplementedException(); }
        public void Insert(SaldoItemDTO entity) { throw new NotImplementedException(); }
        public List<SaldoItemDTO> SearchFor(Dictionary<string, object> parameterList, string orderBy = null) { throw new NotImplementedException(); }
        public void Update(SaldoItemDTO entity) { throw new NotImplementedException(); }
    }
}
