/*
 * Extends IEntityServiceBase for MetodoPagoDTO with a parameterless listing and a listing narrowed
 * by an integer clienteId.
 */
using belriVex.Infra.Factory;
using belriVex.Transport;
using System.Collections.Generic;

namespace belriVex.Services
{
    public interface IMetodoPagoService : IEntityServiceBase<MetodoPagoDTO>
    {
        IEnumerable<MetodoPagoDTO> ListarMetodoPago();

        IEnumerable<MetodoPagoDTO> MetodoPagoByClienteId(int clienteId);
    }
}
