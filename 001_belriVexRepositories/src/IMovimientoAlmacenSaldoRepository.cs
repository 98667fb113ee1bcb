/*
 * Contract implemented by MovimientoAlmacenSaldoRepository: kardex rows built synchronously and,
 * in KardexStore shape, asynchronously, plus stock balance rows; all three take a dictionary of
 * named filters.
 */
using belriVex.Domain;
using belriVex.Domain.StoreProcedure;
using belriVex.Infra.Factory;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace belriVex.Repositories
{
    public interface IMovimientoAlmacenSaldoRepository : IRepositoryBase<MovimientoAlmacenSaldo>
    {
        IEnumerable<KardexProducto> ListarKardex(Dictionary<string, object> parameters);
        Task<IEnumerable<KardexStore>> ListarKardexStore(Dictionary<string, object> parameters);
        IEnumerable<MovimientoAlmacenSaldo> ListarStockValorizado(Dictionary<string, object> parameters);
    }
}
