/*
 * Registers the application's service classes, two repository classes and a few client helpers
 * with Autofac, so that a constructor asking for an interface receives the matching
 * implementation. All the work happens in Load, which Autofac calls with the ContainerBuilder the
 * module is added to. The module keeps no state, and each line there is an independent
 * registration. Most services live once per lifetime scope, a group near the end is built per
 * dependency, and ServiceClient alone is a container-wide single instance. Classes and interfaces
 * come from belriVex.Service, belriVex.Services and its Contratos and Interfaces sub-namespaces,
 * so most lines name both sides in full and a few rely on the using directives.
 */
using Autofac;
using belriVex.Infra.Ioc;
using belriVex.Services;
using belriVex.Services.Interfaces;
using alteVia.Service.Contratos;

namespace belriVex.Infra.Ioc
{
    /// <summary>
    /// Derives from Autofac.Module so that the whole set of bindings can be added to a builder at
    /// once; the overridden Load below is the only member and does all the registering.
    /// </summary>
    public class ServiceModule : Autofac.Module
    {
        /// <summary>
        /// Namespaces are mixed on purpose per line: belriVex.Service and belriVex.Services,
        /// and interfaces from Contratos, Interfaces, Contracts or the bare namespace. Each pair
        /// has to name the exact interface consumers inject. Binding a type to a similarly named
        /// interface from another namespace compiles, but those consumers then fail to resolve.
        /// </summary>
        protected override void Load(ContainerBuilder builder)
        {
            #region Services
            // Services over entities without a repository of their own (Personal, Usuario, Contacto,
            // Sucursal, PeriodoEmpresa) take the generic repository.
            builder.RegisterGeneric(typeof(belriVex.Infra.Factory.RepositoryBase<>)).As(typeof(belriVex.Infra.Factory.IRepositoryBase<>)).InstancePerLifetimeScope();
            // OrdenService and OrdenItemService use the sales logic of these classes, which their
            // (empty) interfaces do not expose.
            builder.RegisterType<belriVex.Repositories.OrdenRepository>().AsSelf().InstancePerLifetimeScope();
            // AsSelf makes OrdenRepository and OrdenItemRepository resolvable only by their class
            // names, so a constructor that asks for an interface they implement finds no
            // registration from these two lines; one instance of each is kept per lifetime scope.
            builder.RegisterType<belriVex.Repositories.OrdenItemRepository>().AsSelf().InstancePerLifetimeScope();
            // TopProductoService and ITopProductoService are written without the
            // belriVex.Service prefix. They bind through the using directives: the class from
            // belriVex.Services and the interface from its Contratos sub-namespace.
            builder.RegisterType<TopProductoService>().As<belriVex.Services.Contratos.ITopProductoService>().InstancePerLifetimeScope();
            // InstancePerLifetimeScope keeps one instance per lifetime scope: every consumer
            // resolved from the same scope gets that object, a child scope gets its own, and
            // Autofac disposes it when the scope ends if it implements IDisposable. Resolved
            // straight from the root container, it lives as long as the container.
            builder.RegisterType<belriVex.Service.PeriodoService>().As<belriVex.Service.IPeriodoService>().InstancePerLifetimeScope();
            // The order of these lines does not change what a constructor receives unless a
            // service is registered more than once; Autofac then hands out the last registration
            // when a single instance is requested.
            builder.RegisterType<belriVex.Service.PeriodoEmpresaService>().As<belriVex.Service.IPeriodoEmpresaService>().InstancePerLifetimeScope();
            builder.RegisterType<belriVex.Service.TablaService>().As<belriVex.Service.ITablaService>().InstancePerLifetimeScope();
            builder.RegisterType<belriVex.Service.PeriodoCorrelativoService>().As<belriVex.Service.IPeriodoCorrelativoService>().InstancePerLifetimeScope();
            // SucursalService comes from belriVex.Service while its interface comes from
            // belriVex.Services.Contratos; Autofac accepts the pair only if the class implements
            // that exact interface and otherwise throws when the container is built.
            builder.RegisterType<belriVex.Service.SucursalService>().As<belriVex.Services.Contratos.ISucursalService>().InstancePerLifetimeScope();
            builder.RegisterType<belriVex.Service.CategoriaService>().As<belriVex.Service.ICategoriaService>().InstancePerLifetimeScope();
            builder.RegisterType<belriVex.Service.ClienteService>().As<belriVex.Service.IClienteService>().InstancePerLifetimeScope();
            builder.RegisterType<belriVex.Service.TipoProveedorService>().As<belriVex.Service.ITipoProveedorService>().InstancePerLifetimeScope();
            // DocumentoIdentidadService is bound to an interface in the bare belriVex.Services
            // namespace, not in belriVex.Service where the class itself is taken from.
            builder.RegisterType<belriVex.Service.DocumentoIdentidadService>().As<belriVex.Services.IDocumentoIdentidadService>().InstancePerLifetimeScope();
            builder.RegisterType<belriVex.Service.DocumentoComercialService>().As<belriVex.Service.IDocumentoComercialService>().InstancePerLifetimeScope();
            builder.RegisterType<belriVex.Service.PaisService>().As<belriVex.Service.IPaisService>().InstancePerLifetimeScope();
            builder.RegisterType<belriVex.Service.DepartamentoService>().As<belriVex.Service.IDepartamentoService>().InstancePerLifetimeScope();
            builder.RegisterType<belriVex.Service.ProvinciaService>().As<belriVex.Service.IProvinciaService>().InstancePerLifetimeScope();
            builder.RegisterType<belriVex.Service.DistritoService>().As<belriVex.Service.IDistritoService>().InstancePerLifetimeScope();
            builder.RegisterType<belriVex.Service.TipoExistenciaService>().As<belriVex.Service.ITipoExistenciaService>().InstancePerLifetimeScope();
            builder.RegisterType<belriVex.Service.BienServicioService>().As<belriVex.Service.IBienServicioService>().InstancePerLifetimeScope();
            builder.RegisterType<belriVex.Service.BienImagenService>().As<belriVex.Service.IBienImagenService>().InstancePerLifetimeScope();
            // Both the class and the interface of UnidadMedidaService are taken from
            // belriVex.Services, unlike the belriVex.Service pairs around it.
            builder.RegisterType<belriVex.Services.UnidadMedidaService>().As<belriVex.Services.IUnidadMedidaService>().InstancePerLifetimeScope();
            builder.RegisterType<belriVex.Service.TipoUsuarioService>().As<belriVex.Service.ITipoUsuarioService>().InstancePerLifetimeScope();
            // PersonalService from belriVex.Service is bound to
            // belriVex.Services.Contratos.IPersonalService, so that is the interface its consumers
            // must inject to receive it.
            builder.RegisterType<belriVex.Service.PersonalService>().As<belriVex.Services.Contratos.IPersonalService>().InstancePerLifetimeScope();
            // OrdenService and OrdenItemService are scoped like the repository classes registered
            // above, so within one scope any repository instance they depend on is shared between
            // them, not rebuilt for each service.
            builder.RegisterType<belriVex.Service.OrdenService>().As<belriVex.Service.IOrdenService>().InstancePerLifetimeScope();
            builder.RegisterType<belriVex.Service.OrdenItemService>().As<belriVex.Service.IOrdenItemService>().InstancePerLifetimeScope();
            builder.RegisterType<belriVex.Service.FormaPagoService>().As<belriVex.Service.IFormaPagoService>().InstancePerLifetimeScope();
            builder.RegisterType<belriVex.Service.MarcaService>().As<belriVex.Service.IMarcaService>().InstancePerLifetimeScope();
            builder.RegisterType<belriVex.Service.TipoOperacionService>().As<belriVex.Service.ITipoOperacionService>().InstancePerLifetimeScope();
            builder.RegisterType<belriVex.Service.UsuarioService>().As<belriVex.Service.IUsuarioService>().InstancePerLifetimeScope();
            // UserManager is bound to IUserManager with the same per-scope lifetime as the
            // services, so all consumers in a scope see one instance and whatever state it keeps.
            builder.RegisterType<belriVex.Service.UserManager>().As<belriVex.Service.IUserManager>().InstancePerLifetimeScope();
            builder.RegisterType<belriVex.Service.MenuService>().As<belriVex.Service.IMenuService>().InstancePerLifetimeScope();
            builder.RegisterType<belriVex.Service.MonedaService>().As<belriVex.Services.Contratos.IMonedaService>().InstancePerLifetimeScope();
            builder.RegisterType<belriVex.Service.AlmacenService>().As<belriVex.Service.IAlmacenService>().InstancePerLifetimeScope();
            builder.RegisterType<belriVex.Service.SerieService>().As<belriVex.Services.Contratos.ISerieService>().InstancePerLifetimeScope();
            builder.RegisterType<belriVex.Service.ParametroSistemaService>().As<belriVex.Services.IParametroSistemaService>().InstancePerLifetimeScope();
            builder.RegisterType<belriVex.Service.FormaVentaService>().As<belriVex.Service.IFormaVentaService>().InstancePerLifetimeScope();
            builder.RegisterType<belriVex.Service.DireccionService>().As<belriVex.Services.IDireccionService>().InstancePerLifetimeScope();
            builder.RegisterType<belriVex.Service.ContactoService>().As<belriVex.Service.IContactoService>().InstancePerLifetimeScope();
            builder.RegisterType<belriVex.Service.ConceptoMovimientoService>().As<belriVex.Service.IConceptoMovimientoService>().InstancePerLifetimeScope();
            builder.RegisterType<belriVex.Service.SucursalUsuarioService>().As<belriVex.Service.ISucursalUsuarioService>().InstancePerLifetimeScope();
            builder.RegisterType<belriVex.Service.TipoPrecioService>().As<belriVex.Service.ITipoPrecioService>().InstancePerLifetimeScope();
            builder.RegisterType<belriVex.Service.AreaService>().As<belriVex.Service.IAreaService>().InstancePerLifetimeScope();
            builder.RegisterType<belriVex.Service.TipoBienService>().As<belriVex.Services.Contratos.ITipoBienService>().InstancePerLifetimeScope();
            builder.RegisterType<belriVex.Service.MesContableService>().As<belriVex.Service.IMesContableService>().InstancePerLifetimeScope();
            builder.RegisterType<belriVex.Service.LineaService>().As<belriVex.Service.ILineaService>().InstancePerLifetimeScope();
            builder.RegisterType<belriVex.Service.TipoMovimientoService>().As<belriVex.Service.ITipoMovimientoService>().InstancePerLifetimeScope();
            builder.RegisterType<belriVex.Service.ImpuestoService>().As<belriVex.Service.IImpuestoService>().InstancePerLifetimeScope();
            builder.RegisterType<belriVex.Service.EstadoOperacionService>().As<belriVex.Service.IEstadoOperacionService>().InstancePerLifetimeScope();
            builder.RegisterType<belriVex.Service.FormaCancelacionService>().As<belriVex.Service.IFormaCancelacionService>().InstancePerLifetimeScope();
            builder.RegisterType<belriVex.Service.MovimientoAlmacenService>().As<belriVex.Service.IMovimientoAlmacenService>().InstancePerLifetimeScope();
            builder.RegisterType<belriVex.Service.MovimientoAlmacenBienService>().As<belriVex.Service.IMovimientoAlmacenBienService>().InstancePerLifetimeScope();
            builder.RegisterType<belriVex.Service.OrdenCompraService>().As<belriVex.Service.IOrdenCompraService>().InstancePerLifetimeScope();
            builder.RegisterType<belriVex.Service.OrdenCompraBienServicioService>().As<belriVex.Service.IOrdenCompraBienServicioService>().InstancePerLifetimeScope();
            builder.RegisterType<belriVex.Service.CotizacionRequerimientoService>().As<belriVex.Service.ICotizacionRequerimientoService>().InstancePerLifetimeScope();
            builder.RegisterType<belriVex.Service.CotizacionRequerimientoBienService>().As<belriVex.Service.ICotizacionRequerimientoBienService>().InstancePerLifetimeScope();
            builder.RegisterType<belriVex.Service.BienServicioService>().As<belriVex.Service.IBienServicioService>().InstancePerLifetimeScope();
            builder.RegisterType<belriVex.Service.BienPrecioService>().As<belriVex.Service.IBienPrecioService>().InstancePerLifetimeScope();
            // BienAlmacenService and its interface both come from the bare belriVex.Services
            // namespace rather than from Contratos.
            builder.RegisterType<belriVex.Services.BienAlmacenService>().As<belriVex.Services.IBienAlmacenService>().InstancePerLifetimeScope();
            // IMovimientoAlmacenSaldoService is the only interface taken from
            // belriVex.Service.Contracts, so the full name must stay as written.
            builder.RegisterType<belriVex.Service.MovimientoAlmacenSaldoService>().As<belriVex.Service.Contracts.IMovimientoAlmacenSaldoService>().InstancePerLifetimeScope();
            // GuiaRemisionService and the registrations just after it bind to interfaces in
            // belriVex.Services.Interfaces, a namespace the using directives also import.
            builder.RegisterType<belriVex.Services.GuiaRemisionService>().As<belriVex.Services.Interfaces.IGuiaRemisionService>().InstancePerLifetimeScope();
            builder.RegisterType<belriVex.Services.GuiaRemisionBienService>().As<belriVex.Services.Interfaces.IGuiaRemisionBienService>().InstancePerLifetimeScope();
            builder.RegisterType<belriVex.Services.ConceptoTrasladoService>().As<belriVex.Services.Interfaces.IConceptoTrasladoService>().InstancePerLifetimeScope();
            builder.RegisterType<belriVex.Services.ConductorService>().As<belriVex.Services.Interfaces.IConductorService>().InstancePerLifetimeScope();
            // VehiculoService breaks the run of Interfaces bindings: its interface is taken from
            // belriVex.Services itself.
            builder.RegisterType<belriVex.Services.VehiculoService>().As<belriVex.Services.IVehiculoService>().InstancePerLifetimeScope();
            builder.RegisterType<belriVex.Services.EnvioDocumentoService>().As<belriVex.Services.Interfaces.IEnvioDocumentoService>().InstancePerLifetimeScope();
            // From here on most classes come from belriVex.Services and bind to interfaces in its
            // Contratos sub-namespace, all with one instance per lifetime scope.
            builder.RegisterType<belriVex.Services.BancoService>().As<belriVex.Services.Contratos.IBancoService>().InstancePerLifetimeScope();
            builder.RegisterType<belriVex.Services.BancoMovimientoService>().As<belriVex.Services.Contratos.IBancoMovimientoService>().InstancePerLifetimeScope();
            builder.RegisterType<belriVex.Services.CuentaBancoService>().As<belriVex.Services.Contratos.ICuentaBancoService>().InstancePerLifetimeScope();
            // RolMenuService is taken from belriVex.Service, unlike its belriVex.Services
            // neighbours, while its interface is taken from Contratos.
            builder.RegisterType<belriVex.Service.RolMenuService>().As<belriVex.Services.Contratos.IRolMenuService>().InstancePerLifetimeScope();
            builder.RegisterType<belriVex.Services.PlanContableService>().As<belriVex.Services.Contratos.IPlanContableService>().InstancePerLifetimeScope();
            builder.RegisterType<belriVex.Services.SorteoService>().As<belriVex.Services.Contratos.ISorteoService>().InstancePerLifetimeScope();
            builder.RegisterType<belriVex.Services.SaldoPuntajeService>().As<belriVex.Services.Contratos.ISaldoPuntajeService>().InstancePerLifetimeScope();
            builder.RegisterType<belriVex.Services.SorteoItemService>().As<belriVex.Services.Contratos.ISorteoItemService>().InstancePerLifetimeScope();
            builder.RegisterType<belriVex.Services.VentaSaldoItemService>().As<belriVex.Services.Contratos.IVentaSaldoItemService>().InstancePerLifetimeScope();
            builder.RegisterType<belriVex.Services.VentaSaldoService>().As<belriVex.Services.Contratos.IVentaSaldoService>().InstancePerLifetimeScope();
            builder.RegisterType<belriVex.Services.SorteoPaymentService>().As<belriVex.Services.Contratos.ISorteoPaymentService>().InstancePerLifetimeScope();
            builder.RegisterType<belriVex.Services.TipoNotaService>().As<belriVex.Services.Contratos.ITipoNotaService>().InstancePerLifetimeScope();
            builder.RegisterType<belriVex.Services.ModalidadTrasladoService>().As<belriVex.Services.Contratos.IModalidadTrasladoService>().InstancePerLifetimeScope();
            // RolUsuarioService and RolService pair belriVex.Service classes with belriVex.Service
            // interfaces, in the middle of a run of belriVex.Services registrations.
            builder.RegisterType<belriVex.Service.RolUsuarioService>().As<belriVex.Service.IRolUsuarioService>().InstancePerLifetimeScope();
            builder.RegisterType<belriVex.Service.RolService>().As<belriVex.Service.IRolService>().InstancePerLifetimeScope();
            builder.RegisterType<belriVex.Services.CajaChicaService>().As<belriVex.Services.Contratos.ICajaChicaService>().InstancePerLifetimeScope();
            builder.RegisterType<belriVex.Services.CajaChicaMovimientoService>().As<belriVex.Services.Contratos.ICajaChicaMovimientoService>().InstancePerLifetimeScope();
            // OperacionService binds to an interface in the bare belriVex.Services namespace
            // rather than Contratos, as PerfilService and LibroService below also do.
            builder.RegisterType<belriVex.Services.OperacionService>().As<belriVex.Services.IOperacionService>().InstancePerLifetimeScope();
            builder.RegisterType<belriVex.Services.ModuloService>().As<belriVex.Services.Contratos.IModuloService>().InstancePerLifetimeScope();
            builder.RegisterType<belriVex.Services.PerfilService>().As<belriVex.Services.IPerfilService>().InstancePerLifetimeScope();
            builder.RegisterType<belriVex.Services.CreditoService>().As<belriVex.Services.Contratos.ICreditoService>().InstancePerLifetimeScope();
            builder.RegisterType<belriVex.Services.CuentasService>().As<belriVex.Services.Contratos.ICuentasService>().InstancePerLifetimeScope();
            builder.RegisterType<belriVex.Services.SaldoService>().As<belriVex.Services.Contratos.ISaldoService>().InstancePerLifetimeScope();
            builder.RegisterType<belriVex.Services.SaldoItemService>().As<belriVex.Services.Contratos.ISaldoItemService>().InstancePerLifetimeScope();
            builder.RegisterType<belriVex.Services.AsientoService>().As<belriVex.Services.Contratos.IAsientoService>().InstancePerLifetimeScope();
            builder.RegisterType<belriVex.Services.AsientoItemService>().As<belriVex.Services.Contratos.IAsientoItemService>().InstancePerLifetimeScope();
            builder.RegisterType<belriVex.Services.LibroService>().As<belriVex.Services.ILibroService>().InstancePerLifetimeScope();
            builder.RegisterType<belriVex.Services.CaracteristicaService>().As<belriVex.Services.Contratos.ICaracteristicaService>().InstancePerLifetimeScope();
            builder.RegisterType<belriVex.Services.DetalleBienServicioService>().As<belriVex.Services.Contratos.IDetalleBienServicioService>().InstancePerLifetimeScope();
            builder.RegisterType<belriVex.Services.DetalleCategoriaService>().As<belriVex.Services.Contratos.IDetalleCategoriaService>().InstancePerLifetimeScope();
            builder.RegisterType<belriVex.Services.SubCategoriaService>().As<belriVex.Services.Contratos.ISubCategoriaService>().InstancePerLifetimeScope();
            builder.RegisterType<belriVex.Services.CalificacionService>().As<belriVex.Services.Contratos.ICalificacionService>().InstancePerLifetimeScope();
            builder.RegisterType<belriVex.Services.NivelCalificaService>().As<belriVex.Services.Contratos.INivelCalificaService>().InstancePerLifetimeScope();
            builder.RegisterType<belriVex.Services.CampanaService>().As<belriVex.Services.Contratos.ICampanaService>().InstancePerLifetimeScope();
            builder.RegisterType<belriVex.Services.CampanaSlideService>().As<belriVex.Services.Contratos.ICampanaSlideService>().InstancePerLifetimeScope();
            builder.RegisterType<belriVex.Services.CampanaBannerService>().As<belriVex.Services.Contratos.ICampanaBannerService>().InstancePerLifetimeScope();
            builder.RegisterType<belriVex.Services.ReporteService>().As<belriVex.Services.Contratos.IReporteService>().InstancePerLifetimeScope();
            builder.RegisterType<belriVex.Services.BienControlService>().As<belriVex.Services.Contratos.IBienControlService>().InstancePerLifetimeScope();
            builder.RegisterType<belriVex.Services.OpcionesService>().As<belriVex.Services.Contratos.IOpcionesService>().InstancePerLifetimeScope();
            builder.RegisterType<belriVex.Services.DashboardService>().As<belriVex.Services.Contratos.IDashboardService>().InstancePerLifetimeScope();
            builder.RegisterType<belriVex.Services.TipoCambioService>().As<belriVex.Services.Contratos.ITipoCambioService>().InstancePerLifetimeScope();
            // CloudflareService is scoped as well, so one instance serves every consumer in a
            // scope and is disposed with it if it is disposable.
            builder.RegisterType<belriVex.Services.CloudflareService>().As<belriVex.Services.Contratos.ICloudflareService>().InstancePerLifetimeScope();
            builder.RegisterType<belriVex.Services.DeliveryDetalleService>().As<belriVex.Services.Contratos.IDeliveryDetalleService>().InstancePerLifetimeScope();
            // CustomRazorEngine is bound to ICustomRazorEngine in belriVex.Services itself, not
            // in Contratos. A new engine instance is built for every lifetime scope.
            builder.RegisterType<belriVex.Services.CustomRazorEngine>().As<belriVex.Services.ICustomRazorEngine>().InstancePerLifetimeScope();
            // ReporteScoreService closes the run of scoped services; the registrations after it
            // choose other lifetimes.
            builder.RegisterType<belriVex.Services.ReporteScoreService>().As<belriVex.Services.Contratos.IReporteScoreService>().InstancePerLifetimeScope();

            // SingleInstance creates ServiceClient once for the whole container and shares it with
            // every scope; whatever it receives through its constructor is resolved once from the
            // root scope and held for the container's lifetime, including services registered per
            // lifetime scope.
            builder.RegisterType<belriVex.Services.ServiceClient>().As<belriVex.Services.IServiceClient>().SingleInstance();
            // With no lifetime call Autofac uses instance per dependency: every resolve of
            // IRestSharpClient builds a new RestSharpClient, and a disposable one is released with
            // the scope it was resolved from.
            builder.RegisterType<belriVex.Services.RestClient.RestSharpClient>().As<belriVex.Services.RestClient.IRestSharpClient>();
            // SupportSmtpClient and AwsAzureService are also per dependency, so each consumer
            // holds its own instance and nothing set on one is seen by another.
            builder.RegisterType<belriVex.Services.SupportSmtpClient>().As<belriVex.Services.Contratos.ISupportSmtpClient>();
            builder.RegisterType<belriVex.Services.AwsAzureService>().As<belriVex.Services.Interfaces.IAwsAzureService>();
            // EmpresaService sits in the belriVex.Service namespace like most scoped services,
            // yet it is created per dependency. Two consumers in the same scope therefore get
            // separate instances.
            builder.RegisterType<belriVex.Service.EmpresaService>().As<belriVex.Service.IEmpresaService>();
            // ITipoImpuestoService is written without a namespace, so the compiler looks it up in
            // the enclosing namespaces and then in the four using directives; if a type of that
            // name is added to another imported namespace, the name becomes ambiguous and this
            // line stops compiling.
            builder.RegisterType<belriVex.Services.TipoImpuestoService>().As<ITipoImpuestoService>();
            // AtributoService and the services below are per dependency: a scoped consumer that
            // takes one keeps that instance for the scope's life, while two consumers in the same
            // scope each get a new one.
            builder.RegisterType<belriVex.Services.AtributoService>().As<belriVex.Services.Contratos.IAtributoService>();
            builder.RegisterType<belriVex.Services.ResenaBienServicioService>().As<belriVex.Services.Contratos.IResenaBienServicioService>();
            builder.RegisterType<belriVex.Services.MetodoPagoService>().As<belriVex.Services.IMetodoPagoService>();
            builder.RegisterType<belriVex.Services.TipoMetodoService>().As<belriVex.Services.Contratos.ITipoMetodoService>();
            builder.RegisterType<belriVex.Services.EstadoTicketService>().As<belriVex.Services.IEstadoTicketService>();
            builder.RegisterType<belriVex.Services.TipoTicketService>().As<belriVex.Services.Contratos.ITipoTicketService>();
            builder.RegisterType<belriVex.Services.PrioridadService>().As<belriVex.Services.Contratos.IPrioridadService>();
            // TicketService is created anew for each dependency, like EstadoTicketService,
            // TipoTicketService and PrioridadService registered just above it.
            builder.RegisterType<belriVex.Services.TicketService>().As<belriVex.Services.Contratos.ITicketService>();
            builder.RegisterType<belriVex.Services.DeliveryService>().As<belriVex.Services.Contratos.IDeliveryService>();
            builder.RegisterType<belriVex.Services.GrupoService>().As<belriVex.Services.IGrupoService>();
            // OfertaService ends the registrations; a service added after it without a lifetime
            // call is also per dependency, while one meant to share state within a scope needs
            // InstancePerLifetimeScope as the lines above use.
            builder.RegisterType<belriVex.Services.OfertaService>().As<belriVex.Services.Contratos.IOfertaService>();
            #endregion
        }
    }
}
