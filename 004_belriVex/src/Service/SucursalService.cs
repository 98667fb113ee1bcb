/*
 * Serves branches through the inherited entity operations over IRepositoryBase<Sucursal>, adding
 * list shortcuts and a delete by id.
 */
using System.Collections.Generic;
using belriVex.Domain;
using belriVex.Infra.Factory;
using belriVex.Services.Contratos;
using belriVex.Transport;

namespace belriVex.Service
{
    /// <summary>
    /// Branches, over the generic repository (ISucursalRepository has no implementation).
    /// </summary>
    public class SucursalService : EntityService<SucursalDTO, Sucursal>, ISucursalService
    {
        public SucursalService(IRepositoryBase<Sucursal> sucursalRepository) : base(sucursalRepository)
        {
        }

        public IEnumerable<SucursalDTO> ListarSucursal(Dictionary<string, object> parameters)
        {
            return SearchFor(parameters);
        }

        public List<SucursalDTO> ListarSucursal()
        {
            // An empty filter dictionary, so every branch is returned.
            return SearchFor(new Dictionary<string, object>());
        }

        public void EliminarSucursal(int sucursalId)
        {
            // The row is loaded by id and then deleted, both inside the same Write call.
            Write(() => repository.Delete(repository.GetById(sucursalId)));
        }
    }
}
