-- belriVex database schema for SQL Server: the tables ApplicationDbContext maps, with their keys,
-- identities and foreign keys. Written by db/SchemaScript; run it on an empty database before seed.sql.

create table [dbo].[Almacen] (
    [AlmacenId] [int] not null identity,
    [Nombre] [nvarchar](max) null,
    [SucursalId] [int] not null,
    [Direccion] [nvarchar](max) null,
    primary key ([AlmacenId])
);
create table [dbo].[Area] (
    [AreaId] [int] not null identity,
    [Nombre] [nvarchar](max) null,
    primary key ([AreaId])
);
create table [dbo].[Asiento] (
    [AsientoId] [int] not null identity,
    [ClienteId] [int] not null,
    [FechaEmision] [datetime] not null,
    [Descripcion] [nvarchar](max) null,
    primary key ([AsientoId])
);
create table [dbo].[AsientoItem] (
    [AsientoItemId] [int] not null identity,
    [AsientoId] [int] not null,
    [PlanContableId] [int] not null,
    [ValorDebito] [decimal](18, 2) not null,
    [ValorCredito] [decimal](18, 2) not null,
    [Estado] [nvarchar](max) null,
    primary key ([AsientoItemId])
);
create table [dbo].[Atributo] (
    [AtributoId] [int] not null identity,
    [Nombre] [nvarchar](max) null,
    primary key ([AtributoId])
);
create table [dbo].[Banco] (
    [BancoId] [int] not null identity,
    [Nombre] [nvarchar](max) null,
    [Descripcion] [nvarchar](max) null,
    [Estado] [nvarchar](max) null,
    primary key ([BancoId])
);
create table [dbo].[BancoMovimiento] (
    [BancoMovimientoId] [int] not null identity,
    [CuentaBancoId] [int] not null,
    [Descripcion] [nvarchar](max) null,
    [Estado] [nvarchar](max) null,
    [FechaMovimiento] [datetime] not null,
    [Monto] [decimal](18, 2) not null,
    [TipoCambio] [decimal](18, 2) not null,
    [TipoMovimientoId] [int] not null,
    [MonedaId] [int] not null,
    [Observacion] [nvarchar](max) null,
    primary key ([BancoMovimientoId])
);
create table [dbo].[BienAlmacen] (
    [BienAlmacenId] [int] not null identity,
    [AlmacenId] [int] not null,
    [BienServicioId] [int] not null,
    [CostoAdicionalDolar] [decimal](18, 2) not null,
    [CostoAdicionalSoles] [decimal](18, 2) not null,
    [CostoDelivery] [decimal](18, 2) not null,
    [CostoDolar] [decimal](18, 2) not null,
    [CostoDolarIgv] [decimal](18, 2) not null,
    [Ecommerce] [nvarchar](max) null,
    [FechaCreacion] [datetime] not null,
    [FechaModificacion] [datetime] not null,
    [MargenLista] [decimal](18, 2) not null,
    [MonedaId] [int] null,
    [MonedaVentaId] [int] null,
    [Observacion] [nvarchar](max) null,
    [Pagina] [nvarchar](max) null,
    [Pasarela] [nvarchar](max) null,
    [PesoBruto] [decimal](18, 2) not null,
    [PesoNeto] [decimal](18, 2) not null,
    [PorcentajePasarela] [decimal](18, 2) not null,
    [PrecioCompraInc] [decimal](18, 2) not null,
    [PrecioCompraSn] [decimal](18, 2) not null,
    [PrecioVentaInc] [decimal](18, 2) not null,
    [PrecioVentaSn] [decimal](18, 2) not null,
    [Sku] [nvarchar](max) null,
    [StockMaximo] [decimal](18, 2) not null,
    [StockMinimo] [decimal](18, 2) not null,
    [Tag] [nvarchar](max) null,
    [Url] [nvarchar](max) null,
    [UsuarioCreacionId] [int] not null,
    [UsuarioModificacionId] [int] not null,
    primary key ([BienAlmacenId])
);
create table [dbo].[BienControl] (
    [BienControlId] [int] not null identity,
    [BienServicioId] [int] not null,
    [FechaCreacion] [datetime] not null,
    [FechaExpira] [datetime] not null,
    [FechaIngreso] [datetime] not null,
    [MovimientoAlmacenId] [int] not null,
    [NumeroLote] [nvarchar](max) null,
    [NumeroSerie] [nvarchar](max) null,
    primary key ([BienControlId])
);
create table [dbo].[BienImagen] (
    [BienImageId] [int] not null identity,
    [BienServicioId] [int] not null,
    [Estado] [nvarchar](max) null,
    [Principal] [bit] not null,
    [NombreFisico] [nvarchar](max) null,
    [NombreReal] [nvarchar](max) null,
    [Url] [nvarchar](max) null,
    primary key ([BienImageId])
);
create table [dbo].[BienPrecio] (
    [BienPrecioId] [int] not null identity,
    [BienAlmacenId] [int] not null,
    [Margen] [decimal](18, 2) not null,
    [PrecioDolares] [decimal](18, 2) not null,
    [PrecioNacional] [decimal](18, 2) not null,
    [PrecioSinIgv] [decimal](18, 2) not null,
    [TipoPrecioId] [int] not null,
    primary key ([BienPrecioId])
);
create table [dbo].[BienServicio] (
    [BienServicioId] [int] not null identity,
    [Busqueda] [nvarchar](max) null,
    [CategoriaId] [int] null,
    [ClienteId] [int] null,
    [Codigo] [nvarchar](max) null,
    [CodigoComercial] [nvarchar](max) null,
    [CodigoFabricante] [nvarchar](max) null,
    [Descripcion] [nvarchar](max) null,
    [DetalleCategoriaId] [int] null,
    [EmpresaId] [int] null,
    [Estado] [nvarchar](max) null,
    [Existencias] [decimal](18, 2) not null,
    [FechaCreacion] [datetime] not null,
    [FechaModificacion] [datetime] not null,
    [Garantia] [nvarchar](max) null,
    [GrupoId] [int] null,
    [LineaId] [int] null,
    [MarcaId] [int] not null,
    [Modelo] [nvarchar](max) null,
    [MonedaId] [int] null,
    [Nombre] [nvarchar](max) null,
    [NombreCorto] [nvarchar](max) null,
    [Observacion] [nvarchar](max) null,
    [PesoBruto] [decimal](18, 2) not null,
    [PesoNeto] [decimal](18, 2) not null,
    [PlanContableId] [int] null,
    [PrecioUnitario] [decimal](18, 2) not null,
    [PrecioVenta] [decimal](18, 2) not null,
    [Procedencia] [nvarchar](max) null,
    [StockMaximo] [decimal](18, 2) not null,
    [StockMinimo] [decimal](18, 2) not null,
    [SubCategoriaId] [int] null,
    [TipoBienId] [int] null,
    [TipoExistenciaId] [int] null,
    [TipoImpuestoId] [int] null,
    [UnidadMedidaId] [int] null,
    [UsuarioCreacionId] [int] not null,
    [UsuarioModificacionId] [int] not null,
    primary key ([BienServicioId])
);
create table [dbo].[CajaChica] (
    [CajaChicaId] [int] not null identity,
    [EstadoCaja] [nvarchar](max) null,
    [FechaInicio] [datetime] not null,
    [FechaModificacion] [datetime] null,
    [MonedaId] [int] null,
    [PersonalId] [int] not null,
    [SucursalId] [int] not null,
    [MontoDolares] [decimal](18, 2) not null,
    [MontoSoles] [decimal](18, 2) not null,
    [TipoCambio] [decimal](18, 2) not null,
    [Estado] [nvarchar](max) null,
    primary key ([CajaChicaId])
);
create table [dbo].[CajaChicaMovimiento] (
    [CajaChicaMovimientoId] [int] not null identity,
    [CajaChicaId] [int] not null,
    [FechaInicio] [datetime] not null,
    [MonedaId] [int] not null,
    [Monto] [decimal](18, 2) not null,
    [PersonalId] [int] not null,
    [OrdenId] [int] null,
    [FechaCreacion] [datetime] not null,
    [Concepto] [nvarchar](max) null,
    [TipoMovimientoId] [int] not null,
    primary key ([CajaChicaMovimientoId])
);
create table [dbo].[Calificacion] (
    [CalificacionId] [int] not null identity,
    [Inicio] [decimal](18, 2) not null,
    [Final] [decimal](18, 2) not null,
    primary key ([CalificacionId])
);
create table [dbo].[Campana] (
    [CampanaId] [int] not null identity,
    [Descripcion] [nvarchar](max) null,
    [EstadoBaja] [nvarchar](max) null,
    [FechaCreacion] [datetime] not null,
    [FechaFinal] [datetime] not null,
    [FechaInicio] [datetime] not null,
    [Nombre] [nvarchar](max) null,
    primary key ([CampanaId])
);
create table [dbo].[CampanaBanner] (
    [CampanaBannerId] [int] not null identity,
    [CampanaId] [int] not null,
    [Descripcion] [nvarchar](max) null,
    [ImagenMax] [nvarchar](max) null,
    [ImagenMin] [nvarchar](max) null,
    [SubTitulo] [nvarchar](max) null,
    [TextoAdicional] [nvarchar](max) null,
    [Titulo] [nvarchar](max) null,
    primary key ([CampanaBannerId])
);
create table [dbo].[CampanaSlide] (
    [CampanaSlideId] [int] not null identity,
    [CampanaId] [int] not null,
    [Descripcion] [nvarchar](max) null,
    [ImagenMax] [nvarchar](max) null,
    [ImagenMin] [nvarchar](max) null,
    [SubTitulo] [nvarchar](max) null,
    [TextoAdicional] [nvarchar](max) null,
    [Titulo] [nvarchar](max) null,
    primary key ([CampanaSlideId])
);
create table [dbo].[Caracteristica] (
    [CaracteristicaId] [int] not null identity,
    [AtributoId] [int] null,
    [BienServicioId] [int] not null,
    [CaracteristicaPadreId] [int] null,
    [Descripcion] [nvarchar](max) null,
    [Nombre] [nvarchar](max) null,
    [Observacion] [nvarchar](max) null,
    primary key ([CaracteristicaId])
);
create table [dbo].[Categoria] (
    [CategoriaId] [int] not null identity,
    [Codigo] [nvarchar](max) null,
    [Nombre] [nvarchar](max) null,
    [Estado] [nvarchar](max) null,
    primary key ([CategoriaId])
);
create table [dbo].[Cliente] (
    [ClienteId] [int] not null identity,
    [ApellidoMaterno] [nvarchar](max) null,
    [ApellidoPaterno] [nvarchar](max) null,
    [Avatar] [nvarchar](max) null,
    [Celular] [nvarchar](max) null,
    [CorreoDos] [nvarchar](max) null,
    [CorreoUno] [nvarchar](max) null,
    [DistritoId] [int] null,
    [DocumentoIdentidadId] [int] not null,
    [EmpresaId] [int] not null,
    [FechaNacimiento] [datetime] null,
    [FormaVentaId] [int] null,
    [Interior] [nvarchar](max) null,
    [MonedaId] [int] null,
    [NombreComercial] [nvarchar](max) null,
    [NombreVia] [nvarchar](max) null,
    [Nombres] [nvarchar](max) null,
    [NumeroDocumento] [nvarchar](max) null,
    [NumeroVia] [nvarchar](max) null,
    [PaginaWeb] [nvarchar](max) null,
    [Password] [nvarchar](max) null,
    [PasswordHash] [varbinary](max) null,
    [PersonalId] [int] null,
    [RazonSocial] [nvarchar](max) null,
    [SaldoPuntos] [decimal](18, 2) not null,
    [Telefono] [nvarchar](max) null,
    [TipoCliente] [nvarchar](max) null,
    [TipoPersonaId] [int] null,
    [TipoPrecioId] [int] null,
    [UserName] [nvarchar](max) null,
    [FechaModificacion] [datetime] not null,
    primary key ([ClienteId])
);
create table [dbo].[ConceptoMovimiento] (
    [ConceptoMovimientoId] [int] not null identity,
    [Nombre] [nvarchar](max) null,
    primary key ([ConceptoMovimientoId])
);
create table [dbo].[ConceptoTraslado] (
    [ConceptoTrasladoId] [int] not null identity,
    [Descripcion] [nvarchar](max) null,
    [Codigo] [nvarchar](max) null,
    primary key ([ConceptoTrasladoId])
);
create table [dbo].[Conductor] (
    [ConductorId] [int] not null identity,
    [NumeroLicencia] [nvarchar](max) null,
    [Nombre] [nvarchar](max) null,
    [NumeroDocumento] [nvarchar](max) null,
    [Telefono] [nvarchar](max) null,
    [Estado] [nvarchar](max) null,
    [UsuarioCreacionId] [int] not null,
    [FechaCreacion] [datetime] not null,
    primary key ([ConductorId])
);
create table [dbo].[Contacto] (
    [ContactoId] [int] not null identity,
    [AreaId] [int] not null,
    [CelularContacto] [nvarchar](max) null,
    [ClienteId] [int] not null,
    [DireccionContacto] [nvarchar](max) null,
    [EmailContacto] [nvarchar](max) null,
    [Estado] [nvarchar](max) null,
    [NombreContacto] [nvarchar](max) null,
    [NumeroDocumentoContacto] [nvarchar](max) null,
    [TelefonoContacto] [nvarchar](max) null,
    primary key ([ContactoId])
);
create table [dbo].[CotizacionRequerimiento] (
    [CotizacionRequerimientoId] [int] not null identity,
    [AlmacenId] [int] not null,
    [Cantidad] [decimal](18, 2) not null,
    [ClienteId] [int] not null,
    [Codigo] [nvarchar](max) null,
    [Correo] [nvarchar](max) null,
    [Descuento] [decimal](18, 2) not null,
    [FechaEmision] [datetime] not null,
    [FechaEntrega] [datetime] null,
    [FormaPagoId] [int] not null,
    [ImpuestoId] [int] not null,
    [MonedaId] [int] not null,
    [MontoTotal] [decimal](18, 2) not null,
    [Observacion] [nvarchar](max) null,
    [PeriodoEmpresaId] [int] not null,
    [SerieId] [int] not null,
    [SubTotal] [decimal](18, 2) not null,
    [Telefono] [nvarchar](max) null,
    [TipoPrecioId] [int] not null,
    [TotalExonerado] [decimal](18, 2) not null,
    [TotalImpuesto] [decimal](18, 2) not null,
    [TotalInafecto] [decimal](18, 2) not null,
    [PersonalId] [int] null,
    [FechaCreacion] [datetime] not null,
    [Contacto_ContactoId] [int] null,
    primary key ([CotizacionRequerimientoId])
);
create table [dbo].[CotizacionRequerimientoBien] (
    [CotizacionRequerimientoBienId] [int] not null identity,
    [BienServicioId] [int] not null,
    [Cantidad] [decimal](18, 2) not null,
    [CotizacionRequerimientoId] [int] not null,
    [Descripcion] [nvarchar](max) null,
    [ImporteDescuento] [decimal](18, 2) not null,
    [ImporteTotal] [decimal](18, 2) not null,
    [MarcaId] [int] null,
    [PorcentajeDescuento] [decimal](18, 2) not null,
    [TipoImpuestoId] [int] not null,
    [UnidadMedidaId] [int] not null,
    [ValorDescuento] [decimal](18, 2) not null,
    [ValorUnitario] [decimal](18, 2) not null,
    primary key ([CotizacionRequerimientoBienId])
);
create table [dbo].[Credito] (
    [CreditoId] [int] not null identity,
    [EmpresaId] [int] not null,
    [ClienteId] [int] not null,
    [ValorSoles] [decimal](18, 2) not null,
    [ValordDolares] [decimal](18, 2) not null,
    [LineaCredito] [decimal](18, 2) not null,
    [CreditoDispo] [decimal](18, 2) not null,
    primary key ([CreditoId])
);
create table [dbo].[CuentaBanco] (
    [CuentaBancoId] [int] not null identity,
    [Asesor] [nvarchar](max) null,
    [BancoId] [int] not null,
    [MonedaId] [int] not null,
    [NumeroCuenta] [nvarchar](max) null,
    [NumeroCuentaCi] [nvarchar](max) null,
    [SaldoActual] [decimal](18, 2) not null,
    [SaldoDisponible] [decimal](18, 2) not null,
    [SaldoInicial] [decimal](18, 2) not null,
    [Telefono] [nvarchar](max) null,
    [TotalCheque] [decimal](18, 2) not null,
    [EmpresaId] [int] not null,
    primary key ([CuentaBancoId])
);
create table [dbo].[Cuentas] (
    [CuentasId] [int] not null identity,
    [CreditoId] [int] not null,
    [BancoId] [int] not null,
    [Comision] [nvarchar](max) null,
    [Concepto] [nvarchar](max) null,
    primary key ([CuentasId])
);
create table [dbo].[Delivery] (
    [DeliveryId] [int] not null identity,
    [CostoEnvio] [decimal](18, 2) not null,
    [DiaFinal] [int] not null,
    [DiaInicio] [int] not null,
    [Nombre] [nvarchar](max) null,
    [Principal] [nvarchar](max) null,
    [EmpresaId] [int] not null,
    [Estado] [nvarchar](max) null,
    [FechaCreacion] [datetime] not null,
    [FechaEnvio] [datetime] not null,
    primary key ([DeliveryId])
);
create table [dbo].[DeliveryDetalle] (
    [DeliveryDetalleId] [int] not null identity,
    [DeliveryId] [int] not null,
    [DistritoId] [int] not null,
    [CostoEnvio] [decimal](18, 2) not null,
    [Estado] [nvarchar](max) null,
    [FechaCreacion] [datetime] not null,
    primary key ([DeliveryDetalleId])
);
create table [dbo].[Departamento] (
    [DepartamentoId] [int] not null identity,
    [PaisId] [int] not null,
    [Codigo] [nvarchar](max) null,
    [Nombre] [nvarchar](max) null,
    primary key ([DepartamentoId])
);
create table [dbo].[DetalleBienServicio] (
    [DetalleBienServicioId] [int] not null identity,
    [BienServicioId] [int] not null,
    [Nombre] [nvarchar](max) null,
    [Descripcion] [nvarchar](max) null,
    [Observacion] [nvarchar](max) null,
    primary key ([DetalleBienServicioId])
);
create table [dbo].[DetalleCategoria] (
    [DetalleCategoriaId] [int] not null identity,
    [SubCategoriaId] [int] not null,
    [Nombre] [nvarchar](max) null,
    [Estado] [nvarchar](max) null,
    primary key ([DetalleCategoriaId])
);
create table [dbo].[DireccionCliente] (
    [DireccionId] [int] not null identity,
    [ClienteId] [int] not null,
    [Fiscal] [nvarchar](max) null,
    [NombreDireccion] [nvarchar](max) null,
    [DistritoId] [int] not null,
    [Referencia] [nvarchar](max) null,
    [Estado] [nvarchar](max) null,
    primary key ([DireccionId])
);
create table [dbo].[Distrito] (
    [DistritoId] [int] not null identity,
    [Codigo] [nvarchar](max) null,
    [Nombre] [nvarchar](max) null,
    [ProvinciaId] [int] not null,
    primary key ([DistritoId])
);
create table [dbo].[DocumentoComercial] (
    [DocumentoComercialId] [int] not null identity,
    [Codigo] [nvarchar](max) null,
    [Nombre] [nvarchar](max) null,
    primary key ([DocumentoComercialId])
);
create table [dbo].[DocumentoIdentidad] (
    [DocumentoIdentidadId] [int] not null identity,
    [Codigo] [nvarchar](max) null,
    [Estado] [nvarchar](max) null,
    [Nombre] [nvarchar](max) null,
    [NombreCorto] [nvarchar](max) null,
    primary key ([DocumentoIdentidadId])
);
create table [dbo].[Empresa] (
    [EmpresaId] [int] not null identity,
    [NumeroRuc] [nvarchar](max) null,
    [Online] [bit] not null,
    [DocumentoIdentidadId] [int] null,
    [DistritoId] [int] null,
    [RazonSocial] [nvarchar](max) null,
    [Direccion] [nvarchar](max) null,
    [Telefono] [nvarchar](max) null,
    [Logo] [nvarchar](max) null,
    [PaginaWeb] [nvarchar](max) null,
    [Correo] [nvarchar](max) null,
    [Nombre] [nvarchar](max) null,
    [Urbanizacion] [nvarchar](max) null,
    [Usuario] [nvarchar](max) null,
    [CorreoRemitente] [nvarchar](max) null,
    [AliasCorreo] [nvarchar](max) null,
    [Contrasena] [nvarchar](max) null,
    [ServerSmtp] [nvarchar](max) null,
    [PuertoSmtp] [nvarchar](max) null,
    [SeguridadSsl] [bit] not null,
    [UsuarioSol] [nvarchar](max) null,
    [ClaveSol] [nvarchar](max) null,
    [RutaXml] [nvarchar](max) null,
    [RutaPdf] [nvarchar](max) null,
    [RutaCrd] [nvarchar](max) null,
    [RutaFirma] [nvarchar](max) null,
    [Certificado] [nvarchar](max) null,
    [ContrasenaFirma] [nvarchar](max) null,
    [EmpresaPadreId] [int] null,
    primary key ([EmpresaId])
);
create table [dbo].[EnvioDocumento] (
    [EnvioDocumentoId] [int] not null identity,
    [AlmacenId] [int] null,
    [Codigo] [nvarchar](max) null,
    [Descripcion] [nvarchar](max) null,
    [DocumentoComercialId] [int] null,
    [EstadoEnvio] [nvarchar](max) null,
    [FechaCreacion] [datetime] not null,
    [FechaEmision] [datetime] not null,
    [FechaEnvio] [datetime] null,
    [FechaModificacion] [datetime] null,
    [GuiaRemisionId] [int] null,
    [OrdenId] [int] null,
    [Reintento] [int] not null,
    [RequestId] [nvarchar](max) null,
    [UrlCdr] [nvarchar](max) null,
    [UrlPdf] [nvarchar](max) null,
    [UrlXml] [nvarchar](max) null,
    [VentaSaldoId] [int] null,
    primary key ([EnvioDocumentoId])
);
create table [dbo].[EstadoCuenta] (
    [EstadoCuentaId] [int] not null identity,
    primary key ([EstadoCuentaId])
);
create table [dbo].[EstadoOperacion] (
    [EstadoOperacionId] [int] not null identity,
    [Codigo] [nvarchar](max) null,
    [Nombre] [nvarchar](max) null,
    primary key ([EstadoOperacionId])
);
create table [dbo].[EstadoTicket] (
    [EstadoTicketId] [int] not null identity,
    [Nombre] [nvarchar](max) null,
    primary key ([EstadoTicketId])
);
create table [dbo].[FormaCancelacion] (
    [FormaCancelacionId] [int] not null identity,
    [OrdenId] [int] not null,
    [FormaPagoId] [int] not null,
    [FormaVentaId] [int] not null,
    [Cantidad] [decimal](18, 2) not null,
    [FechaVencimiento] [datetime] not null,
    [NumeroDias] [decimal](18, 2) not null,
    [MontoPago] [decimal](18, 2) not null,
    [MontoVuelto] [decimal](18, 2) not null,
    [ValorTotal] [decimal](18, 2) not null,
    primary key ([FormaCancelacionId])
);
create table [dbo].[FormaPago] (
    [FormaPagoId] [int] not null identity,
    [Codigo] [nvarchar](max) null,
    [Estado] [nvarchar](max) null,
    [Nombre] [nvarchar](max) null,
    [Periodo] [int] not null,
    [Tipo] [nvarchar](max) null,
    [TipoPeriodo] [nvarchar](max) null,
    [Descripcion] [nvarchar](max) null,
    primary key ([FormaPagoId])
);
create table [dbo].[FormaVenta] (
    [FormaVentaId] [int] not null identity,
    [Codigo] [nvarchar](max) null,
    [Nombre] [nvarchar](max) null,
    [Estado] [nvarchar](max) null,
    primary key ([FormaVentaId])
);
create table [dbo].[Grupo] (
    [GrupoId] [int] not null identity,
    [Imagen] [nvarchar](max) null,
    [Nombre] [nvarchar](max) null,
    primary key ([GrupoId])
);
create table [dbo].[GuiaRemision] (
    [GuiaRemisionId] [int] not null identity,
    [AfectoStock] [bit] not null,
    [AlmacenId] [int] not null,
    [BienesATransportar] [nvarchar](max) null,
    [ClienteId] [int] not null,
    [Codigo] [nvarchar](max) null,
    [CodigoMotivoTraslado] [nvarchar](max) null,
    [CodigoPuerto] [nvarchar](max) null,
    [ConceptoTrasladoId] [int] not null,
    [ConductorId] [int] not null,
    [Correo] [nvarchar](max) null,
    [DescripcionMotivo] [nvarchar](max) null,
    [Descuento] [decimal](18, 2) not null,
    [Destinatario] [nvarchar](max) null,
    [DireccionLlegada] [nvarchar](max) null,
    [DireccionPartida] [nvarchar](max) null,
    [DistritoDestId] [int] not null,
    [DistritoId] [int] not null,
    [DocumentoComercialId] [int] not null,
    [DocumentoRelacionado] [nvarchar](max) null,
    [EmpresaId] [int] not null,
    [FechaEmision] [datetime] not null,
    [FechaEntrega] [datetime] not null,
    [FechaInicioTraslado] [datetime] null,
    [FechaPartida] [datetime] null,
    [Glosa] [nvarchar](max) null,
    [IdDocumento] [nvarchar](max) null,
    [LugarLlegada] [nvarchar](max) null,
    [LugarPartida] [nvarchar](max) null,
    [ModalidadTrasladoId] [int] not null,
    [MontoTotal] [decimal](18, 2) not null,
    [NroDocumento] [nvarchar](max) null,
    [NroDocumentoConductor] [nvarchar](max) null,
    [NroPallets] [int] not null,
    [NroPlacaVehiculo] [nvarchar](max) null,
    [NumeroContenedor] [nvarchar](max) null,
    [NumeroPlaca] [nvarchar](max) null,
    [Observacion] [nvarchar](max) null,
    [OrdenId] [int] null,
    [PeriodoEmpresaId] [int] not null,
    [PesoBrutoTotal] [decimal](18, 2) not null,
    [RazonSocialTransportista] [nvarchar](max) null,
    [Remitente] [nvarchar](max) null,
    [RucTransportista] [nvarchar](max) null,
    [ShipmentId] [nvarchar](max) null,
    [SubTotal] [decimal](18, 2) not null,
    [TipoDocumento] [nvarchar](max) null,
    [TipoMovimientoId] [int] not null,
    [TotalImpuesto] [decimal](18, 2) not null,
    [Transbordo] [bit] not null,
    [FechaCreacion] [datetime] not null,
    [PersonalId] [int] null,
    [VehiculoId] [int] null,
    [OrdenCompraId] [int] null,
    primary key ([GuiaRemisionId])
);
create table [dbo].[GuiaRemisionBien] (
    [GuiaRemisionBienId] [int] not null identity,
    [BienServicioId] [int] not null,
    [Cantidad] [decimal](18, 2) not null,
    [GuiaRemisionId] [int] not null,
    [ImporteDescuento] [decimal](18, 2) not null,
    [ImporteTotal] [decimal](18, 2) not null,
    [PorcentajeDescuento] [decimal](18, 2) not null,
    [UnidadMedidaId] [int] not null,
    [ValorDescuento] [decimal](18, 2) not null,
    [ValorUnitario] [decimal](18, 2) not null,
    primary key ([GuiaRemisionBienId])
);
create table [dbo].[Impuesto] (
    [ImpuestoId] [int] not null identity,
    [Codigo] [nvarchar](max) null,
    [Nombre] [nvarchar](max) null,
    primary key ([ImpuestoId])
);
create table [dbo].[Libro] (
    [LibroId] [int] not null identity,
    [PlanContableId] [int] not null,
    [FechaEmision] [datetime] not null,
    [ValorDebe] [decimal](18, 2) not null,
    [ValorHabe] [decimal](18, 2) not null,
    [ValorDebeSi] [decimal](18, 2) not null,
    [ValorHabeSi] [decimal](18, 2) not null,
    primary key ([LibroId])
);
create table [dbo].[Linea] (
    [LineaId] [int] not null identity,
    [Nombre] [nvarchar](max) null,
    primary key ([LineaId])
);
create table [dbo].[Marca] (
    [MarcaId] [int] not null identity,
    [Codigo] [nvarchar](max) null,
    [Imagen] [nvarchar](max) null,
    [Nombre] [nvarchar](max) null,
    primary key ([MarcaId])
);
create table [dbo].[MarcaVehiculo] (
    [MarcaVehiculoId] [int] not null identity,
    primary key ([MarcaVehiculoId])
);
create table [dbo].[Menus] (
    [MenuId] [int] not null identity,
    [Area] [nvarchar](max) null,
    [Estado] [nvarchar](max) null,
    [Nombre] [nvarchar](max) null,
    [Orden] [int] not null,
    [Url] [nvarchar](max) null,
    [MenuPadreId] [int] null,
    [RutaImagen] [nvarchar](max) null,
    primary key ([MenuId])
);
create table [dbo].[MesContable] (
    [MesContableId] [int] not null identity,
    [Codigo] [nvarchar](max) null,
    [Estado] [nvarchar](max) null,
    primary key ([MesContableId])
);
create table [dbo].[MetodoPago] (
    [MetodoPagoId] [int] not null identity,
    [ClienteId] [int] not null,
    [Estado] [nvarchar](max) null,
    [FechaCreacion] [datetime] not null,
    [FechaModificacion] [datetime] not null,
    [Nombre] [nvarchar](max) null,
    [TipoMetodoId] [int] not null,
    [FechaExpira] [datetime] not null,
    primary key ([MetodoPagoId])
);
create table [dbo].[ModalidadTraslado] (
    [ModalidadTrasladoId] [int] not null identity,
    [Codigo] [nvarchar](max) null,
    [Descripcion] [nvarchar](max) null,
    primary key ([ModalidadTrasladoId])
);
create table [dbo].[Modulo] (
    [ModuloId] [int] not null identity,
    [Imagen] [nvarchar](max) null,
    [Nombre] [nvarchar](max) null,
    primary key ([ModuloId])
);
create table [dbo].[Moneda] (
    [MonedaId] [int] not null identity,
    [Codigo] [nvarchar](max) null,
    [Nombre] [nvarchar](max) null,
    [Simbolo] [nvarchar](max) null,
    primary key ([MonedaId])
);
create table [dbo].[MovimientoAlmacen] (
    [MovimientoAlmacenId] [int] not null identity,
    [AlmacenDestinoId] [int] null,
    [AlmacenId] [int] not null,
    [Cantidad] [decimal](18, 2) not null,
    [ClienteId] [int] null,
    [Codigo] [nvarchar](max) null,
    [Descuento] [decimal](18, 2) not null,
    [DocumentoComercialId] [int] null,
    [EstadoOperacionId] [int] not null,
    [FechaEntrega] [datetime] null,
    [FechaMovimiento] [datetime] not null,
    [Impuesto] [decimal](18, 2) not null,
    [ImpuestoId] [int] null,
    [LugarEntrega] [nvarchar](max) null,
    [MesContableId] [int] not null,
    [MonedaId] [int] not null,
    [MovientoAlmacenOrigenId] [int] null,
    [NumeroAdicional] [nvarchar](max) null,
    [NumeroGuiaRemision] [nvarchar](max) null,
    [NumeroOrdenCompra] [nvarchar](max) null,
    [Observacion] [nvarchar](max) null,
    [Operacion] [nvarchar](max) null,
    [PeriodoEmpresaId] [int] not null,
    [PersonalId] [int] not null,
    [PrecioTotal] [decimal](18, 2) not null,
    [SubTotal] [decimal](18, 2) not null,
    [TipoMovimientoId] [int] not null,
    [TipoOperacionId] [int] not null,
    [FechaCreacion] [datetime] not null,
    primary key ([MovimientoAlmacenId])
);
create table [dbo].[MovimientoAlmacenBien] (
    [MovimientoAlmacenBienId] [int] not null identity,
    [BienServicioId] [int] not null,
    [Cantidad] [decimal](18, 2) not null,
    [Diferencia] [decimal](18, 2) not null,
    [FechaCreacion] [datetime] not null,
    [Importe] [decimal](18, 2) not null,
    [MovimientoAlmacenId] [int] not null,
    [Observacion] [nvarchar](max) null,
    [StockSistema] [decimal](18, 2) not null,
    [TipoMovimiento] [nvarchar](max) null,
    [UnidadMedidaId] [int] null,
    [UsuarioCreacionId] [int] not null,
    [ValorUnitario] [decimal](18, 2) not null,
    primary key ([MovimientoAlmacenBienId])
);
create table [dbo].[MovimientoAlmacenSaldo] (
    [MovimientoAlmacenSaldoId] [int] not null identity,
    [AlmacenId] [int] not null,
    [BienServicioId] [int] not null,
    [CantidadAnterior] [decimal](18, 2) not null,
    [CantidadIngreso] [decimal](18, 2) not null,
    [CantidadIngresoAnterior] [decimal](18, 2) not null,
    [CantidadSaldo] [decimal](18, 2) not null,
    [CantidadSalida] [decimal](18, 2) not null,
    [CantidadSalidaSaldo] [decimal](18, 2) not null,
    [FechaCreacion] [datetime] not null,
    [MesContableId] [int] not null,
    [MontoSaldo] [decimal](18, 2) not null,
    [MontoSalidaSaldo] [decimal](18, 2) not null,
    [PeriodoEmpresaId] [int] not null,
    [UsuarioCreacionId] [int] not null,
    [ValorIngreso] [decimal](18, 2) not null,
    [ValorIngresoAnterior] [decimal](18, 2) not null,
    [ValorSalida] [decimal](18, 2) not null,
    [ValorUnitAnterior] [decimal](18, 2) not null,
    [ValorUnitSaldo] [decimal](18, 2) not null,
    [ValorUnitSalida] [decimal](18, 2) not null,
    [ValorUnitSalidaSaldo] [decimal](18, 2) not null,
    [ValorUnitario] [decimal](18, 2) not null,
    primary key ([MovimientoAlmacenSaldoId])
);
create table [dbo].[MovimientoHistorico] (
    [MovimientoHistoricoId] [int] not null identity,
    primary key ([MovimientoHistoricoId])
);
create table [dbo].[NivelCalifica] (
    [NivelCalificaId] [int] not null identity,
    [BienServicioId] [int] not null,
    [CalificacionId] [int] not null,
    [Orden] [int] not null,
    [Contador] [int] not null,
    primary key ([NivelCalificaId])
);
create table [dbo].[Oferta] (
    [OfertaId] [int] not null identity,
    primary key ([OfertaId])
);
create table [dbo].[Opciones] (
    [OpcionesId] [int] not null identity,
    primary key ([OpcionesId])
);
create table [dbo].[Operacion] (
    [OperacionId] [int] not null identity,
    [Nombre] [nvarchar](max) null,
    [ModuloId] [int] not null,
    primary key ([OperacionId])
);
create table [dbo].[Orden] (
    [OrdenId] [int] not null identity,
    [AlmacenId] [int] not null,
    [Cantidad] [decimal](18, 2) not null,
    [ClienteId] [int] null,
    [Codigo] [nvarchar](max) null,
    [Concepto] [nvarchar](max) null,
    [Descuento] [decimal](18, 2) not null,
    [Direccion] [nvarchar](max) null,
    [DocumentoComercialId] [int] not null,
    [EstadoOperacionId] [int] null,
    [FechaCreacion] [datetime] not null,
    [FechaEmision] [datetime] not null,
    [FechaEntrega] [datetime] not null,
    [FormaPagoId] [int] not null,
    [ImpuestoId] [int] not null,
    [MesContableId] [int] not null,
    [MonedaId] [int] not null,
    [NumeroCotizacion] [nvarchar](max) null,
    [NumeroDocumento] [nvarchar](max) null,
    [NumeroOrdenCompra] [nvarchar](max) null,
    [Observacion] [nvarchar](max) null,
    [OrdenCompraId] [int] not null,
    [OrdenPadreId] [int] not null,
    [PeriodoEmpresaId] [int] not null,
    [SubTotal] [decimal](18, 2) not null,
    [TipoNotaId] [int] null,
    [TipoOperacionId] [int] null,
    [TipoPrecioId] [int] null,
    [TotalExonerado] [decimal](18, 2) not null,
    [TotalImpuesto] [decimal](18, 2) not null,
    [TotalInafecto] [decimal](18, 2) not null,
    [TotalPedido] [decimal](18, 2) not null,
    [UsuarioCreacionId] [int] not null,
    [PersonalId] [int] null,
    [Formato] [nvarchar](max) null,
    [TipoMovimientoId] [int] null,
    primary key ([OrdenId])
);
create table [dbo].[OrdenCompra] (
    [OrdenCompraId] [int] not null identity,
    [AfectaStock] [bit] not null,
    [AlmacenId] [int] not null,
    [Cantidad] [decimal](18, 2) not null,
    [ClienteId] [int] not null,
    [Codigo] [nvarchar](max) null,
    [ConceptoMovimientoId] [int] null,
    [Descuento] [decimal](18, 2) not null,
    [DocumentoComercialId] [int] not null,
    [Estado] [nvarchar](max) null,
    [EstadoOperacionId] [int] not null,
    [FechaEmision] [datetime] not null,
    [FechaEntrega] [datetime] null,
    [FormaPagoId] [int] not null,
    [ImpuestoId] [int] not null,
    [LugarEntrega] [nvarchar](max) null,
    [LugarEntregaId] [int] not null,
    [MonedaId] [int] not null,
    [MontoTotal] [decimal](18, 2) not null,
    [NumeroCotizacion] [nvarchar](max) null,
    [NumeroDocReferencia] [nvarchar](max) null,
    [NumeroOrdenCompra] [nvarchar](max) null,
    [Observacion] [nvarchar](max) null,
    [PeriodoEmpresaId] [int] not null,
    [PersonalId] [int] not null,
    [SerieId] [int] not null,
    [SubTotal] [decimal](18, 2) not null,
    [TipoDocumentoId] [int] null,
    [TipoMovimientoId] [int] not null,
    [TipoOperacion] [nvarchar](max) null,
    [TotalExonerado] [decimal](18, 2) not null,
    [TotalImpuesto] [decimal](18, 2) not null,
    [TotalInafecto] [decimal](18, 2) not null,
    [FechaCreacion] [datetime] not null,
    [DireccionId] [int] null,
    [VehiculoId] [int] null,
    [PlacaVehiculo] [nvarchar](max) null,
    [MarcaVehiculo] [nvarchar](max) null,
    [TrabajoRealizado] [nvarchar](max) null,
    primary key ([OrdenCompraId])
);
create table [dbo].[OrdenCompraBienServicio] (
    [OrdenCompraBienId] [int] not null identity,
    [BienServicioId] [int] not null,
    [Cantidad] [decimal](18, 2) not null,
    [Descripcion] [nvarchar](max) null,
    [FechaCreacion] [datetime] not null,
    [ImporteDescuento] [decimal](18, 2) not null,
    [ImporteTotal] [decimal](18, 2) not null,
    [OrdenCompraId] [int] not null,
    [PorcentajeDescuento] [decimal](18, 2) not null,
    [TipoImpuestoId] [int] null,
    [UnidadMedidaId] [int] not null,
    [UsuarioCreacionId] [int] not null,
    [ValorDescuento] [decimal](18, 2) not null,
    [ValorUnitario] [decimal](18, 2) not null,
    primary key ([OrdenCompraBienId])
);
create table [dbo].[OrdenItem] (
    [OrdenItemId] [int] not null identity,
    [BienServicioId] [int] not null,
    [Cantidad] [decimal](18, 2) not null,
    [Descripcion] [nvarchar](max) null,
    [Estado] [nvarchar](max) null,
    [FechaCreacion] [datetime] not null,
    [ImporteDescuento] [decimal](18, 2) not null,
    [ImporteTotal] [decimal](18, 2) not null,
    [MargenUtilidad] [decimal](18, 2) not null,
    [OrdenId] [int] not null,
    [PorcentajeDescuento] [decimal](18, 2) not null,
    [UnidadMedidaId] [int] not null,
    [ValorDescuento] [decimal](18, 2) not null,
    [ValorMovimiento] [decimal](18, 2) not null,
    [ValorUnitMov] [decimal](18, 2) not null,
    [ValorUnitario] [decimal](18, 2) not null,
    [FechaModificacion] [datetime] not null,
    [TipoImpuestoId] [int] null,
    [MarcaId] [int] null,
    primary key ([OrdenItemId])
);
create table [dbo].[Pais] (
    [PaisId] [int] not null identity,
    [Nombre] [nvarchar](max) null,
    primary key ([PaisId])
);
create table [dbo].[ParametroSistema] (
    [ParametroSistemaId] [int] not null identity,
    [Codigo] [nvarchar](max) null,
    [Nombre] [nvarchar](max) null,
    [ValorCadena] [nvarchar](max) null,
    [ValorFecha] [datetime] null,
    [ValorNumerico] [decimal](18, 2) null,
    primary key ([ParametroSistemaId])
);
create table [dbo].[Perfil] (
    [PerfilId] [int] not null identity,
    [Nombre] [nvarchar](max) null,
    primary key ([PerfilId])
);
create table [dbo].[Periodo] (
    [PeriodoId] [int] not null identity,
    primary key ([PeriodoId])
);
create table [dbo].[PeriodoCorrelativo] (
    [PeriodoCorrelativoId] [int] not null identity,
    [PeriodoEmpresaId] [int] not null,
    [Correlativo] [int] not null,
    [TablaId] [int] not null,
    primary key ([PeriodoCorrelativoId])
);
create table [dbo].[PeriodoEmpresa] (
    [PeriodoEmpresaId] [int] not null identity,
    [Estado] [nvarchar](max) null,
    [PeriodoId] [int] not null,
    [SucursalId] [int] not null,
    primary key ([PeriodoEmpresaId])
);
create table [dbo].[Personal] (
    [PersonalId] [int] not null identity,
    [Nombres] [nvarchar](max) null,
    [Apellidos] [nvarchar](max) null,
    primary key ([PersonalId])
);
create table [dbo].[PlanContable] (
    [PlanContableId] [int] not null identity,
    [Nombre] [nvarchar](max) null,
    [Codigo] [nvarchar](max) null,
    [Estado] [nvarchar](max) null,
    primary key ([PlanContableId])
);
create table [dbo].[Prioridad] (
    [PrioridadId] [int] not null identity,
    [Nombre] [nvarchar](max) null,
    primary key ([PrioridadId])
);
create table [dbo].[Provincia] (
    [ProvinciaId] [int] not null identity,
    [DepartamentoId] [int] not null,
    [Codigo] [nvarchar](max) null,
    [Nombre] [nvarchar](max) null,
    primary key ([ProvinciaId])
);
create table [dbo].[ResenaBienServicio] (
    [ResenaBienServicioId] [int] not null identity,
    [BienServicioId] [int] not null,
    [Nombre] [nvarchar](max) null,
    [Descripcion] [nvarchar](max) null,
    [Observacion] [nvarchar](max) null,
    primary key ([ResenaBienServicioId])
);
create table [dbo].[Rol] (
    [RolId] [int] not null identity,
    [Codigo] [nvarchar](max) null,
    [Nombre] [nvarchar](max) null,
    [Estado] [nvarchar](max) null,
    primary key ([RolId])
);
create table [dbo].[RolMenu] (
    [RolMenuId] [int] not null identity,
    [MenuId] [int] not null,
    [RolId] [int] not null,
    [Lectura] [nvarchar](max) null,
    [Escritura] [nvarchar](max) null,
    primary key ([RolMenuId])
);
create table [dbo].[Saldo] (
    [SaldoId] [int] not null identity,
    [FechaCreacion] [datetime] not null,
    [ClienteId] [int] not null,
    [FechaEmision] [datetime] not null,
    [Descripcion] [nvarchar](max) null,
    primary key ([SaldoId])
);
create table [dbo].[SaldoItem] (
    [SaldoItemId] [int] not null identity,
    [SaldoId] [int] not null,
    [PlanContableId] [int] not null,
    [ValorDebito] [decimal](18, 2) not null,
    [ValorCredito] [decimal](18, 2) not null,
    [Estado] [nvarchar](max) null,
    primary key ([SaldoItemId])
);
create table [dbo].[SaldoPuntaje] (
    [SaldoPuntajeId] [int] not null identity,
    [ClienteId] [int] not null,
    [SaldoAcumu] [decimal](18, 2) not null,
    [SaldoFinal] [decimal](18, 2) not null,
    primary key ([SaldoPuntajeId])
);
create table [dbo].[Serie] (
    [SerieId] [int] not null identity,
    [AlmacenId] [int] not null,
    [DocumentoComercialId] [int] not null,
    [NumeroSerie] [nvarchar](max) null,
    [Estado] [nvarchar](max) null,
    primary key ([SerieId])
);
create table [dbo].[Sorteo] (
    [SorteoId] [int] not null identity,
    [Alternativa] [int] not null,
    [Costo] [decimal](18, 2) not null,
    [Descripcion] [nvarchar](max) null,
    [EstadoSorteo] [nvarchar](max) null,
    [FechaCreacion] [datetime] not null,
    [FechaFinal] [datetime] not null,
    [FechaInicio] [datetime] not null,
    [Ganador] [nvarchar](max) null,
    [Opciones] [int] not null,
    primary key ([SorteoId])
);
create table [dbo].[SorteoItem] (
    [SorteoItemId] [int] not null identity,
    [ClienteId] [int] not null,
    [Sorteo_SorteoId] [int] null,
    primary key ([SorteoItemId])
);
create table [dbo].[SorteoPayment] (
    [SorteoPaymentId] [int] not null identity,
    [ClienteId] [int] not null,
    [Costo] [decimal](18, 2) not null,
    [FechaCreacion] [datetime] not null,
    [Opciones] [nvarchar](max) null,
    [sorteoId] [int] not null,
    primary key ([SorteoPaymentId])
);
create table [dbo].[SubCategoria] (
    [SubCategoriaId] [int] not null identity,
    [CategoriaId] [int] not null,
    [Nombre] [nvarchar](max) null,
    [Estado] [nvarchar](max) null,
    [Imagen] [nvarchar](max) null,
    primary key ([SubCategoriaId])
);
create table [dbo].[Sucursal] (
    [SucursalId] [int] not null identity,
    [EmpresaId] [int] not null,
    [Nombre] [nvarchar](max) null,
    primary key ([SucursalId])
);
create table [dbo].[SucursalPersonal] (
    [SucursalPersonalId] [int] not null identity,
    [PersonalId] [int] not null,
    [SucursalId] [int] not null,
    primary key ([SucursalPersonalId])
);
create table [dbo].[Tabla] (
    [TablaId] [int] not null identity,
    [Codigo] [nvarchar](max) null,
    [Nombre] [nvarchar](max) null,
    [Formato] [nvarchar](max) null,
    primary key ([TablaId])
);
create table [dbo].[Ticket] (
    [TicketId] [int] not null identity,
    [ClienteId] [int] not null,
    [Estado] [nvarchar](max) null,
    [EstadoTicketId] [int] not null,
    [FechaModificacion] [datetime] null,
    [PrioridadId] [int] not null,
    [TipoTicketId] [int] not null,
    [FechaEmision] [datetime] not null,
    [Observacion] [nvarchar](max) null,
    primary key ([TicketId])
);
create table [dbo].[TipoBien] (
    [TipoBienId] [int] not null identity,
    [Nombre] [nvarchar](max) null,
    primary key ([TipoBienId])
);
create table [dbo].[TipoExistencia] (
    [TipoExistenciaId] [int] not null identity,
    [Nombre] [nvarchar](max) null,
    primary key ([TipoExistenciaId])
);
create table [dbo].[TipoImpuesto] (
    [TipoImpuestoId] [int] not null identity,
    [Codigo] [nvarchar](max) null,
    [Nombre] [nvarchar](max) null,
    primary key ([TipoImpuestoId])
);
create table [dbo].[TipoMetodo] (
    [TipoMetodoId] [int] not null identity,
    [Nombre] [nvarchar](max) null,
    [TipoMetodoVar] [nvarchar](max) null,
    primary key ([TipoMetodoId])
);
create table [dbo].[TipoMovimiento] (
    [TipoMovimientoId] [int] not null identity,
    [Codigo] [nvarchar](max) null,
    [Nombre] [nvarchar](max) null,
    primary key ([TipoMovimientoId])
);
create table [dbo].[TipoNota] (
    [TipoNotaId] [int] not null identity,
    [Concepto] [nvarchar](max) null,
    [Codigo] [nvarchar](max) null,
    [Descripcion] [nvarchar](max) null,
    primary key ([TipoNotaId])
);
create table [dbo].[TipoOperacion] (
    [TipoOperacionId] [int] not null identity,
    [Codigo] [nvarchar](max) null,
    [Nombre] [nvarchar](max) null,
    primary key ([TipoOperacionId])
);
create table [dbo].[TipoPersona] (
    [TipoPersonaId] [int] not null identity,
    [Codigo] [nvarchar](max) null,
    [Nombre] [nvarchar](max) null,
    primary key ([TipoPersonaId])
);
create table [dbo].[TipoPrecio] (
    [TipoPrecioId] [int] not null identity,
    [Codigo] [nvarchar](max) null,
    [Nombre] [nvarchar](max) null,
    primary key ([TipoPrecioId])
);
create table [dbo].[TipoTicket] (
    [TipoTicketId] [int] not null identity,
    [Nombre] [nvarchar](max) null,
    primary key ([TipoTicketId])
);
create table [dbo].[TipoUsuario] (
    [TipoUsuarioId] [int] not null identity,
    primary key ([TipoUsuarioId])
);
create table [dbo].[TopProducto] (
    [TopProductoId] [int] not null identity,
    [AlmacenId] [int] not null,
    [BienServicioId] [int] not null,
    [Estado] [nvarchar](max) null,
    primary key ([TopProductoId])
);
create table [dbo].[UnidadMedida] (
    [UnidadMedidaId] [int] not null identity,
    [Abreaviatura] [nvarchar](max) null,
    [Nombre] [nvarchar](max) null,
    [Codigo] [nvarchar](max) null,
    primary key ([UnidadMedidaId])
);
create table [dbo].[Usuario] (
    [UsuarioId] [int] not null identity,
    [UserName] [nvarchar](max) null,
    [Password] [nvarchar](max) null,
    [PersonalId] [int] not null,
    [Estado] [nvarchar](max) null,
    [AlmacenId] [int] null,
    primary key ([UsuarioId])
);
create table [dbo].[UsuarioRol] (
    [UsuarioRolId] [int] not null identity,
    [UsuarioId] [int] not null,
    [RolId] [int] not null,
    [Estado] [nvarchar](max) null,
    primary key ([UsuarioRolId])
);
create table [dbo].[Vehiculo] (
    [VehiculoId] [int] not null identity,
    [Constancia] [nvarchar](max) null,
    [Descripcion] [nvarchar](max) null,
    [Marca] [nvarchar](max) null,
    [NumeroPlaca] [nvarchar](max) null,
    primary key ([VehiculoId])
);
create table [dbo].[VentaSaldo] (
    [VentaSaldoId] [int] not null identity,
    [ClienteId] [int] not null,
    [Codigo] [nvarchar](max) null,
    [Descripcion] [nvarchar](max) null,
    [DireccionId] [int] not null,
    [DocumentoComercialId] [int] not null,
    [FechaCreacion] [datetime] not null,
    [FechaEmision] [datetime] not null,
    [FechaVecimiento] [datetime] not null,
    [Observacion] [nvarchar](max) null,
    [SubTotal] [decimal](18, 2) not null,
    [TotalImpuesto] [decimal](18, 2) not null,
    [TotalPedido] [decimal](18, 2) not null,
    [OrdenId] [int] null,
    [FechaEnvio] [datetime] null,
    [MonedaId] [int] not null,
    [SerieId] [int] not null,
    [FormaPagoId] [int] not null,
    [AlmacenId] [int] not null,
    [PeriodoEmpresaId] [int] not null,
    [PersonalId] [int] not null,
    [Descuento] [decimal](18, 2) not null,
    primary key ([VentaSaldoId])
);
create table [dbo].[VentaSaldoItem] (
    [VentaSaldoItemId] [int] not null identity,
    [VentaSaldoId] [int] not null,
    [UnidadMedidaId] [int] not null,
    [Codigo] [nvarchar](max) null,
    [Descripcion] [nvarchar](max) null,
    [Cantidad] [decimal](18, 2) not null,
    [ValorUnitario] [decimal](18, 2) not null,
    [PorcentDescuento] [decimal](18, 2) not null,
    [ValorDescuento] [decimal](18, 2) not null,
    [ImporteDescuento] [decimal](18, 2) not null,
    [ImporteTotal] [decimal](18, 2) not null,
    primary key ([VentaSaldoItemId])
);
alter table [dbo].[Almacen] add constraint [Almacen_Sucursal] foreign key ([SucursalId]) references [dbo].[Sucursal]([SucursalId]);
alter table [dbo].[AsientoItem] add constraint [Asiento_AsientoItem] foreign key ([AsientoId]) references [dbo].[Asiento]([AsientoId]);
alter table [dbo].[Asiento] add constraint [Asiento_Cliente] foreign key ([ClienteId]) references [dbo].[Cliente]([ClienteId]);
alter table [dbo].[AsientoItem] add constraint [AsientoItem_PlanContable] foreign key ([PlanContableId]) references [dbo].[PlanContable]([PlanContableId]);
alter table [dbo].[BancoMovimiento] add constraint [BancoMovimiento_CuentaBanco] foreign key ([CuentaBancoId]) references [dbo].[CuentaBanco]([CuentaBancoId]);
alter table [dbo].[BancoMovimiento] add constraint [BancoMovimiento_Moneda] foreign key ([MonedaId]) references [dbo].[Moneda]([MonedaId]);
alter table [dbo].[BancoMovimiento] add constraint [BancoMovimiento_TipoMovimiento] foreign key ([TipoMovimientoId]) references [dbo].[TipoMovimiento]([TipoMovimientoId]);
alter table [dbo].[BienAlmacen] add constraint [BienAlmacen_Almacen] foreign key ([AlmacenId]) references [dbo].[Almacen]([AlmacenId]);
alter table [dbo].[BienAlmacen] add constraint [BienAlmacen_Moneda] foreign key ([MonedaId]) references [dbo].[Moneda]([MonedaId]);
alter table [dbo].[BienControl] add constraint [BienControl_BienServicio] foreign key ([BienServicioId]) references [dbo].[BienServicio]([BienServicioId]);
alter table [dbo].[BienPrecio] add constraint [BienPrecio_BienAlmacen] foreign key ([BienAlmacenId]) references [dbo].[BienAlmacen]([BienAlmacenId]);
alter table [dbo].[BienPrecio] add constraint [BienPrecio_TipoPrecio] foreign key ([TipoPrecioId]) references [dbo].[TipoPrecio]([TipoPrecioId]);
alter table [dbo].[BienAlmacen] add constraint [BienServicio_BienAlmacen] foreign key ([BienServicioId]) references [dbo].[BienServicio]([BienServicioId]);
alter table [dbo].[BienImagen] add constraint [BienServicio_BienImagen] foreign key ([BienServicioId]) references [dbo].[BienServicio]([BienServicioId]);
alter table [dbo].[BienServicio] add constraint [BienServicio_Categoria] foreign key ([CategoriaId]) references [dbo].[Categoria]([CategoriaId]);
alter table [dbo].[BienServicio] add constraint [BienServicio_DetalleCategoria] foreign key ([DetalleCategoriaId]) references [dbo].[DetalleCategoria]([DetalleCategoriaId]);
alter table [dbo].[BienServicio] add constraint [BienServicio_Marca] foreign key ([MarcaId]) references [dbo].[Marca]([MarcaId]);
alter table [dbo].[BienServicio] add constraint [BienServicio_PlanContable] foreign key ([PlanContableId]) references [dbo].[PlanContable]([PlanContableId]);
alter table [dbo].[BienServicio] add constraint [BienServicio_Proveedor] foreign key ([ClienteId]) references [dbo].[Cliente]([ClienteId]);
alter table [dbo].[BienServicio] add constraint [BienServicio_SubCategoria] foreign key ([SubCategoriaId]) references [dbo].[SubCategoria]([SubCategoriaId]);
alter table [dbo].[BienServicio] add constraint [BienServicio_TipoImpuesto] foreign key ([TipoImpuestoId]) references [dbo].[TipoImpuesto]([TipoImpuestoId]);
alter table [dbo].[BienServicio] add constraint [BienServicio_UnidadMedida] foreign key ([UnidadMedidaId]) references [dbo].[UnidadMedida]([UnidadMedidaId]);
alter table [dbo].[CajaChica] add constraint [CajaChica_Moneda] foreign key ([MonedaId]) references [dbo].[Moneda]([MonedaId]);
alter table [dbo].[CajaChica] add constraint [CajaChica_Personal] foreign key ([PersonalId]) references [dbo].[Personal]([PersonalId]);
alter table [dbo].[CajaChica] add constraint [CajaChica_Sucursal] foreign key ([SucursalId]) references [dbo].[Sucursal]([SucursalId]);
alter table [dbo].[CajaChicaMovimiento] add constraint [CajaChicaMovimiento_CajaChica] foreign key ([CajaChicaId]) references [dbo].[CajaChica]([CajaChicaId]);
alter table [dbo].[CajaChicaMovimiento] add constraint [CajaChicaMovimiento_Moneda] foreign key ([MonedaId]) references [dbo].[Moneda]([MonedaId]);
alter table [dbo].[CajaChicaMovimiento] add constraint [CajaChicaMovimiento_Orden] foreign key ([OrdenId]) references [dbo].[Orden]([OrdenId]);
alter table [dbo].[CajaChicaMovimiento] add constraint [CajaChicaMovimiento_TipoMovimiento] foreign key ([TipoMovimientoId]) references [dbo].[TipoMovimiento]([TipoMovimientoId]);
alter table [dbo].[Caracteristica] add constraint [Caracteristica_Atributo] foreign key ([AtributoId]) references [dbo].[Atributo]([AtributoId]);
alter table [dbo].[Contacto] add constraint [Cliente_Contacto] foreign key ([ClienteId]) references [dbo].[Cliente]([ClienteId]);
alter table [dbo].[DireccionCliente] add constraint [Cliente_Direccion] foreign key ([ClienteId]) references [dbo].[Cliente]([ClienteId]);
alter table [dbo].[Cliente] add constraint [Cliente_Distrito] foreign key ([DistritoId]) references [dbo].[Distrito]([DistritoId]);
alter table [dbo].[Cliente] add constraint [Cliente_DocumentoIdentidad] foreign key ([DocumentoIdentidadId]) references [dbo].[DocumentoIdentidad]([DocumentoIdentidadId]);
alter table [dbo].[Cliente] add constraint [Cliente_FormaVenta] foreign key ([FormaVentaId]) references [dbo].[FormaVenta]([FormaVentaId]);
alter table [dbo].[Cliente] add constraint [Cliente_Personal] foreign key ([PersonalId]) references [dbo].[Personal]([PersonalId]);
alter table [dbo].[Cliente] add constraint [Cliente_TipoPersona] foreign key ([TipoPersonaId]) references [dbo].[TipoPersona]([TipoPersonaId]);
alter table [dbo].[Contacto] add constraint [Contacto_Area] foreign key ([AreaId]) references [dbo].[Area]([AreaId]);
alter table [dbo].[CotizacionRequerimiento] add constraint [CotizacionRequerimiento_Cliente] foreign key ([ClienteId]) references [dbo].[Cliente]([ClienteId]);
alter table [dbo].[CotizacionRequerimiento] add constraint [CotizacionRequerimiento_Contacto] foreign key ([Contacto_ContactoId]) references [dbo].[Contacto]([ContactoId]);
alter table [dbo].[CotizacionRequerimiento] add constraint [CotizacionRequerimiento_FormaPago] foreign key ([FormaPagoId]) references [dbo].[FormaPago]([FormaPagoId]);
alter table [dbo].[CotizacionRequerimiento] add constraint [CotizacionRequerimiento_Impuesto] foreign key ([ImpuestoId]) references [dbo].[Impuesto]([ImpuestoId]);
alter table [dbo].[CotizacionRequerimiento] add constraint [CotizacionRequerimiento_Moneda] foreign key ([MonedaId]) references [dbo].[Moneda]([MonedaId]);
alter table [dbo].[CotizacionRequerimiento] add constraint [CotizacionRequerimiento_PeriodoEmpresa] foreign key ([PeriodoEmpresaId]) references [dbo].[PeriodoEmpresa]([PeriodoEmpresaId]);
alter table [dbo].[CotizacionRequerimiento] add constraint [CotizacionRequerimiento_Personal] foreign key ([PersonalId]) references [dbo].[Personal]([PersonalId]);
alter table [dbo].[CotizacionRequerimientoBien] add constraint [CotizacionRequerimientoBien_BienServicio] foreign key ([BienServicioId]) references [dbo].[BienServicio]([BienServicioId]);
alter table [dbo].[CotizacionRequerimientoBien] add constraint [CotizacionRequerimientoBien_CotizacionRequerimiento] foreign key ([CotizacionRequerimientoId]) references [dbo].[CotizacionRequerimiento]([CotizacionRequerimientoId]);
alter table [dbo].[CotizacionRequerimientoBien] add constraint [CotizacionRequerimientoBien_Marca] foreign key ([MarcaId]) references [dbo].[Marca]([MarcaId]);
alter table [dbo].[CotizacionRequerimientoBien] add constraint [CotizacionRequerimientoBien_TipoImpuesto] foreign key ([TipoImpuestoId]) references [dbo].[TipoImpuesto]([TipoImpuestoId]);
alter table [dbo].[CotizacionRequerimientoBien] add constraint [CotizacionRequerimientoBien_UnidadMedida] foreign key ([UnidadMedidaId]) references [dbo].[UnidadMedida]([UnidadMedidaId]);
alter table [dbo].[Credito] add constraint [Credito_Cliente] foreign key ([ClienteId]) references [dbo].[Cliente]([ClienteId]);
alter table [dbo].[Credito] add constraint [Credito_Empresa] foreign key ([EmpresaId]) references [dbo].[Empresa]([EmpresaId]);
alter table [dbo].[CuentaBanco] add constraint [CuentaBanco_Banco] foreign key ([BancoId]) references [dbo].[Banco]([BancoId]);
alter table [dbo].[CuentaBanco] add constraint [CuentaBanco_Empresa] foreign key ([EmpresaId]) references [dbo].[Empresa]([EmpresaId]);
alter table [dbo].[CuentaBanco] add constraint [CuentaBanco_Moneda] foreign key ([MonedaId]) references [dbo].[Moneda]([MonedaId]);
alter table [dbo].[Delivery] add constraint [Delivery_Empresa] foreign key ([EmpresaId]) references [dbo].[Empresa]([EmpresaId]);
alter table [dbo].[DeliveryDetalle] add constraint [DeliveryDetalle_Delivery] foreign key ([DeliveryId]) references [dbo].[Delivery]([DeliveryId]);
alter table [dbo].[DeliveryDetalle] add constraint [DeliveryDetalle_Distrito] foreign key ([DistritoId]) references [dbo].[Distrito]([DistritoId]);
alter table [dbo].[Departamento] add constraint [Departamento_Pais] foreign key ([PaisId]) references [dbo].[Pais]([PaisId]);
alter table [dbo].[DetalleBienServicio] add constraint [DetalleBienServicio_BienServicio] foreign key ([BienServicioId]) references [dbo].[BienServicio]([BienServicioId]);
alter table [dbo].[DetalleCategoria] add constraint [DetalleCategoria_SubCategoria] foreign key ([SubCategoriaId]) references [dbo].[SubCategoria]([SubCategoriaId]);
alter table [dbo].[DireccionCliente] add constraint [DireccionCliente_Distrito] foreign key ([DistritoId]) references [dbo].[Distrito]([DistritoId]);
alter table [dbo].[Distrito] add constraint [Distrito_Provincia] foreign key ([ProvinciaId]) references [dbo].[Provincia]([ProvinciaId]);
alter table [dbo].[Empresa] add constraint [Empresa_Distrito] foreign key ([DistritoId]) references [dbo].[Distrito]([DistritoId]);
alter table [dbo].[Empresa] add constraint [Empresa_DocumentoIdentidad] foreign key ([DocumentoIdentidadId]) references [dbo].[DocumentoIdentidad]([DocumentoIdentidadId]);
alter table [dbo].[EnvioDocumento] add constraint [EnvioDocumento_Almacen] foreign key ([AlmacenId]) references [dbo].[Almacen]([AlmacenId]);
alter table [dbo].[EnvioDocumento] add constraint [EnvioDocumento_DocumentoComercial] foreign key ([DocumentoComercialId]) references [dbo].[DocumentoComercial]([DocumentoComercialId]);
alter table [dbo].[EnvioDocumento] add constraint [EnvioDocumento_Orden] foreign key ([OrdenId]) references [dbo].[Orden]([OrdenId]);
alter table [dbo].[FormaCancelacion] add constraint [FormaCancelacion_FormaVenta] foreign key ([FormaVentaId]) references [dbo].[FormaVenta]([FormaVentaId]);
alter table [dbo].[FormaCancelacion] add constraint [FormaCancelacion_Orden] foreign key ([OrdenId]) references [dbo].[Orden]([OrdenId]);
alter table [dbo].[GuiaRemision] add constraint [GuiaRemision_Cliente] foreign key ([ClienteId]) references [dbo].[Cliente]([ClienteId]);
alter table [dbo].[GuiaRemision] add constraint [GuiaRemision_ConceptoTraslado] foreign key ([ConceptoTrasladoId]) references [dbo].[ConceptoTraslado]([ConceptoTrasladoId]);
alter table [dbo].[GuiaRemision] add constraint [GuiaRemision_Conductor] foreign key ([ConductorId]) references [dbo].[Conductor]([ConductorId]);
alter table [dbo].[GuiaRemision] add constraint [GuiaRemision_Distrito] foreign key ([DistritoId]) references [dbo].[Distrito]([DistritoId]);
alter table [dbo].[GuiaRemision] add constraint [GuiaRemision_DistritoDest] foreign key ([DistritoDestId]) references [dbo].[Distrito]([DistritoId]);
alter table [dbo].[GuiaRemision] add constraint [GuiaRemision_Empresa] foreign key ([EmpresaId]) references [dbo].[Empresa]([EmpresaId]);
alter table [dbo].[EnvioDocumento] add constraint [GuiaRemision_EnvioDocumento] foreign key ([GuiaRemisionId]) references [dbo].[GuiaRemision]([GuiaRemisionId]);
alter table [dbo].[GuiaRemision] add constraint [GuiaRemision_ModalidadTraslado] foreign key ([ModalidadTrasladoId]) references [dbo].[ModalidadTraslado]([ModalidadTrasladoId]);
alter table [dbo].[GuiaRemision] add constraint [GuiaRemision_Orden] foreign key ([OrdenId]) references [dbo].[Orden]([OrdenId]);
alter table [dbo].[GuiaRemision] add constraint [GuiaRemision_OrdenCompra] foreign key ([OrdenCompraId]) references [dbo].[OrdenCompra]([OrdenCompraId]);
alter table [dbo].[GuiaRemision] add constraint [GuiaRemision_PeriodoEmpresa] foreign key ([PeriodoEmpresaId]) references [dbo].[PeriodoEmpresa]([PeriodoEmpresaId]);
alter table [dbo].[GuiaRemision] add constraint [GuiaRemision_Personal] foreign key ([PersonalId]) references [dbo].[Personal]([PersonalId]);
alter table [dbo].[GuiaRemision] add constraint [GuiaRemision_Vehiculo] foreign key ([VehiculoId]) references [dbo].[Vehiculo]([VehiculoId]);
alter table [dbo].[GuiaRemisionBien] add constraint [GuiaRemisionBien_BienServicio] foreign key ([BienServicioId]) references [dbo].[BienServicio]([BienServicioId]);
alter table [dbo].[GuiaRemisionBien] add constraint [GuiaRemisionBien_GuiaRemision] foreign key ([GuiaRemisionId]) references [dbo].[GuiaRemision]([GuiaRemisionId]);
alter table [dbo].[GuiaRemisionBien] add constraint [GuiaRemisionBien_UnidadMedida] foreign key ([UnidadMedidaId]) references [dbo].[UnidadMedida]([UnidadMedidaId]);
alter table [dbo].[Libro] add constraint [Libro_PlanContable] foreign key ([PlanContableId]) references [dbo].[PlanContable]([PlanContableId]);
alter table [dbo].[MetodoPago] add constraint [MetodoPago_TipoMetodo] foreign key ([TipoMetodoId]) references [dbo].[TipoMetodo]([TipoMetodoId]);
alter table [dbo].[MovimientoAlmacen] add constraint [MovimientoAlmacen_Almacen] foreign key ([AlmacenId]) references [dbo].[Almacen]([AlmacenId]);
alter table [dbo].[MovimientoAlmacen] add constraint [MovimientoAlmacen_AlmacenDest] foreign key ([AlmacenDestinoId]) references [dbo].[Almacen]([AlmacenId]);
alter table [dbo].[BienControl] add constraint [MovimientoAlmacen_BienControl] foreign key ([MovimientoAlmacenId]) references [dbo].[MovimientoAlmacen]([MovimientoAlmacenId]);
alter table [dbo].[MovimientoAlmacen] add constraint [MovimientoAlmacen_DocumentoComercial] foreign key ([DocumentoComercialId]) references [dbo].[DocumentoComercial]([DocumentoComercialId]);
alter table [dbo].[MovimientoAlmacen] add constraint [MovimientoAlmacen_EstadoOperacion] foreign key ([EstadoOperacionId]) references [dbo].[EstadoOperacion]([EstadoOperacionId]);
alter table [dbo].[MovimientoAlmacen] add constraint [MovimientoAlmacen_Moneda] foreign key ([MonedaId]) references [dbo].[Moneda]([MonedaId]);
alter table [dbo].[MovimientoAlmacen] add constraint [MovimientoAlmacen_PeriodoEmpresa] foreign key ([PeriodoEmpresaId]) references [dbo].[PeriodoEmpresa]([PeriodoEmpresaId]);
alter table [dbo].[MovimientoAlmacen] add constraint [MovimientoAlmacen_Personal] foreign key ([PersonalId]) references [dbo].[Personal]([PersonalId]);
alter table [dbo].[MovimientoAlmacen] add constraint [MovimientoAlmacen_Proveedor] foreign key ([ClienteId]) references [dbo].[Cliente]([ClienteId]);
alter table [dbo].[MovimientoAlmacen] add constraint [MovimientoAlmacen_TipoMovimiento] foreign key ([TipoMovimientoId]) references [dbo].[TipoMovimiento]([TipoMovimientoId]);
alter table [dbo].[MovimientoAlmacen] add constraint [MovimientoAlmacen_TipoOperacion] foreign key ([TipoOperacionId]) references [dbo].[TipoOperacion]([TipoOperacionId]);
alter table [dbo].[MovimientoAlmacenBien] add constraint [MovimientoAlmacenBien_BienServicio] foreign key ([BienServicioId]) references [dbo].[BienServicio]([BienServicioId]);
alter table [dbo].[MovimientoAlmacenBien] add constraint [MovimientoAlmacenBien_MovimientoAlmacen] foreign key ([MovimientoAlmacenId]) references [dbo].[MovimientoAlmacen]([MovimientoAlmacenId]);
alter table [dbo].[MovimientoAlmacenBien] add constraint [MovimientoAlmacenBien_UnidadMedida] foreign key ([UnidadMedidaId]) references [dbo].[UnidadMedida]([UnidadMedidaId]);
alter table [dbo].[MovimientoAlmacenSaldo] add constraint [MovimientoAlmacenSaldo_BienServicio] foreign key ([BienServicioId]) references [dbo].[BienServicio]([BienServicioId]);
alter table [dbo].[MovimientoAlmacenSaldo] add constraint [MovimientoAlmacenSaldo_PeriodoEmpresa] foreign key ([PeriodoEmpresaId]) references [dbo].[PeriodoEmpresa]([PeriodoEmpresaId]);
alter table [dbo].[Orden] add constraint [Orden_Almacen] foreign key ([AlmacenId]) references [dbo].[Almacen]([AlmacenId]);
alter table [dbo].[Orden] add constraint [Orden_Cliente] foreign key ([ClienteId]) references [dbo].[Cliente]([ClienteId]);
alter table [dbo].[Orden] add constraint [Orden_DocumentoComercial] foreign key ([DocumentoComercialId]) references [dbo].[DocumentoComercial]([DocumentoComercialId]);
alter table [dbo].[Orden] add constraint [Orden_EstadoOperacion] foreign key ([EstadoOperacionId]) references [dbo].[EstadoOperacion]([EstadoOperacionId]);
alter table [dbo].[Orden] add constraint [Orden_FormaPago] foreign key ([FormaPagoId]) references [dbo].[FormaPago]([FormaPagoId]);
alter table [dbo].[Orden] add constraint [Orden_Impuesto] foreign key ([ImpuestoId]) references [dbo].[Impuesto]([ImpuestoId]);
alter table [dbo].[Orden] add constraint [Orden_Moneda] foreign key ([MonedaId]) references [dbo].[Moneda]([MonedaId]);
alter table [dbo].[Orden] add constraint [Orden_PeriodoEmpresa] foreign key ([PeriodoEmpresaId]) references [dbo].[PeriodoEmpresa]([PeriodoEmpresaId]);
alter table [dbo].[Orden] add constraint [Orden_Personal] foreign key ([PersonalId]) references [dbo].[Personal]([PersonalId]);
alter table [dbo].[Orden] add constraint [Orden_TipoMovimiento] foreign key ([TipoMovimientoId]) references [dbo].[TipoMovimiento]([TipoMovimientoId]);
alter table [dbo].[Orden] add constraint [Orden_TipoNota] foreign key ([TipoNotaId]) references [dbo].[TipoNota]([TipoNotaId]);
alter table [dbo].[Orden] add constraint [Orden_TipoOperacion] foreign key ([TipoOperacionId]) references [dbo].[TipoOperacion]([TipoOperacionId]);
alter table [dbo].[Orden] add constraint [Orden_TipoPrecio] foreign key ([TipoPrecioId]) references [dbo].[TipoPrecio]([TipoPrecioId]);
alter table [dbo].[OrdenCompra] add constraint [OrdenCompra_Almacen] foreign key ([AlmacenId]) references [dbo].[Almacen]([AlmacenId]);
alter table [dbo].[OrdenCompra] add constraint [OrdenCompra_Cliente] foreign key ([ClienteId]) references [dbo].[Cliente]([ClienteId]);
alter table [dbo].[OrdenCompra] add constraint [OrdenCompra_DireccionProveedor] foreign key ([DireccionId]) references [dbo].[DireccionCliente]([DireccionId]);
alter table [dbo].[OrdenCompra] add constraint [OrdenCompra_EstadoOperacion] foreign key ([EstadoOperacionId]) references [dbo].[EstadoOperacion]([EstadoOperacionId]);
alter table [dbo].[OrdenCompra] add constraint [OrdenCompra_FormaPago] foreign key ([FormaPagoId]) references [dbo].[FormaPago]([FormaPagoId]);
alter table [dbo].[OrdenCompra] add constraint [OrdenCompra_Impuesto] foreign key ([ImpuestoId]) references [dbo].[Impuesto]([ImpuestoId]);
alter table [dbo].[OrdenCompra] add constraint [OrdenCompra_Moneda] foreign key ([MonedaId]) references [dbo].[Moneda]([MonedaId]);
alter table [dbo].[OrdenCompra] add constraint [OrdenCompra_PeriodoEmpresa] foreign key ([PeriodoEmpresaId]) references [dbo].[PeriodoEmpresa]([PeriodoEmpresaId]);
alter table [dbo].[OrdenCompra] add constraint [OrdenCompra_Personal] foreign key ([PersonalId]) references [dbo].[Personal]([PersonalId]);
alter table [dbo].[OrdenCompra] add constraint [OrdenCompra_TipoDocumento] foreign key ([TipoDocumentoId]) references [dbo].[DocumentoComercial]([DocumentoComercialId]);
alter table [dbo].[OrdenCompraBienServicio] add constraint [OrdenCompraBienServicio_BienServicio] foreign key ([BienServicioId]) references [dbo].[BienServicio]([BienServicioId]);
alter table [dbo].[OrdenCompraBienServicio] add constraint [OrdenCompraBienServicio_OrdenCompra] foreign key ([OrdenCompraId]) references [dbo].[OrdenCompra]([OrdenCompraId]);
alter table [dbo].[OrdenCompraBienServicio] add constraint [OrdenCompraBienServicio_TipoImpuesto] foreign key ([TipoImpuestoId]) references [dbo].[TipoImpuesto]([TipoImpuestoId]);
alter table [dbo].[OrdenCompraBienServicio] add constraint [OrdenCompraBienServicio_UnidadMedida] foreign key ([UnidadMedidaId]) references [dbo].[UnidadMedida]([UnidadMedidaId]);
alter table [dbo].[OrdenItem] add constraint [OrdenItem_BienServicio] foreign key ([BienServicioId]) references [dbo].[BienServicio]([BienServicioId]);
alter table [dbo].[OrdenItem] add constraint [OrdenItem_Marca] foreign key ([MarcaId]) references [dbo].[Marca]([MarcaId]);
alter table [dbo].[OrdenItem] add constraint [OrdenItem_Orden] foreign key ([OrdenId]) references [dbo].[Orden]([OrdenId]);
alter table [dbo].[OrdenItem] add constraint [OrdenItem_TipoImpuesto] foreign key ([TipoImpuestoId]) references [dbo].[TipoImpuesto]([TipoImpuestoId]);
alter table [dbo].[OrdenItem] add constraint [OrdenItem_UnidadMedida] foreign key ([UnidadMedidaId]) references [dbo].[UnidadMedida]([UnidadMedidaId]);
alter table [dbo].[PeriodoCorrelativo] add constraint [PeriodoCorrelativo_PeriodoEmpresa] foreign key ([PeriodoEmpresaId]) references [dbo].[PeriodoEmpresa]([PeriodoEmpresaId]);
alter table [dbo].[PeriodoCorrelativo] add constraint [PeriodoCorrelativo_Tabla] foreign key ([TablaId]) references [dbo].[Tabla]([TablaId]);
alter table [dbo].[PeriodoEmpresa] add constraint [PeriodoEmpresa_Sucursal] foreign key ([SucursalId]) references [dbo].[Sucursal]([SucursalId]);
alter table [dbo].[Provincia] add constraint [Provincia_Departamento] foreign key ([DepartamentoId]) references [dbo].[Departamento]([DepartamentoId]);
alter table [dbo].[RolMenu] add constraint [RolMenu_Menu] foreign key ([MenuId]) references [dbo].[Menus]([MenuId]);
alter table [dbo].[RolMenu] add constraint [RolMenu_Rol] foreign key ([RolId]) references [dbo].[Rol]([RolId]);
alter table [dbo].[Saldo] add constraint [Saldo_Cliente] foreign key ([ClienteId]) references [dbo].[Cliente]([ClienteId]);
alter table [dbo].[SaldoItem] add constraint [Saldo_SaldoItem] foreign key ([SaldoId]) references [dbo].[Saldo]([SaldoId]);
alter table [dbo].[SaldoItem] add constraint [SaldoItem_PlanContable] foreign key ([PlanContableId]) references [dbo].[PlanContable]([PlanContableId]);
alter table [dbo].[SaldoPuntaje] add constraint [SaldoPuntaje_Proveedor] foreign key ([ClienteId]) references [dbo].[Cliente]([ClienteId]);
alter table [dbo].[Serie] add constraint [Serie_Almacen] foreign key ([AlmacenId]) references [dbo].[Almacen]([AlmacenId]);
alter table [dbo].[Serie] add constraint [Serie_DocumentoComercial] foreign key ([DocumentoComercialId]) references [dbo].[DocumentoComercial]([DocumentoComercialId]);
alter table [dbo].[SorteoItem] add constraint [SorteoItem_Proveedor] foreign key ([ClienteId]) references [dbo].[Cliente]([ClienteId]);
alter table [dbo].[SorteoItem] add constraint [SorteoItem_Sorteo] foreign key ([Sorteo_SorteoId]) references [dbo].[Sorteo]([SorteoId]);
alter table [dbo].[SorteoPayment] add constraint [SorteoPayment_Proveedor] foreign key ([ClienteId]) references [dbo].[Cliente]([ClienteId]);
alter table [dbo].[SorteoPayment] add constraint [SorteoPayment_Sorteo] foreign key ([sorteoId]) references [dbo].[Sorteo]([SorteoId]);
alter table [dbo].[SubCategoria] add constraint [SubCategoria_Categoria] foreign key ([CategoriaId]) references [dbo].[Categoria]([CategoriaId]);
alter table [dbo].[Sucursal] add constraint [Sucursal_Empresa] foreign key ([EmpresaId]) references [dbo].[Empresa]([EmpresaId]);
alter table [dbo].[SucursalPersonal] add constraint [SucursalPersonal_Personal] foreign key ([PersonalId]) references [dbo].[Personal]([PersonalId]);
alter table [dbo].[SucursalPersonal] add constraint [SucursalPersonal_Sucursal] foreign key ([SucursalId]) references [dbo].[Sucursal]([SucursalId]);
alter table [dbo].[Ticket] add constraint [Ticket_Cliente] foreign key ([ClienteId]) references [dbo].[Cliente]([ClienteId]);
alter table [dbo].[Ticket] add constraint [Ticket_EstadoTicket] foreign key ([EstadoTicketId]) references [dbo].[EstadoTicket]([EstadoTicketId]);
alter table [dbo].[Ticket] add constraint [Ticket_Prioridad] foreign key ([PrioridadId]) references [dbo].[Prioridad]([PrioridadId]);
alter table [dbo].[Ticket] add constraint [Ticket_TipoTicket] foreign key ([TipoTicketId]) references [dbo].[TipoTicket]([TipoTicketId]);
alter table [dbo].[TopProducto] add constraint [TopProducto_Almacen] foreign key ([AlmacenId]) references [dbo].[Almacen]([AlmacenId]);
alter table [dbo].[TopProducto] add constraint [TopProducto_BienServicio] foreign key ([BienServicioId]) references [dbo].[BienServicio]([BienServicioId]);
alter table [dbo].[Usuario] add constraint [Usuario_Almacen] foreign key ([AlmacenId]) references [dbo].[Almacen]([AlmacenId]);
alter table [dbo].[Usuario] add constraint [Usuario_Personal] foreign key ([PersonalId]) references [dbo].[Personal]([PersonalId]);
alter table [dbo].[UsuarioRol] add constraint [UsuarioRol_Rol] foreign key ([RolId]) references [dbo].[Rol]([RolId]);
alter table [dbo].[UsuarioRol] add constraint [UsuarioRol_Usuario] foreign key ([UsuarioId]) references [dbo].[Usuario]([UsuarioId]);
alter table [dbo].[VentaSaldo] add constraint [VentaSaldo_DocumentoComercial] foreign key ([DocumentoComercialId]) references [dbo].[DocumentoComercial]([DocumentoComercialId]);
alter table [dbo].[VentaSaldo] add constraint [VentaSaldo_Moneda] foreign key ([MonedaId]) references [dbo].[Moneda]([MonedaId]);
alter table [dbo].[VentaSaldo] add constraint [VentaSaldo_Proveedor] foreign key ([ClienteId]) references [dbo].[Cliente]([ClienteId]);
alter table [dbo].[VentaSaldoItem] add constraint [VentaSaldo_VentaSaldoItem] foreign key ([VentaSaldoId]) references [dbo].[VentaSaldo]([VentaSaldoId]);
alter table [dbo].[VentaSaldoItem] add constraint [VentaSaldoItem_UnidadMedida] foreign key ([UnidadMedidaId]) references [dbo].[UnidadMedida]([UnidadMedidaId]);

