/*
 * Provides create, update, delete and lookup for Tabla records. It exchanges TablaDTO objects with
 * callers and converts them to the Tabla domain type through AutoMapper's static Mapper before
 * calling the injected ITablaRepository. Every write maps the DTO first and then makes one
 * repository call, and every read maps the repository's result back. The two-argument SearchFor
 * delegates to the paged overload.
 */
using AutoMapper;
using belriVex.Domain;
using belriVex.Infra.Factory;
using belriVex.Repositories;
using System.Collections.Generic;
using System.Transactions;
using belriVex.Transport;
using System.Linq;
using System;

namespace belriVex.Service
{
    public class TablaService : IEntityServiceBase<TablaDTO>, ITablaService
    {
        /// <summary>
        /// Readonly, so the repository set at construction stays in place for the service's
        /// lifetime.
        /// </summary>
        private readonly ITablaRepository _tablaRepository;

        public TablaService(ITablaRepository tablaRepository)
        {
            _tablaRepository = tablaRepository;
        }

        public void Create(TablaDTO entity)
        {
            try
            {
                var tabla = Mapper.Map<Tabla>(entity);
                _tablaRepository.Insert(tabla);
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        public void Update(TablaDTO entity)
        {
            try
            {
                var tabla = Mapper.Map<Tabla>(entity);
                _tablaRepository.Update(tabla);
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        public void Delete(TablaDTO entity)
        {
            try
            {
                // Delete takes the whole DTO and maps it to a Tabla, so the repository receives an
                // entity rather than an id.
                var tabla = Mapper.Map<Tabla>(entity);
                _tablaRepository.Delete(tabla);
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        public TablaDTO GetById(int id)
        {
            try
            {
                // Maps the single result of the repository lookup to a new TablaDTO.
                return Mapper.Map<TablaDTO>(_tablaRepository.GetById(id));
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        public List<TablaDTO> SearchFor(Dictionary<string, object> parametersList, string orderBy)
        {
            // Passes a pageCount of 0, so this overload shares the paged query and its mapping.
            return SearchFor(parametersList, 0, orderBy);
        }

        public List<TablaDTO> SearchFor(Dictionary<string, object> parametersList, int pageCount, string orderBy)
        {
            try
            {
                var lstTabla = _tablaRepository.SearchFor(parametersList, pageCount, orderBy);

                // Converts the list and copies it with ToList, so the caller gets its own List.
                return Mapper.Map<List<Tabla>, List<TablaDTO>>(lstTabla).ToList();
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        public TablaDTO SearchFor(Dictionary<string, object> parameterList)
        {
            throw new System.NotImplementedException();
        }

        public void Insert(TablaDTO entity)
        {
            throw new System.NotImplementedException();
        }

        public void Insert(List<TablaDTO> entity)
        {
            throw new System.NotImplementedException();
        }

        public IEnumerable<TablaDTO> ListarTabla(Dictionary<string, object> parameters)
        {
            try
            {
                // Parameters go to the repository unchanged, and the mapped sequence is
                // materialized before it is returned.
                return Mapper.Map<IEnumerable<Tabla>, IEnumerable<TablaDTO>>(_tablaRepository.ListarTabla(parameters)).ToList();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
