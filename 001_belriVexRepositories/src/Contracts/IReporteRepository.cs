/*
 * Reporting contract typed on VentaReporte from the StoreProcedure namespace. Both added members
 * are asynchronous and take a dictionary of named parameter values.
 */
using belriVex.Domain.StoreProcedure;
using belriVex.Infra.Factory;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace belriVex.Repositories.Contracts
{
    public interface IReporteRepository : IRepositoryBase<VentaReporte>
    {        
        Task<IEnumerable<VentaReporte>> ListarUtilidadAsync(Dictionary<string, object> parameters);

        /// <summary>
        /// The name differs from the member above only by plural form, so callers must pick the
        /// right one by name.
        /// </summary>
        Task<IEnumerable<VentaReporte>> ListarUtilidadesAsync(Dictionary<string, object> parameters);
    }
}
