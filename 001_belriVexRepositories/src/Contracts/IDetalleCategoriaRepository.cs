/*
 * Repository contract for DetalleCategoria: the IRepositoryBase members plus a listing filtered by
 * a dictionary of named parameters.
 */
using belriVex.Domain;
using belriVex.Infra.Factory;
using System;
using System.Collections.Generic;

namespace belriVex.Repositories.Contracts
{
    public interface IDetalleCategoriaRepository : IRepositoryBase<DetalleCategoria>
    {
        IEnumerable<DetalleCategoria> ListarDetalleCategoria(Dictionary<string, object> parameters);
    }
}
