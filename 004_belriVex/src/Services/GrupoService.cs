/*
 * Handles groups by converting between GrupoDTO and the Grupo entity, around an IGrupoRepository
 * given in the constructor. Writes map the DTO to a new Grupo and pass it to the repository's
 * Insert or Update. Reads map entities back with the static AutoMapper.Mapper. Any exception from
 * mapping or the repository reaches the caller.
 */
using belriVex.Domain;
using belriVex.Infra.Factory.Core;
using belriVex.Repositories.Contracts;
using belriVex.Services.Contratos;
using belriVex.Transport;
using System;
using System.Collections.Generic;
using System.Linq;

namespace belriVex.Services
{
    public class GrupoService : IGrupoService, IServiceBase<GrupoDTO>
    {
        private readonly IGrupoRepository grupoRepository;

        public GrupoService(IGrupoRepository grupoRepository)
        {
            this.grupoRepository = grupoRepository;
        }
        public GrupoDTO GetById(int id)
        {
            try
            {
                // The repository result is mapped directly, so whatever GetById returns for an
                // unknown id is passed to the mapper as is.
                return AutoMapper.Mapper.Map<GrupoDTO>(grupoRepository.GetById(id));
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void Insert(GrupoDTO entity)
        {
            try
            {
                var grupo = AutoMapper.Mapper.Map<Grupo>(entity);
                grupoRepository.Insert(grupo);
            }
            catch (Exception ex)
            {

                throw ex;
            }
        }

        public IEnumerable<GrupoDTO> ListarGrupo(Dictionary<string, object> parameters)
        {
            try
            {
                // The filter dictionary goes to the repository untouched, and ToList returns the
                // mapped groups as a concrete list.
                return AutoMapper.Mapper.Map<IEnumerable<Grupo>,
                    IEnumerable<GrupoDTO>>(grupoRepository.ListarGrupo(parameters)).ToList();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public GrupoDTO SearchFor(Dictionary<string, object> parameterList)
        {
            throw new NotImplementedException();
        }

        public List<GrupoDTO> SearchFor(Dictionary<string, object> parametersList, string orderBy)
        {
            throw new NotImplementedException();
        }

        public void Update(GrupoDTO entity)
        {
            try
            {
                // The entity is built from the DTO alone rather than loaded first, so fields the
                // DTO does not carry reach the repository with their mapped or default values.
                var grupo = AutoMapper.Mapper.Map<Grupo>(entity);
                grupoRepository.Update(grupo);
            }
            catch (Exception ex)
            {

                throw ex;
            }
        }
    }
}
