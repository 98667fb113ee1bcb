using System;
using System.Data;
using System.Data.Common;
using System.Data.Entity.Infrastructure.Interception;

namespace belriVex.Infra.Data
{
    /// <summary>
    /// Under Mono only: runs EF's asynchronous commands synchronously. Mono keeps the ambient
    /// transaction of a TransactionScope per thread (even with TransactionScopeAsyncFlowOption.Enabled),
    /// so a scope whose awaited save resumed on another thread fails on Dispose. With the commands
    /// completed in place, every await in a scope resumes on the thread that opened it. An
    /// asynchronous open first takes a connection from the pool, so EF's own OpenAsync finds one ready.
    /// Connections don't join ambient transactions (see EnlistingTransaction).
    /// </summary>
    public class MonoSynchronousCommands : IDbCommandInterceptor, IDbConnectionInterceptor
    {
        public static void Register()
        {
            if (Type.GetType("Mono.Runtime") != null)
            {
                DbInterception.Add(new MonoSynchronousCommands());
            }
        }

        public void ReaderExecuting(DbCommand command, DbCommandInterceptionContext<DbDataReader> context)
        {
            if (context.IsAsync) context.Result = command.ExecuteReader(context.CommandBehavior);
        }

        public void NonQueryExecuting(DbCommand command, DbCommandInterceptionContext<int> context)
        {
            if (context.IsAsync) context.Result = command.ExecuteNonQuery();
        }

        public void ScalarExecuting(DbCommand command, DbCommandInterceptionContext<object> context)
        {
            if (context.IsAsync) context.Result = command.ExecuteScalar();
        }

        public void Opening(DbConnection connection, DbConnectionInterceptionContext context)
        {
            if (context.IsAsync && connection.State == ConnectionState.Closed)
            {
                connection.Open();
                connection.Close();
            }
        }

        public void ReaderExecuted(DbCommand command, DbCommandInterceptionContext<DbDataReader> context) { }
        public void NonQueryExecuted(DbCommand command, DbCommandInterceptionContext<int> context) { }
        public void ScalarExecuted(DbCommand command, DbCommandInterceptionContext<object> context) { }
        public void Opened(DbConnection connection, DbConnectionInterceptionContext context) { }
        public void BeganTransaction(DbConnection connection, BeginTransactionInterceptionContext context) { }
        public void BeginningTransaction(DbConnection connection, BeginTransactionInterceptionContext context) { }
        public void Closed(DbConnection connection, DbConnectionInterceptionContext context) { }
        public void Closing(DbConnection connection, DbConnectionInterceptionContext context) { }
        public void ConnectionStringGetting(DbConnection connection, DbConnectionInterceptionContext<string> context) { }
        public void ConnectionStringGot(DbConnection connection, DbConnectionInterceptionContext<string> context) { }
        public void ConnectionStringSet(DbConnection connection, DbConnectionPropertyInterceptionContext<string> context) { }
        public void ConnectionStringSetting(DbConnection connection, DbConnectionPropertyInterceptionContext<string> context) { }
        public void ConnectionTimeoutGetting(DbConnection connection, DbConnectionInterceptionContext<int> context) { }
        public void ConnectionTimeoutGot(DbConnection connection, DbConnectionInterceptionContext<int> context) { }
        public void DatabaseGetting(DbConnection connection, DbConnectionInterceptionContext<string> context) { }
        public void DatabaseGot(DbConnection connection, DbConnectionInterceptionContext<string> context) { }
        public void DataSourceGetting(DbConnection connection, DbConnectionInterceptionContext<string> context) { }
        public void DataSourceGot(DbConnection connection, DbConnectionInterceptionContext<string> context) { }
        public void Disposed(DbConnection connection, DbConnectionInterceptionContext context) { }
        public void Disposing(DbConnection connection, DbConnectionInterceptionContext context) { }
        public void EnlistedTransaction(DbConnection connection, EnlistTransactionInterceptionContext context) { }
        /// <summary>
        /// Mono's SqlClient breaks a TransactionScope it takes part in, so connections stay out of
        /// ambient transactions (as the connection string's Enlist=false says) and each repository's own
        /// transaction keeps its work together.
        /// </summary>
        public void EnlistingTransaction(DbConnection connection, EnlistTransactionInterceptionContext context)
        {
            context.SuppressExecution();
        }
        public void ServerVersionGetting(DbConnection connection, DbConnectionInterceptionContext<string> context) { }
        public void ServerVersionGot(DbConnection connection, DbConnectionInterceptionContext<string> context) { }
        public void StateGetting(DbConnection connection, DbConnectionInterceptionContext<ConnectionState> context) { }
        public void StateGot(DbConnection connection, DbConnectionInterceptionContext<ConnectionState> context) { }
    }
}
