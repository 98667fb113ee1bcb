/*
 * Extends the generic PrioridadDTO entity service with a parameterless call listing PrioridadDTO
 * records.
 */
using belriVex.Infra.Factory;
using belriVex.Transport;
using System.Collections.Generic;

namespace belriVex.Services.Contratos
{
    public interface IPrioridadService : IEntityServiceBase<PrioridadDTO>
    {
        IEnumerable<PrioridadDTO> ListarPrioridad();
    }
}
