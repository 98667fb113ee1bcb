/*
 * Repository contract for MetodoPago that adds an unfiltered listing and a listing restricted to
 * one clienteId.
 */
using belriVex.Domain;
using belriVex.Infra.Factory;
using System.Collections.Generic;

namespace belriVex.Repositories.Contracts
{
    public interface IMetodoPagoRepository : IRepositoryBase<MetodoPago>
    {
        IEnumerable<MetodoPago> ListarMetodoPago();
        IEnumerable<MetodoPago> MetodoPagoByClienteId(int clienteId);
    }
}
