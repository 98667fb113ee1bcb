/*
 * Extends the generic entity service for ModalidadTrasladoDTO with one listing call whose criteria
 * arrive as a string-keyed dictionary.
 */
using belriVex.Infra.Factory;
using belriVex.Transport;
using System.Collections.Generic;

namespace belriVex.Services.Contratos
{
    public interface IModalidadTrasladoService : IEntityServiceBase<ModalidadTrasladoDTO>
    {
        IEnumerable<ModalidadTrasladoDTO> ListarModalidad(Dictionary<string, object> parameters);
    }
}
