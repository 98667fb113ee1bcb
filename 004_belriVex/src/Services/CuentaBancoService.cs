/*
 * Serves CuentaBanco records as CuentaBancoDTO objects over an injected repository held in a
 * readonly field. CrearCuentaBanco and ActualizarCuentaBanco each map the DTO to a new CuentaBanco
 * with AutoMapper's static Mapper. They then call the repository's own create and update methods.
 * GetById and ListarCuentas run in the reverse direction, turning the entities the repository
 * returns into DTOs. Errors from mapping or from the repository reach the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using belriVex.Domain;
using belriVex.Infra.Factory;
using belriVex.Repositories.Contracts;
using belriVex.Services.Contratos;
using belriVex.Services.Interfaces;
using AutoMapper;
using belriVex.Transport;

namespace belriVex.Services
{
    public class CuentaBancoService : IEntityServiceBase<CuentaBancoDTO>, ICuentaBancoService
    {
        #region Declarations
        /// <summary>
        /// Readonly, so the repository chosen at construction serves every call on this instance.
        /// </summary>
        private readonly ICuentaBancoRepository cuentaBancoRepository;
        #endregion

        #region Constructors
        public CuentaBancoService(ICuentaBancoRepository cuentaBancoRepository)
        {
            this.cuentaBancoRepository = cuentaBancoRepository;
        }
        #endregion

        #region Methods
        public void ActualizarCuentaBanco(CuentaBancoDTO cuentaBanco)
        {
            try
            {
                CuentaBanco oCuenta= Mapper.Map<CuentaBanco>(cuentaBanco);
               // Calls the repository's dedicated UpdateCuentaBanco rather than a generic Update.
               // Which stored row changes is decided there from the mapped entity.
               cuentaBancoRepository.UpdateCuentaBanco(oCuenta);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void CrearCuentaBanco(CuentaBancoDTO cuentaBanco)
        {
            try
            {
                CuentaBanco oCuenta = Mapper.Map<CuentaBanco>(cuentaBanco);
                // No check is made on the DTO here before mapping. Handling of a null or
                // incomplete DTO is left to AutoMapper and to the repository's CrearCuentaBanco.
                cuentaBancoRepository.CrearCuentaBanco(oCuenta);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void Create(CuentaBancoDTO entity)
        {
            throw new NotImplementedException();
        }

        public void Delete(CuentaBancoDTO entity)
        {
            throw new NotImplementedException();
        }

        public CuentaBancoDTO GetById(int id)
        {
            try
            {
                // The lookup and the mapping are separate steps, so a failure can come from either
                // one, and both propagate to the caller.
                CuentaBanco oCuenta = cuentaBancoRepository.GetById(id);
                return Mapper.Map<CuentaBancoDTO>(oCuenta);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void Insert(CuentaBancoDTO entity)
        {
            throw new NotImplementedException();
        }

        public void Insert(List<CuentaBancoDTO> entity)
        {
            throw new NotImplementedException();
        }

        public IEnumerable<CuentaBancoDTO> ListarCuentas(Dictionary<string, object> parameters)
        {
            try
            {
                // Parameters are passed to the repository unchanged as name-value pairs. The
                // resulting sequence is mapped, and ToList returns it as a List behind the
                // IEnumerable return type.
                return Mapper.Map<IEnumerable<CuentaBanco>, IEnumerable<CuentaBancoDTO>>(cuentaBancoRepository.ListarCuentas(parameters)).ToList<CuentaBancoDTO>();
            }
            catch (Exception ex)
            {

                throw ex;
            }
        }

        public CuentaBancoDTO SearchFor(Dictionary<string, object> parameterList)
        {
            throw new NotImplementedException();
        }

        public List<CuentaBancoDTO> SearchFor(Dictionary<string, object> parametersList, string orderBy)
        {
            throw new NotImplementedException();
        }

        public List<CuentaBancoDTO> SearchFor(Dictionary<string, object> parametersList, int pageCount, string orderBy)
        {
            throw new NotImplementedException();
        }

        public void Update(CuentaBancoDTO entity)
        {
            throw new NotImplementedException();
        }
        #endregion
    }
}
