/*
 * Builds on IServiceBase for DetalleCategoriaDTO and adds a dictionary-filtered listing and a void
 * Delete.
 */
using belriVex.Infra.Factory.Core;
using belriVex.Transport;
using System.Collections.Generic;

namespace belriVex.Services.Contratos
{
    public interface IDetalleCategoriaService : IServiceBase<DetalleCategoriaDTO>
    {
        IEnumerable<DetalleCategoriaDTO> ListarDetalleCategoria(Dictionary<string, object> parameters);

        /// <summary>
        /// Delete takes the whole DetalleCategoriaDTO rather than an id.
        /// </summary>
        void Delete(DetalleCategoriaDTO entity);
    }
}
