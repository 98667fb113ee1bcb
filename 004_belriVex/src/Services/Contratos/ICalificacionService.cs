/*
 * Extends IEntityServiceBase for CalificacionDTO with a listing that accepts no parameters.
 */
using belriVex.Infra.Factory;
using belriVex.Transport;
using System.Collections.Generic;

namespace belriVex.Services.Contratos
{
    public interface ICalificacionService : IEntityServiceBase<CalificacionDTO>
    {
        IEnumerable<CalificacionDTO> ListarCalificacionDTO(); 
    }
}
