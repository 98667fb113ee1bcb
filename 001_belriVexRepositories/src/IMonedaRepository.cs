/*
 * Defines the Moneda repository contract: single lookups by filter dictionary or by code string,
 * and a dictionary-filtered listing of many Moneda rows.
 */
using System.Collections.Generic;
using belriVex.Infra.Factory;
using System.Data.Entity;
using belriVex.Domain;


namespace belriVex.Repositories
{
    public interface IMonedaRepository : IRepositoryBase<Moneda>
    {
        Moneda GetMoneda(Dictionary<string, object> parameters);
        Moneda GetMoneda(string codigo);
        IEnumerable<Moneda> ListarMoneda(Dictionary<string, object> parameters);
    }
}
