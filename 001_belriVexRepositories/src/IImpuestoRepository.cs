/*
 * Defines the Impuesto repository contract with single lookups either by filter dictionary or by
 * code string.
 */
using System.Collections.Generic;
using belriVex.Infra.Factory;
using System.Data.Entity;
using belriVex.Domain;


namespace belriVex.Repositories
{
    public interface IImpuestoRepository : IRepositoryBase<Impuesto>
    {
        Impuesto GetImpuesto(Dictionary<string, object> parameters);
        Impuesto GetImpuesto(string codigo);
    }
}
