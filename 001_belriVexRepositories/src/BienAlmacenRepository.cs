/*
 * Reads and writes BienAlmacen rows and the BienPrecio rows attached to them. A BienAlmacen row
 * links a BienServicio product to an Almacen and holds currencies, purchase and sale prices, stock
 * limits, and Url, Sku and Tag fields. Most read methods turn a dictionary of optional keys into
 * an Entity Framework filter and eager-load related entities, and several sort by
 * FechaModificacion descending and cap the count. InsertarBienAlmacen and UpdateBienAlmacen take a
 * BienServicio whose first BienAlmacen element carries the warehouse values, and build one price
 * row per TipoPrecio using system parameter 0002 as the dollar rate. The remaining methods call
 * stored procedures on the context's own connection and open and close it around each call.
 */
using belriVex.Common;
using belriVex.Domain;
using belriVex.Domain.StoreProcedure;
using belriVex.Infra.Data;
using belriVex.Infra.Factory;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Validation;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;

namespace belriVex.Repositories
{
    /// <summary>
    /// Repository for BienAlmacen that mixes LINQ to Entities queries with raw ADO.NET
    /// stored-procedure calls. Both kinds of access go through the same _applicationDbContext,
    /// which comes from RepositoryBase, so they share one context and one connection object.
    /// </summary>
    public class BienAlmacenRepository : RepositoryBase<BienAlmacen>, IBienAlmacenRepository
    {
        /// <summary>
        /// The context passed here reaches _applicationDbContext through the base class, and every
        /// method below depends on that context. A repository built on a disposed context fails on
        /// its first query.
        /// </summary>
        public BienAlmacenRepository(ApplicationDbContext applicationContext) : base(applicationContext)
        {
        }

        /// <summary>
        /// Returns one warehouse row by key, together with its Almacen and the product's category,
        /// subcategory, category detail, brand and accounting plan, all in a single query. First
        /// throws InvalidOperationException when the id matches nothing, so callers must pass an
        /// existing BienAlmacenId or handle that exception.
        /// </summary>
        public BienAlmacen BienAlmacenById(int bienAlmacenId)
        {
            var bienAlmacen = _applicationDbContext.BienAlmacen
               .Include(x => x.Almacen)
               .Include(x => x.BienServicio.DetalleCategoria)
               .Include(x => x.BienServicio.SubCategoria)
               .Include(x => x.BienServicio.Categoria)
               .Include(x => x.BienServicio.Marca)
               .Include(x => x.BienServicio.PlanContable)
               .Where(x => x.BienAlmacenId == bienAlmacenId)
               .First();

            return bienAlmacen;
        }

        /// <summary>
        /// Returns the first row matching the optional almacenId and bienServicioId keys. It loads
        /// currency, warehouse, brand and tax type with the row. The usual call passes both keys,
        /// which together pick the product's row in one warehouse.
        /// </summary>
        public async Task<BienAlmacen> GetBienAlmacen(Dictionary<string, object> parameters)
        {
            // The filter starts from a predicate that matches every row, and each key that is
            // present narrows it with And. A missing key simply adds no condition, so an empty
            // dictionary leaves the query unfiltered.
            var predicate = PredicateBuilder.True<BienAlmacen>();

            if (parameters.ContainsKey("almacenId"))
            {
                // Convert.ToInt32 accepts an int, a numeric string or a boxed number, turns a null
                // entry into 0, and throws FormatException for non-numeric text. The value is
                // copied into a local variable so the expression tree captures a plain int rather
                // than a dictionary lookup.
                var almacenId = Convert.ToInt32(parameters["almacenId"]);
                predicate = predicate.And(x => x.AlmacenId == almacenId);
            }
            if (parameters.ContainsKey("bienServicioId"))
            {
                var bienServicioId = Convert.ToInt32(parameters["bienServicioId"]);
                predicate = predicate.And(x => x.BienServicioId == bienServicioId);
            }

            var entity = _applicationDbContext.BienAlmacen
                .Include(a => a.Moneda)
                .Include(x => x.Almacen)
                .Include(x => x.BienServicio.Marca)
                .Include(x => x.BienServicio.TipoImpuesto)

                .Where(predicate);

            // FirstAsync throws when nothing matches. There is no ordering, so if the keys allow
            // several rows, which one comes back is left to the database.
            return await entity.FirstAsync();
        }

        /// <summary>
        /// Creates a product and its first warehouse row in three saves. First it saves the
        /// BienServicio, then a BienAlmacen built from the incoming values, then one BienPrecio per
        /// TipoPrecio. Each save commits on its own, so an error in a later step leaves the rows
        /// from earlier saves in place.
        /// </summary>
        public async Task InsertarBienAlmacen(BienServicio bienServicio)
        {
            // The incoming collection must hold at least one element, or First throws before
            // anything is written. Only that first element is used; any further warehouse entries
            // are ignored.
            BienAlmacen bienAlmacenes = (BienAlmacen)bienServicio.BienAlmacen.First();
            // The collection is cleared before Add because Add attaches the whole object graph.
            // Left in place, the incoming child rows would be inserted along with the product, and
            // the warehouse row built below would be inserted a second time.
            bienServicio.BienAlmacen = null;

            // Single throws unless exactly one ParametroSistema row has Codigo 0002 after
            // trimming. Reading it before the first save means a missing or duplicated rate
            // parameter stops the insert before any row exists.
            var tipoCambioDolar = _applicationDbContext.ParametroSistema
                .Single(x => x.Codigo.Trim() == "0002");

            // Add returns the same instance that was passed in. After the save, both modelServicio
            // and bienServicio carry the BienServicioId generated by the database.
            var modelServicio = _applicationDbContext.BienServicio.Add(bienServicio); //Bien Servicio
            // This save must come first, because the warehouse row below needs the generated
            // BienServicioId as its foreign key.
            await _applicationDbContext.SaveChangesAsync();

            // Prices, currencies, costs and Url, Sku and Tag fields come from the incoming
            // warehouse entry. Weights, stock limits, notes and audit fields come from the product
            // itself. Pagina gets the new product id appended, so a Pagina of "laptop" with
            // generated id 57 is stored as "laptop-57".
            BienAlmacen bienAlmacen = new BienAlmacen()
            {
                MonedaId = bienAlmacenes.MonedaId,
                MonedaVentaId = bienAlmacenes.MonedaVentaId,
                BienServicioId = modelServicio.BienServicioId,
                AlmacenId = bienAlmacenes.AlmacenId,
                PrecioCompraSn = bienAlmacenes.PrecioCompraSn,
                PrecioCompraInc = bienAlmacenes.PrecioCompraInc,
                MargenLista = bienAlmacenes.MargenLista,
                PrecioVentaSn = bienAlmacenes.PrecioVentaSn,
                PrecioVentaInc = bienAlmacenes.PrecioVentaInc,
                PesoNeto = bienServicio.PesoNeto,
                PesoBruto = bienServicio.PesoBruto,
                StockMinimo = bienServicio.StockMinimo,
                StockMaximo = bienServicio.StockMaximo,
                PorcentajePasarela = bienAlmacenes.PorcentajePasarela,
                CostoAdicionalDolar = bienAlmacenes.CostoAdicionalDolar,
                CostoAdicionalSoles = bienAlmacenes.CostoAdicionalSoles,
                Observacion = bienServicio.Observacion,
                UsuarioCreacionId = bienServicio.UsuarioCreacionId,
                FechaCreacion = bienServicio.FechaCreacion,
                UsuarioModificacionId = bienServicio.UsuarioModificacionId,
                FechaModificacion = bienServicio.FechaModificacion,
                Ecommerce = bienAlmacenes.Ecommerce,
                CostoDelivery = bienAlmacenes.CostoDelivery,
                CostoDolar = bienAlmacenes.CostoDolar,
                CostoDolarIgv = bienAlmacenes.CostoDolarIgv,
                Pasarela = bienAlmacenes.Pasarela,
                Url = bienAlmacenes.Url,
                Pagina = bienAlmacenes.Pagina + "-" + bienServicio.BienServicioId,
                Sku = bienAlmacenes.Sku,
                Tag = bienAlmacenes.Tag
            };
            // The second save assigns BienAlmacenId, which every BienPrecio created below points
            // to.
            var bienAlmacenLast = _applicationDbContext.BienAlmacen.Add(bienAlmacen); //Bien Almacen
            await _applicationDbContext.SaveChangesAsync();

            var bienPrecios = new List<BienPrecio>();

            // Builds one price row for every price type in the table, so adding a TipoPrecio
            // changes how many rows each new product gets. With no price types at all, the list
            // stays empty and the final save writes nothing.
            foreach (var itemTipoPrecio in _applicationDbContext.TipoPrecio.ToList())
            {
                // Price type code 01 is the only one seeded with the sale prices. Every other type
                // starts with zero prices and a zero margin.
                var isMenorPresio = itemTipoPrecio.Codigo == "01" ? true : false;

                // The dollar price is the tax-inclusive sale price divided by the 0002 rate. A
                // PrecioVentaInc of 37.50 with a ValorNumerico of 3.75 stores 10.00. A rate of
                // zero makes this division throw DivideByZeroException, even for types other than
                // 01, because the divisor is only computed when isMenorPresio is true.
                var entityBien = new BienPrecio()
                {
                    TipoPrecioId = itemTipoPrecio.TipoPrecioId,
                    BienAlmacenId = bienAlmacenLast.BienAlmacenId,
                    Margen = 0,
                    PrecioSinIgv = isMenorPresio ? bienAlmacen.PrecioVentaSn : 0,
                    PrecioNacional = isMenorPresio ? bienAlmacen.PrecioVentaInc : 0,
                    PrecioDolares = isMenorPresio ? (bienAlmacen.PrecioVentaInc / Convert.ToDecimal(tipoCambioDolar.ValorNumerico)) : 0
                };

                bienPrecios.Add(entityBien);
            }

            // All price rows are added at once and written by one SaveChanges. A failure here
            // leaves the product and warehouse rows already saved without prices.
            _applicationDbContext.BienPrecio.AddRange(bienPrecios);
            await _applicationDbContext.SaveChangesAsync();
        }

