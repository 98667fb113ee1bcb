/*
 * Offers filtered reads of TipoUsuario records as TipoUsuarioDTO objects. SearchFor asks an
 * ITipoUsuarioRepository for matching domain objects and maps the returned list to DTOs with
 * AutoMapper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using belriVex.Domain;
using belriVex.Infra.Factory;
using belriVex.Repositories;
using belriVex.Transport;

namespace belriVex.Service
{
    public class TipoUsuarioService : IEntityServiceBase<TipoUsuarioDTO>, ITipoUsuarioService
    {
        /// <summary>
        /// Readonly, so the repository given to the constructor is the one SearchFor always uses.
        /// </summary>
        private readonly ITipoUsuarioRepository _tipoUsuarioRepository;
        public TipoUsuarioService(ITipoUsuarioRepository tipoUsuarioRepository)
        {
            _tipoUsuarioRepository = tipoUsuarioRepository;
        }

        public List<TipoUsuarioDTO> SearchFor(Dictionary<string, object> parametersList, string orderBy)
        {
            // Runs the paged overload with pageCount fixed at 0.
            return SearchFor(parametersList, 0, orderBy);
        }

        public List<TipoUsuarioDTO> SearchFor(Dictionary<string, object> parametersList, int pageCount, string orderBy)
        {
            try
            {
                // No using directive imports AutoMapper in this file, so the static Mapper is
                // written with its namespace. The TipoUsuario-to-TipoUsuarioDTO map must already
                // be configured, and ToList copies the mapped list into a new one.
                return AutoMapper.Mapper.Map<List<TipoUsuario>, List<TipoUsuarioDTO>>(_tipoUsuarioRepository.SearchFor(parametersList, pageCount, orderBy)).ToList();
            }
            catch (Exception ex)
            {

                throw ex;
            }
        }

        public void Create(TipoUsuarioDTO entity) { throw new NotImplementedException(); }
        public void Delete(TipoUsuarioDTO entity) { throw new NotImplementedException(); }
        public TipoUsuarioDTO GetById(int id) { throw new NotImplementedException(); }
        public void Insert(List<TipoUsuarioDTO> entity) { throw new NotImplementedException(); }
        public void Update(TipoUsuarioDTO entity) { throw new NotImplementedException(); }
    }
}
