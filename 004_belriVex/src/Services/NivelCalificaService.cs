/*
 * Handles rating levels over an INivelCalificaRepository supplied through the constructor,
 * converting between NivelCalificaDTO and NivelCalifica with the static AutoMapper.Mapper. New
 * ratings arrive through Create, which maps the DTO and stores it with the repository's Insert.
 * Two read paths return lists: one filtered by a parameter dictionary and one limited to a single
 * good or service id. Exceptions reach the caller.
 */
using belriVex.Domain;
using belriVex.Infra.Factory;
using belriVex.Infra.Factory.Core;
using belriVex.Repositories.Contracts;
using belriVex.Services.Contratos;
using belriVex.Transport;
using System;
using System.Collections.Generic;
using System.Linq;

namespace belriVex.Services
{
    public class NivelCalificaService : IEntityServiceBase<NivelCalificaDTO>, INivelCalificaService
    {
        private INivelCalificaRepository nivelCalificaRepository;

        public NivelCalificaService(INivelCalificaRepository nivelCalificaRepository)
        {
            this.nivelCalificaRepository = nivelCalificaRepository;
        }

        public void Create(NivelCalificaDTO entity)
        {
            try
            {
                // A new entity is built from the DTO; values the repository assigns to it are not
                // written back to the caller's DTO, since Create returns nothing.
                var nivelEnti = AutoMapper.Mapper.Map<NivelCalifica>(entity);
                nivelCalificaRepository.Insert(nivelEnti);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void Delete(NivelCalificaDTO entity)
        {
            throw new NotImplementedException(); ;
        }

        public NivelCalificaDTO GetById(int id)
        {
            throw new NotImplementedException(); ;
        }

        public void Insert(NivelCalificaDTO entity)
        {
            throw new NotImplementedException(); ;
        }

        public void Insert(List<NivelCalificaDTO> entity)
        {
            throw new NotImplementedException(); ;
        }

        public NivelCalificaDTO SearchFor(Dictionary<string, object> parameterList)
        {
            throw new NotImplementedException(); ;
        }

        public List<NivelCalificaDTO> SearchFor(Dictionary<string, object> parametersList, string orderBy)
        {
            throw new NotImplementedException(); ;
        }

        public List<NivelCalificaDTO> SearchFor(Dictionary<string, object> parametersList, int pageCount, string orderBy)
        {
            throw new NotImplementedException(); ;
        }

        public void Update(NivelCalificaDTO entity)
        {
            throw new NotImplementedException(); ;
        }

        public IEnumerable<NivelCalificaDTO> ListarNivelCalifica(Dictionary<string, object> parameters)
        {
            try
            {
                // The dictionary is forwarded as is to the repository, and ToList runs after
                // mapping, so the caller receives a concrete list.
                return AutoMapper.Mapper.Map<IEnumerable<NivelCalifica>,
                    IEnumerable<NivelCalificaDTO>>(nivelCalificaRepository.ListarNivelCalifica(parameters)).ToList();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public IEnumerable<NivelCalificaDTO> NivelCalificaByIdBienServicio(int bienServicioId)
        {
            try
            {
                // Here ToList is applied to the repository result before mapping, so the query for
                // bienServicioId runs first and the mapper receives an in-memory list; the mapped
                // sequence is returned as AutoMapper produces it.
                return AutoMapper.Mapper.Map<IEnumerable<NivelCalifica>,
                    IEnumerable<NivelCalificaDTO>>(nivelCalificaRepository.NivelCalificaByIdBienServicio(bienServicioId)
                    .ToList());
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
