using System;
using System.Transactions;

namespace belriVex.Common
{
    /// <summary>
    /// The async-flow option the services' TransactionScopes ask for. Mono's TransactionScope can't flow
    /// (with Enabled its Dispose commits the transaction twice, or fails after an await changed thread),
    /// so under Mono the scope stays on its thread; there the database awaits inside a scope complete
    /// in place (belriVex.Infra.Data.MonoSynchronousCommands), so the scope never leaves it.
    /// </summary>
    public static class FlujoTransaccion
    {
        public static readonly TransactionScopeAsyncFlowOption Asincrono =
            Type.GetType("Mono.Runtime") == null ? TransactionScopeAsyncFlowOption.Enabled : TransactionScopeAsyncFlowOption.Suppress;
    }
}
