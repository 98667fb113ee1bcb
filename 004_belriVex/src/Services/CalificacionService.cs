/*
 * Exposes calificacion records to callers as CalificacionDTO objects, translating between DTOs and
 * domain Calificacion entities with AutoMapper's static mapper and delegating storage to the
 * injected ICalificacionRepository. Only deletion and the full listing reach the repository. Each
 * runs its mapping and repository call inside one try block and passes any exception back up.
 * AutoMapper's static configuration must already hold the Calificacion and CalificacionDTO maps
 * before either is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AutoMapper;
using belriVex.Domain;
using belriVex.Infra.Factory;
using belriVex.Repositories.Contracts;
using belriVex.Services.Contratos;
using belriVex.Transport;

namespace belriVex.Services
{
    public class CalificacionService : IEntityServiceBase<CalificacionDTO>, ICalificacionService
    {
        /// <summary>
        /// Set once by the constructor; every working member goes through this repository.
        /// </summary>
        private readonly ICalificacionRepository calificacionRepository;

        public CalificacionService(ICalificacionRepository calificacionRepository)
        {
            this.calificacionRepository = calificacionRepository;
        }
        public void Create(CalificacionDTO entity)
        {
            throw new NotImplementedException();
        }

        public void Delete(CalificacionDTO entity)
        {
            try
            {
                // The repository receives an entity built from the DTO rather than one loaded from
                // storage, so the DTO must carry whatever key the repository uses to find the row.
                var Calificacion = Mapper.Map<Calificacion>(entity);
                calificacionRepository.Delete(Calificacion);
            }
            catch (Exception ex)
            {
                throw (ex);
            }
        }

        public CalificacionDTO GetById(int id)
        {
            throw new NotImplementedException();
        }

        public void Insert(CalificacionDTO entity)
        {
            throw new NotImplementedException();
        }

        public void Insert(List<CalificacionDTO> entity)
        {
            throw new NotImplementedException();
        }

        public CalificacionDTO SearchFor(Dictionary<string, object> parameterList)
        {
            throw new NotImplementedException();
        }

        public List<CalificacionDTO> SearchFor(Dictionary<string, object> parametersList, string orderBy)
        {
            throw new NotImplementedException();
        }

        public List<CalificacionDTO> SearchFor(Dictionary<string, object> parametersList, int pageCount, string orderBy)
        {
            throw new NotImplementedException();
        }

        public void Update(CalificacionDTO entity)
        {
            throw new NotImplementedException();
        }


        #region ListarCalificacion
        public IEnumerable<CalificacionDTO> ListarCalificacionDTO()
        {
            try
            {
                // ToList copies the mapped sequence into a new list, so the caller gets a fully
                // built collection rather than the mapper's own enumerable.
                return Mapper.Map<IEnumerable<Calificacion>, IEnumerable<CalificacionDTO>>(calificacionRepository.ListarCalificacion()).ToList();
            }
            catch (Exception ex)
            {
                throw (ex);
            }
        }


        #endregion


    }
}
