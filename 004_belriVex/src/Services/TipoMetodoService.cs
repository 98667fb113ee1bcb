/*
 * Reads TipoMetodo records through the repository, by id or as a list, and returns them as
 * TipoMetodoDTO objects mapped with AutoMapper's static Mapper.
 */
using AutoMapper;
using belriVex.Infra.Factory;
using belriVex.Repositories.Contracts;
using belriVex.Services.Contratos;
using belriVex.Transport;
using System;
using System.Collections.Generic;

namespace belriVex.Services
{
    public class TipoMetodoService : IEntityServiceBase<TipoMetodoDTO>, ITipoMetodoService
    {
        private ITipoMetodoRepository tipoMetodoRepository;
        public TipoMetodoService(ITipoMetodoRepository tipoMetodoRepository)
        {
            this.tipoMetodoRepository = tipoMetodoRepository;
        }

        public TipoMetodoDTO GetById(int id)
        {
            try
            {
                // Mapping uses the runtime type of the object the repository returns, so a map
                // from that type to TipoMetodoDTO must be registered.
                return Mapper.Map<TipoMetodoDTO>(tipoMetodoRepository.GetById(id));
            }
            catch (Exception)
            {
                // Bare throw rethrows with the original stack trace intact.
                throw;
            }
        }

        public IEnumerable<TipoMetodoDTO> ListarTipoMetodo()
        {
            try
            {
                // The mapped sequence is returned as built, without ToList, and the source type is
                // again taken from the runtime object.
                return Mapper.Map<IEnumerable<TipoMetodoDTO>>(tipoMetodoRepository.ListarTipoMetodo());
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        public void Create(TipoMetodoDTO entity) { throw new NotImplementedException(); }
        public void Delete(TipoMetodoDTO entity) { throw new NotImplementedException(); }
        public void Insert(List<TipoMetodoDTO> entity) { throw new NotImplementedException(); }
        public List<TipoMetodoDTO> SearchFor(Dictionary<string, object> parameterList, string orderBy = null) { throw new NotImplementedException(); }
        public void Update(TipoMetodoDTO entity) { throw new NotImplementedException(); }
    }
}
