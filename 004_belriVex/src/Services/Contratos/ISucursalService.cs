/*
 * Extends the SucursalDTO entity service with an overloaded ListarSucursal, dictionary-driven or
 * parameterless returning a List, and EliminarSucursal taking only an integer id.
 */
using belriVex.Infra.Factory;
using belriVex.Transport;
using System.Collections.Generic;

namespace belriVex.Services.Contratos
{
    public interface ISucursalService : IEntityServiceBase<SucursalDTO>
    {
        IEnumerable<SucursalDTO> ListarSucursal(Dictionary<string, object> parameters);
        List<SucursalDTO> ListarSucursal();
        void EliminarSucursal(int sucursalId);
    }
}
