/*
 * Repository contract for Prioridad whose only added member is a listing without filter arguments.
 */
using belriVex.Domain;
using belriVex.Infra.Factory;
using System.Collections.Generic;

namespace belriVex.Repositories.Contracts
{
    public interface IPrioridadRepository : IRepositoryBase<Prioridad>
    {
        IEnumerable<Prioridad> ListarPrioridad();
    }
}
