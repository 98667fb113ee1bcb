/*
 * Calls the stored procedures behind dashboards, rankings, the invoice document and product import
 * through their repositories. The data comes from rows each test inserts with ApplicationDbContext
 * under a random mark. Ventas builds a warehouse of its own, so filtering by that warehouse's id
 * isolates the test's two sales from other data. Repository tasks are read with .Result or Wait,
 * so a failure surfaces wrapped in AggregateException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using belriVex.Domain;
using belriVex.Domain.StoreProcedure;
using belriVex.Infra.Data;
using belriVex.Repositories;
using Xunit;

namespace belriVex.Tests
{
    /// <summary>
    /// The stored procedures of db/procedures.sql through the repositories that call them, on data each test makes.
    /// </summary>
    public class ProcedimientosTests
    {
        static string Marca() => Guid.NewGuid().ToString("N").Substring(0, 8).ToUpperInvariant();

        // A warehouse of its own, a customer and a product, and two sales of today in that warehouse (factura of 300000 units,
        // boleta of 200000): totals the other tests don't touch.
        static (int almacenId, int clienteId, int bienServicioId, int facturaId, string marca) Ventas()
        {
            var marca = Marca();
            using (var db = new ApplicationDbContext())
            {
                var almacen = db.Almacen.Add(new Almacen { Nombre = "ALMACÉN " + marca, SucursalId = 1 });
                // The document number is "20" followed by nine digits from the mark's hash, eleven
                // characters in all.
                var cliente = db.Cliente.Add(new Cliente { RazonSocial = "CLIENTE " + marca, NumeroDocumento = "20" + (Math.Abs(marca.GetHashCode()) % 1000000000).ToString("D9"), DocumentoIdentidadId = 2, EmpresaId = 1, NombreVia = "AV. LOS PINOS 123", DistritoId = 2, FechaModificacion = DateTime.Now });
                var sub = db.SubCategoria.Add(new SubCategoria { CategoriaId = 1, Nombre = "SUB " + marca });
                // SaveChanges fills in SubCategoriaId, which the detail category needs. The
                // product and the orders below are saved in the same step-by-step way for their
                // ids.
                db.SaveChanges();
                var detalle = db.DetalleCategoria.Add(new DetalleCategoria { SubCategoriaId = sub.SubCategoriaId, Nombre = "DET " + marca });
                db.SaveChanges();
                var bien = db.BienServicio.Add(new BienServicio
                {
                    Codigo = "P" + marca, CodigoComercial = "C" + marca, Descripcion = "PRODUCTO " + marca, Nombre = "PRODUCTO " + marca, EmpresaId = 1,
                    CategoriaId = 1, SubCategoriaId = sub.SubCategoriaId, DetalleCategoriaId = detalle.DetalleCategoriaId, MarcaId = 1, TipoImpuestoId = 1,
                    UnidadMedidaId = 1, FechaCreacion = DateTime.Now, FechaModificacion = DateTime.Now
                });
                db.SaveChanges();
                int facturaId = 0;
                // For each document: the factura's 300000 units give a SubTotal of 150000, tax of
                // 27000 and a total of 177000. The boleta's 200000 units give 100000, 18000 and
                // 118000.
                foreach (var (doc, serie, cantidad) in new[] { (1, "F001-", 300000m), (2, "B001-", 200000m) })
                {
                    var orden = db.Orden.Add(new Orden
                    {
                        AlmacenId = almacen.AlmacenId, ClienteId = cliente.ClienteId, DocumentoComercialId = doc, Codigo = serie + marca, Formato = "A4",
                        EstadoOperacionId = 1, FechaCreacion = DateTime.Now, FechaEmision = DateTime.Now, FechaEntrega = DateTime.Now, FormaPagoId = 1,
                        ImpuestoId = 1, MonedaId = 1, PeriodoEmpresaId = 1, TipoOperacionId = 1, TipoPrecioId = 1, UsuarioCreacionId = 1, PersonalId = 1,
                        SubTotal = cantidad / 2, TotalImpuesto = cantidad * 0.09m, TotalPedido = cantidad / 2 + cantidad * 0.09m, Cantidad = cantidad
                    });
                    // The order is saved before its lines so that OrdenId exists.
                    db.SaveChanges();
                    // Each order is split into lines of 40 and 60 percent: 120000 and 180000 units
                    // for the factura, 80000 and 120000 for the boleta, each at 0.5 a unit.
                    foreach (var parte in new[] { 0.4m, 0.6m })
                        db.OrdenItem.Add(new OrdenItem
                        {
                            OrdenId = orden.OrdenId, BienServicioId = bien.BienServicioId, UnidadMedidaId = 1, Cantidad = cantidad * parte, ValorUnitario = 0.5m,
                            ImporteTotal = cantidad * parte / 2, FechaCreacion = DateTime.Now, FechaModificacion = DateTime.Now
                        });
                    db.SaveChanges();
                    if (doc == 1) facturaId = orden.OrdenId;
                }
                return (almacen.AlmacenId, cliente.ClienteId, bien.BienServicioId, facturaId, marca);
            }
        }

        [Fact]
        public void DashboardAndRankingsCountTheSalesOfTheTest()
        {
            var v = Ventas();
            using (var db = new ApplicationDbContext())
            {
                var filtro = new Dictionary<string, object> { { "almacenId", v.almacenId } };
                var dashboard = new DashboardRepository(db);
                // Filtering by the test's own warehouse leaves a single day row that counts both
                // orders. That row is issued today, and user 1 shows as admin.
                var semana = Assert.Single(dashboard.ListarVentas(filtro).Result);
                Assert.Equal(2, semana.Cantidad);
                Assert.Equal("admin", semana.Usuario);
                Assert.Equal(DateTime.Today, semana.FechaEmision);
                // Dia runs from 1 to 7: DayOfWeek counts Sunday as 0, so Sunday is 1.
                Assert.Equal((int)DateTime.Today.DayOfWeek + 1, semana.Dia);
                var mes = Assert.Single(dashboard.ListarVentaMensual(filtro).Result);
                Assert.Equal(DateTime.Today.Month, mes.Mes);
                // The month's Promedio equals both orders' totals added together: subtotals of
                // 150000 + 100000 plus taxes of 27000 + 18000, which is 295000.
                Assert.Equal(250000m + 45000m, mes.Promedio);

                var score = new ReporteScoreRepository(db);
                // Both rankings add the units of both orders, 300000 + 200000. Single with a
                // predicate still allows other customers and products in the list.
                var cliente = Assert.Single(score.ListarTopCustomer(filtro), x => x.ClienteId == v.clienteId);
                Assert.Equal(500000m, cliente.Cantidad);
                Assert.Equal("CLIENTE " + v.marca, cliente.Denominacion);
                var producto = Assert.Single(score.ListarTopProducto(filtro), x => x.BienServicioId == v.bienServicioId);
                Assert.Equal(500000m, producto.Cantidad);
                Assert.Equal("P" + v.marca, producto.Codigo);

                // Without dates (parameters not sent): the procedure's defaults take every date.
                var utilidad = new ReporteRepository(db).ListarUtilidadAsync(new Dictionary<string, object> { { "almacenId", v.almacenId } }).Result.ToList();
                // There is one row per order line, four in all, and their units add up to 500000.
                Assert.Equal(4, utilidad.Count);
                Assert.All(utilidad, x => Assert.Equal("PEN", x.Moneda));
                Assert.Equal(500000m, utilidad.Sum(x => x.Cantidad));
            }
        }

        [Fact]
        public void FacturaBoletaGivesTheHeaderAndLinesOfASavedInvoice()
        {
            var v = Ventas();
            using (var db = new ApplicationDbContext())
            {
                // TotalVenta of 177000 is the factura's subtotal of 150000 plus tax of 27000. Its
                // lines are numbered 1 and 2 in the order they were inserted.
                var factura = new ComprobanteRepository(db).FacturaBoleta(new Dictionary<string, object> { { "ordenId", v.facturaId } }).Result;
                Assert.Equal("F001-" + v.marca, factura.IdDocumento);
                Assert.Equal("01", factura.TipoDocumento);
                Assert.Matches(@"^\d{4}-\d{2}-\d{2}$", factura.FechaEmision);
                Assert.Equal("PEN", factura.Moneda);
                Assert.Equal("CONTADO", factura.FormaPago[0].MedioPago);
                Assert.Equal("6", factura.Emisor.TipoDocumento);
                Assert.Equal("CLIENTE " + v.marca, factura.Receptor.NombreLegal);
                Assert.Equal("150122", factura.Receptor.Ubigeo);
                Assert.Equal(150000m + 27000m, factura.TotalVenta);
                Assert.Equal(new[] { 1, 2 }, factura.Items.Select(x => x.Id));
                Assert.All(factura.Items, x => Assert.Equal("P" + v.marca, x.CodigoItem));
                Assert.Equal(new[] { 120000m, 180000m }, factura.Items.Select(x => x.Cantidad));
                // The first line's ImporteTotal is 60000, from 120000 units at 0.5, and the
                // asserted tax of 10800 is 18 percent of that amount.
                Assert.Equal(10800m, factura.Items[0].Impuesto);
            }
            using (var db = new ApplicationDbContext())
            {
                // An order the procedure gives no header for is an error with a message, not a null.
                var sinCabecera = Assert.Throws<AggregateException>(() => new ComprobanteRepository(db).FacturaBoleta(new Dictionary<string, object> { { "ordenId", 0 } }).Result);
                // .Result wraps the repository's exception in an AggregateException, and the inner
                // exception must be ExceptionHandlers.
                Assert.IsType<belriVex.Common.ExceptionHandlers>(sinCabecera.InnerException);
            }
        }

        [Fact]
        public void ImportedProductGetsItsIdsAndStockAndIsListedByCodeAndDescription()
        {
            var marca = Marca();
            using (var db = new ApplicationDbContext())
            {
                // A subcategory and a detail category for the mark, saved in two steps so the
                // detail gets SubCategoriaId.
                var sub = db.SubCategoria.Add(new SubCategoria { CategoriaId = 1, Nombre = "SUB " + marca });
                db.SaveChanges();
                db.DetalleCategoria.Add(new DetalleCategoria { SubCategoriaId = sub.SubCategoriaId, Nombre = "DET " + marca });
                db.SaveChanges();
            }
            using (var db = new ApplicationDbContext())
            {
                var repositorio = new BienAlmacenRepository(db);
                // Import takes text for the tax type, unit, brand and currencies, and returns each
                // row with the ids it created. UND resolves to unit id 1.
                var fila = Assert.Single(repositorio.ImportarBienAlmacen(new List<BienAlmacenStore>
                {
                    new BienAlmacenStore
                    {
                        EmpresaId = 1, AlmacenId = 1, CodigoBarra = "I" + marca, CodigoComercial = "IC" + marca, Descripcion = "IMPORTADO ÑU " + marca,
                        NombreCorto = "IMP", TipoImpuesto = "10", UnidadMedida = "UND", CategoriaId = 1, Marca = "MARCA " + marca, MonedaCompra = "PEN",
                        MonedaVenta = "PEN", CostoCompraSinIgv = 10m, CostoCompraConIgv = 11.8m, PrecioVentaSinIgv = 15m, PrecioVentaConIgv = 17.7m, UsuarioCreacioId = 1
                    }
                }).Result);
                Assert.True(fila.BienServicioId > 0 && fila.BienAlmacenId > 0);
                Assert.Equal(1, fila.UnidadMedidadId);

                // Stock needs a movement header first. Its MovAlmacenId ties the initial-inventory
                // line of 7 units at 10 to that header.
                var cabecera = repositorio.InsertarMovimientoAlmacen(new BienMovimientoStore { AlmacenId = 1, PeriodEmpresaId = 1, PersonalId = 1, EstadoOperacionId = 1, Cantidad = 7, UsuarioCreacionId = 1 }).Result;
                Assert.True(cabecera.MovAlmacenId > 0);
                repositorio.InsertarInventarioInicial(new List<BienMovimientoStore>
                {
                    new BienMovimientoStore
                    {
                        MovAlmacenId = cabecera.MovAlmacenId, BienServicioId = fila.BienServicioId, UnidadMedidaId = fila.UnidadMedidadId, TipoMovimiento = "I",
                        Cantidad = 7, StockIngreso = 7, ValorUnitario = 10m, SubTotal = 70m, PeriodEmpresaId = 1, AlmacenId = 1, Estado = "A", UsuarioCreacionId = 1
                    }
                }).Wait();

                // Only the code is given: the other filters are not sent and the procedure's defaults apply.
                var porCodigo = Assert.Single(repositorio.ListarProductos(new Dictionary<string, object> { { "almacenId", 1 }, { "codigo", "i" + marca.ToLowerInvariant() } }).Result);
                Assert.Equal(fila.BienAlmacenId, porCodigo.BienAlmacenId);
                Assert.Equal(7m, porCodigo.StockSistema);
                Assert.Equal("MARCA " + marca, porCodigo.Marca);
                Assert.Equal(15m, porCodigo.PrecioVentaSn);
                // A lower-case fragment containing ñ matches the description "IMPORTADO ÑU …", so
                // case doesn't matter for that letter either.
                var porDescripcion = Assert.Single(repositorio.ListarProductos(new Dictionary<string, object> { { "almacenId", 1 }, { "descripcion", "ñu " + marca } }).Result);
                Assert.Equal(fila.BienServicioId, porDescripcion.BienServicioId);
                // With code and description sent together, both must match: the right code with a
                // wrong description lists nothing.
                Assert.Empty(repositorio.ListarProductos(new Dictionary<string, object> { { "almacenId", 1 }, { "codigo", "I" + marca }, { "descripcion", "OTRO" } }).Result);
            }
        }
    }
}
