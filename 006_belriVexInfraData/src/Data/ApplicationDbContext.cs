/*
 * Maps the domain entity classes onto database tables through Entity Framework 6 and exposes one
 * DbSet per entity for queries and changes. A static constructor runs once, before the first
 * instance, to turn off database initialization and to call MonoSynchronousCommands.Register. Each
 * instance reads the connection named DefaultConnection from configuration. OnModelCreating
 * removes the pluralizing and cascade-delete conventions, so table names equal entity class names
 * and deleting a parent never removes its children automatically.
 */
using belriVex.Domain;
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration.Conventions;

namespace belriVex.Infra.Data
{
    /// <summary>
    /// The EF6 unit of work over the belriVex database; the connection string is named DefaultConnection.
    /// </summary>
    public class ApplicationDbContext : DbContext
    {
        /// <summary>
        /// This runs once per application domain, before the first context is created, so both
        /// settings below apply to every instance.
        /// </summary>
        static ApplicationDbContext()
        {
            // A null initializer stops EF from creating, checking or migrating the database on
            // first use. The schema must already exist and match the model, or queries fail at run
            // time.
            Database.SetInitializer<ApplicationDbContext>(null);
            // The call is placed here rather than in the instance constructor so that it happens
            // exactly once, ahead of any command a context issues.
            MonoSynchronousCommands.Register();
        }

        /// <summary>
        /// The name= form makes EF look the string up only in the configuration's connectionStrings
        /// section. If DefaultConnection is missing, EF throws instead of falling back to a
        /// database named by convention.
        /// </summary>
        public ApplicationDbContext()
            : base("name=DefaultConnection")
        {
        }

