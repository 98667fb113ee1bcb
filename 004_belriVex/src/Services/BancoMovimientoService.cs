/*
 * Passes BancoMovimiento data between BancoMovimientoDTO objects and IBancoMovimientoRepository.
 * CrearMovimientoBanco, ActualizarMovientoBanco and DeleteMovimientoBanco each convert the DTO to
 * a BancoMovimiento entity and hand it to the repository method of the same name.
 * ListarBancoMovimiento sends a filter dictionary through and maps the rows back to DTOs. All
 * conversion goes through the static AutoMapper Mapper, so maps in both directions must be
 * configured before any call.
 */
using AutoMapper;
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
    public class BancoMovimientoService : IServiceBase<BancoMovimientoDTO>, IBancoMovimientoService
    {
        private IBancoMovimientoRepository bancoMovimientoRepository;
        public BancoMovimientoService(IBancoMovimientoRepository bancoMovimientoRepository)
        {
            this.bancoMovimientoRepository = bancoMovimientoRepository;
        }

        public void ActualizarMovientoBanco(BancoMovimientoDTO bancoMovimientoDTO)
        {
            try
            {
                // The non-generic Map takes the DTO's runtime type as the source type, so an
                // instance of a type derived from BancoMovimientoDTO is mapped as that derived
                // type. A null DTO throws NullReferenceException at GetType before mapping starts.
                BancoMovimiento bancoMovimiento = Mapper.Map(bancoMovimientoDTO, bancoMovimientoDTO.GetType(), typeof(BancoMovimiento)) as BancoMovimiento;

                this.bancoMovimientoRepository.ActualizarMovientoBanco(bancoMovimiento);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void CrearMovimientoBanco(BancoMovimientoDTO bancoMovimientoDTO)
        {
            try
            {
                // Same conversion as ActualizarMovientoBanco; only the repository call differs.
                BancoMovimiento bancoMovimiento = Mapper.Map(bancoMovimientoDTO, bancoMovimientoDTO.GetType(), typeof(BancoMovimiento)) as BancoMovimiento;

                this.bancoMovimientoRepository.CrearMovimientoBanco(bancoMovimiento);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void DeleteMovimientoBanco(BancoMovimientoDTO bancoMovimientoDTO)
        {
            try
            {
                BancoMovimiento entityMapper = Mapper.Map(bancoMovimientoDTO, bancoMovimientoDTO.GetType(), typeof(BancoMovimiento)) as BancoMovimiento;
                this.bancoMovimientoRepository.DeleteMovimientoBanco(entityMapper);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public BancoMovimientoDTO GetById(int id)
        {
            throw new NotImplementedException();
        }

        public void Insert(BancoMovimientoDTO entity)
        {
            throw new NotImplementedException();
        }

        public IEnumerable<BancoMovimientoDTO> ListarBancoMovimiento(Dictionary<string, object> parameters)
        {
            try
            {
                // The parameters dictionary reaches the repository unchanged; which keys it
                // honours is decided there.
                IEnumerable<BancoMovimiento> bancoMovimientoRepositoryList = bancoMovimientoRepository.ListarBancoMovimiento(parameters);

                // ToList finishes the mapping inside the try and returns a list rather than a lazy
                // sequence.
                return Mapper.Map<IEnumerable<BancoMovimiento>,IEnumerable<BancoMovimientoDTO>>(bancoMovimientoRepositoryList).ToList();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public BancoMovimientoDTO SearchFor(Dictionary<string, object> parameterList)
        {
            throw new NotImplementedException();
        }

        public List<BancoMovimientoDTO> SearchFor(Dictionary<string, object> parametersList, string orderBy)
        {
            throw new NotImplementedException();
        }

        public void Update(BancoMovimientoDTO entity)
        {
            throw new NotImplementedException();
        }
    }
}
