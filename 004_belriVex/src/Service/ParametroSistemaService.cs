/*
 * Maps system parameters between ParametroSistemaDTO and the entity and passes each call straight
 * to IParametroSistemaRepository, with no base service in between. UpdateParams is the one method
 * that reads before it writes. It loads the stored row by Codigo, copies the DTO over it while
 * keeping the stored key, and updates it inside a transaction.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Transactions;
using AutoMapper;
using belriVex.Domain;
using belriVex.Infra.Factory.Core;
using belriVex.Repositories;
using belriVex.Services;
using belriVex.Transport;

namespace belriVex.Service
{
    /// <summary>
    /// System parameters, looked up by codigo (filters: codigo, nombre).
    /// </summary>
    public class ParametroSistemaService : IServiceBase<ParametroSistemaDTO>, IParametroSistemaService
    {
        private readonly IParametroSistemaRepository parametroSistemaRepository;

        public ParametroSistemaService(IParametroSistemaRepository parametroSistemaRepository)
        {
            this.parametroSistemaRepository = parametroSistemaRepository;
        }

        public List<ParametroSistemaDTO> SearchFor(Dictionary<string, object> parameterList, string orderBy = null)
        {
            // The list is mapped as a whole, and orderBy is passed through unchanged, null by
            // default.
            return Mapper.Map<List<ParametroSistema>, List<ParametroSistemaDTO>>(parametroSistemaRepository.SearchFor(parameterList, 0, orderBy));
        }

        public ParametroSistemaDTO GetById(int id)
        {
            return Mapper.Map<ParametroSistemaDTO>(parametroSistemaRepository.GetById(id));
        }

        public void Insert(ParametroSistemaDTO entity)
        {
            parametroSistemaRepository.Insert(Mapper.Map<ParametroSistema>(entity));
        }

        public void Update(ParametroSistemaDTO entity)
        {
            parametroSistemaRepository.Update(Mapper.Map<ParametroSistema>(entity));
        }

        public ParametroSistemaDTO GetParametroSistema(Dictionary<string, object> parameters)
        {
            return Mapper.Map<ParametroSistemaDTO>(parametroSistemaRepository.GetParametroSistema(parameters));
        }

        public IEnumerable<ParametroSistemaDTO> ListarParametros(Dictionary<string, object> parameters)
        {
            // The same search as SearchFor with no order, exposed as IEnumerable.
            return SearchFor(parameters);
        }

        public ParametroSistemaDTO GetParametroSistema(string codigo)
        {
            return Mapper.Map<ParametroSistemaDTO>(parametroSistemaRepository.GetParametroSistema(codigo));
        }

        public ParametroSistemaDTO RutaAmazon(string ruc)
        {
            // No caller, and nothing tells which parameter holds the company's storage path.
            throw new NotImplementedException();
        }

        /// <summary>
        /// Writes the values of the parameter with the same codigo and returns the stored row.
        /// </summary>
        public Task<ParametroSistemaDTO> UpdateParams(ParametroSistemaDTO parametroDto)
        {
            // The row is found by Codigo, not by the DTO's id, so the DTO only needs an existing
            // Codigo; an unknown one stops here with ApplicationException.
            var stored = parametroSistemaRepository.GetParametroSistema(parametroDto.Codigo);
            if (stored == null)
            {
                throw new ApplicationException("No existe el parámetro " + parametroDto.Codigo);
            }
            // The stored key is set aside because Mapper.Map copies the DTO's fields onto the
            // stored row, its id included, which may be 0 or belong to another row. Restoring it
            // makes the update hit the row that was found by Codigo.
            var parametroSistemaId = stored.ParametroSistemaId;
            Mapper.Map(parametroDto, stored);
            stored.ParametroSistemaId = parametroSistemaId;
            // Complete runs only after Update returns; if Update throws, the scope is disposed
            // without Complete and the work rolls back.
            using (var scope = new TransactionScope())
            {
                parametroSistemaRepository.Update(stored);
                scope.Complete();
            }
            // The work is synchronous, so the result is wrapped in a finished Task and mapped from
            // the updated entity rather than read again.
            return Task.FromResult(Mapper.Map<ParametroSistemaDTO>(stored));
        }
    }
}
