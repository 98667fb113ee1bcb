/*
 * Defines the BienPrecio repository contract with two dictionary-filtered listings, one named for
 * BienServicio that still yields BienPrecio rows.
 */
using System.Collections.Generic;
using belriVex.Infra.Factory;
using belriVex.Domain;
using System.Data.Entity;


namespace belriVex.Repositories
{
    public interface IBienPrecioRepository : IRepositoryBase<BienPrecio>
    {
        IEnumerable<BienPrecio> ListarBienPrecio(Dictionary<string, object> parameters);
        IEnumerable<BienPrecio> ListarBienServicio(Dictionary<string, object> parameters);
    }
}
