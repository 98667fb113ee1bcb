/*
 * Extends the generic TipoTicketDTO entity service with a parameterless list of TipoTicketDTO.
 */
using belriVex.Infra.Factory;
using belriVex.Transport;
using System.Collections.Generic;

namespace belriVex.Services.Contratos
{
    public interface ITipoTicketService : IEntityServiceBase<TipoTicketDTO>
    {
        IEnumerable<TipoTicketDTO> ListarTipoTicket();
    }
}
