/*
 * Serves series records as SerieDTO objects, mapping to and from the Serie domain type with
 * AutoMapper's static Mapper and passing storage work to the injected ISerieRepository. Writes map
 * one DTO and pass it on. GetById, ListarSerie, ListarSerieVenta and the paged SearchFor map
 * repository results back to DTOs. The two-argument SearchFor funnels into the paged one, so both
 * share one query and mapping path.
 */
using AutoMapper;
using belriVex.Domain;
using belriVex.Infra.Factory;
using belriVex.Repositories.Contracts;
using belriVex.Services.Contratos;
using belriVex.Transport;
using System;
using System.Collections.Generic;
using System.Linq;

namespace belriVex.Service
{
    public class SerieService : IEntityServiceBase<SerieDTO>, ISerieService
    {

        /// <summary>
        /// The only state the service holds, fixed by the constructor.
        /// </summary>
        private ISerieRepository serieRepository;

        public SerieService(ISerieRepository serieRepository)
        {
            this.serieRepository = serieRepository;
        }

        public void Create(SerieDTO entity)
        {
            try
            {
                var serie = Mapper.Map<Serie>(entity);
                serieRepository.Insert(serie);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void Delete(SerieDTO entity)
        {
            throw new NotImplementedException();
        }

        public SerieDTO GetById(int id)
        {
            try
            {
                // Looks up the record by id in the repository and maps the single Serie it returns
                // to a new SerieDTO.
                return Mapper.Map<SerieDTO>(serieRepository.GetById(id));
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void Insert(SerieDTO entity)
        {
            throw new NotImplementedException();
        }

        public void Insert(List<SerieDTO> entity)
        {
            throw new NotImplementedException();
        }

        public IEnumerable<SerieDTO> ListarSerie(Dictionary<string, object> parameters)
        {
            try
            {
                // Maps as IEnumerable and then calls ToList, so the caller receives a materialized
                // list rather than a lazy sequence.
                return Mapper.Map<IEnumerable<Serie>, IEnumerable<SerieDTO>>(serieRepository.ListarSerie(parameters)).ToList();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public IEnumerable<SerieDTO> ListarSerieVenta(Dictionary<string, object> parameters)
        {
            try
            {
                // Same shape as ListarSerie, but it reads from the repository's ListarSerieVenta
                // query with the same parameter dictionary.
                return Mapper.Map<IEnumerable<Serie>, IEnumerable<SerieDTO>>(serieRepository.ListarSerieVenta(parameters)).ToList();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public SerieDTO SearchFor(Dictionary<string, object> parameterList)
        {
            throw new NotImplementedException();
        }

        public List<SerieDTO> SearchFor(Dictionary<string, object> parametersList, string orderBy)
        {
            // Fixes pageCount at 0 and reuses the paged overload.
            return SearchFor(parametersList, 0, orderBy);
        }

        public List<SerieDTO> SearchFor(Dictionary<string, object> parametersList, int pageCount, string orderBy)
        {
            try
            {
                // pageCount and orderBy pass through unchanged; this layer neither checks nor
                // adjusts them.
                var lstSerie = serieRepository.SearchFor(parametersList, pageCount, orderBy);
                return Mapper.Map<List<Serie>, List<SerieDTO>>(lstSerie).ToList();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void Update(SerieDTO entity)
        {
            try
            {
                var serie = Mapper.Map<Serie>(entity);
                serieRepository.Update(serie);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