        /// <summary>
        /// General search over warehouse rows. Text keys match substrings, translated to SQL LIKE
        /// '%value%', and id keys match exactly; all supplied keys must hold together. Unrecognised
        /// keys are ignored.
        /// </summary>
        public IEnumerable<BienAlmacen> ListarBienAlmacen(Dictionary<string, object> parameterList)
        {
            var predicate = PredicateBuilder.True<BienAlmacen>();

            if (parameterList.ContainsKey("codigo"))
            {
                string value = Convert.ToString(parameterList["codigo"]);
                // A single codigo value is searched in the internal code, the commercial code and
                // the manufacturer code. A row matches if any one of the three contains it, and
                // the whole group is then ANDed with the other keys.
                predicate = predicate.And(x => x.BienServicio.Codigo.Contains(value)
                    || x.BienServicio.CodigoComercial.Contains(value)
                    || x.BienServicio.CodigoFabricante.Contains(value)
                    );
            }
            if (parameterList.ContainsKey("descripcion"))
            {
                string value = Convert.ToString(parameterList["descripcion"]);
                predicate = predicate.And(x => x.BienServicio.Descripcion.Contains(value));
            }
            if (parameterList.ContainsKey("marca"))
            {
                string value = Convert.ToString(parameterList["marca"]);
                // Brand filtering goes through the product's Marca navigation and compares the
                // brand's Nombre. The match is on the name text, not on MarcaId.
                predicate = predicate.And(x => x.BienServicio.Marca.Nombre.Contains(value));
            }
            if (parameterList.ContainsKey("almacenId"))
            {
                int value = Convert.ToInt32(parameterList["almacenId"]);
                predicate = predicate.And(x => x.AlmacenId == value);
            }
            if (parameterList.ContainsKey("bienAlmacenId"))
            {
                int value = Convert.ToInt32(parameterList["bienAlmacenId"]);
                predicate = predicate.And(x => x.BienAlmacenId == value);
            }
            if (parameterList.ContainsKey("bienServicioId"))
            {
                int value = Convert.ToInt32(parameterList["bienServicioId"]);
                predicate = predicate.And(x => x.BienServicioId == value);
            }

            // Loads prices, stock balances, images, unit, tax type and accounting plan with each
            // row. Rows are ordered newest FechaModificacion first, and only the 200 most recently
            // modified matches are returned.
            var entity = _applicationDbContext.BienAlmacen
                .Include(a => a.Moneda)
                .Include(x => x.Almacen)
                .Include(x => x.BienServicio.Marca)
                .Include(x => x.BienPrecio)
                .Include(x => x.BienServicio.TipoImpuesto)
                .Include(x => x.BienServicio.UnidadMedida)
                .Include(x=>x.BienServicio.PlanContable)
                .Include(x => x.BienServicio.MovimientoAlmacenSaldo)
                .Include(x => x.BienServicio.BienImagen)
                .Where(predicate).OrderByDescending(x => x.FechaModificacion).Take(200);

            // ToList runs the query synchronously. Nothing touches the database until this call.
            return entity.ToList();
        }

        /// <summary>
        /// Point-of-sale variant of the search. It filters commercial code separately from codigo,
        /// accepts brand and category ids, and has a free-text query key. It returns at most 100
        /// rows, most recently modified first.
        /// </summary>
        public IEnumerable<BienAlmacen> ListarBienAlmacenPOS(Dictionary<string, object> parameterList)
        {
            var predicate = PredicateBuilder.True<BienAlmacen>();

            if (parameterList.ContainsKey("codigo"))
            {
                string value = Convert.ToString(parameterList["codigo"]);
                // Here codigo checks only the internal Codigo. The commercial code has its own
                // codigoComercial key just below.
                predicate = predicate.And(x => x.BienServicio.Codigo.Contains(value));
            }
            if (parameterList.ContainsKey("codigoComercial"))
            {
                string value = Convert.ToString(parameterList["codigoComercial"]);
                predicate = predicate.And(x => x.BienServicio.CodigoComercial.Contains(value));
            }
            if (parameterList.ContainsKey("descripcion"))
            {
                string value = Convert.ToString(parameterList["descripcion"]);
                predicate = predicate.And(x => x.BienServicio.Descripcion.Contains(value));
            }
            if (parameterList.ContainsKey("marca"))
            {
                string value = Convert.ToString(parameterList["marca"]);
                predicate = predicate.And(x => x.BienServicio.Marca.Nombre.Contains(value));
            }
            // marcaId compares the brand id exactly. It can be combined with the marca text key,
            // and then both conditions must hold.
            if (parameterList.ContainsKey("marcaId"))
            {
                int value = Convert.ToInt32(parameterList["marcaId"]);
                predicate = predicate.And(x => x.BienServicio.MarcaId == value);
            }
            if (parameterList.ContainsKey("categoriaId"))
            {
                int value = Convert.ToInt32(parameterList["categoriaId"]);
                predicate = predicate.And(x => x.BienServicio.CategoriaId == value);
            }
            if (parameterList.ContainsKey("almacenId"))
            {
                int value = Convert.ToInt32(parameterList["almacenId"]);
                predicate = predicate.And(x => x.AlmacenId == value);
            }
            if (parameterList.ContainsKey("bienAlmacenId"))
            {
                int value = Convert.ToInt32(parameterList["bienAlmacenId"]);
                predicate = predicate.And(x => x.BienAlmacenId == value);
            }
            if (parameterList.ContainsKey("bienServicioId"))
            {
                int value = Convert.ToInt32(parameterList["bienServicioId"]);
                predicate = predicate.And(x => x.BienServicioId == value);
            }
            // The query key matches a substring of the short name, the description or the
            // commercial code. Any one of them is enough, so "usb" finds a row whose NombreCorto
            // or Descripcion contains it.
            if (parameterList.ContainsKey("query"))
            {
                string value = Convert.ToString(parameterList["query"]);
                predicate = predicate.And(x => x.BienServicio.NombreCorto.Contains(value)
                                            || x.BienServicio.Descripcion.Contains(value)
                                            || x.BienServicio.CodigoComercial.Contains(value)
                                            );
            }

            // Same eager loads as the general search, but capped at 100 rows.
            var entity = _applicationDbContext.BienAlmacen
                .Include(a => a.Moneda)
                .Include(x => x.Almacen)
                .Include(x => x.BienServicio.Marca)
                .Include(x => x.BienPrecio)
                .Include(x => x.BienServicio.TipoImpuesto)
                .Include(x => x.BienServicio.UnidadMedida)
                .Include(x => x.BienServicio.PlanContable)
                .Include(x => x.BienServicio.MovimientoAlmacenSaldo)
                .Include(x => x.BienServicio.BienImagen)
                .Where(predicate).OrderByDescending(x => x.FechaModificacion).Take(100);

            return entity.ToList();
        }

