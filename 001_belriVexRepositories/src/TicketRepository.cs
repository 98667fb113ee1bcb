/*
 * Handles Ticket reads and a transactional update. ListarTicket returns the ticket set without
 * related entities. ListarTicketByCleinteId loads one client's tickets along with their lookups.
 * Update copies selected fields from the given ticket onto the stored row inside a database
 * transaction.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using belriVex.Domain;
using belriVex.Infra.Data;
using belriVex.Infra.Factory;
using belriVex.Repositories.Contracts;

namespace belriVex.Repositories
{
    public class TicketRepository : RepositoryBase<Ticket>,ITicketRepository
    {
        public TicketRepository(ApplicationDbContext applicationContext) :
            base(applicationContext)
        {
        }
        public IEnumerable<Ticket> ListarTicket()
        {
            var query = PredicateBuilder.True<Ticket>();

            return _applicationDbContext.Ticket.Where(query).ToList();
        }

        /// <summary>
        /// The four Include calls load Cliente, TipoTicket, Prioridad and EstadoTicket in the same
        /// query. An unknown clienteId yields an empty list rather than an error.
        /// </summary>
        public IEnumerable<Ticket> ListarTicketByCleinteId(int clienteId)
        {
            return _applicationDbContext.Ticket
                .Include(x => x.Cliente)
                .Include(x => x.TipoTicket)
                .Include(x => x.Prioridad)
                .Include(x => x.EstadoTicket)
                .Where(x => x.ClienteId == clienteId)
                .ToList();
        }

        /// <summary>
        /// Properties that are not copied below keep their stored values. FechaModificacion is
        /// stamped with the server's local time rather than taken from the argument.
        /// </summary>
        public override void Update(Ticket ticket)
        {
            using (var _dbContextTransaction = _applicationDbContext.Database.BeginTransaction())
            {
                try
                {
                    // If no row has this TicketId, the loop does nothing, yet SaveChanges and
                    // Commit still run and no error is raised.
                    _applicationDbContext.Ticket.Where(x => x.TicketId == ticket.TicketId)
                        .ToList().ForEach(d =>
                        {
                            d.ClienteId = ticket.ClienteId;
                            d.TipoTicketId = ticket.TipoTicketId;
                            d.PrioridadId = ticket.PrioridadId;
                            d.EstadoTicketId = ticket.EstadoTicketId;
                            d.Estado = ticket.Estado;
                            d.FechaModificacion = System.DateTime.Now;
                        });
                    _applicationDbContext.SaveChanges();
                    _dbContextTransaction.Commit();
                }
                catch (Exception ex)
                {
                    // Rollback undoes anything written in the transaction before the exception is
                    // passed on to the caller.
                    _dbContextTransaction.Rollback();
                    throw ex;
                }
            }
        }
    }
}
