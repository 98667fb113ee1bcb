/*
 * Repository contract for Vehiculo: void create and edit calls that take the entity, plus a
 * listing filtered by a dictionary of named parameters.
 */
using System;
using System.Collections.Generic;
using belriVex.Domain;
using belriVex.Infra.Factory;

namespace belriVex.Repositories
{
    public interface IVehiculoRepository : IRepositoryBase<Vehiculo>
    {
        void CreateVehiculo(Vehiculo vehiculo);
        void EditVehiculo(Vehiculo vehiculo);
        IEnumerable<Vehiculo> ListarVehiculo(Dictionary<string, object> parameters);
    }
}