        /// <summary>
        /// Overload that searches descriptions in a single warehouse. It loads only the warehouse
        /// and product. The query has no OrderBy, so which 100 rows come back when more match is
        /// decided by the database.
        /// </summary>
        public async Task<IEnumerable<BienAlmacen>> ListarBienAlmacen(string query, int almacenId)
        {
            // Contains with a null query cannot build a LIKE pattern, so callers are expected to
            // pass text. An empty string matches every non-null description.
            var entity = _applicationDbContext.BienAlmacen
                .Include(x => x.Almacen)
                .Include(x => x.BienServicio)
                .Where(x => x.BienServicio.Descripcion.Contains(query) && x.AlmacenId == almacenId).Take(100);

            return await entity.ToListAsync();
        }

        /// <summary>
        /// Lighter lookup for choosing products. It loads only warehouse, brand and unit of
        /// measure, accepts the same optional keys as the other searches plus query, and returns up
        /// to 250 rows, most recently modified first.
        /// </summary>
        public async Task<IEnumerable<BienAlmacen>> ListarBienServicio(Dictionary<string, object> parameters)
        {
            var predicate = PredicateBuilder.True<BienAlmacen>();

            if (parameters.ContainsKey("codigo"))
            {
                var value = Convert.ToString(parameters["codigo"]);
                predicate = predicate.And(x => x.BienServicio.Codigo.Contains(value));
            }
            if (parameters.ContainsKey("descripcion"))
            {
                var value = Convert.ToString(parameters["descripcion"]);
                predicate = predicate.And(x => x.BienServicio.Descripcion.Contains(value));
            }
            if (parameters.ContainsKey("marca"))
            {
                var value = Convert.ToString(parameters["marca"]);
                predicate = predicate.And(x => x.BienServicio.Marca.Nombre.Contains(value));
            }
            if (parameters.ContainsKey("marcaId"))
            {
                var value = Convert.ToInt32(parameters["marcaId"]);
                predicate = predicate.And(x => x.BienServicio.MarcaId == value);
            }
            if (parameters.ContainsKey("almacenId"))
            {
                var value = Convert.ToInt32(parameters["almacenId"]);
                predicate = predicate.And(x => x.AlmacenId == value);
            }
            if (parameters.ContainsKey("bienServicioId"))
            {
                var value = Convert.ToInt32(parameters["bienServicioId"]);
                predicate = predicate.And(x => x.BienServicioId == value);
            }
            if (parameters.ContainsKey("bienAlmacenId"))
            {
                var value = Convert.ToInt32(parameters["bienAlmacenId"]);
                predicate = predicate.And(x => x.BienAlmacenId == value);
            }
            if (parameters.ContainsKey("query"))
            {
                string value = Convert.ToString(parameters["query"]);
                predicate = predicate.And(x => x.BienServicio.NombreCorto.Contains(value)
                                            || x.BienServicio.Descripcion.Contains(value)
                                            || x.BienServicio.CodigoComercial.Contains(value)
                                            );
            }

            // The smaller Include list keeps this query narrower than ListarBienAlmacen. Prices
            // and stock balances are not loaded on these rows.
            var entity = _applicationDbContext.BienAlmacen
                .Include(x => x.Almacen)
                .Include(x => x.BienServicio.Marca)
                .Include(x => x.BienServicio.UnidadMedida)
                .Where(predicate).OrderByDescending(x => x.FechaModificacion).Take(250);

            return await entity.ToListAsync();
        }

        /// <summary>
        /// Quick-sale search. It is filtered only by warehouse and by a query matched against short
        /// name or description, and it loads prices, currency, stock balances and images.
        /// </summary>
        public async Task<IEnumerable<BienAlmacen>> ListarVentaRapida(Dictionary<string, object> parameters)
        {
            var predicate = PredicateBuilder.True<BienAlmacen>();

            if (parameters.ContainsKey("almacenId"))
            {
                int value = Convert.ToInt32(parameters["almacenId"]);
                predicate = predicate.And(x => x.AlmacenId == value);
            }

            if (parameters.ContainsKey("query"))
            {
                string value = Convert.ToString(parameters["query"]);
                predicate = predicate.And(x => x.BienServicio.NombreCorto.Contains(value)
                                            || x.BienServicio.Descripcion.Contains(value)
                                            );
            }

            // Only the eight most recently modified matches are returned, so a broad query shows a
            // short list rather than the full result.
            var entity = _applicationDbContext.BienAlmacen
                .Include(x => x.Almacen)
                .Include(x => x.BienServicio.Marca)
                .Include(x => x.BienPrecio)
                .Include(x => x.Moneda)
                .Include(x => x.BienServicio.UnidadMedida)
                .Include(x => x.BienServicio.PlanContable)
                .Include(x => x.BienServicio.MovimientoAlmacenSaldo)
                .Include(x => x.BienServicio.BienImagen)
                .Where(predicate).OrderByDescending(x => x.FechaModificacion).Take(8);

            return await entity.ToListAsync();
        }

        /// <summary>
        /// Runs stored procedure dbo.sps_actualizar_bien for a warehouse and a company, over the
        /// context's connection instead of through Entity Framework.
        /// </summary>
        public BienAlmacen RefrecarBienes(Dictionary<string, object> parameters)
        {
            using (var cmd = _applicationDbContext.Database.Connection.CreateCommand())
            {
                // A missing key is sent as 0, so the procedure receives 0 for any id the caller
                // leaves out.
                var almacenId = parameters.ContainsKey("almacenId") ? Convert.ToInt32(parameters["almacenId"]) : 0;
                var empresaId = parameters.ContainsKey("empresaId") ? Convert.ToInt32(parameters["empresaId"]) : 0;

                // The connection is opened explicitly because an ADO.NET command cannot run on a
                // closed connection. Open throws InvalidOperationException if the connection is
                // already open, for example while another reader or transaction holds it.
                cmd.Connection.Open();
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add(new SqlParameter("@almacen_id", almacenId));
                cmd.Parameters.Add(new SqlParameter("@empresa_id", empresaId));
                cmd.CommandText = "dbo.sps_actualizar_bien";

                var script = cmd.ExecuteNonQuery();
                // Closing the connection here puts it back in the closed state. Later Entity
                // Framework calls on this context then open and close it themselves.
                cmd.Connection.Close();
            }
            return null;
        }

