/*
 * Maps VehiculoDTO to the Vehiculo domain type and back with AutoMapper's static Mapper around
 * repository calls for create, edit, update, lookup by id, filtered listing and paged search.
 * CreateVehiculo, EditVehiculo and both SearchFor overloads write the exception to the NLog logger
 * before rethrowing. GetById, ListarVehiculo and Update rethrow without logging. CreateVehiculo
 * and EditVehiculo use dedicated repository methods, while Update goes through the repository's
 * Update.
 */
using AutoMapper;
using belriVex.Domain;
using belriVex.Infra.Factory;
using belriVex.Repositories;
using belriVex.Transport;
using NLog;
using System;
using System.Collections.Generic;
using System.Linq;

namespace belriVex.Services
{
    public class VehiculoService : IEntityServiceBase<VehiculoDTO>, IVehiculoService
    {
        /// <summary>
        /// Static, so every instance writes through one logger named after this class.
        /// </summary>
        private static Logger logger = LogManager.GetCurrentClassLogger();
        private IVehiculoRepository _vehiculoRepository;

        public VehiculoService(IVehiculoRepository vehiculoRepository)
        {
            this._vehiculoRepository = vehiculoRepository;
        }

        public void CreateVehiculo(VehiculoDTO vehiculoDTO)
        {
            try
            {
                // The entity is a fresh mapped copy; repository changes to it do not flow back
                // into vehiculoDTO.
                var vehiculoEntity = Mapper.Map<Vehiculo>(vehiculoDTO);
                _vehiculoRepository.CreateVehiculo(vehiculoEntity);
            }
            catch (Exception ex)
            {
                // Logs the exception object before it is rethrown, so the failure is recorded even
                // if a caller swallows it.
                logger.Error(ex);
                throw ex;
            }
        }

        public void EditVehiculo(VehiculoDTO vehiculoDTO)
        {
            try
            {
                var vehiculoEntity = Mapper.Map<Vehiculo>(vehiculoDTO);
                _vehiculoRepository.EditVehiculo(vehiculoEntity);
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                throw ex;
            }
        }
       

        public VehiculoDTO GetById(int id)
        {
            try
            {
                var vehiculoRepository = this._vehiculoRepository.GetById(id);
                return Mapper.Map<VehiculoDTO>(vehiculoRepository);
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        public IEnumerable<VehiculoDTO> ListarVehiculo(Dictionary<string, object> parameters)
        {
            try
            {
                var lista = _vehiculoRepository.ListarVehiculo(parameters);
                return Mapper.Map<IEnumerable<Vehiculo>, IEnumerable<VehiculoDTO>>(lista).ToList();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public List<VehiculoDTO> SearchFor(Dictionary<string, object> parametersList, string orderBy)
        {
            try
            {
                // Delegates with a page count of 0. An error in the inner overload is logged there
                // and then logged again here before being rethrown.
                return SearchFor(parametersList, 0, orderBy).ToList();
            }
            catch (Exception ex)
            {
                
                logger.Error(ex.ToString());
                throw ex;
            }
            
        }

        public List<VehiculoDTO> SearchFor(Dictionary<string, object> parametersList, int pageCount, string orderBy)
        {
            try
            {
                // The orderBy argument is forwarded to the repository.
                return Mapper.Map<List<VehiculoDTO>>(_vehiculoRepository.SearchFor(parametersList, pageCount, orderBy)).ToList();
            }
            catch (Exception ex)
            {
                // Logs the full ToString text, which includes inner exceptions and the stack
                // trace.
                logger.Error(ex.ToString());
                throw ex;
            }
        }

        public void Update(VehiculoDTO entity)
        {

            try
            {
                var vehiculoEntity = Mapper.Map<Vehiculo>(entity);
                // Calls the repository's Update rather than EditVehiculo and does not log
                // failures.
                _vehiculoRepository.Update(vehiculoEntity);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            
        }

        public void Create(VehiculoDTO entity) { throw new NotImplementedException(); }
        public void Delete(VehiculoDTO entity) { throw new NotImplementedException(); }
        public void Insert(List<VehiculoDTO> entity) { throw new NotImplementedException(); }
    }
}
