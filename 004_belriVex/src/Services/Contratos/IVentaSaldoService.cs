/*
 * Extends the VentaSaldoDTO entity service with create and update calls that each take and return
 * a VentaSaldoDTO, plus a list and a single-record fetch, both driven by a parameter dictionary.
 */
using belriVex.Infra.Factory;
using belriVex.Transport;
using System.Collections.Generic;

namespace belriVex.Services.Contratos
{
    public interface IVentaSaldoService : IEntityServiceBase<VentaSaldoDTO>
    {
        IEnumerable<VentaSaldoDTO> ListarVentaSaldo(Dictionary<string, object> parameters);
        VentaSaldoDTO CreateVentaSaldo(VentaSaldoDTO ventaSaldoDTO);
        VentaSaldoDTO UpdateVentaSaldo(VentaSaldoDTO ventaSaldoDTO);
        VentaSaldoDTO GetVentaSaldoDTO(Dictionary<string, object> parameters);
    }
}
