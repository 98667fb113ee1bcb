/*
 * Repository contract for DetalleBienServicio: the IRepositoryBase members plus a listing filtered
 * by a dictionary of named parameters.
 */
using belriVex.Domain;
using belriVex.Infra.Factory;
using System;
using System.Collections.Generic;

namespace belriVex.Repositories.Contracts
{
    public interface IDetalleBienServicioRepository : IRepositoryBase<DetalleBienServicio>
    {
        IEnumerable<DetalleBienServicio> ListarDetalleBienServicio(Dictionary<string, object> parameters);
    }
}
