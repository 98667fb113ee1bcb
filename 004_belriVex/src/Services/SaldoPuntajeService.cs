/*
 * Lists SaldoPuntaje records for a caller-supplied parameter dictionary. ListarSaldoPuntaje passes
 * the dictionary unchanged to the injected repository and converts the returned SaldoPuntaje
 * entities into SaldoPuntajeDTO objects with the static AutoMapper mapper. The repository is the
 * only state. It is set once in the constructor and read by the listing call. The service adds no
 * filtering, validation or ordering, so the repository decides what each dictionary key means.
 */
using AutoMapper;
using belriVex.Common;
using belriVex.Domain;
using belriVex.Repositories;
using belriVex.Repositories.Contracts;
using belriVex.Services.Contratos;
using belriVex.Transport;
using System;
using System.Collections.Generic;
using System.Linq;
using belriVex.Infra.Factory;
using belriVex.Services;

namespace belriVex.Services
{
    public class SaldoPuntajeService : IEntityServiceBase<SaldoPuntajeDTO>, ISaldoPuntajeService
    {
        /// <summary>
        /// Set only in the constructor and never checked for null, so a null repository surfaces as
        /// a NullReferenceException at the first ListarSaldoPuntaje call.
        /// </summary>
        private ISaldoPuntajeRepository saldoPuntajeRepository;

        public SaldoPuntajeService(ISaldoPuntajeRepository saldoPuntajeRepository)
        {
            this.saldoPuntajeRepository = saldoPuntajeRepository;
        }

        public void Create(SaldoPuntajeDTO entity)
        {
            throw new NotImplementedException();
        }

        public void Delete(SaldoPuntajeDTO entity)
        {
            throw new NotImplementedException();
        }

        public SaldoPuntajeDTO GetById(int id)
        {
            throw new NotImplementedException();
        }

        public void Insert(SaldoPuntajeDTO entity)
        {
            throw new NotImplementedException();
        }

        public void Insert(List<SaldoPuntajeDTO> entity)
        {
            throw new NotImplementedException();
        }

        public IEnumerable<SaldoPuntajeDTO> ListarSaldoPuntaje(Dictionary<string, object> parameters)
        {
            try
            {
                // The static mapper needs a SaldoPuntaje-to-SaldoPuntajeDTO map in the AutoMapper
                // configuration; a missing map fails at runtime, not at compile time. ToList hands
                // callers a materialized List rather than a lazy sequence.
                return Mapper.Map<IEnumerable<SaldoPuntaje>, IEnumerable<SaldoPuntajeDTO>>(saldoPuntajeRepository.ListarSaldoPuntaje(parameters)).ToList();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public SaldoPuntajeDTO SearchFor(Dictionary<string, object> parameterList)
        {
            throw new NotImplementedException();
        }

        public List<SaldoPuntajeDTO> SearchFor(Dictionary<string, object> parametersList, string orderBy)
        {
            throw new NotImplementedException();
        }

        public List<SaldoPuntajeDTO> SearchFor(Dictionary<string, object> parametersList, int pageCount, string orderBy)
        {
            throw new NotImplementedException();
        }

        public void Update(SaldoPuntajeDTO entity)
        {
            throw new NotImplementedException();
        }
    }
}
