/*
 * Lists account records for callers. The parameter dictionary goes unchanged to
 * ICuentasRepository.ListarCuentas, and AutoMapper's static mapper turns the returned Cuentas
 * entities into CuentasDTO objects. That mapper needs a configured Cuentas-to-CuentasDTO map, and
 * the listing is the one member here that calls the repository.
 */
using AutoMapper;
using belriVex.Domain;
using belriVex.Infra.Factory.Core;
using belriVex.Repositories.Contracts;
using belriVex.Services.Contratos;
using belriVex.Transport;
using System;
using System.Collections.Generic;

namespace belriVex.Services
{
    public class CuentasService : IServiceBase<CuentasDTO>, ICuentasService
    {
        private ICuentasRepository cuentasRepository;

        public CuentasService(ICuentasRepository cuentasRepository)
        {
            this.cuentasRepository = cuentasRepository;
        }
        public CuentasDTO GetById(int id)
        {
            throw new NotImplementedException();
        }

        public void Insert(CuentasDTO entity)
        {
            throw new NotImplementedException();
        }

        public IEnumerable<CuentasDTO> ListarCuentas(Dictionary<string, object> parameters)
        {
            try
            {

                // The mapped sequence goes back as is, without a copy into a list. Any exception
                // from the query or the mapping is caught and rethrown to the caller.
                var AuxCredito = Mapper.Map<IEnumerable<Cuentas>, IEnumerable<CuentasDTO>>(cuentasRepository.ListarCuentas(parameters));
                return AuxCredito;
            }
            catch (Exception ex)
            {
                throw (ex);
            }
        }

        public CuentasDTO SearchFor(Dictionary<string, object> parameterList)
        {
            throw new NotImplementedException();
        }

        public List<CuentasDTO> SearchFor(Dictionary<string, object> parametersList, string orderBy)
        {
            throw new NotImplementedException();
        }

        public void Update(CuentasDTO entity)
        {
            throw new NotImplementedException();
        }
    }
}