        /// <summary>
        /// Updates a product and its row in one warehouse inside a database transaction, then makes
        /// sure a price row exists for every TipoPrecio. The product fields are saved first and the
        /// warehouse row and price rows after, so a validation error in any save rolls back all of
        /// them.
        /// </summary>
        public async Task UpdateBienAlmacen(BienServicio bienServicio, int almacenId)
        {
            // The transaction is begun on the context. Every SaveChanges and query below runs
            // inside it until Commit. If an exception other than the caught one escapes, the using
            // block disposes the uncommitted transaction, and the work is discarded.
            using (var dbTransaction = _applicationDbContext.Database.BeginTransaction())
            {
                try
                {
                    var bienAlmacenes = (BienAlmacen)bienServicio.BienAlmacen.First();

                    var empresaParam = _applicationDbContext.ParametroSistema.Single(x => x.Codigo.Trim() == "0001");
                    // Single throws if the 0002 parameter is missing or duplicated. That exception
                    // is not the caught type, so it propagates and the transaction is disposed
                    // without commit.
                    var tipoCambioDolar = _applicationDbContext.ParametroSistema.Single(x => x.Codigo.Trim() == "0002");

                    // Loads the stored product by id and copies the editable fields from the
                    // incoming object onto it. If the id matches nothing, the list is empty and no
                    // product fields change.
                    _applicationDbContext.BienServicio.Where(x => x.BienServicioId == bienServicio.BienServicioId).ToList().ForEach(b =>
                    {
                        b.Codigo = bienServicio.Codigo;
                        b.LineaId = bienServicio.LineaId;
                        b.EmpresaId = bienServicio.EmpresaId;
                        b.CodigoComercial = bienServicio.CodigoComercial;
                        b.CodigoFabricante = bienServicio.CodigoFabricante;
                        b.Garantia = bienServicio.Garantia;
                        b.Descripcion = bienServicio.Descripcion;
                        b.Nombre = bienServicio.Nombre;
                        b.NombreCorto = bienServicio.NombreCorto;
                        b.CategoriaId = bienServicio.CategoriaId;
                        b.SubCategoriaId = bienServicio.SubCategoriaId;
                        b.DetalleCategoriaId = bienServicio.DetalleCategoriaId;
                        b.PlanContableId = bienServicio.PlanContableId;
                        b.TipoExistenciaId = bienServicio.TipoExistenciaId;
                        b.TipoImpuestoId = bienServicio.TipoImpuestoId;
                        b.UnidadMedidaId = bienServicio.UnidadMedidaId;
                        b.GrupoId = bienServicio.GrupoId;
                        b.ClienteId = bienServicio.ClienteId;
                        b.Existencias = bienServicio.Existencias;
                        b.Modelo = bienServicio.Modelo;
                        b.MarcaId = bienServicio.MarcaId;
                        b.TipoBienId = bienServicio.TipoBienId;
                        b.Procedencia = bienServicio.Procedencia;
                        // Price, weight and stock fields on the product are reset to zero. The
                        // incoming weights and stock limits are written to the warehouse row below
                        // instead.
                        b.PrecioUnitario = 0;
                        b.PrecioVenta = 0;
                        b.PesoNeto = 0;
                        b.PesoBruto = 0;
                        b.StockMinimo = 0;
                        b.StockMaximo = 0;
                        b.Observacion = bienServicio.Observacion;
                        b.Busqueda = bienServicio.Busqueda;
                        b.FechaModificacion = DateTime.Now;
                    });
                    // Saves the product changes within the open transaction before the warehouse
                    // rows are loaded.
                    await _applicationDbContext.SaveChangesAsync();

                    // Obtenemos el bien-almacen actual
                    var bienALmacen = _applicationDbContext.BienAlmacen.Where(x => x.BienServicioId == bienServicio.BienServicioId && x.AlmacenId == almacenId).ToList();

                    // Each matching row for this product in the given warehouse gets the incoming
                    // values. With no match, nothing below runs and no price rows are created or
                    // changed.
                    bienALmacen.ForEach(b => {

                        // Every value is read again from the first element of the incoming
                        // collection. That collection must not be empty, or First throws
                        // InvalidOperationException, which the catch below does not handle.
                        b.MonedaId = ((BienAlmacen)bienServicio.BienAlmacen.First()).MonedaId;
                        b.MonedaVentaId = ((BienAlmacen)bienServicio.BienAlmacen.First()).MonedaVentaId;
                        b.PesoNeto = bienServicio.PesoNeto;
                        b.PesoBruto = bienServicio.PesoBruto;           
                        b.StockMinimo = bienServicio.StockMinimo;
                        b.StockMaximo = bienServicio.StockMaximo;
                        b.PrecioCompraSn = ((BienAlmacen)bienServicio.BienAlmacen.First()).PrecioCompraSn;
                        b.PrecioCompraInc = ((BienAlmacen)bienServicio.BienAlmacen.First()).PrecioCompraInc;
                        b.MargenLista = ((BienAlmacen)bienServicio.BienAlmacen.First()).MargenLista;
                        b.PrecioVentaSn = ((BienAlmacen)bienServicio.BienAlmacen.First()).PrecioVentaSn;
                        b.PrecioVentaInc = ((BienAlmacen)bienServicio.BienAlmacen.First()).PrecioVentaInc;
                        b.PorcentajePasarela = ((BienAlmacen)bienServicio.BienAlmacen.First()).PorcentajePasarela;
                        b.CostoAdicionalDolar = ((BienAlmacen)bienServicio.BienAlmacen.First()).CostoAdicionalDolar;
                        b.CostoAdicionalSoles = ((BienAlmacen)bienServicio.BienAlmacen.First()).CostoAdicionalSoles;
                        b.CostoDelivery = ((BienAlmacen)bienServicio.BienAlmacen.First()).CostoDelivery;
                        b.CostoDolar = ((BienAlmacen)bienServicio.BienAlmacen.First()).CostoDolar;
                        b.CostoDolarIgv = ((BienAlmacen)bienServicio.BienAlmacen.First()).CostoDolarIgv;
                        b.Pasarela = ((BienAlmacen)bienServicio.BienAlmacen.First()).Pasarela;
                        b.Observacion = bienServicio.Observacion;
                        b.FechaModificacion = DateTime.Now;
                        b.Ecommerce = ((BienAlmacen)bienServicio.BienAlmacen.First()).Ecommerce;
                        b.Url = ((BienAlmacen)bienServicio.BienAlmacen.First()).Url;
                        // FirstOrDefault reads the same first element here. The First calls on the
                        // lines above have already thrown if the collection is empty.
                        b.Pagina = ((BienAlmacen)bienServicio.BienAlmacen.FirstOrDefault()).Pagina;
                        b.Sku = ((BienAlmacen)bienServicio.BienAlmacen.First()).Sku;
                        b.Tag = ((BienAlmacen)bienServicio.BienAlmacen.First()).Tag;

                        //Insertar y/o Actualizar precios
                        var lstTipoPrecio = _applicationDbContext.TipoPrecio.Select(x => x.TipoPrecioId).ToList();

                        // The price-type ids are re-read once for each warehouse row, and each id
                        // is then checked against that row's existing prices.
                        foreach (var tipoPrecioId in lstTipoPrecio)
                        {
                            var bienPrecioExiste = _applicationDbContext.BienPrecio
                                .Where(x => x.TipoPrecioId == tipoPrecioId && x.BienAlmacenId == b.BienAlmacenId)
                                .FirstOrDefault();

                            // A missing price row is created with the full sale prices whatever
                            // its type. With PrecioVentaInc 118.00 and a rate of 3.70,
                            // PrecioDolares becomes about 31.89.
                            if (bienPrecioExiste == null)
                            {
                                var entityBien = new BienPrecio()
                                {
                                    TipoPrecioId = tipoPrecioId,
                                    BienAlmacenId = b.BienAlmacenId,
                                    Margen = 0,
                                    PrecioSinIgv = b.PrecioVentaSn,
                                    PrecioNacional = b.PrecioVentaInc,
                                    PrecioDolares = (b.PrecioVentaInc / Convert.ToDecimal(tipoCambioDolar.ValorNumerico))
                                };
                                _applicationDbContext.BienPrecio.Add(entityBien);
                                // The synchronous SaveChanges runs on the same context and
                                // transaction, so the new row becomes part of the pending commit.
                                _applicationDbContext.SaveChanges();
                            }
                            else
                            {
                                // An existing row is updated only when its TipoPrecio code is 01.
                                // For any other type the filter finds nothing, and that row's
                                // margin and prices are left unchanged.
                                _applicationDbContext.BienPrecio.Where(x => x.BienPrecioId == bienPrecioExiste.BienPrecioId && x.TipoPrecio.Codigo.Equals("01")).ToList().ForEach(c =>
                                {
                                    c.Margen = 0;
                                    c.PrecioSinIgv = b.PrecioVentaSn;
                                    c.PrecioNacional = b.PrecioVentaInc;
                                    c.PrecioDolares = (b.PrecioVentaInc / Convert.ToDecimal(tipoCambioDolar.ValorNumerico));
                                });
                                _applicationDbContext.SaveChanges();
                            }
                        }
                    });
                    // This final save writes the warehouse-row field changes made in the ForEach.
                    // Commit then makes the product, warehouse and price changes permanent
                    // together.
                    await _applicationDbContext.SaveChangesAsync();
                    dbTransaction.Commit();
                }
                catch (DbEntityValidationException dbEx)
                {
                    // The rollback undoes every save made in this transaction. The validation
                    // messages from the base class are then rethrown as a plain Exception, which
                    // drops the original exception type.
                    dbTransaction.Rollback();
                    throw new Exception(base.GetEntityValidationErrorMessage(dbEx));
                }
            }
        }

