/*
 * Returns credit records as CreditoDTO objects. It passes a parameter dictionary to
 * ICreditoRepository.ListarCredito and maps the resulting Credito entities with AutoMapper's
 * static mapper, whose maps must be configured beforehand. The listing is the only member that
 * reaches the repository.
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
    public class CreditoService : IServiceBase<CreditoDTO>, ICreditoService
    {
        private ICreditoRepository creditoRepository;
        public CreditoService(ICreditoRepository creditoRepository)
        {
            this.creditoRepository = creditoRepository;
        }
        public CreditoDTO GetById(int id)
        {
            throw new NotImplementedException();
        }

        public void Insert(CreditoDTO entity)
        {
            throw new NotImplementedException();
        }

        public IEnumerable<CreditoDTO> ListarCredito(Dictionary<string, object> parameters)
        {
            try
            {

                // The parameter dictionary is passed through untouched, so its keys and values
                // must match what the repository expects. The mapped sequence is returned without
                // copying it into a list.
                var AuxCredito = Mapper.Map<IEnumerable<Credito>, IEnumerable<CreditoDTO>>(creditoRepository.ListarCredito(parameters));
                return AuxCredito;
            }
            catch (Exception ex)
            {
                throw (ex);
            }
        }

        public CreditoDTO SearchFor(Dictionary<string, object> parameterList)
        {
            throw new NotImplementedException();
        }

        public List<CreditoDTO> SearchFor(Dictionary<string, object> parametersList, string orderBy)
        {
            throw new NotImplementedException();
        }

        public void Update(CreditoDTO entity)
        {
            throw new NotImplementedException();
        }
    }
}
