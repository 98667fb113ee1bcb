/*
 * Maps Ticket records between the repository and TicketDTO form with the static AutoMapper mapper.
 * Create and Update convert a DTO into a new Ticket and pass it to the repository's Insert or
 * Update. GetById and the two listing methods convert repository results back into DTOs.
 * ListarTicketByCleinteId passes one client id to the repository to narrow the list.
 */
using AutoMapper;
using belriVex.Common;
using belriVex.Domain;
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
    public class TicketService : IEntityServiceBase<TicketDTO>, ITicketService
    {
        /// <summary>
        /// Assigned only in the constructor and used by every working method; a null argument is
        /// not checked.
        /// </summary>
        private ITicketRepository ticketRepository;

        public TicketService(ITicketRepository ticketRepository)
        {
            this.ticketRepository = ticketRepository;
        }

        public void Create(TicketDTO entity)
        {
            try
            {
                Ticket ticket = Mapper.Map<Ticket>(entity);
                // Create is the path that reaches ticketRepository.Insert. The mapped Ticket is a
                // separate object, so values the repository sets on it are not copied back to
                // entity.
                ticketRepository.Insert(ticket);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void Delete(TicketDTO entity)
        {
            throw new NotImplementedException();
        }

        public TicketDTO GetById(int id)
        {
            try
            {
                // The id goes to the repository unchanged, and the result is mapped to a new
                // TicketDTO.
                return Mapper.Map<TicketDTO>(ticketRepository.GetById(id));
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void Insert(TicketDTO entity)
        {
            throw new NotImplementedException();
        }

        public void Insert(List<TicketDTO> entity)
        {
            throw new NotImplementedException();
        }

        public TicketDTO SearchFor(Dictionary<string, object> parameterList)
        {
            throw new NotImplementedException();
        }

        public List<TicketDTO> SearchFor(Dictionary<string, object> parametersList, string orderBy)
        {
            throw new NotImplementedException();
        }

        public List<TicketDTO> SearchFor(Dictionary<string, object> parametersList, int pageCount, string orderBy)
        {
            throw new NotImplementedException();
        }

        public void Update(TicketDTO entity)
        {
            try
            {
                Ticket ticket = Mapper.Map<Ticket>(entity);
                // Like Create, this sends a freshly mapped Ticket, so the repository receives
                // exactly what the DTO maps to.
                ticketRepository.Update(ticket);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public IEnumerable<TicketDTO> ListarTicket()
        {
            try
            {
                // With only the destination type given, AutoMapper takes the source type from the
                // runtime type of the list, so it needs a Ticket-to-TicketDTO map. ToList runs the
                // repository query before mapping starts.
                return Mapper.Map<IEnumerable<TicketDTO>>(ticketRepository.ListarTicket().ToList());
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public IEnumerable<TicketDTO> ListarTicketByCleinteId(int clienteId)
        {
            try
            {
                // Unlike ListarTicket, both source and destination types are named here. clienteId
                // is passed to the repository unchanged.
                return Mapper.Map<IEnumerable<Ticket>, IEnumerable<TicketDTO>>(ticketRepository.ListarTicketByCleinteId(clienteId).ToList());
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