        /// <summary>
        /// Returns warehouse rows with their tax type and price rows for a set of product ids,
        /// optionally limited to one warehouse. There is no cap and no ordering, so every match is
        /// returned.
        /// </summary>
        public async Task<IEnumerable<BienAlmacen>> ListarBienPrecios(Dictionary<string, object> parameters)
        {
            var predicate = PredicateBuilder.True<BienAlmacen>();

            if (parameters.ContainsKey("listBienServ"))
            {
                // The value must be a List<int>, or the cast throws InvalidCastException. Contains
                // on the list becomes a SQL IN over its ids, and an empty list matches no rows.
                var valueLst = (List<int>)parameters["listBienServ"];
                predicate = predicate.And(x => valueLst.Contains(x.BienServicioId));
            }

            if (parameters.ContainsKey("almacenId"))
            {
                var value = Convert.ToInt32(parameters["almacenId"]);
                predicate = predicate.And(x => x.AlmacenId == value);
            }

            // The rows come back in database order with no Take, so the result grows with the size
            // of the id list.
            var entity = _applicationDbContext.BienAlmacen
                .Include(x => x.Almacen).Include(a => a.BienServicio.TipoImpuesto)
                .Include(a => a.BienPrecio).Where(predicate);

            return await entity.ToListAsync();
        }

        /// <summary>
        /// Search used for valued stock. It takes the same keys as the general search, except that
        /// codigo matches only the internal code, and it returns up to 500 rows, most recently
        /// modified first.
        /// </summary>
        public IEnumerable<BienAlmacen> ListarStockValorizado(Dictionary<string, object> parameterList)
        {
            var predicate = PredicateBuilder.True<BienAlmacen>();

            if (parameterList.ContainsKey("codigo"))
            {
                string value = Convert.ToString(parameterList["codigo"]);
                predicate = predicate.And(x => x.BienServicio.Codigo.Contains(value));
            }
            if (parameterList.ContainsKey("descripcion"))
            {
                string value = Convert.ToString(parameterList["descripcion"]);
                predicate = predicate.And(x => x.BienServicio.Descripcion.Contains(value));
            }
            if (parameterList.ContainsKey("marca"))
            {
                string value = Convert.ToString(parameterList["marca"]);
                predicate = predicate.And(x => x.BienServicio.Marca.Nombre.Contains(value));
            }
            if (parameterList.ContainsKey("almacenId"))
            {
                int value = Convert.ToInt32(parameterList["almacenId"]);
                predicate = predicate.And(x => x.AlmacenId == value);
            }
            if (parameterList.ContainsKey("bienAlmacenId"))
            {
                int value = Convert.ToInt32(parameterList["bienAlmacenId"]);
                predicate = predicate.And(x => x.BienAlmacenId == value);
            }
            if (parameterList.ContainsKey("bienServicioId"))
            {
                int value = Convert.ToInt32(parameterList["bienServicioId"]);
                predicate = predicate.And(x => x.BienServicioId == value);
            }

                // The first Include goes from the row to its product and then to all of that
                // product's warehouse rows and their prices. Each result therefore also carries
                // the prices held in other warehouses.
                var entity = _applicationDbContext.BienAlmacen
                .Include(x => x.BienServicio.BienAlmacen.Select(a => a.BienPrecio))
                .Include(x => x.Almacen)
                .Include(x => x.BienServicio.Marca)
                .Include(a => a.BienServicio.UnidadMedida)
                .Include(x=>x.BienServicio.PlanContable)
                .Include(a => a.BienPrecio)
                .Where(predicate).OrderByDescending(x => x.FechaModificacion).Take(500);

            return entity.ToList();
        }

        /// <summary>
        /// Lists rows from stored procedure dbo.spl_listar_bien_almacen for one warehouse, mapping
        /// each record through LlenarEntidad. A missing almacenId is sent as 0.
        /// </summary>
        public async Task<IEnumerable<BienServicioStore>> ListarBienAlmacenStore(Dictionary<string, object> parameters)
        {
            List<BienServicioStore> listaEntidad = new List<BienServicioStore>();
            BienServicioStore entidad = null;

            using (var cmd = _applicationDbContext.Database.Connection.CreateCommand())
            {
                var almacenId = parameters.ContainsKey("almacenId") ? Convert.ToInt32(parameters["almacenId"]) : 0;

                cmd.Connection.Open();
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add(new SqlParameter("@almacen_id", almacenId));
                cmd.CommandText = "dbo.spl_listar_bien_almacen";

                var script = await cmd.ExecuteReaderAsync();
                // Read advances one record per loop until the reader is exhausted. Each record
                // becomes one BienServicioStore in procedure order.
                while (script.Read())
                {
                    entidad = LlenarEntidad(script);
                    listaEntidad.Add(entidad);
                }

                cmd.Connection.Close();
            }
            return listaEntidad;
        }

