/*
 * Reads Perfil records through the injected perfil repository and returns them as PerfilDTO
 * objects mapped with AutoMapper's static Mapper. GetById maps a single entity. ListarPerfil and
 * the paged SearchFor both map a whole List<Perfil>. They differ in the repository method they
 * call, and SearchFor also passes a page count and an ordering.
 */
using belriVex.Domain;
using belriVex.Infra.Factory;
using belriVex.Repositories;
using System;
using System.Collections.Generic;
using System.Linq;
using AutoMapper;
using belriVex.Transport;

namespace belriVex.Services
{
    public class PerfilService : IEntityServiceBase<PerfilDTO>, IPerfilService
    {
        #region Declarations
        private IPerfilRepository perfilRepository;
        #endregion

        #region Constructors
        public PerfilService(IPerfilRepository perfilRepository)
        {
            this.perfilRepository = perfilRepository;
        }
        #endregion


        public void Create(PerfilDTO entity)
        {
            throw new NotImplementedException();
        }

        public void Delete(PerfilDTO entity)
        {
            throw new NotImplementedException();
        }

        public PerfilDTO GetById(int id)
        {
            try
            {
                // The lookup and the mapping are separate steps, and an exception from either one
                // is rethrown to the caller.
                Perfil oPerfil = perfilRepository.GetById(id);
                return Mapper.Map<PerfilDTO>(oPerfil);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void Insert(PerfilDTO entity)
        {
            throw new NotImplementedException();
        }

        public void Insert(List<PerfilDTO> entity)
        {
            throw new NotImplementedException();
        }

        public List<PerfilDTO> ListarPerfil(Dictionary<string, object> parameters)
        {
            try
            {
                // Filters go to the repository's ListarPerfil unchanged, with no ordering or
                // paging applied here. The mapped list is then copied by ToList.
                return Mapper.Map<List<Perfil>, List<PerfilDTO>>(perfilRepository.ListarPerfil(parameters)).ToList<PerfilDTO>();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public PerfilDTO SearchFor(Dictionary<string, object> parameterList)
        {
            throw new NotImplementedException();
        }

        public List<PerfilDTO> SearchFor(Dictionary<string, object> parametersList, string orderBy)
        {
            throw new NotImplementedException();
        }

        public List<PerfilDTO> SearchFor(Dictionary<string, object> parametersList, int pageCount, string orderBy)
        {
            try
            {
                // The page count and orderBy are passed through unchanged, so they must be in
                // whatever form the repository's SearchFor accepts.
                return Mapper.Map<List<Perfil>, List<PerfilDTO>>(perfilRepository.SearchFor(parametersList, pageCount, orderBy)).ToList<PerfilDTO>();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public void Update(PerfilDTO entity)
        {
            throw new NotImplementedException();
        }

    }
}
