/*
 * Reads EstadoOperacion records through an injected repository and maps them to EstadoOperacionDTO
 * with AutoMapper's static Mapper. Lookups can go by a codigo string, by a parameter dictionary,
 * or through a paged, ordered search. Each lookup wraps its repository call in a try block that
 * rethrows the caught exception.
 */
using belriVex.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using AutoMapper;
using System.Data.SqlClient;

using belriVex.Domain;
using belriVex.Transport;
using belriVex.Repositories;
using belriVex.Repositories.Contracts;

namespace belriVex.Service
{
    public class EstadoOperacionService : IEstadoOperacionService
    {
        /// <summary>
        /// Set only by the constructor; every lookup method reads through it.
        /// </summary>
        private IEstadoOperacionRepository estadoOperacionRepository;
        
        public EstadoOperacionService(IEstadoOperacionRepository estadoOperacionRepository)
        {
            this.estadoOperacionRepository = estadoOperacionRepository;
        }

        public void Create(EstadoOperacionDTO entity)
        {
            throw new NotImplementedException();
        }

        public void Delete(EstadoOperacionDTO entity)
        {
            throw new NotImplementedException();
        }

        public EstadoOperacionDTO EstadoOperacion(string codigo)
        {
            try
            {
                // Whatever the repository returns for the code, including null, goes straight to
                // the mapper without any check here.
                var dictionary = estadoOperacionRepository.EstadoOperacion(codigo);
                var mapper = Mapper.Map<EstadoOperacionDTO>(dictionary);
                return mapper;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public EstadoOperacionDTO GetById(int id)
        {

            throw new NotImplementedException();
        }

        public EstadoOperacionDTO GetEstadoOperacion(Dictionary<string, object> parameters)
        {
            try
            {
                var eo = estadoOperacionRepository.GetEstadoOperacion(parameters);
                var eoDTO = Mapper.Map<EstadoOperacionDTO>(eo);
                return eoDTO;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void Insert(EstadoOperacionDTO entity)
        {
            throw new NotImplementedException();
        }

        public void Insert(List<EstadoOperacionDTO> entity)
        {
            throw new NotImplementedException();
        }

        public EstadoOperacionDTO SearchFor(Dictionary<string, object> parameterList)
        {
            throw new NotImplementedException();
        }

        public List<EstadoOperacionDTO> SearchFor(Dictionary<string, object> parametersList, string orderBy)
        {            
            // Forwards a pageCount of 0; the repository decides what that value means.
            return this.SearchFor(parametersList,0, orderBy);
        }

        public List<EstadoOperacionDTO> SearchFor(Dictionary<string, object> parametersList, int pageCount, string orderBy)
        {
            try
            {
                var estadoOpercaiones = estadoOperacionRepository.SearchFor(parametersList, pageCount, orderBy);
                // The List to List mapping needs an EstadoOperacion to EstadoOperacionDTO map in
                // the static configuration. ToList then returns a List of the mapped items.
                var eoDTO = Mapper.Map<List<EstadoOperacion>, List<EstadoOperacionDTO>>(estadoOpercaiones).ToList();

                return eoDTO;
            }
            catch(Exception ex)
            {
                throw ex;
            }
        }

        public void Update(EstadoOperacionDTO entity)
        {
            throw new NotImplementedException();
        }
    }
}