        /// <summary>
        /// Imports a batch of products into warehouses by running dbo.spi_import_almacen once per
        /// entry. Each input object receives the product, warehouse-row and unit ids the procedure
        /// reports, and the same objects are returned in input order. An empty input returns an
        /// empty list without touching the database.
        /// </summary>
        public async Task<List<BienAlmacenStore>> ImportarBienAlmacen(List<BienAlmacenStore> entidads)
        {
            var listBien = new List<BienAlmacenStore>();

            using (var cmd = _applicationDbContext.Database.Connection.CreateCommand())
            {
                foreach (var entidad in entidads)
                {
                    // Command type and text are set on every pass. Setting them again on the
                    // reused command has no other effect.
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.CommandText = "dbo.spi_import_almacen";
                    // These three parameters are outputs initialised to 0. The procedure writes
                    // the ids it used or created into them.
                    cmd.Parameters.Add(new SqlParameter("@bien_servicio_id", SqlDbType.Int) { Direction = ParameterDirection.Output, Value = 0 });
                    cmd.Parameters.Add(new SqlParameter("@bien_almacen_id", SqlDbType.Int) { Direction = ParameterDirection.Output, Value = 0 });
                    cmd.Parameters.Add(new SqlParameter("@unidad_medida_id", SqlDbType.Int) { Direction = ParameterDirection.Output, Value = 0 });
                    cmd.Parameters.Add(new SqlParameter("@empresa_id", entidad.EmpresaId));
                    cmd.Parameters.Add(new SqlParameter("@almacen_id", entidad.AlmacenId));
                    cmd.Parameters.Add(new SqlParameter("@cod_barra", entidad.CodigoBarra));
                    cmd.Parameters.Add(new SqlParameter("@codigo_com", entidad.CodigoComercial));
                    cmd.Parameters.Add(new SqlParameter("@descripcion", entidad.Descripcion));
                    cmd.Parameters.Add(new SqlParameter("@nombre_corto", entidad.NombreCorto));
                    cmd.Parameters.Add(new SqlParameter("@tipo_impuesto", entidad.TipoImpuesto));
                    cmd.Parameters.Add(new SqlParameter("@unidad_medida", entidad.UnidadMedida));
                    cmd.Parameters.Add(new SqlParameter("@plan_conta_id", entidad.PlanContableId));
                    cmd.Parameters.Add(new SqlParameter("@categoria_id", entidad.CategoriaId));
                    cmd.Parameters.Add(new SqlParameter("@tipo_existencia_id", entidad.TipoExistenciaId));
                    cmd.Parameters.Add(new SqlParameter("@linea_id", entidad.LineaId));
                    cmd.Parameters.Add(new SqlParameter("@tipo_bien_id", entidad.TipoBienId));
                    cmd.Parameters.Add(new SqlParameter("@tipo_bien", entidad.TipoBien));
                    cmd.Parameters.Add(new SqlParameter("@marca_id", entidad.MarcaId));
                    cmd.Parameters.Add(new SqlParameter("@marca", entidad.Marca));
                    cmd.Parameters.Add(new SqlParameter("@cliente_id", entidad.ClienteId));
                    cmd.Parameters.Add(new SqlParameter("@moneda_comp", entidad.MonedaCompra));
                    cmd.Parameters.Add(new SqlParameter("@moneda_vent", entidad.MonedaVenta));
                    cmd.Parameters.Add(new SqlParameter("@procedencia", entidad.Procendencia));
                    cmd.Parameters.Add(new SqlParameter("@modelo", entidad.Modelo));
                    cmd.Parameters.Add(new SqlParameter("@existencia", entidad.Existencia));
                    cmd.Parameters.Add(new SqlParameter("@precio_unitario", entidad.PrecioUnitario));
                    cmd.Parameters.Add(new SqlParameter("@precio_venta", entidad.PrecioVenta));
                    cmd.Parameters.Add(new SqlParameter("@peso_bruto", entidad.PesoBruto));
                    cmd.Parameters.Add(new SqlParameter("@peso_neto", entidad.PesoNeto));
                    cmd.Parameters.Add(new SqlParameter("@stock_minimo", entidad.StockMinimo));
                    cmd.Parameters.Add(new SqlParameter("@stock_maximo", entidad.StockMaximo));
                    cmd.Parameters.Add(new SqlParameter("@prec_comp_sn", entidad.CostoCompraSinIgv));
                    cmd.Parameters.Add(new SqlParameter("@prec_comp_inc", entidad.CostoCompraConIgv));
                    cmd.Parameters.Add(new SqlParameter("@margen", entidad.Margen));
                    cmd.Parameters.Add(new SqlParameter("@prec_venta_sn", entidad.PrecioVentaSinIgv));
                    cmd.Parameters.Add(new SqlParameter("@prec_venta_inc", entidad.PrecioVentaConIgv));
                    cmd.Parameters.Add(new SqlParameter("@observacion", entidad.Observacion));
                    cmd.Parameters.Add(new SqlParameter("@usuario_creacion_id", entidad.UsuarioCreacioId));

                    // The connection is opened and closed around each entry. A failure part-way
                    // through leaves earlier entries already written, because nothing groups the
                    // calls into one transaction.
                    cmd.Connection.Open();
                    await cmd.ExecuteNonQueryAsync();
                    cmd.Connection.Close();

                    // Output values can be read only after the command has run and before the
                    // parameters are cleared. Convert.ToInt32 throws if the procedure leaves one
                    // of them as DBNull.
                    entidad.BienServicioId = Convert.ToInt32(cmd.Parameters["@bien_servicio_id"].Value);
                    entidad.BienAlmacenId = Convert.ToInt32(cmd.Parameters["@bien_almacen_id"].Value);
                    entidad.UnidadMedidadId = Convert.ToInt32(cmd.Parameters["@unidad_medida_id"].Value);
                    listBien.Add(entidad);

                    // The command is reused, so the parameters must be cleared. Otherwise the next
                    // entry would add a second copy of every name, and the call would fail.
                    cmd.Parameters.Clear();
                }
            }
            return listBien;
        }

        /// <summary>
        /// Writes inventory movement lines by calling dbo.spi_mov_bien_almacen once per entry. It
        /// opens and closes the connection per call and clears parameters between entries.
        /// </summary>
        public async Task<BienMovimientoStore> InsertarInventarioInicial(List<BienMovimientoStore> entidads)
        {
            BienMovimientoStore entidades = new BienMovimientoStore();

            using (var cmd = _applicationDbContext.Database.Connection.CreateCommand())
            {
                foreach (var entidad in entidads)
                {
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.CommandText = "dbo.spi_mov_bien_almacen";
                    // Each line sends its MovAlmacenId as @mov_almacen_id, the same parameter
                    // InsertarMovimientoAlmacen reads back as output. The header id produced there
                    // can therefore be set on these lines before this call.
                    cmd.Parameters.Add(new SqlParameter("@mov_almacen_id", entidad.MovAlmacenId));
                    cmd.Parameters.Add(new SqlParameter("@bien_servicio_id", entidad.BienServicioId));
                    cmd.Parameters.Add(new SqlParameter("@unidad_medida_id", entidad.UnidadMedidaId));
                    cmd.Parameters.Add(new SqlParameter("@marca_id", entidad.MarcaId));
                    cmd.Parameters.Add(new SqlParameter("@tipo_mov", entidad.TipoMovimiento));
                    cmd.Parameters.Add(new SqlParameter("@cantidad", entidad.Cantidad));
                    cmd.Parameters.Add(new SqlParameter("@peso_neto", entidad.PesoNeto));
                    cmd.Parameters.Add(new SqlParameter("@peso_bruto", entidad.PesoBruto));
                    cmd.Parameters.Add(new SqlParameter("@valor_unit", entidad.ValorUnitario));
                    cmd.Parameters.Add(new SqlParameter("@valor_orden", entidad.ValorOrden));
                    cmd.Parameters.Add(new SqlParameter("@valor_promo", entidad.ValorPromo));
                    cmd.Parameters.Add(new SqlParameter("@valor_mov", entidad.ValorMovimiento));
                    cmd.Parameters.Add(new SqlParameter("@stock_ingreso", entidad.StockIngreso));
                    cmd.Parameters.Add(new SqlParameter("@diferencia", entidad.Diferencia));
                    cmd.Parameters.Add(new SqlParameter("@sub_total", entidad.SubTotal));
                    cmd.Parameters.Add(new SqlParameter("@observacion", entidad.Observacion));
                    cmd.Parameters.Add(new SqlParameter("@periodo_empresa_id", entidad.PeriodEmpresaId));
                    cmd.Parameters.Add(new SqlParameter("@mes_contable_id", entidad.MesContableId));
                    cmd.Parameters.Add(new SqlParameter("@almacen_id", entidad.AlmacenId));
                    cmd.Parameters.Add(new SqlParameter("@cant_ant", entidad.CantidadAnt));
                    cmd.Parameters.Add(new SqlParameter("@cant_sal", entidad.CantidadSal));
                    cmd.Parameters.Add(new SqlParameter("@valor_unit_ant", entidad.ValorUnitAnt));
                    cmd.Parameters.Add(new SqlParameter("@cant_ingr_ant", entidad.CantidadIngresoAnt));
                    cmd.Parameters.Add(new SqlParameter("@cant_ingr", entidad.CantidadIngreso));
                    cmd.Parameters.Add(new SqlParameter("@valor_ingr_ant", entidad.ValorIngresoAnt));
                    cmd.Parameters.Add(new SqlParameter("@valor_ingr", entidad.ValorIngreso));
                    cmd.Parameters.Add(new SqlParameter("@cant_salid", entidad.CantidadSalida));
                    cmd.Parameters.Add(new SqlParameter("@valor_salid", entidad.ValorSalida));
                    cmd.Parameters.Add(new SqlParameter("@monto_sal", entidad.MontoSal));
                    cmd.Parameters.Add(new SqlParameter("@estado", entidad.Estado));
                    cmd.Parameters.Add(new SqlParameter("@usuario_creacion_id", entidad.UsuarioCreacionId));

                    cmd.Connection.Open();
                    await cmd.ExecuteNonQueryAsync();
                    cmd.Connection.Close();
                    // Clearing after each call keeps every entry's parameter list separate on the
                    // reused command.
                    cmd.Parameters.Clear();
                }
            }
            return entidades;
        }

