/*
 * Repository contract for Operacion: IRepositoryBase plus a listing, returned as a List, filtered
 * by named parameters.
 */
using System;
using System.Collections.Generic;
using belriVex.Domain;
using belriVex.Infra.Factory;

namespace belriVex.Repositories
{
    public interface IOperacionRepository : IRepositoryBase<Operacion>
    {
        List<Operacion> ListarOperacion(Dictionary<string, object> parameters);
    }
}
