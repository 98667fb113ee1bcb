/*
 * Stores and queries BienServicio items through the Entity Framework context inherited from
 * RepositoryBase, and reads load related data such as UnidadMedida, Marca and Categoria. Search
 * filters come from dictionaries of optional keys ("codigo", "descripcion", "bienServicioId"),
 * each present key adding a Contains or equality condition onto an always-true predicate.
 * Inserting items also creates a BienAlmacen row per warehouse and, in the bulk path, a BienPrecio
 * row per price type. Each row is saved before the next is built so keys filled in on save can be
 * read. Bulk insert and characteristic copying run inside a database transaction committed after
 * all saves.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using belriVex.Infra.Data;
using belriVex.Infra.Factory;
using belriVex.Domain;
using System.Data.Entity.Validation;
using System.Data.Entity;
using System.Data.SqlClient;
using System.Threading.Tasks;
using System.Data;
using System.Linq;
using belriVex.Common;
using System.Data.Entity.SqlServer;
using System.Data.Entity.Core.Objects;
using Z.EntityFramework.Plus;

namespace belriVex.Repositories
{
    public class BienServicioRepository : RepositoryBase<BienServicio>, IBienServicioRepository
    {
        public BienServicioRepository(ApplicationDbContext applicationDbContext) : base(applicationDbContext)
        {
        }


        public override BienServicio GetById(int id)
        {
            // Loads the item with its unit, brand, category, warehouse rows and PlanContable;
            // First throws InvalidOperationException when no item has this id, so callers get an
            // exception rather than null.
            return _applicationDbContext.BienServicio.Include(x => x.UnidadMedida).Include(x => x.Marca).Include(x => x.Categoria)
                                        .Include(x => x.BienAlmacen).Include(x => x.PlanContable).Where(x => x.BienServicioId == id).First();
        }
        /// <summary>
        /// Navigation names handed to ExecuteSearch by SearchFor; BienAlmacen and PlanContable are
        /// not in this list, so search results carry fewer relations than GetById.
        /// </summary>
        public override string[] IncludeEntity()
        {
            return new string[] { "UnidadMedida", "Marca", "Categoria" };
        }
        public override Expression<Func<BienServicio, bool>> BuildWhere(Dictionary<string, object> parameterList)
        {
            // Starting from an always-true predicate means an empty dictionary matches every item;
            // each present key narrows the result with And. For example
            // {"codigo":"A1","descripcion":"cable"} keeps only items whose Codigo contains "A1"
            // and whose Descripcion contains "cable".
            Expression<Func<BienServicio, bool>> where = PredicateBuilder.True<BienServicio>();

            if (parameterList.ContainsKey("codigo"))
            {
                var valor = Convert.ToString(parameterList["codigo"]);
                where = where.And(x => x.Codigo.Contains(valor));
            }
            if (parameterList.ContainsKey("descripcion"))
            {
                var valor = Convert.ToString(parameterList["descripcion"]);
                where = where.And(x => x.Descripcion.Contains(valor));
            }

            return where;
        }

        public override List<BienServicio> SearchFor(Dictionary<string, object> parameterList, int pageCount, string orderBy)
        {
            // Combines the include list and the dictionary filter; ordering is passed through as
            // the orderBy string, and paging is left to ExecuteSearch's own parameters.
            return ExecuteSearch(IncludeEntity(), BuildWhere(parameterList), orderBy);
        }



        /// <summary>
        /// Same "codigo"/"descripcion" filter as BuildWhere, but only UnidadMedida is loaded and
        /// the whole match list is materialized at once.
        /// </summary>
        public IEnumerable<BienServicio> ListarBienAlmacen(Dictionary<string, object> parameters)
        {
            Expression<Func<BienServicio, bool>> where = PredicateBuilder.True<BienServicio>();

            if (parameters.ContainsKey("codigo"))
            {
                var valor = Convert.ToString(parameters["codigo"]);
                where = where.And(x => x.Codigo.Contains(valor));
            }
            if (parameters.ContainsKey("descripcion"))
            {
                var valor = Convert.ToString(parameters["descripcion"]);
                where = where.And(x => x.Descripcion.Contains(valor));
            }

            return _applicationDbContext.BienServicio.Include(x => x.UnidadMedida).Where(where).ToList();
        }

        public async Task<IEnumerable<BienServicio>> ListarBienServicio(string query)
        {
            Expression<Func<BienServicio, bool>> where = PredicateBuilder.True<BienServicio>();

            // A single text matches either field (OR, not AND), and at most 100 rows come back;
            // with no OrderBy, which 100 rows are returned is up to the database.
            return await _applicationDbContext.BienServicio.Where(x => x.Descripcion.Contains(query) || x.Codigo.Contains(query)).Take(100)
              .ToListAsync();
        }

        public void InsertarBienServicio(BienServicio bienServicio)
        {
            try
            {
                _applicationDbContext.BienServicio.Add(bienServicio);
                // Saving the item first lets its BienServicioId, when the database assigns it, be
                // read when building the warehouse rows below.
                _applicationDbContext.SaveChanges();
                // Every warehouse gets one BienAlmacen row for the new item, carrying its
                // observation and no gateway pricing (Pasarela "0").
                foreach (var almacen in _applicationDbContext.Almacen.ToList())
                {
                    BienAlmacen model = new BienAlmacen
                    {
                        BienServicioId = bienServicio.BienServicioId,
                        Observacion = bienServicio.Observacion,
                        Pasarela = "0",
                        AlmacenId = almacen.AlmacenId,
                        FechaCreacion = bienServicio.FechaCreacion,
                        FechaModificacion = bienServicio.FechaModificacion
                    };
                    // Each warehouse row is saved on its own; with no explicit transaction here,
                    // rows already saved stay saved if a later save throws.
                    _applicationDbContext.BienAlmacen.Add(model);
                    _applicationDbContext.SaveChanges();
                }
            }
            catch (DbEntityValidationException e)
            {
                // Validation failures are turned into a plain Exception whose message is built by
                // GetEntityValidationErrorMessage.
                throw new Exception(GetEntityValidationErrorMessage(e));
            }
        }

        /// <summary>
        /// Adds every item, then for each warehouse gives each item a BienAlmacen row copying its
        /// currency, purchase and sale prices, stock limits and dates, plus one empty BienPrecio
        /// per price type. For example 3 warehouses, 2 items and 4 price types give 6 BienAlmacen
        /// and 24 BienPrecio rows.
        /// </summary>
        public void InsertarBienServicio(List<BienServicio> bienServicio, int almacenId)
        {
            // All the saves below share this transaction, so nothing becomes permanent until
            // Commit.
            using (var context = _applicationDbContext.Database.BeginTransaction())
            {
                try
                {
                    _applicationDbContext.BienServicio.AddRange(bienServicio);
                    // Saving the whole list first lets each item's BienServicioId be read when
                    // building its warehouse rows.
                    _applicationDbContext.SaveChanges();

                    foreach (var almacen in _applicationDbContext.Almacen.ToList())
                    {
                        // Both branches build the same row, since here almacenId equals
                        // almacen.AlmacenId; a warehouse id that matches no warehouse simply means
                        // every row takes the else branch.
                        if (almacen.AlmacenId.Equals(almacenId))
                        {
                            foreach (var bien in bienServicio)
                            {
                                BienAlmacen model = new BienAlmacen
                                {
                                    BienServicioId = bien.BienServicioId,
                                    AlmacenId = almacenId,
                                    MonedaId = bien.MonedaId,
                                    MonedaVentaId = bien.MonedaId,
                                    PrecioCompraSn = bien.PrecioUnitario,
                                    PrecioCompraInc = bien.PrecioUnitario,
                                    PrecioVentaSn = bien.PrecioVenta,
                                    PrecioVentaInc = bien.PrecioVenta,
                                    StockMinimo = bien.StockMinimo,
                                    StockMaximo = bien.StockMaximo,
                                    Observacion = bien.Observacion,
                                    Pasarela = "0",
                                    FechaCreacion = bien.FechaCreacion,
                                    FechaModificacion = bien.FechaModificacion
                                };
                                _applicationDbContext.BienAlmacen.Add(model);
                                // Saved before the price loop so model.BienAlmacenId can be read
                                // for each BienPrecio.
                                _applicationDbContext.SaveChanges();

                                // TipoPrecio is queried again for every item and warehouse; each
                                // BienPrecio only links a price type to the warehouse row and sets
                                // no amount.
                                foreach (var tipoPrecio in _applicationDbContext.TipoPrecio.ToList())
                                {
                                    BienPrecio entity = new BienPrecio();
                                    entity.TipoPrecioId = tipoPrecio.TipoPrecioId;
                                    entity.BienAlmacenId = model.BienAlmacenId;
                                    _applicationDbContext.BienPrecio.Add(entity);
                                    _applicationDbContext.SaveChanges();
                                }
                            }
                        }
                        else
                        {
                            foreach (var bien in bienServicio)
                            {
                                BienAlmacen model = new BienAlmacen
                                {
                                    BienServicioId = bien.BienServicioId,
                                    AlmacenId = almacen.AlmacenId,
                                    MonedaId = bien.MonedaId,
                                    MonedaVentaId = bien.MonedaId,
                                    PrecioCompraSn = bien.PrecioUnitario,
                                    PrecioCompraInc = bien.PrecioUnitario,
                                    PrecioVentaSn = bien.PrecioVenta,
                                    PrecioVentaInc = bien.PrecioVenta,
                                    StockMinimo = bien.StockMinimo,
                                    StockMaximo = bien.StockMaximo,
                                    Observacion = bien.Observacion,
                                    Pasarela = "0",
                                    FechaCreacion = bien.FechaCreacion,
                                    FechaModificacion = bien.FechaModificacion
                                };
                                _applicationDbContext.BienAlmacen.Add(model);
                                _applicationDbContext.SaveChanges();

                                foreach (var tipoPrecio in _applicationDbContext.TipoPrecio.ToList())
                                {
                                    BienPrecio entity = new BienPrecio();
                                    entity.TipoPrecioId = tipoPrecio.TipoPrecioId;
                                    entity.BienAlmacenId = model.BienAlmacenId;
                                    _applicationDbContext.BienPrecio.Add(entity);
                                    _applicationDbContext.SaveChanges();
                                }
                            }
                        }
                    }
                    // Reached only when every save above succeeded; any exception skips it and
                    // goes to a catch that rolls back.
                    context.Commit();
                }
                catch (DbEntityValidationException e)
                {
                    // Validation errors undo all inserted rows before being rethrown with the
                    // readable message.
                    context.Rollback();
                    throw new Exception(GetEntityValidationErrorMessage(e));
                }
                catch (Exception e)
                {
                    // Any other failure also undoes the whole batch, then the same exception
                    // object is thrown again.
                    context.Rollback();
                    throw e;
                }
            }
        }

        public IEnumerable<BienServicio> ListarBienServicio(Dictionary<string, object> parameters)
        {
            Expression<Func<BienServicio, bool>> where = PredicateBuilder.True<BienServicio>();
            // Convert.ToString turns whatever object was passed into the text used by Contains.
            if (parameters.ContainsKey("codigo"))
            {
                var valor = Convert.ToString(parameters["codigo"]);
                where = where.And(x => x.Codigo.Contains(valor));
            }

            if (parameters.ContainsKey("descripcion"))
            {
                var valor = Convert.ToString(parameters["descripcion"]);
                where = where.And(x => x.Descripcion.Contains(valor));
            }

            if (parameters.ContainsKey("bienServicioId"))
            {
                // Exact match on the key; Convert.ToInt32 throws FormatException when the value is
                // non-numeric text.
                var valor = Convert.ToInt32(parameters["bienServicioId"]);
                where = where.And(x => x.BienServicioId == valor);
            }

            // Newest items come first, by FechaCreacion.
            return _applicationDbContext.BienServicio
                .Include(x => x.UnidadMedida).Include(x => x.Marca).Include(x => x.Categoria).Where(where).OrderByDescending(x => x.FechaCreacion).ToList();
        }
        public BienServicio GetBienServicio(int id)
        {
            // Only items whose Estado is "A" are found; an item that exists with another Estado
            // makes First throw, just like a missing id.
            return _applicationDbContext.BienServicio.Where(x => x.BienServicioId == id && x.Estado == "A")
                .Include(x => x.UnidadMedida)
                .Include(x => x.Marca)
                .Include(x => x.Categoria)
                .Include(x => x.BienAlmacen).First();
        }

        /// <summary>
        /// Copies the top-level characteristics (those with no CaracteristicaPadreId) from the item
        /// in "bienServioIdOrg" to the item in "bienServioIdDest", and returns a new, empty
        /// BienServicio rather than either item.
        /// </summary>
        public async Task<BienServicio> Caracteristica(Dictionary<string, object> parameters)
        {
            using (var context = _applicationDbContext.Database.BeginTransaction())
            {
                try
                {
                    BienServicio modelo = new BienServicio();
                    // The dictionary indexer throws KeyNotFoundException when either key is
                    // absent, before any change is made.
                    var origenId = Convert.ToInt32(parameters["bienServioIdOrg"]);
                    var destinoId = Convert.ToInt32(parameters["bienServioIdDest"]);

                    var caracteristicas = await _applicationDbContext.Caracteristica
                        .Where(x => x.BienServicioId == origenId && x.CaracteristicaPadreId == null).ToListAsync();

                    foreach (var caracteristica in caracteristicas)
                    {
                        // Each loaded characteristic is repointed at the destination item and
                        // passed to Add, then saved one at a time inside the transaction.
                        caracteristica.BienServicioId = destinoId;
                        _applicationDbContext.Caracteristica.Add(caracteristica);
                        _applicationDbContext.SaveChanges();
                    }

                    // Commits only after every characteristic was saved; here only validation
                    // errors are caught and rolled back explicitly.
                    context.Commit();
                    return modelo;
                }
                catch (DbEntityValidationException e)
                {
                    context.Rollback();
                    throw new Exception(GetEntityValidationErrorMessage(e));
                }
            }
        }
    }
}