        /// <summary>
        /// Inserts one movement header through dbo.spi_movimiento_almacen and returns the same
        /// object with MovAlmacenId set from the procedure's output.
        /// </summary>
        public async Task<BienMovimientoStore> InsertarMovimientoAlmacen(BienMovimientoStore entidad)
        {


            using (var cmd = _applicationDbContext.Database.Connection.CreateCommand())
            {
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "dbo.spi_movimiento_almacen";
                // @mov_almacen_id is output-only. Its initial 0 is replaced by the id the
                // procedure assigns.
                cmd.Parameters.Add(new SqlParameter("@mov_almacen_id", SqlDbType.Int) { Direction = ParameterDirection.Output, Value = 0 });
                cmd.Parameters.Add(new SqlParameter("@almacen_id", entidad.AlmacenId));
                cmd.Parameters.Add(new SqlParameter("@num_doc_cs", entidad.NumDocCs));
                cmd.Parameters.Add(new SqlParameter("@num_guia_rem", entidad.NumeroGuiaRemision));
                cmd.Parameters.Add(new SqlParameter("@num_doc_adi", entidad.NumeroDocumentoAdi));
                cmd.Parameters.Add(new SqlParameter("@concepto", entidad.Concepto));
                cmd.Parameters.Add(new SqlParameter("@tipo_movimiento_id", entidad.TipoMovimientoId));
                cmd.Parameters.Add(new SqlParameter("@mov_alm_orig_id", entidad.MovimientoAlmacenOriginalId));
                cmd.Parameters.Add(new SqlParameter("@almacen_org_id", entidad.AlmacenOrgId));
                cmd.Parameters.Add(new SqlParameter("@cliente_id", entidad.ClienteId));
                cmd.Parameters.Add(new SqlParameter("@moneda_id", entidad.MonedaId));
                cmd.Parameters.Add(new SqlParameter("@periodo_empresa_id", entidad.PeriodEmpresaId));
                cmd.Parameters.Add(new SqlParameter("@mes_contable_id", entidad.MesContableId));
                cmd.Parameters.Add(new SqlParameter("@tipo_operacion_id", entidad.TipoOperacionId));
                cmd.Parameters.Add(new SqlParameter("@personal_id", entidad.PersonalId));
                cmd.Parameters.Add(new SqlParameter("@tipo_doc_com_id", entidad.TipoDocumentoId));
                cmd.Parameters.Add(new SqlParameter("@impuesto_id", entidad.TipoImpuesto));
                cmd.Parameters.Add(new SqlParameter("@estado_opera_id", entidad.EstadoOperacionId));
                cmd.Parameters.Add(new SqlParameter("@lugar_entrega", entidad.LugarEntrega));
                cmd.Parameters.Add(new SqlParameter("@descuento", entidad.Descuento));
                cmd.Parameters.Add(new SqlParameter("@cantidad", entidad.Cantidad));
                cmd.Parameters.Add(new SqlParameter("@impuesto", entidad.Impuesto));
                cmd.Parameters.Add(new SqlParameter("@sub_total", entidad.SubTotal));
                cmd.Parameters.Add(new SqlParameter("@precio_total", entidad.PrecioTotal));
                cmd.Parameters.Add(new SqlParameter("@observacion", entidad.Observacion));
                cmd.Parameters.Add(new SqlParameter("@estado", entidad.Estado));
                cmd.Parameters.Add(new SqlParameter("@usuario_creacion_id", entidad.UsuarioCreacionId));
                cmd.Parameters.Add(new SqlParameter("@usuario_modifica_id", entidad.UsuarioModificaId));

                cmd.Connection.Open();
                await cmd.ExecuteNonQueryAsync();
                cmd.Connection.Close();

                // The output is read after the connection is closed. The value stays on the
                // parameter object once execution has finished.
                entidad.MovAlmacenId = Convert.ToInt32((cmd.Parameters["@mov_almacen_id"]).Value);
                cmd.Parameters.Clear();
            }
            return entidad;
        }

        /// <summary>
        /// Product search through dbo.spl_listar_productos. Optional filters are sent as parameters
        /// and each record is mapped with LlenarEntidad, the same mapper the warehouse listing
        /// uses.
        /// </summary>
        public async Task<IEnumerable<BienServicioStore>> ListarProductos(Dictionary<string, object> parameterList)
        {
            List<BienServicioStore> listaEntidad = new List<BienServicioStore>();

            using (var cmd = _applicationDbContext.Database.Connection.CreateCommand())
            {
                var almacenId = parameterList.ContainsKey("almacenId") ? Convert.ToInt32(parameterList["almacenId"]) : 0;
                // Missing keys get different defaults: almacenId becomes 0, the two codes become
                // empty strings, and the rest become null. A parameter whose Value is null is sent
                // as if omitted, so the procedure's own default applies, or the call fails if the
                // procedure declares none.
                var codigo = parameterList.ContainsKey("codigo") ? Convert.ToString(parameterList["codigo"]) : string.Empty;
                var codigoComercial = parameterList.ContainsKey("codigoComercial") ? Convert.ToString(parameterList["codigoComercial"]) : String.Empty;
                var descripcion = parameterList.ContainsKey("descripcion") ? Convert.ToString(parameterList["descripcion"]) : null;
                // Brand, category and group ids are passed as strings, converted from whatever
                // type the caller stored.
                var marcaId = parameterList.ContainsKey("marcaId") ? Convert.ToString(parameterList["marcaId"]) : null;
                var numeroLote = parameterList.ContainsKey("numeroLote") ? Convert.ToString(parameterList["numeroLote"]) : null;
                var pasarela = parameterList.ContainsKey("pasarela") ? Convert.ToString(parameterList["pasarela"]) : null;
                var categoriaId = parameterList.ContainsKey("categoriaId") ? Convert.ToString(parameterList["categoriaId"]) : null;
                var grupoId = parameterList.ContainsKey("grupoId") ? Convert.ToString(parameterList["grupoId"]) : null;

                cmd.Connection.Open();
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add(new SqlParameter("@almacen_id", almacenId));
                cmd.Parameters.Add(new SqlParameter("@codigo", codigo));
                cmd.Parameters.Add(new SqlParameter("@codigoComer", codigoComercial));
                cmd.Parameters.Add(new SqlParameter("@descripcion", descripcion));
                cmd.Parameters.Add(new SqlParameter("@marcaId", marcaId));
                cmd.Parameters.Add(new SqlParameter("@num_lote", numeroLote));
                cmd.Parameters.Add(new SqlParameter("@pasarela", pasarela));
                cmd.Parameters.Add(new SqlParameter("@categoria_id", categoriaId));
                cmd.Parameters.Add(new SqlParameter("@grupo_id", grupoId));
                cmd.CommandText = "dbo.spl_listar_productos";

                var script = await cmd.ExecuteReaderAsync();
                // One BienServicioStore is added per record, in the order the procedure returns
                // them.
                while (script.Read())
                {
                    BienServicioStore entidad = LlenarEntidad(script);
                    listaEntidad.Add(entidad);
                }

                cmd.Connection.Close();
            }
            return listaEntidad;
        }

