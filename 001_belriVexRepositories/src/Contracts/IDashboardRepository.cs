/*
 * Repository contract over VentasReporte rows: two asynchronous listings, ListarVentaMensual and
 * ListarVentas, each filtered by a dictionary of named parameters.
 */
using belriVex.Domain.StoreProcedure;
using belriVex.Infra.Factory;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace belriVex.Repositories.Contracts
{
    public interface IDashboardRepository : IRepositoryBase<VentasReporte>
    {
        Task<IEnumerable<VentasReporte>> ListarVentaMensual(Dictionary<string, object> parameters);
        Task<IEnumerable<VentasReporte>> ListarVentas(Dictionary<string, object> parameters);
    }
}
