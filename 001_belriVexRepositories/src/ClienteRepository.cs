/*
 * Reads and writes Cliente rows through the ApplicationDbContext held by RepositoryBase. The list
 * and get methods each build a filter from a dictionary of optional keys, starting from an
 * always-true predicate and adding one And clause per key found. The write methods each open a
 * database transaction, change tracked entities, call SaveChanges and commit. Only
 * DbEntityValidationException is caught: it rolls the transaction back and is rethrown as a plain
 * Exception carrying GetEntityValidationErrorMessage's text. IncludeEntity and BuildWhere feed the
 * inherited ExecuteSearch through SearchFor.
 */
using belriVex.Common;
using belriVex.Domain;
using belriVex.Infra.Data;
using belriVex.Infra.Factory;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace belriVex.Repositories
{
    public class ClienteRepository : RepositoryBase<Cliente>, IClienteRepository
    {
        public ClienteRepository(ApplicationDbContext ApplicationDbContext)
             : base(ApplicationDbContext)
        {

        }
        /// <summary>
        /// Navigation paths eager-loaded by SearchFor. The dotted first entry loads the whole chain
        /// from Distrito up to Pais in one query.
        /// </summary>
        public override string[] IncludeEntity()
        {
            return new String[]
            {
                "Distrito.Provincia.Departamento.Pais",
                "FormaVenta",
                "TipoPersona",
            };
        }

        /// <summary>
        /// Each known key adds one condition; unknown keys are ignored, and an empty dictionary
        /// matches every row. Convert.ToString turns a null value into an empty string, so
        /// Contains("") then matches every non-null column.
        /// </summary>
        public override Expression<Func<Cliente, bool>> BuildWhere(Dictionary<string, object> parameterList)
        {
            Expression<Func<Cliente, bool>> where = PredicateBuilder.True<Cliente>();
            if (parameterList.ContainsKey("numeroDocumento"))
            {
                string numeroDocumento = Convert.ToString(parameterList["numeroDocumento"]);
                where = where.And(x => x.NumeroDocumento.Contains(numeroDocumento));
            }
            if (parameterList.ContainsKey("razonSocial"))
            {
                string razonSocial = Convert.ToString(parameterList["razonSocial"]);
                where = where.And(x => x.RazonSocial.Contains(razonSocial));
            }
            if (parameterList.ContainsKey("tipoProveedor"))
            {
                string tipoProveedor = Convert.ToString(parameterList["tipoProveedor"]);
                where = where.And(x => x.TipoCliente == tipoProveedor);
            }


            return where;
        }

        public override List<Cliente> SearchFor(Dictionary<String, Object> parameterList, int pageCount, string orderBy)
        {
            // pageCount and orderBy are passed through unchanged to the inherited ExecuteSearch.
            return ExecuteSearch(IncludeEntity(), BuildWhere(parameterList), pageCount, orderBy);
        }

        /// <summary>
        /// Returns at most 10 rows whose TipoCliente is "P" and whose RazonSocial, NombreComercial
        /// or NumeroDocumento contains query. There is no OrderBy, so which 10 come back is up to
        /// the database.
        /// </summary>
        public async Task<IEnumerable<Cliente>> ListarProveedor(string query)
        {
            Expression<Func<Cliente, bool>> where = PredicateBuilder.True<Cliente>();
            where = where.And(x => x.TipoCliente == "P");
            where = where.And(x => x.RazonSocial.Contains(query) || x.NombreComercial.Contains(query) || x.NumeroDocumento.Contains(query));
            var proveedor = await _applicationDbContext.Cliente.Where(where).Take(10).ToListAsync();
            return proveedor;
        }

        public async Task<Cliente> BuscarProveedor(int id)
        {
            // Loads Personal and Direccion with the row; the result is null when no row has this
            // ClienteId.
            return await _DbSet.Include(x => x.Personal).Include(x => x.Direccion).Where(x => x.ClienteId == id).FirstOrDefaultAsync();
        }

        /// <summary>
        /// Unlike the string overload, this one has no TipoCliente filter and returns a list of
        /// every row with the id, with Direccion and Contacto loaded.
        /// </summary>
        public async Task<IEnumerable<Cliente>> ListarProveedor(int id)
        {
            var clientes = await _applicationDbContext.Cliente
                                                          .Include(a => a.Direccion)
                                                          .Include(a => a.Contacto)
                                                          .Where(x => x.ClienteId == id).ToListAsync();
            return clientes;
        }

        public Cliente InsertarCliente(Cliente proveedor, IEnumerable<Contacto> contacto)
        {
            // The contacts and the client are saved by two separate SaveChanges calls inside one
            // transaction, so a validation failure on the client also rolls back the contacts
            // already sent.
            using (var dbTransaction = _applicationDbContext.Database.BeginTransaction())
            {
                try
                {
                    // Contacts are written before the client is added.
                    _applicationDbContext.Contacto.AddRange(contacto);
                    _applicationDbContext.SaveChanges();
                    Cryptor cryptor = new Cryptor();
                    // A fresh GUID is made for every insert, and its 16 bytes are stored in
                    // PasswordHash even when no credentials are given.
                    Guid passGuid = Guid.NewGuid();
                    // Credentials are kept only when both UserName and Password are non-empty.
                    // Otherwise both are blanked, so a user name without a password is dropped.
                    if (!string.IsNullOrEmpty(proveedor.UserName) && !string.IsNullOrEmpty(proveedor.Password))
                    {
                        proveedor.UserName = proveedor.UserName;
                        proveedor.PasswordHash = passGuid.ToByteArray();
                        // The plain password is replaced by the Cryptor.Encrypt result, using the
                        // same bytes just stored in PasswordHash.
                        proveedor.Password = cryptor.Encrypt(proveedor.Password, proveedor.PasswordHash);
                    }
                    else
                    {
                        proveedor.UserName = string.Empty;
                        proveedor.PasswordHash = passGuid.ToByteArray();
                        proveedor.Password = string.Empty;
                    }

                    // Uses local server time. ListarCliente sorts on this column.
                    proveedor.FechaModificacion = DateTime.Now;
                    _applicationDbContext.Cliente.Add(proveedor);
                    _applicationDbContext.SaveChanges();
                    dbTransaction.Commit();
                    return proveedor;
                }
                catch (System.Data.Entity.Validation.DbEntityValidationException ex)
                {
                    dbTransaction.Rollback();
                    throw new Exception(GetEntityValidationErrorMessage(ex));
                }
            }
        }

        /// <summary>
        /// Copies the listed fields from the argument onto every tracked row with the same
        /// ClienteId; change tracking turns those assignments into one UPDATE at SaveChanges.
        /// Fields not copied here, such as TipoCliente, EmpresaId, Avatar and FechaModificacion,
        /// keep their stored values. If no row matches, nothing is written.
        /// </summary>
        public Cliente ActualizarCliente(Cliente proveedor)
        {
            using (var dbTransaction = _applicationDbContext.Database.BeginTransaction())
            {
                try
                {
                    _applicationDbContext.Cliente.Where(x => x.ClienteId == proveedor.ClienteId).ToList().ForEach(x =>
                    {
                        x.ClienteId = proveedor.ClienteId;
                        x.DocumentoIdentidadId = proveedor.DocumentoIdentidadId;
                        x.NumeroDocumento = proveedor.NumeroDocumento;
                        x.TipoPersonaId = proveedor.TipoPersonaId;
                        x.RazonSocial = proveedor.RazonSocial;
                        x.NombreComercial = proveedor.NombreComercial;
                        x.Nombres = proveedor.Nombres;
                        x.ApellidoPaterno = proveedor.ApellidoPaterno;
                        x.ApellidoMaterno = proveedor.ApellidoMaterno;
                        x.PersonalId = proveedor.PersonalId;
                        x.Telefono = proveedor.Telefono;
                        x.Celular = proveedor.Celular;
                        x.NombreVia = proveedor.NombreVia;
                        x.NumeroVia = proveedor.NumeroVia;
                        x.Interior = proveedor.Interior;
                        x.FormaVentaId = proveedor.FormaVentaId;
                        x.MonedaId = proveedor.MonedaId;
                        x.TipoPrecioId = proveedor.TipoPrecioId;
                        x.Direccion = proveedor.Direccion;
                        x.DistritoId = proveedor.DistritoId;
                        x.CorreoUno = proveedor.CorreoUno;
                        x.CorreoDos = proveedor.CorreoDos;
                        x.PaginaWeb = proveedor.PaginaWeb;
                        x.FechaNacimiento = proveedor.FechaNacimiento;

                        Cryptor cryptor = new Cryptor();
                        Guid passGuid = Guid.NewGuid();
                        // When new credentials arrive, a new GUID replaces PasswordHash and the
                        // password is encrypted with it. So every update with a password
                        // re-encrypts it under new bytes.
                        if (!string.IsNullOrEmpty(proveedor.UserName) && !string.IsNullOrEmpty(proveedor.Password))
                        {
                            x.UserName = proveedor.UserName;
                            x.PasswordHash = passGuid.ToByteArray();
                            x.Password = cryptor.Encrypt(proveedor.Password, x.PasswordHash);
                        }
                        else
                        {
                            // Without both credentials the login is cleared, but an existing
                            // PasswordHash is kept; it is generated only if the row has none.
                            x.UserName = string.Empty;
                            x.Password = string.Empty;
                            if (x.PasswordHash == null)
                                x.PasswordHash = passGuid.ToByteArray();
                        }

                    });
                    _applicationDbContext.SaveChanges();
                    dbTransaction.Commit();
                }
                catch (System.Data.Entity.Validation.DbEntityValidationException ex)
                {
                    dbTransaction.Rollback();
                    throw new Exception(GetEntityValidationErrorMessage(ex));
                }
                // Returns the argument as passed, not the row reloaded from the database.
                return proveedor;
            }
        }

        public async Task<IEnumerable<Cliente>> BuscarPorRuc(string ruc)
        {

            // Exact match on NumeroDocumento, not Contains, so partial numbers return nothing.
            return await _applicationDbContext.Cliente.Include(a => a.Direccion).Where(x => x.NumeroDocumento == ruc).ToListAsync();
        }
        public IEnumerable<Cliente> BuscarPorCodigo(int id)
        {

            return _applicationDbContext.Cliente.Where(x => x.ClienteId == id).ToList();
        }

        /// <summary>
        /// Same dictionary scheme as BuildWhere, plus empresaId and query. When both razonSocial
        /// and nombre are given, each must match at least one of the five name columns. For example
        /// {"empresaId": 3, "query": "SAC"} keeps rows with EmpresaId 3 whose RazonSocial,
        /// NombreComercial or NumeroDocumento contains "SAC".
        /// </summary>
        public async Task<IEnumerable<Cliente>> ListarProveedor(Dictionary<string, object> parameters)
        {
            Expression<Func<Cliente, bool>> where = PredicateBuilder.True<Cliente>();

            if (parameters.ContainsKey("numeroDocumento"))
            {
                string numeroDocumento = Convert.ToString(parameters["numeroDocumento"]);
                where = where.And(x => x.NumeroDocumento.Contains(numeroDocumento));
            }
            if (parameters.ContainsKey("empresaId"))
            {
                // Convert.ToInt32 turns null into 0 and throws FormatException on non-numeric
                // text.
                int empresaId = Convert.ToInt32(parameters["empresaId"]);
                where = where.And(x => x.EmpresaId == empresaId);
            }
            if (parameters.ContainsKey("razonSocial"))
            {
                string razonSocial = Convert.ToString(parameters["razonSocial"]);
                where = where.And(x => x.RazonSocial.Contains(razonSocial) || x.NombreComercial.Contains(razonSocial) || x.Nombres.Contains(razonSocial) || x.ApellidoMaterno.Contains(razonSocial) || x.ApellidoPaterno.Contains(razonSocial));
            }
            if (parameters.ContainsKey("nombre"))
            {
                string nombre = Convert.ToString(parameters["nombre"]);
                where = where.And(x => x.RazonSocial.Contains(nombre) || x.NombreComercial.Contains(nombre) || x.Nombres.Contains(nombre) || x.ApellidoMaterno.Contains(nombre) || x.ApellidoPaterno.Contains(nombre));
            }
            if (parameters.ContainsKey("tipoProveedor"))
            {
                string tipoProveedor = Convert.ToString(parameters["tipoProveedor"]);
                where = where.And(x => x.TipoCliente == tipoProveedor);
            }
            if (parameters.ContainsKey("query"))
            {
                // Unlike the Convert.ToString keys, a null value here throws
                // NullReferenceException.
                string query = parameters["query"].ToString();
                where = where.And(x => x.RazonSocial.Contains(query) || x.NombreComercial.Contains(query) || x.NumeroDocumento.Contains(query));
            }
            // Sorted by ClienteId descending and capped at 200, so with no filters the 200 highest
            // ids are returned.
            var pagedClients = await _applicationDbContext.Cliente
                .Include(x => x.Distrito.Provincia.Departamento.Pais)
                .Include(x => x.FormaVenta).Include(x => x.TipoPersona)
                .Where(where)
                .OrderByDescending(a => a.ClienteId)
                .Take(200)
                .ToListAsync();
            return pagedClients;
        }


        /// <summary>
        /// Unlike the list methods, numeroDocumento is an exact match here. FirstOrDefault has no
        /// ordering, so if several rows match, any one of them may be returned; the result is null
        /// when none match.
        /// </summary>
        public Cliente GetProveedor(Dictionary<string, object> parameters)
        {
            Expression<Func<Cliente, bool>> where = PredicateBuilder.True<Cliente>();

            if (parameters.ContainsKey("numeroDocumento"))
            {
                string numeroDocumento = Convert.ToString(parameters["numeroDocumento"]);
                where = where.And(x => x.NumeroDocumento == numeroDocumento);
            }
            if (parameters.ContainsKey("razonSocial"))
            {
                string razonSocial = Convert.ToString(parameters["razonSocial"]);
                where = where.And(x => x.RazonSocial.Contains(razonSocial));
            }
            if (parameters.ContainsKey("tipoProveedor"))
            {
                string tipoProveedor = Convert.ToString(parameters["tipoProveedor"]);
                where = where.And(x => x.TipoCliente == tipoProveedor);
            }
            return _applicationDbContext.Cliente.Where(where).FirstOrDefault();
        }



        /// <summary>
        /// Same filter and result rules as GetProveedor.
        /// </summary>
        public Cliente GetCliente(Dictionary<string, object> parameters)
        {
            Expression<Func<Cliente, bool>> where = PredicateBuilder.True<Cliente>();

            if (parameters.ContainsKey("numeroDocumento"))
            {
                string numeroDocumento = Convert.ToString(parameters["numeroDocumento"]);
                where = where.And(x => x.NumeroDocumento == numeroDocumento);
            }
            if (parameters.ContainsKey("razonSocial"))
            {
                string razonSocial = Convert.ToString(parameters["razonSocial"]);
                where = where.And(x => x.RazonSocial.Contains(razonSocial));
            }
            if (parameters.ContainsKey("tipoProveedor"))
            {
                string tipoProveedor = Convert.ToString(parameters["tipoProveedor"]);
                where = where.And(x => x.TipoCliente == tipoProveedor);
            }
            return _applicationDbContext.Cliente.Where(where).FirstOrDefault();
        }

        /// <summary>
        /// Writes only Avatar on the rows with the argument's ClienteId and returns the argument
        /// unchanged.
        /// </summary>
        public Cliente ActualizarPhoto(Cliente proveedor)
        {
            using (var dbTransaction = _applicationDbContext.Database.BeginTransaction())
            {
                try
                {
                    _applicationDbContext.Cliente.Where(x => x.ClienteId == proveedor.ClienteId).ToList().ForEach(x =>
                    {
                        x.Avatar = proveedor.Avatar;
                    });


                    _applicationDbContext.SaveChanges();
                    dbTransaction.Commit();
                }
                catch (System.Data.Entity.Validation.DbEntityValidationException ex)
                {
                    dbTransaction.Rollback();
                    throw new Exception(GetEntityValidationErrorMessage(ex));
                }
                return proveedor;
            }
        }


        /// <summary>
        /// Same key scheme as the dictionary overload of ListarProveedor, plus clienteId. Here
        /// query also searches Nombres and both surnames. Results are newest FechaModificacion
        /// first, capped at 200, with DocumentoIdentidad, Direccion and the Distrito-to-Pais chain
        /// loaded.
        /// </summary>
        public async Task<IEnumerable<Cliente>> ListarCliente(Dictionary<string, object> parameters)
        {
            Expression<Func<Cliente, bool>> where = PredicateBuilder.True<Cliente>();

            if (parameters.ContainsKey("numeroDocumento"))
            {
                string numeroDocumento = Convert.ToString(parameters["numeroDocumento"]);
                where = where.And(x => x.NumeroDocumento.Contains(numeroDocumento));
            }
            if (parameters.ContainsKey("empresaId"))
            {
                int empresaId = Convert.ToInt32(parameters["empresaId"]);
                where = where.And(x => x.EmpresaId == empresaId);
            }
            if (parameters.ContainsKey("razonSocial"))
            {
                string razonSocial = Convert.ToString(parameters["razonSocial"]);
                where = where.And(x => x.RazonSocial.Contains(razonSocial) || x.NombreComercial.Contains(razonSocial) || x.Nombres.Contains(razonSocial) || x.ApellidoMaterno.Contains(razonSocial) || x.ApellidoPaterno.Contains(razonSocial));
            }
            if (parameters.ContainsKey("nombre"))
            {
                string nombre = Convert.ToString(parameters["nombre"]);
                where = where.And(x => x.RazonSocial.Contains(nombre) || x.NombreComercial.Contains(nombre) || x.Nombres.Contains(nombre) || x.ApellidoMaterno.Contains(nombre) || x.ApellidoPaterno.Contains(nombre));
            }
            if (parameters.ContainsKey("clienteId"))
            {
                int clienteId = Convert.ToInt32(parameters["clienteId"]);
                where = where.And(x => x.ClienteId == clienteId);
            }
            if (parameters.ContainsKey("tipoProveedor"))
            {
                string tipoProveedor = Convert.ToString(parameters["tipoProveedor"]);
                where = where.And(x => x.TipoCliente == tipoProveedor);
            }
            if (parameters.ContainsKey("query"))
            {
                string query = parameters["query"].ToString();
                where = where.And(x => x.RazonSocial.Contains(query) || x.NombreComercial.Contains(query) || x.Nombres.Contains(query) || x.ApellidoPaterno.Contains(query) || x.ApellidoMaterno.Contains(query) || x.NumeroDocumento.Contains(query));
            }
            var clientes = await _applicationDbContext
                .Cliente
                .Include(x => x.DocumentoIdentidad)
                .Include(a => a.Direccion)
                .Include(a => a.Distrito.Provincia.Departamento.Pais)
                .Where(where)
                .OrderByDescending(a => a.FechaModificacion)
                .Take(200)
                .ToListAsync();
            return clientes;
        }

        /// <summary>
        /// All clients are inserted by one SaveChangesAsync inside one transaction, so a validation
        /// error on any of them writes none.
        /// </summary>
        public async Task<List<Cliente>> ImportarCliente(List<Cliente> clientes)
        {
            var entitiesBien = new List<Cliente>();
            using (var dbTransaction = _applicationDbContext.Database.BeginTransaction())
            {
                try
                {
                    // DateTime.Now is read once per element, so timestamps in a large batch can
                    // differ slightly.
                    clientes.ForEach(c => c.FechaModificacion = DateTime.Now);
                    _applicationDbContext.Cliente.AddRange(clientes);
                    await _applicationDbContext.SaveChangesAsync();
                    dbTransaction.Commit();
                }
                catch (System.Data.Entity.Validation.DbEntityValidationException ex)
                {
                    dbTransaction.Rollback();
                    throw new Exception(GetEntityValidationErrorMessage(ex));
                }
            }
            return entitiesBien;
        }



    }

}