        /// <summary>
        /// Maps one record from either listing procedure into a BienServicioStore. Both procedures
        /// must return every column named here, or the indexer throws. Convert.ToInt32 and
        /// Convert.ToDecimal throw InvalidCastException on DBNull, while Convert.ToString turns
        /// DBNull into an empty string. Codigo is read from the column named bien_servicio, and the
        /// stock figure from cant_sal.
        /// </summary>
        private BienServicioStore LlenarEntidad(DbDataReader reader)
        {
            return new BienServicioStore()
            {
                BienAlmacenId = Convert.ToInt32(reader["bien_almacen_id"]),
                BienServicioId = Convert.ToInt32(reader["bien_servicio_id"]),
                Codigo = Convert.ToString(reader["bien_servicio"]),
                CodigoComercial = Convert.ToString(reader["codigo_com"]),
                CodigoFabricante = Convert.ToString(reader["codigo_fab"]),
                Descripcion = Convert.ToString(reader["descripcion"]),
                NombreCorto = Convert.ToString(reader["nombre_corto"]),
                TipoImpuestoId = SqlReaderHelper.GetValue<int?>(reader, "tipo_impuesto_id"),
                MarcaId = SqlReaderHelper.GetValue<int?>(reader, "marca_id"),
                Marca = Convert.ToString(reader["nombre_marca"]),
                NumeroLote = Convert.ToString(reader["num_lote"]),
                UnidadMedidaId = SqlReaderHelper.GetValue<int?>(reader, "unidad_medida_id"),
                UnidadMedida = Convert.ToString(reader["abreviatura"]),
                MargenLista = Convert.ToDecimal(reader["margen_lista"]),
                StockSistema = Convert.ToDecimal(reader["cant_sal"]),
                CostoDolar = Convert.ToDecimal(reader["costo_dolar"]),
                CostoDolarIgv = Convert.ToDecimal(reader["costo_dolar_igv"]),
                PrecioCompraSn = Convert.ToDecimal(reader["prec_comp_sn"]),
                PrecioCompraInc = Convert.ToDecimal(reader["prec_comp_inc"]),
                PrecioVentaSn = Convert.ToDecimal(reader["prec_venta_sn"]),
                PrecioVentaInc = Convert.ToDecimal(reader["prec_venta_inc"])
            };
        }

        /// <summary>
        /// Finds a warehouse row by exact commercial code, with its product loaded, or returns null
        /// when none matches. If the same code exists in several warehouses, the query has no
        /// ordering to decide which row is returned.
        /// </summary>
        public BienAlmacen GetBienAlmacen(string codigoComercial)
        {
            return _applicationDbContext.BienAlmacen
                .Include(a => a.BienServicio)
                .Where(a => a.BienServicio.CodigoComercial == codigoComercial)
                .FirstOrDefault();
        }

        /// <summary>
        /// Search used for the registration screen. It takes the same keys as the general search,
        /// except that codigo matches only the internal code, and it returns up to 200 rows, most
        /// recently modified first.
        /// </summary>
        public async Task<IEnumerable<BienAlmacen>> ListarBienAlmacenRegistro(Dictionary<string, object> parameters)
        {
            var predicate = PredicateBuilder.True<BienAlmacen>();

            if (parameters.ContainsKey("codigo"))
            {
                string value = Convert.ToString(parameters["codigo"]);
                predicate = predicate.And(x => x.BienServicio.Codigo.Contains(value));
            }
            if (parameters.ContainsKey("descripcion"))
            {
                string value = Convert.ToString(parameters["descripcion"]);
                predicate = predicate.And(x => x.BienServicio.Descripcion.Contains(value));
            }
            if (parameters.ContainsKey("marca"))
            {
                string value = Convert.ToString(parameters["marca"]);
                predicate = predicate.And(x => x.BienServicio.Marca.Nombre.Contains(value));
            }
            if (parameters.ContainsKey("almacenId"))
            {
                int value = Convert.ToInt32(parameters["almacenId"]);
                predicate = predicate.And(x => x.AlmacenId == value);
            }
            if (parameters.ContainsKey("bienAlmacenId"))
            {
                int value = Convert.ToInt32(parameters["bienAlmacenId"]);
                predicate = predicate.And(x => x.BienAlmacenId == value);
            }
            if (parameters.ContainsKey("bienServicioId"))
            {
                int value = Convert.ToInt32(parameters["bienServicioId"]);
                predicate = predicate.And(x => x.BienServicioId == value);
            }

            // Each price row comes with its TipoPrecio, so callers can read the price-type code
            // and name without another query.
            var entity = _applicationDbContext.BienAlmacen
                .Include(a => a.Moneda)
                .Include(x => x.Almacen)
                .Include(x => x.BienPrecio.Select(d => d.TipoPrecio))
                .Include(x => x.BienServicio.TipoImpuesto)
                .Include(x => x.BienServicio.Marca)
                .Include(x => x.BienServicio.UnidadMedida)
                .Include(x => x.BienServicio.PlanContable)
                .Include(x => x.BienServicio.MovimientoAlmacenSaldo)
                .Include(x => x.BienServicio.BienImagen)
                .Where(predicate).OrderByDescending(x => x.FechaModificacion).Take(200);

            return await entity.ToListAsync();
        }

        /// <summary>
        /// Search used for spreadsheet export. It can filter by a list of exact commercial codes,
        /// and it returns every match with no row cap and no ordering.
        /// </summary>
        public IEnumerable<BienAlmacen> ListarBienAlmacenExcel(Dictionary<string, object> parameterList)
        {
            var predicate = PredicateBuilder.True<BienAlmacen>();
            if (parameterList.ContainsKey("codigoLst"))
            {
                // The value must be a List<string>, or the cast throws InvalidCastException. Each
                // code is matched exactly through SQL IN, not as a substring.
                List<string> valueLst = (List<string>)parameterList["codigoLst"];
                predicate = predicate.And(x => valueLst.Contains(x.BienServicio.CodigoComercial));
            }
            if (parameterList.ContainsKey("descripcion"))
            {
                string value = Convert.ToString(parameterList["descripcion"]);
                predicate = predicate.And(x => x.BienServicio.Descripcion.Contains(value));
            }
            if (parameterList.ContainsKey("marca"))
            {
                string value = Convert.ToString(parameterList["marca"]);
                predicate = predicate.And(x => x.BienServicio.Marca.Nombre.Contains(value));
            }
            if (parameterList.ContainsKey("almacenId"))
            {
                int value = Convert.ToInt32(parameterList["almacenId"]);
                predicate = predicate.And(x => x.AlmacenId == value);
            }
            if (parameterList.ContainsKey("bienAlmacenId"))
            {
                int value = Convert.ToInt32(parameterList["bienAlmacenId"]);
                predicate = predicate.And(x => x.BienAlmacenId == value);
            }
            if (parameterList.ContainsKey("bienServicioId"))
            {
                int value = Convert.ToInt32(parameterList["bienServicioId"]);
                predicate = predicate.And(x => x.BienServicioId == value);
            }

            // With no Take, an export without filters loads every warehouse row together with all
            // its included entities.
            var entity = _applicationDbContext.BienAlmacen
                .Include(a => a.Moneda)
                .Include(x => x.Almacen)
                .Include(x => x.BienPrecio)
                .Include(x => x.BienServicio.TipoImpuesto)
                .Include(x => x.BienServicio.Marca)
                .Include(x => x.BienServicio.UnidadMedida)
                .Include(x => x.BienServicio.PlanContable)
                .Include(x => x.BienServicio.MovimientoAlmacenSaldo)
                .Include(x => x.BienServicio.BienImagen)
                .Where(predicate);

            return entity.ToList();
        }
    }
}
