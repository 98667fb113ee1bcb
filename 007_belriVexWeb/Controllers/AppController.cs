using belriVex.Service;
using belriVex.Services;
using belriVex.Services.Contratos;
using belriVex.Transport;
using belriVex.Transport.StoreProcedure;
using OfficeOpenXml;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using System.Web.Mvc;

namespace belriVex.Web
{
    /// <summary>
    /// Base of the screens' controllers: the signed-in user's company, branch, warehouse, period and
    /// roles, looked up once per session through IUsuarioService.
    /// </summary>
    public abstract class AppController : Controller
    {
        public const string RolSysMaster = "SYS";
        public const string RolAdministrador = "ADM";
        private const string SesionUsuario = "Usuario";
        private const string SesionAlmacen = "AlmacenId";

        protected readonly IUsuarioService usuarioService;

        protected AppController(IUsuarioService usuarioService)
        {
            this.usuarioService = usuarioService;
        }

        /// <summary>
        /// The signed-in user with the ids the screens filter by; null when nobody is signed in.
        /// </summary>
        protected UsuarioDTO Usuario
        {
            get
            {
                var usuario = Session[SesionUsuario] as UsuarioDTO;
                if (usuario == null && User != null && User.Identity.IsAuthenticated)
                {
                    var filtro = new Dictionary<string, object> { { "userName", User.Identity.Name } };
                    usuario = usuarioService.ListarUsuario(filtro).FirstOrDefault();
                    Session[SesionUsuario] = usuario;
                }
                return usuario;
            }
        }

        public int GetSucursalId() { return Usuario?.SucursalId ?? 0; }

        public int GetEmpresaId() { return Usuario?.EmpresaId ?? 0; }

        public int GetPersonalId() { return Usuario?.PersonalId ?? 0; }

        public int GetPersonalUsuarioId() { return GetPersonalId(); }

        public int GetPeriodoEmpresaId() { return Usuario?.PeriodoEmpresaId ?? 0; }

        public string GetNroDocumento() { return Usuario?.NumeroRuc; }

        /// <summary>
        /// The warehouse assigned to the user.
        /// </summary>
        public int UsuarioAlmacenId() { return Usuario?.AlmacenId ?? 0; }

        /// <summary>
        /// The warehouse the session works in: the one chosen in the session, else the user's own.
        /// </summary>
        public int GetAlmacenId()
        {
            return Session[SesionAlmacen] is int almacenId ? almacenId : UsuarioAlmacenId();
        }

        public List<string> ObtenerRoles() { return Usuario?.Roles ?? new List<string>(); }

        public bool SysMaster() { return ObtenerRoles().Contains(RolSysMaster); }

        public bool EsAdministrador() { return ObtenerRoles().Contains(RolAdministrador); }

        /// <summary>
        /// The national tax rate (IGV) as a whole percentage, from system parameter "0001".
        /// </summary>
        public decimal ImpuestoNacional()
        {
            var parametro = Servicio<IParametroSistemaService>().GetParametroSistema("0001");
            return parametro?.ValorNumerico ?? 0;
        }

        /// <summary>
        /// Whether the user has a petty cash box open today.
        /// </summary>
        public bool GetCajaChica()
        {
            return CajasAbiertas().Any();
        }

        /// <summary>
        /// The id of the user's open petty cash box for the currency, or 0 when none is open.
        /// </summary>
        public int GetCajaChica(int monedaId)
        {
            var cajas = CajasAbiertas();
            var caja = cajas.FirstOrDefault(x => x.MonedaId == monedaId) ?? cajas.FirstOrDefault();
            return caja?.CajaChicaId ?? 0;
        }

        private List<CajaChicaDTO> CajasAbiertas()
        {
            return Servicio<ICajaChicaService>().ListarCajaSession(GetPersonalId())
                .Where(x => x.EstadoCaja == "A").ToList();
        }

        /// <summary>
        /// Fills the audit fields a DTO has: who and when created it (when still empty) and who and
        /// when modified it.
        /// </summary>
        public void AuditDTO(object dto)
        {
            Asignar(dto, "UsuarioCreacionId", Usuario?.UsuarioId ?? 0, true);
            Asignar(dto, "FechaCreacion", DateTime.Now, true);
            Asignar(dto, "UsuarioModificacionId", Usuario?.UsuarioId ?? 0, false);
            Asignar(dto, "FechaModificacion", DateTime.Now, false);
        }

        private static void Asignar(object dto, string nombre, object valor, bool soloVacio)
        {
            var propiedad = dto?.GetType().GetProperty(nombre);
            if (propiedad == null || !propiedad.CanWrite)
            {
                return;
            }
            var tipo = Nullable.GetUnderlyingType(propiedad.PropertyType) ?? propiedad.PropertyType;
            if (tipo != valor.GetType())
            {
                return;
            }
            var actual = propiedad.GetValue(dto);
            if (soloVacio && actual != null && !actual.Equals(Activator.CreateInstance(tipo)))
            {
                return;
            }
            propiedad.SetValue(dto, valor);
        }

        /// <summary>
        /// Reads the product import sheet: one product a row from the second row on, the columns in
        /// the order of BienAlmacenStoreModel's properties as the first row names them.
        /// </summary>
        public Task<List<BienAlmacenStoreModel>> ReadExcelEPPlus(HttpPostedFileBase file)
        {
            var lista = new List<BienAlmacenStoreModel>();
            using (var paquete = new ExcelPackage(file.InputStream))
            {
                var hoja = paquete.Workbook.Worksheets.First();
                var columnas = new Dictionary<int, System.Reflection.PropertyInfo>();
                for (int c = 1; c <= hoja.Dimension.End.Column; c++)
                {
                    var propiedad = typeof(BienAlmacenStoreModel).GetProperty(Convert.ToString(hoja.Cells[1, c].Value)?.Trim() ?? "");
                    if (propiedad != null)
                    {
                        columnas[c] = propiedad;
                    }
                }
                for (int f = 2; f <= hoja.Dimension.End.Row; f++)
                {
                    var fila = new BienAlmacenStoreModel { AlmacenId = GetAlmacenId(), PeriodoEmpresaId = GetPeriodoEmpresaId(), PersonalId = GetPersonalId() };
                    foreach (var columna in columnas)
                    {
                        var valor = hoja.Cells[f, columna.Key].Value;
                        if (valor != null)
                        {
                            var tipo = Nullable.GetUnderlyingType(columna.Value.PropertyType) ?? columna.Value.PropertyType;
                            columna.Value.SetValue(fila, Convert.ChangeType(valor, tipo));
                        }
                    }
                    lista.Add(fila);
                }
            }
            return Task.FromResult(lista);
        }

        /// <summary>
        /// After a failed import, leaves the uploaded file's stream at its start so it can be read
        /// again.
        /// </summary>
        public void CatchClausule(HttpPostedFileBase file)
        {
            if (file?.InputStream != null && file.InputStream.CanSeek)
            {
                file.InputStream.Position = 0;
            }
        }

        private static T Servicio<T>()
        {
            return (T)DependencyResolver.Current.GetService(typeof(T));
        }
    }
}
