/*
 * Handles detail records of goods and services, standing between callers that work with
 * DetalleBienServicioDTO and a repository of DetalleBienServicio entities. Reads map repository
 * results to DTOs with the static AutoMapper.Mapper, and Insert maps the other way before storing.
 * Deletion first reloads the entity by its id. The delete, lookup and insert paths write the
 * exception to a static NLog logger before rethrowing it, so those failures are both logged here
 * and passed on to the caller.
 */
using belriVex.Domain;
using belriVex.Infra.Factory.Core;
using belriVex.Repositories.Contracts;
using belriVex.Services.Contratos;
using belriVex.Transport;
using NLog;
using System;
using System.Collections.Generic;
using System.Linq;

namespace belriVex.Services
{
    public class DetalleBienServicioService : IServiceBase<DetalleBienServicioDTO>, IDetalleBienServicioService
    {
        private readonly IDetalleBienServicioRepository detalleBienServicioRepository;
        #region "Logger"

        //https://www.nuget.org/packages/NLog/
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        #endregion

        public DetalleBienServicioService(
           IDetalleBienServicioRepository detalleBienServicioRepository)
        {
            this.detalleBienServicioRepository = detalleBienServicioRepository;
        }

        public DetalleBienServicioDTO EliminarDetalle(DetalleBienServicioDTO detalleBienServicioDTO)
        {
            try
            {
                // Only DetalleBienServicioId is read from the incoming DTO; the repository's own
                // copy is what gets deleted and what is mapped into the result.
                var detalleBienServicio = detalleBienServicioRepository.GetById(detalleBienServicioDTO.DetalleBienServicioId);
                detalleBienServicioRepository.Delete(detalleBienServicio);
                // The returned DTO describes the entity as it was loaded before deletion, not the
                // object the caller passed in.
                return AutoMapper.Mapper.Map<DetalleBienServicioDTO>(detalleBienServicio);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                throw ex;
            }
        }

        public DetalleBienServicioDTO GetById(int id)
        {
            try
            {
                return AutoMapper.Mapper.Map<DetalleBienServicioDTO>(detalleBienServicioRepository.GetById(id));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                throw ex;
            }
        }

        public void Insert(DetalleBienServicioDTO entity)
        {
            try
            {
                // A new entity is built from the DTO, so values the repository assigns to it are
                // not visible to the caller, since Insert returns nothing.
                var detalleBienservicio = AutoMapper.Mapper.Map<DetalleBienServicio>(entity);
                detalleBienServicioRepository.Insert(detalleBienservicio);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                throw ex;
            }
        }

        public IEnumerable<DetalleBienServicioDTO> ListarDetalleBienServicio(Dictionary<string, object> paramters)
        {
            try
            {
                // Unlike the delete, lookup and insert paths, failures here are rethrown without
                // being logged; ToList returns a concrete list.
                return AutoMapper.Mapper.Map<IEnumerable<DetalleBienServicio>,
                    IEnumerable<DetalleBienServicioDTO>>(detalleBienServicioRepository.ListarDetalleBienServicio(paramters))
                    .ToList();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public DetalleBienServicioDTO SearchFor(Dictionary<string, object> parameterList)
        {
            throw new NotImplementedException();
        }

        public List<DetalleBienServicioDTO> SearchFor(Dictionary<string, object> parametersList, string orderBy)
        {
            throw new NotImplementedException();
        }

        public void Update(DetalleBienServicioDTO entity)
        {
            throw new NotImplementedException();
        }
    }
}
