/*
 * Lists TipoNota records by passing a filter dictionary to the repository and mapping each domain
 * object to TipoNotaDTO with AutoMapper's static Mapper.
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
    public class TipoNotaService : IEntityServiceBase<TipoNotaDTO>, ITipoNotaService
    {
        private ITipoNotaRepository tipoNotaRepository;
        public TipoNotaService(ITipoNotaRepository tipoNotaRepository)
        {
            this.tipoNotaRepository = tipoNotaRepository;
        }

        public IEnumerable<TipoNotaDTO> ListarTipoNota(Dictionary<string, object> parameters)
        {
            try
            {
                var lista = tipoNotaRepository.ListarTipoNota(parameters);
                // Domain.TipoNota is written with its namespace because belriVex.Domain is not
                // imported here; from inside belriVex.Services it resolves to
                // belriVex.Domain.TipoNota. ToList runs the enumeration and mapping before the
                // method returns.
                return Mapper.Map<IEnumerable<Domain.TipoNota>, IEnumerable<TipoNotaDTO>>(lista).ToList();
            }
            catch (Exception ex)
            {
                // Repository and mapping errors are passed to the caller as the same exception
                // object.
                throw ex;
            }
        }

        public void Create(TipoNotaDTO entity) { throw new NotImplementedException(); }
        public void Delete(TipoNotaDTO entity) { throw new NotImplementedException(); }
        public TipoNotaDTO GetById(int id) { throw new NotImplementedException(); }
        public void Insert(List<TipoNotaDTO> entity) { throw new NotImplementedException(); }
        public List<TipoNotaDTO> SearchFor(Dictionary<string, object> parameterList, string orderBy = null) { throw new NotImplementedException(); }
        public void Update(TipoNotaDTO entity) { throw new NotImplementedException(); }
    }
}
