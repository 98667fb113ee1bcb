/*
 * Exposes ticket states to callers as EstadoTicketDTO objects by mapping what the
 * IEstadoTicketRepository lists. The class implements IEntityServiceBase<EstadoTicketDTO>, whose
 * contract includes create, delete, bulk insert and paged search signatures, alongside
 * IEstadoTicketService. The repository arrives through the constructor and is kept for the
 * lifetime of the service.
 */
using belriVex.Domain;
using belriVex.Infra.Factory;
using belriVex.Infra.Factory.Core;
using belriVex.Repositories.Contracts;
using belriVex.Services.Contratos;
using belriVex.Transport;
using System;
using System.Collections.Generic;

namespace belriVex.Services
{
    public class EstadoTicketService : IEntityServiceBase<EstadoTicketDTO>, IEstadoTicketService
    {
        private IEstadoTicketRepository estadoTicketRepository;

        public EstadoTicketService(IEstadoTicketRepository estadoTicketRepository)
        {
            this.estadoTicketRepository = estadoTicketRepository;
        }

        public void Create(EstadoTicketDTO entity)
        {
            throw new NotImplementedException();
        }

        public void Delete(EstadoTicketDTO entity)
        {
            throw new NotImplementedException();
        }

        public EstadoTicketDTO GetById(int id)
        {
            throw new NotImplementedException();
        }

        public void Insert(EstadoTicketDTO entity)
        {
            throw new NotImplementedException();
        }

        public void Insert(List<EstadoTicketDTO> entity)
        {
            throw new NotImplementedException();
        }

        public EstadoTicketDTO SearchFor(Dictionary<string, object> parameterList)
        {
            throw new NotImplementedException();
        }

        public List<EstadoTicketDTO> SearchFor(Dictionary<string, object> parametersList, string orderBy)
        {
            throw new NotImplementedException();
        }

        public List<EstadoTicketDTO> SearchFor(Dictionary<string, object> parametersList, int pageCount, string orderBy)
        {
            throw new NotImplementedException();
        }

        public void Update(EstadoTicketDTO entity)
        {
            throw new NotImplementedException();
        }

        public IEnumerable<EstadoTicketDTO> ListarEstadoTicket()
        {
            try
            {
                // The single-argument Map infers the source type from the runtime object, so the
                // mapping configuration must cover the concrete type the repository returns; no
                // ToList is applied, so the result is the collection AutoMapper builds.
                return AutoMapper.Mapper.Map<IEnumerable<EstadoTicketDTO>>(estadoTicketRepository.ListarEstadoTicket());
            }
            catch (Exception)
            {
                // A bare throw rethrows the original exception with its stack trace intact, so
                // this catch does not change what the caller sees.
                throw;
            }
        }
    }
}
