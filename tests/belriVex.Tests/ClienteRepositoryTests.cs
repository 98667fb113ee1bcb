/*
 * Runs the client repository against a real database, with each phase in its own new
 * ApplicationDbContext so every read goes to the database and not to entities tracked by an
 * earlier context. A random tag keeps the test's row apart from any other data. The client is
 * inserted, found by a lowercase fragment of its name, renamed, reloaded and deleted. A second
 * test checks that saving a ticket with no emission date fails with SQL Server's own conversion
 * error.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using belriVex.Domain;
using belriVex.Infra.Data;
using belriVex.Repositories;
using Xunit;

namespace belriVex.Tests
{
    /// <summary>
    /// A repository of 001 over ApplicationDbContext, against the database ./run.sh test creates.
    /// </summary>
    public class ClienteRepositoryTests
    {
        [Fact]
        public void ClienteIsSavedFoundInAnotherLetterCaseUpdatedAndDeleted()
        {
            // The first 8 hex characters of a new GUID, uppercased (for example "3F9A0C1B"), so
            // only this run's row carries this name.
            var marca = Guid.NewGuid().ToString("N").Substring(0, 8).ToUpperInvariant();
            int clienteId;
            using (var contexto = new ApplicationDbContext())
            {
                var repositorio = new ClienteRepository(contexto);
                var cliente = repositorio.InsertarCliente(new Cliente
                {
                    RazonSocial = "COMERCIAL ÑANDÚ " + marca,
                    NumeroDocumento = "20100070970",
                    DocumentoIdentidadId = 2,
                    EmpresaId = 1,
                    TipoCliente = "C"
                }, new List<Contacto>());
                clienteId = cliente.ClienteId;
                Assert.True(clienteId > 0);
            }
            using (var contexto = new ApplicationDbContext())
            {
                var repositorio = new ClienteRepository(contexto);
                // The name is stored in uppercase with Ñ and Ú, but it is searched in lowercase.
                // Assert.Single passes only if the search ignores case for accented letters too
                // and no other row matches.
                var hallados = repositorio.SearchFor(new Dictionary<string, object> { { "razonSocial", "ñandú " + marca.ToLowerInvariant() } }, 0, null);
                var cliente = Assert.Single(hallados);
                Assert.Equal(clienteId, cliente.ClienteId);

                cliente.RazonSocial = "COMERCIAL ÑANDÚ " + marca + " S.A.C.";
                repositorio.Update(cliente);
            }
            using (var contexto = new ApplicationDbContext())
            {
                var repositorio = new ClienteRepository(contexto);
                var cliente = repositorio.GetById(clienteId);
                Assert.EndsWith("S.A.C.", cliente.RazonSocial);
                repositorio.Delete(cliente);
                // After the delete, searching by the tag alone must return nothing.
                Assert.Empty(repositorio.SearchFor(new Dictionary<string, object> { { "razonSocial", marca } }, 0, null));
            }
        }

        [Fact]
        public void ATicketWithoutItsEmissionDateIsRefusedAsSqlServerRefusesADatetimeOutOfRange()
        {
            using (var contexto = new ApplicationDbContext())
            {
                // ThrowsAny is used because the SqlException may arrive wrapped in other
                // exceptions. GetBaseException then unwraps it to the innermost one.
                var error = Assert.ThrowsAny<Exception>(() => new TicketRepository(contexto).Insert(new Ticket { ClienteId = 1201, TipoTicketId = 101, PrioridadId = 101, EstadoTicketId = 101 }));
                var sql = Assert.IsType<SqlException>(error.GetBaseException());
                // Checks the error number, severity class and state in one tuple comparison.
                Assert.Equal((242, (byte)16, (byte)3), (sql.Number, sql.Class, sql.State));
                Assert.Equal("The conversion of a datetime2 data type to a datetime data type resulted in an out-of-range value.", sql.Errors[0].Message);
                Assert.Equal(3621, sql.Errors[1].Number);
            }
        }
    }
}
