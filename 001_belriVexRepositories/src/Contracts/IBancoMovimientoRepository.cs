/*
 * Repository contract for BancoMovimiento: adds void update, create and delete calls that each
 * take the entity, and a listing filtered by a dictionary of named parameters.
 */
using belriVex.Domain;
using belriVex.Infra.Factory;
using System;
using System.Collections.Generic;

namespace belriVex.Repositories.Contracts
{
    public interface IBancoMovimientoRepository : IRepositoryBase<BancoMovimiento>
    {
        void ActualizarMovientoBanco(BancoMovimiento bancoMovimiento);
        void CrearMovimientoBanco(BancoMovimiento bancoMovimiento);
        void DeleteMovimientoBanco(BancoMovimiento bancoMovimiento);
        IEnumerable<BancoMovimiento> ListarBancoMovimiento(Dictionary<string, object> parameters);
    }
}