        /// <summary>
        /// EF fills every public DbSet property when a context is constructed. Because
        /// pluralization is off, each set maps to a table named exactly like its entity class.
        /// </summary>
        public DbSet<Almacen> Almacen { get; set; }
        public DbSet<Area> Area { get; set; }
        public DbSet<Asiento> Asiento { get; set; }
        public DbSet<AsientoItem> AsientoItem { get; set; }
        public DbSet<Atributo> Atributo { get; set; }
        public DbSet<Banco> Banco { get; set; }
        public DbSet<BancoMovimiento> BancoMovimiento { get; set; }
        public DbSet<BienAlmacen> BienAlmacen { get; set; }
        public DbSet<BienControl> BienControl { get; set; }
        public DbSet<BienImagen> BienImagen { get; set; }
        public DbSet<BienPrecio> BienPrecio { get; set; }
        public DbSet<BienServicio> BienServicio { get; set; }
        public DbSet<CajaChica> CajaChica { get; set; }
        public DbSet<CajaChicaMovimiento> CajaChicaMovimiento { get; set; }
        public DbSet<Calificacion> Calificacion { get; set; }
        public DbSet<Campana> Campana { get; set; }
        public DbSet<CampanaBanner> CampanaBanner { get; set; }
        public DbSet<CampanaSlide> CampanaSlide { get; set; }
        public DbSet<Caracteristica> Caracteristica { get; set; }
        public DbSet<Categoria> Categoria { get; set; }
        public DbSet<Cliente> Cliente { get; set; }
        public DbSet<ConceptoMovimiento> ConceptoMovimiento { get; set; }
        public DbSet<ConceptoTraslado> ConceptoTraslado { get; set; }
        public DbSet<Conductor> Conductor { get; set; }
        public DbSet<Contacto> Contacto { get; set; }
        public DbSet<CotizacionRequerimiento> CotizacionRequerimiento { get; set; }
        public DbSet<CotizacionRequerimientoBien> CotizacionRequerimientoBien { get; set; }
        public DbSet<Credito> Credito { get; set; }
        public DbSet<CuentaBanco> CuentaBanco { get; set; }
        /// <summary>
        /// Cuentas and Opciones are already plural class names, and each maps to a table with that
        /// exact name.
        /// </summary>
        public DbSet<Cuentas> Cuentas { get; set; }
        public DbSet<Delivery> Delivery { get; set; }
        public DbSet<DeliveryDetalle> DeliveryDetalle { get; set; }
        public DbSet<Departamento> Departamento { get; set; }
        public DbSet<DetalleBienServicio> DetalleBienServicio { get; set; }
        public DbSet<DetalleCategoria> DetalleCategoria { get; set; }
        public DbSet<DireccionCliente> DireccionCliente { get; set; }
        public DbSet<Distrito> Distrito { get; set; }
        public DbSet<DocumentoComercial> DocumentoComercial { get; set; }
        public DbSet<DocumentoIdentidad> DocumentoIdentidad { get; set; }
        public DbSet<Empresa> Empresa { get; set; }
        public DbSet<EnvioDocumento> EnvioDocumento { get; set; }
        public DbSet<EstadoCuenta> EstadoCuenta { get; set; }
        public DbSet<EstadoOperacion> EstadoOperacion { get; set; }
        public DbSet<EstadoTicket> EstadoTicket { get; set; }
        public DbSet<FormaCancelacion> FormaCancelacion { get; set; }
        public DbSet<FormaPago> FormaPago { get; set; }
        public DbSet<FormaVenta> FormaVenta { get; set; }
        public DbSet<Grupo> Grupo { get; set; }
        public DbSet<GuiaRemision> GuiaRemision { get; set; }
        public DbSet<GuiaRemisionBien> GuiaRemisionBien { get; set; }
        public DbSet<Impuesto> Impuesto { get; set; }
        public DbSet<Libro> Libro { get; set; }
        public DbSet<Linea> Linea { get; set; }
        public DbSet<Marca> Marca { get; set; }
        public DbSet<MarcaVehiculo> MarcaVehiculo { get; set; }
        /// <summary>
        /// The property is named Menu but its entity type is Menus, so the table is Menus while
        /// code reaches it through context.Menu.
        /// </summary>
        public DbSet<Menus> Menu { get; set; }
        public DbSet<MesContable> MesContable { get; set; }
        public DbSet<MetodoPago> MetodoPago { get; set; }
        public DbSet<ModalidadTraslado> ModalidadTraslado { get; set; }
        public DbSet<Modulo> Modulo { get; set; }
        public DbSet<Moneda> Moneda { get; set; }
        public DbSet<MovimientoAlmacen> MovimientoAlmacen { get; set; }
        public DbSet<MovimientoAlmacenBien> MovimientoAlmacenBien { get; set; }
        public DbSet<MovimientoAlmacenSaldo> MovimientoAlmacenSaldo { get; set; }
        public DbSet<MovimientoHistorico> MovimientoHistorico { get; set; }
        public DbSet<NivelCalifica> NivelCalifica { get; set; }
        public DbSet<Oferta> Oferta { get; set; }
        public DbSet<Opciones> Opciones { get; set; }
        public DbSet<Operacion> Operacion { get; set; }
        public DbSet<Orden> Orden { get; set; }
        public DbSet<OrdenCompra> OrdenCompra { get; set; }
        public DbSet<OrdenCompraBienServicio> OrdenCompraBienServicio { get; set; }
        public DbSet<OrdenItem> OrdenItem { get; set; }
        public DbSet<Pais> Pais { get; set; }
        public DbSet<ParametroSistema> ParametroSistema { get; set; }
        public DbSet<Perfil> Perfil { get; set; }
        public DbSet<Personal> Personal { get; set; }
        public DbSet<Periodo> Periodo { get; set; }
        public DbSet<PeriodoCorrelativo> PeriodoCorrelativo { get; set; }
        public DbSet<PeriodoEmpresa> PeriodoEmpresa { get; set; }
        public DbSet<PlanContable> PlanContable { get; set; }
        public DbSet<Prioridad> Prioridad { get; set; }
        public DbSet<Provincia> Provincia { get; set; }
        public DbSet<ResenaBienServicio> ResenaBienServicio { get; set; }
        public DbSet<Rol> Rol { get; set; }
        public DbSet<RolMenu> RolMenu { get; set; }
        public DbSet<Saldo> Saldo { get; set; }
        public DbSet<SaldoItem> SaldoItem { get; set; }
        public DbSet<SaldoPuntaje> SaldoPuntaje { get; set; }
        public DbSet<Serie> Serie { get; set; }
        public DbSet<Sorteo> Sorteo { get; set; }
        public DbSet<SorteoItem> SorteoItem { get; set; }
        public DbSet<SorteoPayment> SorteoPayment { get; set; }
        public DbSet<SubCategoria> SubCategoria { get; set; }
        public DbSet<Sucursal> Sucursal { get; set; }
        public DbSet<SucursalPersonal> SucursalPersonal { get; set; }
        public DbSet<Tabla> Tabla { get; set; }
        public DbSet<Ticket> Ticket { get; set; }
        public DbSet<TipoBien> TipoBien { get; set; }
        public DbSet<TipoExistencia> TipoExistencia { get; set; }
        public DbSet<TipoImpuesto> TipoImpuesto { get; set; }
        public DbSet<TipoMetodo> TipoMetodo { get; set; }
        public DbSet<TipoMovimiento> TipoMovimiento { get; set; }
        public DbSet<TipoNota> TipoNota { get; set; }
        public DbSet<TipoOperacion> TipoOperacion { get; set; }
        public DbSet<TipoPersona> TipoPersona { get; set; }
        public DbSet<TipoPrecio> TipoPrecio { get; set; }
        public DbSet<TipoTicket> TipoTicket { get; set; }
        public DbSet<TipoUsuario> TipoUsuario { get; set; }
        public DbSet<TopProducto> TopProducto { get; set; }
        public DbSet<UnidadMedida> UnidadMedida { get; set; }
        public DbSet<Usuario> Usuario { get; set; }
        public DbSet<UsuarioRol> UsuarioRol { get; set; }
        public DbSet<Vehiculo> Vehiculo { get; set; }
        public DbSet<VentaSaldo> VentaSaldo { get; set; }
        public DbSet<VentaSaldoItem> VentaSaldoItem { get; set; }

        /// <summary>
        /// EF runs this once, when the first context builds the model, and then caches the result.
        /// Changes here only take effect after the application restarts.
        /// </summary>
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Without this line, EF would look for pluralized table names. With it, Orden maps to
            // a table named Orden and OrdenItem to one named OrdenItem.
            modelBuilder.Conventions.Remove<PluralizingTableNameConvention>();
            // Required one-to-many links no longer get cascade delete. Deleting a parent row that
            // still has dependent rows therefore needs those rows deleted or reassigned first, or
            // the delete fails.
            modelBuilder.Conventions.Remove<OneToManyCascadeDeleteConvention>();
        }
    }
}
