/*
 * Repository contract over ComprobanteStore from the Domain.StoreProcedure namespace: six
 * asynchronous calls, FacturaBoleta, GuiaRemision, NotaCredito, NotaDebito, ResumenDiario and
 * DocumentoBaja, each taking a dictionary of named parameters and returning one result object of
 * its own type.
 */
using belriVex.Domain.StoreProcedure;
using belriVex.Infra.Factory;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace belriVex.Repositories.Contracts
{
    public interface IComprobanteRepository : IRepositoryBase<ComprobanteStore>
    {
        Task<ComunicacionBajaStore> DocumentoBaja(Dictionary<string, Object> parameters);
        Task<ComprobanteStore> FacturaBoleta(Dictionary<string, Object> parameters);
        Task<GuiaRemisionStore> GuiaRemision(Dictionary<string, Object> parameters);
        Task<NotaCreditoStore> NotaCredito(Dictionary<string, Object> parameters);
        Task<NotaDebitoStore> NotaDebito(Dictionary<string, Object> parameters);
        Task<ResumenDiarioStore> ResumenDiario(Dictionary<string, Object> parameters);
    }
}
