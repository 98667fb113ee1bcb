-- belriVex seed data: what a new installation needs to sign in and open every screen.
-- User admin, password admin (stored as the SHA-256 Base64 hash UsuarioService checks).

SET IDENTITY_INSERT [dbo].[Pais] ON;
INSERT INTO [dbo].[Pais] ([PaisId], [Nombre]) VALUES (1, N'PERÚ');
SET IDENTITY_INSERT [dbo].[Pais] OFF;
SET IDENTITY_INSERT [dbo].[Departamento] ON;
INSERT INTO [dbo].[Departamento] ([DepartamentoId], [PaisId], [Codigo], [Nombre]) VALUES (1, 1, N'15', N'LIMA');
SET IDENTITY_INSERT [dbo].[Departamento] OFF;
SET IDENTITY_INSERT [dbo].[Provincia] ON;
INSERT INTO [dbo].[Provincia] ([ProvinciaId], [DepartamentoId], [Codigo], [Nombre]) VALUES (1, 1, N'01', N'LIMA');
SET IDENTITY_INSERT [dbo].[Provincia] OFF;
SET IDENTITY_INSERT [dbo].[Distrito] ON;
INSERT INTO [dbo].[Distrito] ([DistritoId], [ProvinciaId], [Codigo], [Nombre]) VALUES (1, 1, N'01', N'LIMA'), (2, 1, N'22', N'MIRAFLORES');
SET IDENTITY_INSERT [dbo].[Distrito] OFF;
GO

SET IDENTITY_INSERT [dbo].[DocumentoIdentidad] ON;
INSERT INTO [dbo].[DocumentoIdentidad] ([DocumentoIdentidadId], [Codigo], [Nombre], [Estado]) VALUES
(1, N'1', N'DNI', N'A'), (2, N'6', N'RUC', N'A'), (3, N'4', N'CARNET DE EXTRANJERÍA', N'A'), (4, N'0', N'SIN DOCUMENTO', N'A');
SET IDENTITY_INSERT [dbo].[DocumentoIdentidad] OFF;

SET IDENTITY_INSERT [dbo].[TipoPersona] ON;
INSERT INTO [dbo].[TipoPersona] ([TipoPersonaId], [Codigo], [Nombre]) VALUES (1, N'001', N'PERSONA NATURAL'), (2, N'002', N'PERSONA JURÍDICA');
SET IDENTITY_INSERT [dbo].[TipoPersona] OFF;

SET IDENTITY_INSERT [dbo].[Empresa] ON;
INSERT INTO [dbo].[Empresa] ([EmpresaId], [NumeroRuc], [RazonSocial], [Nombre], [Direccion], [Telefono], [Correo], [PaginaWeb], [Online], [SeguridadSsl], [DocumentoIdentidadId], [DistritoId])
VALUES (1, N'20601458722', N'BELRIVEX DEMO S.A.C.', N'BELRIVEX', N'AV. LARCO 101', N'014445555', N'ventas@belrivex.pe', N'http://127.0.0.1:8080/', 0, 0, 2, 2);
SET IDENTITY_INSERT [dbo].[Empresa] OFF;
SET IDENTITY_INSERT [dbo].[Sucursal] ON;
INSERT INTO [dbo].[Sucursal] ([SucursalId], [EmpresaId], [Nombre]) VALUES (1, 1, N'PRINCIPAL');
SET IDENTITY_INSERT [dbo].[Sucursal] OFF;
SET IDENTITY_INSERT [dbo].[Almacen] ON;
INSERT INTO [dbo].[Almacen] ([AlmacenId], [SucursalId], [Nombre]) VALUES (1, 1, N'ALMACÉN PRINCIPAL');
SET IDENTITY_INSERT [dbo].[Almacen] OFF;
SET IDENTITY_INSERT [dbo].[Periodo] ON;
INSERT INTO [dbo].[Periodo] ([PeriodoId]) VALUES (1);
SET IDENTITY_INSERT [dbo].[Periodo] OFF;
SET IDENTITY_INSERT [dbo].[PeriodoEmpresa] ON;
INSERT INTO [dbo].[PeriodoEmpresa] ([PeriodoEmpresaId], [PeriodoId], [SucursalId], [Estado]) VALUES (1, 1, 1, N'A');
SET IDENTITY_INSERT [dbo].[PeriodoEmpresa] OFF;
GO

SET IDENTITY_INSERT [dbo].[Personal] ON;
INSERT INTO [dbo].[Personal] ([PersonalId], [Nombres], [Apellidos]) VALUES (1, N'ADMINISTRADOR', N'DEL SISTEMA');
SET IDENTITY_INSERT [dbo].[Personal] OFF;
INSERT INTO [dbo].[SucursalPersonal] ([PersonalId], [SucursalId]) VALUES (1, 1);
SET IDENTITY_INSERT [dbo].[Usuario] ON;
INSERT INTO [dbo].[Usuario] ([UsuarioId], [UserName], [Password], [PersonalId], [AlmacenId], [Estado])
VALUES (1, N'admin', N'jGl25bVBBBW96Qi9Te4V37Fnqchz/Eu4qB9vKrRIqRg=', 1, 1, N'A');
SET IDENTITY_INSERT [dbo].[Usuario] OFF;
SET IDENTITY_INSERT [dbo].[Rol] ON;
INSERT INTO [dbo].[Rol] ([RolId], [Codigo], [Nombre], [Estado]) VALUES
(1, N'SYS', N'ADMINISTRADOR DEL SISTEMA', N'A'), (2, N'ADM', N'ADMINISTRADOR', N'A'), (3, N'VEN', N'VENDEDOR', N'A');
SET IDENTITY_INSERT [dbo].[Rol] OFF;
INSERT INTO [dbo].[UsuarioRol] ([UsuarioId], [RolId], [Estado]) VALUES (1, 1, N'A'), (1, 2, N'A');
GO

SET IDENTITY_INSERT [dbo].[Menus] ON;
INSERT INTO [dbo].[Menus] ([MenuId], [MenuPadreId], [Nombre], [Url], [Area], [Orden], [Estado]) VALUES
(1, NULL, N'Maestros', NULL, N'AM', 1, N'A'),
(2, 1, N'Clientes', N'Cliente/Bandeja', N'AM', 1, N'A'),
(3, 1, N'Proveedores', N'Proveedor/Bandeja', N'AM', 2, N'A'),
(4, 1, N'Empresas', N'Empresa/Bandeja', N'AM', 3, N'A'),
(5, NULL, N'Productos', NULL, N'MG', 2, N'A'),
(6, 5, N'Productos y servicios', N'BienServicio/Bandeja', N'MG', 1, N'A'),
(7, 5, N'Categorías', N'Categoria/Bandeja', N'MG', 2, N'A'),
(8, 5, N'Subcategorías', N'SubCategoria/Bandeja', N'MG', 3, N'A'),
(9, 5, N'Formas de pago', N'FormaPago/Bandeja', N'MG', 4, N'A'),
(10, NULL, N'Logística', NULL, N'LG', 3, N'A'),
(11, 10, N'Productos por almacén', N'BienAlmacen/Bandeja', N'LG', 1, N'A'),
(12, 10, N'Control de vencimientos', N'ControlProducto/Bandeja', N'LG', 2, N'A'),
(13, 10, N'Kardex valorizado', N'Valorizado/Bandeja', N'LG', 3, N'A'),
(14, NULL, N'Operaciones', NULL, N'OP', 4, N'A'),
(15, 14, N'Punto de venta', N'VentaRapida/Bandeja', N'OP', 1, N'A'),
(16, 14, N'Boletas', N'BoletaVenta/Bandeja', N'OP', 2, N'A'),
(17, 14, N'Facturas', N'FacturaVenta/Bandeja', N'OP', 3, N'A'),
(18, 14, N'Notas de venta', N'NotaVenta/Bandeja', N'OP', 4, N'A'),
(19, 14, N'Notas de crédito', N'NotaCredito/Bandeja', N'OP', 5, N'A'),
(20, 14, N'Notas de débito', N'NotaDebito/Bandeja', N'OP', 6, N'A'),
(21, 14, N'Cotizaciones', N'Cotizacion/Bandeja', N'OP', 7, N'A'),
(22, 14, N'Órdenes de pedido', N'OrdenPedido/Bandeja', N'OP', 8, N'A'),
(23, 14, N'Solicitudes de compra', N'SolicitudCompra/Bandeja', N'OP', 9, N'A'),
(24, 14, N'Órdenes de compra', N'OrdenCompra/Bandeja', N'OP', 10, N'A'),
(25, 14, N'Compras', N'Compras/Bandeja', N'OP', 11, N'A'),
(26, 14, N'Guías de remisión', N'GuiaRemision/Bandeja', N'OP', 12, N'A'),
(27, NULL, N'Caja', NULL, N'CJA', 5, N'A'),
(28, 27, N'Apertura de caja', N'AperturaCaja/Bandeja', N'CJA', 1, N'A'),
(29, 27, N'Movimientos de caja', N'MovimientoCaja/Bandeja', N'CJA', 2, N'A'),
(30, 27, N'Cierre de caja', N'CierreCaja/Bandeja', N'CJA', 3, N'A'),
(31, NULL, N'Contabilidad', NULL, N'CT', 6, N'A'),
(32, 31, N'Cuentas bancarias', N'CuentaBancaria/Bandeja', N'CT', 1, N'A'),
(33, 31, N'Bancos', N'Bancos/Bandeja', N'CT', 2, N'A'),
(34, 31, N'Cuentas por cobrar', N'CuentaCobrar/Bandeja', N'CT', 3, N'A'),
(35, 31, N'Cuentas por pagar', N'CuentaPagar/Bandeja', N'CT', 4, N'A'),
(36, 31, N'Saldos iniciales', N'SaldoInicial/Bandeja', N'CT', 5, N'A'),
(37, 31, N'Plan contable', N'PlanContable/Bandeja', N'CT', 6, N'A'),
(38, 31, N'Líneas de crédito', N'LineaCredito/Bandeja', N'CT', 7, N'A'),
(39, 31, N'Libro auxiliar', N'LibroAuxiliar/Bandeja', N'CT', 8, N'A'),
(40, 31, N'Libro mayor', N'LibroMayor/Bandeja', N'CT', 9, N'A'),
(41, 31, N'Asientos de diario', N'AsientoDiario/Bandeja', N'CT', 10, N'A'),
(42, 31, N'Estado de resultados', N'EstadoResultado/Bandeja', N'CT', 11, N'A'),
(43, 31, N'Situación financiera', N'SituacionFinanciera/Bandeja', N'CT', 12, N'A'),
(44, NULL, N'Comercio electrónico', NULL, N'EC', 7, N'A'),
(45, 44, N'Campañas', N'Campania/Bandeja', N'EC', 1, N'A'),
(46, 44, N'Delivery', N'Delivery/Bandeja', N'EC', 2, N'A'),
(47, 44, N'Grupos', N'Grupo/Bandeja', N'EC', 3, N'A'),
(48, 44, N'Productos top', N'Tops/Bandeja', N'EC', 4, N'A'),
(49, 44, N'Ofertas', N'Oferta/Bandeja', N'EC', 5, N'A'),
(50, 44, N'Tickets', N'Ticket/Bandeja', N'EC', 6, N'A'),
(51, NULL, N'Sorteos', NULL, N'PD', 8, N'A'),
(52, 51, N'Programar sorteo', N'ProgramSorteo/Bandeja', N'PD', 1, N'A'),
(53, 51, N'Generar sorteo', N'GeneraSorteo/Bandeja', N'PD', 2, N'A'),
(54, 51, N'Historial de sorteos', N'HistoriaSorteo/Bandeja', N'PD', 3, N'A'),
(55, 51, N'Venta de saldos', N'VentaSaldo/Bandeja', N'PD', 4, N'A'),
(56, 51, N'Órdenes de trabajo', N'OrdenTrabajo/Bandeja', N'PD', 5, N'A'),
(57, NULL, N'Recursos humanos', NULL, N'RHH', 9, N'A'),
(58, 57, N'Conductores', N'Conductor/Bandeja', N'RHH', 1, N'A'),
(59, NULL, N'Configuración', NULL, N'CG', 10, N'A'),
(60, 59, N'Roles de usuario', N'RolUsuario/Bandeja', N'CG', 1, N'A'),
(61, 59, N'Operaciones', N'Operacion/Bandeja', N'CG', 2, N'A'),
(62, 59, N'Opciones de menú', N'Opciones/Bandeja', N'CG', 3, N'A'),
(63, 59, N'Administración', N'Admin/Bandeja', N'CG', 4, N'A'),
(64, NULL, N'Seguridad', NULL, N'SG', 11, N'A'),
(65, 64, N'Módulos', N'Modulo/Bandeja', N'SG', 1, N'A'),
(66, 64, N'Roles', N'Rol/Bandeja', N'SG', 2, N'A');
SET IDENTITY_INSERT [dbo].[Menus] OFF;
GO

SET IDENTITY_INSERT [dbo].[Moneda] ON;
INSERT INTO [dbo].[Moneda] ([MonedaId], [Codigo], [Nombre], [Simbolo]) VALUES (1, N'PEN', N'SOLES', N'S/'), (2, N'USD', N'DÓLARES', N'$');
SET IDENTITY_INSERT [dbo].[Moneda] OFF;
SET IDENTITY_INSERT [dbo].[TipoImpuesto] ON;
INSERT INTO [dbo].[TipoImpuesto] ([TipoImpuestoId], [Codigo]) VALUES (1, N'10'), (2, N'20'), (3, N'30');
SET IDENTITY_INSERT [dbo].[TipoImpuesto] OFF;
SET IDENTITY_INSERT [dbo].[Impuesto] ON;
INSERT INTO [dbo].[Impuesto] ([ImpuestoId], [Codigo]) VALUES (1, N'1000');
SET IDENTITY_INSERT [dbo].[Impuesto] OFF;
SET IDENTITY_INSERT [dbo].[DocumentoComercial] ON;
INSERT INTO [dbo].[DocumentoComercial] ([DocumentoComercialId], [Codigo], [Nombre]) VALUES
(1, N'01', N'FACTURA'), (2, N'03', N'BOLETA DE VENTA'), (3, N'07', N'NOTA DE CRÉDITO'), (4, N'08', N'NOTA DE DÉBITO'),
(5, N'09', N'GUÍA DE REMISIÓN'), (6, N'12', N'NOTA DE VENTA');
SET IDENTITY_INSERT [dbo].[DocumentoComercial] OFF;
INSERT INTO [dbo].[Serie] ([AlmacenId], [DocumentoComercialId], [NumeroSerie], [Estado]) VALUES
(1, 1, N'F001', N'A'), (1, 2, N'B001', N'A'), (1, 3, N'FC01', N'A'), (1, 4, N'FD01', N'A'), (1, 5, N'T001', N'A'), (1, 6, N'NV01', N'A');
SET IDENTITY_INSERT [dbo].[FormaPago] ON;
INSERT INTO [dbo].[FormaPago] ([FormaPagoId], [Codigo], [Nombre], [Tipo], [Periodo], [TipoPeriodo], [Estado]) VALUES
(1, N'001', N'CONTADO', N'C', 0, N'D', N'A'), (2, N'002', N'CRÉDITO 30 DÍAS', N'R', 30, N'D', N'A');
SET IDENTITY_INSERT [dbo].[FormaPago] OFF;
SET IDENTITY_INSERT [dbo].[FormaVenta] ON;
INSERT INTO [dbo].[FormaVenta] ([FormaVentaId], [Codigo], [Nombre], [Estado]) VALUES
(1, N'001', N'EFECTIVO', N'A'), (2, N'002', N'TARJETA', N'A'), (3, N'003', N'TRANSFERENCIA', N'A');
SET IDENTITY_INSERT [dbo].[FormaVenta] OFF;
SET IDENTITY_INSERT [dbo].[UnidadMedida] ON;
INSERT INTO [dbo].[UnidadMedida] ([UnidadMedidaId], [Codigo], [Nombre], [Abreaviatura]) VALUES
(1, N'NIU', N'UNIDAD', N'UND'), (2, N'KGM', N'KILOGRAMO', N'KG'), (3, N'ZZ', N'SERVICIO', N'SERV');
SET IDENTITY_INSERT [dbo].[UnidadMedida] OFF;
SET IDENTITY_INSERT [dbo].[Categoria] ON;
INSERT INTO [dbo].[Categoria] ([CategoriaId], [Codigo], [Nombre]) VALUES (1, N'001', N'GENERAL');
SET IDENTITY_INSERT [dbo].[Categoria] OFF;
SET IDENTITY_INSERT [dbo].[Marca] ON;
INSERT INTO [dbo].[Marca] ([MarcaId], [Codigo], [Nombre]) VALUES (1, N'00014', N'GENÉRICO');
SET IDENTITY_INSERT [dbo].[Marca] OFF;
SET IDENTITY_INSERT [dbo].[TipoPrecio] ON;
INSERT INTO [dbo].[TipoPrecio] ([TipoPrecioId], [Codigo], [Nombre]) VALUES (1, N'01', N'PRECIO DE LISTA'), (2, N'02', N'PRECIO MAYORISTA');
SET IDENTITY_INSERT [dbo].[TipoPrecio] OFF;
SET IDENTITY_INSERT [dbo].[EstadoOperacion] ON;
INSERT INTO [dbo].[EstadoOperacion] ([EstadoOperacionId], [Codigo], [Nombre]) VALUES (1, N'A', N'APROBADO'), (2, N'P', N'PENDIENTE');
SET IDENTITY_INSERT [dbo].[EstadoOperacion] OFF;
SET IDENTITY_INSERT [dbo].[TipoMovimiento] ON;
INSERT INTO [dbo].[TipoMovimiento] ([TipoMovimientoId], [Codigo], [Nombre]) VALUES (1, N'IG', N'INGRESO'), (2, N'SL', N'SALIDA');
SET IDENTITY_INSERT [dbo].[TipoMovimiento] OFF;
SET IDENTITY_INSERT [dbo].[TipoOperacion] ON;
INSERT INTO [dbo].[TipoOperacion] ([TipoOperacionId], [Codigo]) VALUES (1, N'01'), (2, N'02'), (3, N'11');
SET IDENTITY_INSERT [dbo].[TipoOperacion] OFF;
GO

SET IDENTITY_INSERT [dbo].[ParametroSistema] ON;
INSERT INTO [dbo].[ParametroSistema] ([ParametroSistemaId], [Codigo], [Nombre], [ValorNumerico], [ValorCadena]) VALUES
(1, N'0001', N'IMPUESTO GENERAL A LAS VENTAS (%)', 18, NULL),
(2, N'0002', N'TIPO DE CAMBIO', 3.75, NULL),
(3, N'0004', N'VALIDAR STOCK AL VENDER', NULL, N'S'),
(4, N'0005', N'DÍAS ANTES DEL VENCIMIENTO', 30, NULL),
(5, N'0006', N'ELEGIR ALMACÉN EN LOS FILTROS', NULL, N'S'),
(6, N'0010', N'COSTO PROMEDIO (1 SÍ, 0 NO)', 1, NULL);
SET IDENTITY_INSERT [dbo].[ParametroSistema] OFF;
SET IDENTITY_INSERT [dbo].[Tabla] ON;
INSERT INTO [dbo].[Tabla] ([TablaId], [Codigo], [Nombre], [Formato]) VALUES
(1, N'0002', N'PRODUCTOS', N'000000'), (2, N'0007', N'MOVIMIENTOS DE ALMACÉN', N'00000000'), (3, N'0012', N'COTIZACIONES', N'00000000'),
(4, N'0015', N'FACTURAS', N'00000000'), (5, N'0016', N'GUÍAS DE REMISIÓN', N'00000000'), (6, N'0017', N'BOLETAS Y NOTAS DE VENTA', N'00000000'),
(7, N'0020', N'COMPRAS', N'00000000'), (8, N'0023', N'INGRESOS DE ALMACÉN', N'00000000');
SET IDENTITY_INSERT [dbo].[Tabla] OFF;
INSERT INTO [dbo].[PeriodoCorrelativo] ([PeriodoEmpresaId], [TablaId], [Correlativo]) VALUES (1, 1, 0), (1, 2, 0), (1, 3, 0), (1, 4, 0), (1, 5, 0), (1, 6, 0), (1, 7, 0), (1, 8, 0);
GO

-- OP purchasing, sales orders and remission guides: the document types, series, payment term, tax flags,
-- movement concept, transfer data and the counters their services number with (0011 purchase orders,
-- 0019 sales orders; 0012 quotations, 0016 guides and 0020 purchases are above).
SET IDENTITY_INSERT [dbo].[DocumentoComercial] ON;
INSERT INTO [dbo].[DocumentoComercial] ([DocumentoComercialId], [Codigo], [Nombre]) VALUES
(101, N'200', N'COTIZACIÓN'), (102, N'203', N'ORDEN DE COMPRA'), (103, N'205', N'ORDEN DE PEDIDO'), (104, N'206', N'COMPRA GASTO');
SET IDENTITY_INSERT [dbo].[DocumentoComercial] OFF;
INSERT INTO [dbo].[Serie] ([AlmacenId], [DocumentoComercialId], [NumeroSerie], [Estado]) VALUES
(1, 101, N'CT01', N'A'), (1, 102, N'OC01', N'A'), (1, 103, N'OP01', N'A'), (1, 104, N'RC01', N'A');
SET IDENTITY_INSERT [dbo].[FormaPago] ON;
INSERT INTO [dbo].[FormaPago] ([FormaPagoId], [Codigo], [Nombre], [Tipo], [Periodo], [TipoPeriodo], [Estado]) VALUES
(101, N'008', N'CONTADO CONTRA ENTREGA', N'C', 0, N'D', N'A');
SET IDENTITY_INSERT [dbo].[FormaPago] OFF;
SET IDENTITY_INSERT [dbo].[Impuesto] ON;
INSERT INTO [dbo].[Impuesto] ([ImpuestoId], [Codigo], [Nombre]) VALUES (101, N'N', N'MÁS IGV'), (102, N'S', N'IGV INCLUIDO');
SET IDENTITY_INSERT [dbo].[Impuesto] OFF;
SET IDENTITY_INSERT [dbo].[ConceptoMovimiento] ON;
INSERT INTO [dbo].[ConceptoMovimiento] ([ConceptoMovimientoId], [Nombre]) VALUES (101, N'COMPRA NACIONAL');
SET IDENTITY_INSERT [dbo].[ConceptoMovimiento] OFF;
SET IDENTITY_INSERT [dbo].[ConceptoTraslado] ON;
INSERT INTO [dbo].[ConceptoTraslado] ([ConceptoTrasladoId], [Codigo], [Descripcion]) VALUES (101, N'01', N'VENTA'), (102, N'02', N'COMPRA');
SET IDENTITY_INSERT [dbo].[ConceptoTraslado] OFF;
SET IDENTITY_INSERT [dbo].[ModalidadTraslado] ON;
INSERT INTO [dbo].[ModalidadTraslado] ([ModalidadTrasladoId], [Codigo], [Descripcion]) VALUES (101, N'01', N'TRANSPORTE PÚBLICO'), (102, N'02', N'TRANSPORTE PRIVADO');
SET IDENTITY_INSERT [dbo].[ModalidadTraslado] OFF;
SET IDENTITY_INSERT [dbo].[Conductor] ON;
INSERT INTO [dbo].[Conductor] ([ConductorId], [NumeroLicencia], [Nombre], [NumeroDocumento], [Estado], [UsuarioCreacionId], [FechaCreacion]) VALUES
(101, N'Q45678912', N'JUAN PÉREZ QUISPE', N'45678912', N'A', 1, GETDATE());
SET IDENTITY_INSERT [dbo].[Conductor] OFF;
SET IDENTITY_INSERT [dbo].[Vehiculo] ON;
INSERT INTO [dbo].[Vehiculo] ([VehiculoId], [Constancia], [Descripcion], [Marca], [NumeroPlaca]) VALUES (101, N'15M21028', N'CAMIÓN', N'VOLVO', N'ABC-123');
SET IDENTITY_INSERT [dbo].[Vehiculo] OFF;
SET IDENTITY_INSERT [dbo].[Tabla] ON;
INSERT INTO [dbo].[Tabla] ([TablaId], [Codigo], [Nombre], [Formato]) VALUES (101, N'0011', N'ÓRDENES DE COMPRA', N'00000000'), (102, N'0019', N'ÓRDENES DE PEDIDO', N'00000000');
SET IDENTITY_INSERT [dbo].[Tabla] OFF;
INSERT INTO [dbo].[PeriodoCorrelativo] ([PeriodoEmpresaId], [TablaId], [Correlativo]) VALUES (1, 101, 0), (1, 102, 0);
GO

-- A seller user (vendedor/vendedor) with role VEN and the menus that role may open; names of the
-- tax-affectation types; the modules and operations the SG/CG screens list.
SET IDENTITY_INSERT [dbo].[Personal] ON;
INSERT INTO [dbo].[Personal] ([PersonalId], [Nombres], [Apellidos]) VALUES (901, N'VENDEDOR', N'DE PRUEBA');
SET IDENTITY_INSERT [dbo].[Personal] OFF;
INSERT INTO [dbo].[SucursalPersonal] ([PersonalId], [SucursalId]) VALUES (901, 1);
SET IDENTITY_INSERT [dbo].[Usuario] ON;
INSERT INTO [dbo].[Usuario] ([UsuarioId], [UserName], [Password], [PersonalId], [AlmacenId], [Estado])
VALUES (901, N'vendedor', N'6IJ/PAvMkFCbfWhB1EaxY6ZxysgHpfG/QSGGZ1Rs6As=', 901, 1, N'A');
SET IDENTITY_INSERT [dbo].[Usuario] OFF;
INSERT INTO [dbo].[UsuarioRol] ([UsuarioId], [RolId], [Estado]) VALUES (901, 3, N'A');
INSERT INTO [dbo].[RolMenu] ([RolId], [MenuId], [Lectura], [Escritura]) VALUES
(3, 1, N'1', N'1'), (3, 2, N'1', N'1'), (3, 14, N'1', N'1'), (3, 15, N'1', N'1'), (3, 16, N'1', N'1'),
(3, 18, N'1', N'1'), (3, 27, N'1', N'1'), (3, 28, N'1', N'1');
UPDATE [dbo].[TipoImpuesto] SET [Nombre] = N'GRAVADO - OPERACIÓN ONEROSA' WHERE [Codigo] = N'10';
UPDATE [dbo].[TipoImpuesto] SET [Nombre] = N'EXONERADO - OPERACIÓN ONEROSA' WHERE [Codigo] = N'20';
UPDATE [dbo].[TipoImpuesto] SET [Nombre] = N'INAFECTO - OPERACIÓN ONEROSA' WHERE [Codigo] = N'30';
UPDATE [dbo].[Categoria] SET [Estado] = N'A' WHERE [Estado] IS NULL;
SET IDENTITY_INSERT [dbo].[Modulo] ON;
INSERT INTO [dbo].[Modulo] ([ModuloId], [Nombre], [Imagen]) VALUES (901, N'VENTAS', N'ventas.png'), (902, N'LOGÍSTICA', N'logistica.png');
SET IDENTITY_INSERT [dbo].[Modulo] OFF;
SET IDENTITY_INSERT [dbo].[Operacion] ON;
INSERT INTO [dbo].[Operacion] ([OperacionId], [Nombre], [ModuloId]) VALUES (901, N'EMITIR COMPROBANTE', 901), (902, N'TRANSFERIR ENTRE ALMACENES', 902);
SET IDENTITY_INSERT [dbo].[Operacion] OFF;
GO

-- Income tax rate read by dbo.spl_utilidad_producto (profit report).
SET IDENTITY_INSERT [dbo].[ParametroSistema] ON;
INSERT INTO [dbo].[ParametroSistema] ([ParametroSistemaId], [Codigo], [Nombre], [ValorNumerico], [ValorCadena]) VALUES (101, N'0011', N'IMPUESTO A LA RENTA (%)', 29.5, NULL);
SET IDENTITY_INSERT [dbo].[ParametroSistema] OFF;
GO

-- OP sales (boletas, facturas, notas de venta, punto de venta, notas de crédito y débito): the internal
-- sales note (900) the POS and the sales-note screen issue, and its series, the default payment term/way (111) the sales forms preselect, the accounting
-- months the sales post to, the credit (10) and debit (14) note reasons, the walk-in customer (11111111) and
-- three products in warehouse 1: two with a stock balance and price, one without balance (refused on sale).
SET IDENTITY_INSERT [dbo].[DocumentoComercial] ON;
INSERT INTO [dbo].[DocumentoComercial] ([DocumentoComercialId], [Codigo], [Nombre]) VALUES (1201, N'900', N'NOTA DE VENTA INTERNA');
SET IDENTITY_INSERT [dbo].[DocumentoComercial] OFF;
INSERT INTO [dbo].[Serie] ([AlmacenId], [DocumentoComercialId], [NumeroSerie], [Estado]) VALUES (1, 1201, N'N001', N'A');
SET IDENTITY_INSERT [dbo].[FormaPago] ON;
INSERT INTO [dbo].[FormaPago] ([FormaPagoId], [Codigo], [Nombre], [Tipo], [Periodo], [TipoPeriodo], [Estado]) VALUES (1201, N'111', N'CONTADO EFECTIVO', N'C', 0, N'D', N'A');
SET IDENTITY_INSERT [dbo].[FormaPago] OFF;
SET IDENTITY_INSERT [dbo].[FormaVenta] ON;
INSERT INTO [dbo].[FormaVenta] ([FormaVentaId], [Codigo], [Nombre], [Estado]) VALUES (1201, N'111', N'CONTADO EFECTIVO', N'A');
SET IDENTITY_INSERT [dbo].[FormaVenta] OFF;
SET IDENTITY_INSERT [dbo].[MesContable] ON;
INSERT INTO [dbo].[MesContable] ([MesContableId], [Codigo], [Estado]) VALUES
(1201, N'01', N'A'), (1202, N'02', N'A'), (1203, N'03', N'A'), (1204, N'04', N'A'), (1205, N'05', N'A'), (1206, N'06', N'A'),
(1207, N'07', N'A'), (1208, N'08', N'A'), (1209, N'09', N'A'), (1210, N'10', N'A'), (1211, N'11', N'A'), (1212, N'12', N'A');
SET IDENTITY_INSERT [dbo].[MesContable] OFF;
SET IDENTITY_INSERT [dbo].[TipoNota] ON;
INSERT INTO [dbo].[TipoNota] ([TipoNotaId], [Concepto], [Codigo], [Descripcion]) VALUES
(1201, N'10', N'01', N'ANULACIÓN DE LA OPERACIÓN'), (1202, N'10', N'07', N'DEVOLUCIÓN POR ÍTEM'),
(1203, N'14', N'01', N'INTERESES POR MORA'), (1204, N'14', N'02', N'AUMENTO EN EL VALOR');
SET IDENTITY_INSERT [dbo].[TipoNota] OFF;
SET IDENTITY_INSERT [dbo].[Cliente] ON;
INSERT INTO [dbo].[Cliente] ([ClienteId], [NumeroDocumento], [RazonSocial], [Nombres], [NombreVia], [TipoCliente], [DocumentoIdentidadId], [TipoPersonaId], [EmpresaId], [SaldoPuntos], [FechaModificacion])
VALUES (1201, N'11111111', N'CLIENTES VARIOS', N'CLIENTES VARIOS', N'-', N'C', 1, 1, 1, 0, GETDATE());
SET IDENTITY_INSERT [dbo].[Cliente] OFF;
SET IDENTITY_INSERT [dbo].[SubCategoria] ON;
INSERT INTO [dbo].[SubCategoria] ([SubCategoriaId], [CategoriaId], [Nombre], [Estado]) VALUES (1201, 1, N'ABARROTES', N'A');
SET IDENTITY_INSERT [dbo].[SubCategoria] OFF;
SET IDENTITY_INSERT [dbo].[DetalleCategoria] ON;
INSERT INTO [dbo].[DetalleCategoria] ([DetalleCategoriaId], [SubCategoriaId], [Nombre], [Estado]) VALUES (1201, 1201, N'VARIOS', N'A');
SET IDENTITY_INSERT [dbo].[DetalleCategoria] OFF;
SET IDENTITY_INSERT [dbo].[BienServicio] ON;
INSERT INTO [dbo].[BienServicio] ([BienServicioId], [Codigo], [CodigoComercial], [Descripcion], [Nombre], [NombreCorto], [CategoriaId], [SubCategoriaId], [DetalleCategoriaId],
  [MarcaId], [UnidadMedidaId], [TipoImpuestoId], [MonedaId], [EmpresaId], [Estado], [Existencias], [GrupoId], [LineaId], [TipoBienId], [TipoExistenciaId], [PesoBruto], [PesoNeto],
  [PrecioUnitario], [PrecioVenta], [StockMaximo], [StockMinimo], [FechaCreacion], [FechaModificacion], [UsuarioCreacionId], [UsuarioModificacionId]) VALUES
(1201, N'V00001', N'7750001000011', N'ARROZ EXTRA 5 KG', N'ARROZ EXTRA 5 KG', N'ARROZ 5KG', 1, 1201, 1201, 1, 1, 1, 1, 1, N'A', 100, 0, 0, 0, 0, 5, 5, 10, 20, 500, 5, GETDATE(), GETDATE(), 1, 1),
(1202, N'V00002', N'7750001000028', N'ACEITE VEGETAL 1 L', N'ACEITE VEGETAL 1 L', N'ACEITE 1L', 1, 1201, 1201, 1, 1, 1, 1, 1, N'A', 50, 0, 0, 0, 0, 1, 1, 6, 9, 500, 5, GETDATE(), GETDATE(), 1, 1),
(1203, N'V00003', N'7750001000035', N'AZÚCAR RUBIA 1 KG', N'AZÚCAR RUBIA 1 KG', N'AZÚCAR 1KG', 1, 1201, 1201, 1, 1, 1, 1, 1, N'A', 0, 0, 0, 0, 0, 1, 1, 3, 4, 500, 5, GETDATE(), GETDATE(), 1, 1);
SET IDENTITY_INSERT [dbo].[BienServicio] OFF;
SET IDENTITY_INSERT [dbo].[BienAlmacen] ON;
INSERT INTO [dbo].[BienAlmacen] ([BienAlmacenId], [AlmacenId], [BienServicioId], [MonedaId], [MonedaVentaId], [CostoAdicionalDolar], [CostoAdicionalSoles], [CostoDelivery], [CostoDolar], [CostoDolarIgv],
  [MargenLista], [PesoBruto], [PesoNeto], [PorcentajePasarela], [PrecioCompraInc], [PrecioCompraSn], [PrecioVentaInc], [PrecioVentaSn], [StockMaximo], [StockMinimo], [Pasarela], [Ecommerce],
  [FechaCreacion], [FechaModificacion], [UsuarioCreacionId], [UsuarioModificacionId]) VALUES
(1201, 1, 1201, 1, 1, 0, 0, 0, 0, 0, 100, 5, 5, 0, 11.80, 10, 23.60, 20, 500, 5, N'0', N'0', GETDATE(), GETDATE(), 1, 1),
(1202, 1, 1202, 1, 1, 0, 0, 0, 0, 0, 50, 1, 1, 0, 7.08, 6, 10.62, 9, 500, 5, N'0', N'0', GETDATE(), GETDATE(), 1, 1),
(1203, 1, 1203, 1, 1, 0, 0, 0, 0, 0, 33, 1, 1, 0, 3.54, 3, 4.72, 4, 500, 5, N'0', N'0', GETDATE(), GETDATE(), 1, 1);
SET IDENTITY_INSERT [dbo].[BienAlmacen] OFF;
INSERT INTO [dbo].[BienPrecio] ([BienAlmacenId], [TipoPrecioId], [Margen], [PrecioDolares], [PrecioNacional], [PrecioSinIgv]) VALUES
(1201, 1, 100, 6.29, 23.60, 20), (1202, 1, 50, 2.83, 10.62, 9), (1203, 1, 33, 1.26, 4.72, 4);
INSERT INTO [dbo].[MovimientoAlmacenSaldo] ([AlmacenId], [BienServicioId], [PeriodoEmpresaId], [MesContableId], [CantidadAnterior], [CantidadIngreso], [CantidadIngresoAnterior], [CantidadSaldo],
  [CantidadSalida], [CantidadSalidaSaldo], [MontoSaldo], [MontoSalidaSaldo], [ValorIngreso], [ValorIngresoAnterior], [ValorSalida], [ValorUnitAnterior], [ValorUnitSaldo], [ValorUnitSalida],
  [ValorUnitSalidaSaldo], [ValorUnitario], [FechaCreacion], [UsuarioCreacionId]) VALUES
(1, 1201, 1, 1201, 0, 100, 0, 100, 0, 0, 1000, 0, 1000, 0, 0, 0, 10, 0, 0, 10, GETDATE(), 1),
(1, 1202, 1, 1201, 0, 50, 0, 50, 0, 0, 300, 0, 300, 0, 0, 0, 6, 0, 0, 6, GETDATE(), 1);
GO

-- EC/PD screens: the work-order document (204), its series and counter (table 0018), and a
-- customer with points to join raffles.
SET IDENTITY_INSERT [dbo].[DocumentoComercial] ON;
INSERT INTO [dbo].[DocumentoComercial] ([DocumentoComercialId], [Codigo], [Nombre]) VALUES (1501, N'204', N'ORDEN DE TRABAJO');
SET IDENTITY_INSERT [dbo].[DocumentoComercial] OFF;
INSERT INTO [dbo].[Serie] ([AlmacenId], [DocumentoComercialId], [NumeroSerie], [Estado]) VALUES (1, 1501, N'OT01', N'A');
SET IDENTITY_INSERT [dbo].[Tabla] ON;
INSERT INTO [dbo].[Tabla] ([TablaId], [Codigo], [Nombre], [Formato]) VALUES (1501, N'0018', N'ÓRDENES DE TRABAJO', N'00000000');
SET IDENTITY_INSERT [dbo].[Tabla] OFF;
INSERT INTO [dbo].[PeriodoCorrelativo] ([PeriodoEmpresaId], [TablaId], [Correlativo]) VALUES (1, 1501, 0);
SET IDENTITY_INSERT [dbo].[Cliente] ON;
INSERT INTO [dbo].[Cliente] ([ClienteId], [NumeroDocumento], [RazonSocial], [Nombres], [NombreVia], [TipoCliente], [DocumentoIdentidadId], [TipoPersonaId], [EmpresaId], [SaldoPuntos], [FechaModificacion])
VALUES (1501, N'20512345678', N'COMERCIAL SORTEOS S.A.C.', N'COMERCIAL SORTEOS S.A.C.', N'AV. AREQUIPA 1500', N'C', 2, 2, 1, 100, GETDATE());
SET IDENTITY_INSERT [dbo].[Cliente] OFF;
GO

-- Names of the sales operation types the sales forms list.
UPDATE [dbo].[TipoOperacion] SET [Nombre] = N'VENTA INTERNA' WHERE [Codigo] = N'01';
UPDATE [dbo].[TipoOperacion] SET [Nombre] = N'EXPORTACIÓN' WHERE [Codigo] = N'02';
UPDATE [dbo].[TipoOperacion] SET [Nombre] = N'CONSIGNACIÓN' WHERE [Codigo] = N'11';
GO

-- LG screens: the product form's lookups (goods and existence types, line, group, attributes,
-- the rating scales 1-4 the reviews job branches on), the e-commerce parameters 0008/0009 it reads, and a
-- product received in two lots (one expired) for the expiry control and the valued stock.
SET IDENTITY_INSERT [dbo].[ParametroSistema] ON;
INSERT INTO [dbo].[ParametroSistema] ([ParametroSistemaId], [Codigo], [Nombre], [ValorNumerico], [ValorCadena]) VALUES
(1101, N'0008', N'COSTO ADICIONAL PASARELA (US$)', 0, NULL), (1102, N'0009', N'PORCENTAJE PASARELA (%)', 0, NULL);
SET IDENTITY_INSERT [dbo].[ParametroSistema] OFF;
SET IDENTITY_INSERT [dbo].[TipoBien] ON;
INSERT INTO [dbo].[TipoBien] ([TipoBienId], [Nombre]) VALUES (1101, N'BIEN'), (1102, N'SERVICIO');
SET IDENTITY_INSERT [dbo].[TipoBien] OFF;
SET IDENTITY_INSERT [dbo].[TipoExistencia] ON;
INSERT INTO [dbo].[TipoExistencia] ([TipoExistenciaId], [Nombre]) VALUES (1101, N'MERCADERÍAS'), (1102, N'SUMINISTROS DIVERSOS');
SET IDENTITY_INSERT [dbo].[TipoExistencia] OFF;
SET IDENTITY_INSERT [dbo].[Linea] ON;
INSERT INTO [dbo].[Linea] ([LineaId], [Nombre]) VALUES (1101, N'CONSUMO MASIVO');
SET IDENTITY_INSERT [dbo].[Linea] OFF;
SET IDENTITY_INSERT [dbo].[Grupo] ON;
INSERT INTO [dbo].[Grupo] ([GrupoId], [Nombre]) VALUES (1101, N'LÁCTEOS');
SET IDENTITY_INSERT [dbo].[Grupo] OFF;
SET IDENTITY_INSERT [dbo].[Atributo] ON;
INSERT INTO [dbo].[Atributo] ([AtributoId], [Nombre]) VALUES (1101, N'COLOR'), (1102, N'TAMAÑO');
SET IDENTITY_INSERT [dbo].[Atributo] OFF;
SET IDENTITY_INSERT [dbo].[Calificacion] ON;
INSERT INTO [dbo].[Calificacion] ([CalificacionId], [Inicio], [Final]) VALUES (1, 1, 5), (2, 1, 10), (3, 1, 15), (4, 1, 20);
SET IDENTITY_INSERT [dbo].[Calificacion] OFF;
SET IDENTITY_INSERT [dbo].[BienServicio] ON;
INSERT INTO [dbo].[BienServicio] ([BienServicioId], [Codigo], [CodigoComercial], [Descripcion], [Nombre], [NombreCorto], [CategoriaId], [MarcaId], [UnidadMedidaId],
  [TipoImpuestoId], [MonedaId], [EmpresaId], [Estado], [Existencias], [GrupoId], [LineaId], [TipoBienId], [TipoExistenciaId], [PesoBruto], [PesoNeto],
  [PrecioUnitario], [PrecioVenta], [StockMaximo], [StockMinimo], [FechaCreacion], [FechaModificacion], [UsuarioCreacionId], [UsuarioModificacionId]) VALUES
(1101, N'L00001', N'7750002000011', N'LECHE EVAPORADA 400 G', N'LECHE EVAPORADA 400 G', N'LECHE 400G', 1, 1, 1, 1, 1, 1, N'A', 30, 1101, 1101, 1101, 1101,
  0.4, 0.4, 3, 3.54, 200, 10, GETDATE(), GETDATE(), 1, 1);
SET IDENTITY_INSERT [dbo].[BienServicio] OFF;
SET IDENTITY_INSERT [dbo].[BienAlmacen] ON;
INSERT INTO [dbo].[BienAlmacen] ([BienAlmacenId], [AlmacenId], [BienServicioId], [MonedaId], [MonedaVentaId], [CostoAdicionalDolar], [CostoAdicionalSoles], [CostoDelivery], [CostoDolar], [CostoDolarIgv],
  [MargenLista], [PesoBruto], [PesoNeto], [PorcentajePasarela], [PrecioCompraInc], [PrecioCompraSn], [PrecioVentaInc], [PrecioVentaSn], [StockMaximo], [StockMinimo], [Pasarela], [Ecommerce],
  [FechaCreacion], [FechaModificacion], [UsuarioCreacionId], [UsuarioModificacionId]) VALUES
(1101, 1, 1101, 1, 1, 0, 0, 0, 0, 0, 18, 0.4, 0.4, 0, 3.54, 3, 4.18, 3.54, 200, 10, N'0', N'0', GETDATE(), GETDATE(), 1, 1);
SET IDENTITY_INSERT [dbo].[BienAlmacen] OFF;
INSERT INTO [dbo].[BienPrecio] ([BienAlmacenId], [TipoPrecioId], [Margen], [PrecioDolares], [PrecioNacional], [PrecioSinIgv]) VALUES
(1101, 1, 18, 1.11, 4.18, 3.54), (1101, 2, 10, 1.04, 3.89, 3.30);
SET IDENTITY_INSERT [dbo].[MovimientoAlmacen] ON;
INSERT INTO [dbo].[MovimientoAlmacen] ([MovimientoAlmacenId], [Codigo], [AlmacenId], [Cantidad], [Descuento], [EstadoOperacionId], [FechaMovimiento], [Impuesto], [MesContableId],
  [MonedaId], [PeriodoEmpresaId], [PersonalId], [PrecioTotal], [SubTotal], [TipoMovimientoId], [TipoOperacionId], [FechaCreacion]) VALUES
(1101, N'IG-00001101', 1, 30, 0, 1, DATEADD(day, -20, GETDATE()), 16.20, 1, 1, 1, 1, 106.20, 90, 1, 1, GETDATE());
SET IDENTITY_INSERT [dbo].[MovimientoAlmacen] OFF;
INSERT INTO [dbo].[BienControl] ([BienServicioId], [MovimientoAlmacenId], [NumeroLote], [NumeroSerie], [FechaIngreso], [FechaExpira], [FechaCreacion]) VALUES
(1101, 1101, N'LT-2401', N'', DATEADD(day, -20, GETDATE()), DATEADD(day, 180, GETDATE()), GETDATE()),
(1101, 1101, N'LT-2312', N'', DATEADD(day, -20, GETDATE()), DATEADD(day, -3, GETDATE()), GETDATE());
INSERT INTO [dbo].[MovimientoAlmacenSaldo] ([AlmacenId], [BienServicioId], [PeriodoEmpresaId], [MesContableId], [CantidadAnterior], [CantidadIngreso], [CantidadIngresoAnterior], [CantidadSaldo],
  [CantidadSalida], [CantidadSalidaSaldo], [MontoSaldo], [MontoSalidaSaldo], [ValorIngreso], [ValorIngresoAnterior], [ValorSalida], [ValorUnitAnterior], [ValorUnitSaldo], [ValorUnitSalida],
  [ValorUnitSalidaSaldo], [ValorUnitario], [FechaCreacion], [UsuarioCreacionId]) VALUES
(1, 1101, 1, 1, 0, 30, 0, 30, 0, 0, 90, 0, 90, 0, 0, 0, 3, 0, 0, 3, GETDATE(), 1);
GO

-- AM (customers, suppliers): the short names of the identity documents shown in their lists.
UPDATE [dbo].[DocumentoIdentidad] SET [NombreCorto] = N'DNI' WHERE [Codigo] = N'1';
UPDATE [dbo].[DocumentoIdentidad] SET [NombreCorto] = N'RUC' WHERE [Codigo] = N'6';
UPDATE [dbo].[DocumentoIdentidad] SET [NombreCorto] = N'C.E.' WHERE [Codigo] = N'4';
UPDATE [dbo].[DocumentoIdentidad] SET [NombreCorto] = N'S/D' WHERE [Codigo] = N'0';
GO

-- CJA/CT screens: banks, a chart of accounts with a few accounts, one bank account, and
-- one row each for the auxiliary ledger, a customer credit line and an account receivable.
SET IDENTITY_INSERT [dbo].[Banco] ON;
INSERT INTO [dbo].[Banco] ([BancoId], [Nombre], [Descripcion], [Estado]) VALUES
(1401, N'BCP', N'BANCO DE CRÉDITO DEL PERÚ', N'A'), (1402, N'BBVA', N'BBVA PERÚ', N'A'), (1403, N'INTERBANK', N'BANCO INTERNACIONAL DEL PERÚ', N'A');
SET IDENTITY_INSERT [dbo].[Banco] OFF;
SET IDENTITY_INSERT [dbo].[PlanContable] ON;
INSERT INTO [dbo].[PlanContable] ([PlanContableId], [Codigo], [Nombre], [Estado]) VALUES
(1401, N'10', N'EFECTIVO Y EQUIVALENTES DE EFECTIVO', N'A'), (1402, N'1011', N'CAJA', N'A'), (1403, N'1041', N'CUENTAS CORRIENTES OPERATIVAS', N'A'),
(1404, N'12', N'CUENTAS POR COBRAR COMERCIALES - TERCEROS', N'A'), (1405, N'1212', N'FACTURAS EMITIDAS EN CARTERA', N'A'),
(1406, N'40', N'TRIBUTOS POR PAGAR', N'A'), (1407, N'42', N'CUENTAS POR PAGAR COMERCIALES - TERCEROS', N'A'),
(1408, N'50', N'CAPITAL', N'A'), (1409, N'70', N'VENTAS', N'A');
SET IDENTITY_INSERT [dbo].[PlanContable] OFF;
SET IDENTITY_INSERT [dbo].[CuentaBanco] ON;
INSERT INTO [dbo].[CuentaBanco] ([CuentaBancoId], [EmpresaId], [BancoId], [MonedaId], [NumeroCuenta], [NumeroCuentaCi], [SaldoInicial], [SaldoActual], [TotalCheque], [SaldoDisponible], [Asesor], [Telefono]) VALUES
(1401, 1, 1401, 1, N'191-1234567-0-01', N'002-191-001234567001-55', 1000, 1000, 0, 1000, N'ANA TORRES', N'014567890');
SET IDENTITY_INSERT [dbo].[CuentaBanco] OFF;
INSERT INTO [dbo].[Libro] ([PlanContableId], [FechaEmision], [ValorDebe], [ValorHabe], [ValorDebeSi], [ValorHabeSi]) VALUES
(1402, GETDATE(), 1500, 0, 1500, 0), (1409, GETDATE(), 0, 1500, 0, 1500);
SET IDENTITY_INSERT [dbo].[Credito] ON;
INSERT INTO [dbo].[Credito] ([CreditoId], [EmpresaId], [ClienteId], [ValorSoles], [ValordDolares], [LineaCredito], [CreditoDispo]) VALUES
(1401, 1, 1201, 5000, 0, 5000, 3500);
SET IDENTITY_INSERT [dbo].[Credito] OFF;
INSERT INTO [dbo].[Cuentas] ([CreditoId], [BancoId], [Comision], [Concepto]) VALUES (1401, 1401, N'0.00', N'FACTURA F001-00000001 POR COBRAR');
GO

-- A cashier (cajero/cajero) of the main branch, whose petty cash the CJA tests open and close.
SET IDENTITY_INSERT [dbo].[Personal] ON;
INSERT INTO [dbo].[Personal] ([PersonalId], [Nombres], [Apellidos]) VALUES (1401, N'CAJERO', N'DE PRUEBA');
SET IDENTITY_INSERT [dbo].[Personal] OFF;
INSERT INTO [dbo].[SucursalPersonal] ([PersonalId], [SucursalId]) VALUES (1401, 1);
SET IDENTITY_INSERT [dbo].[Usuario] ON;
INSERT INTO [dbo].[Usuario] ([UsuarioId], [UserName], [Password], [PersonalId], [AlmacenId], [Estado])
VALUES (1401, N'cajero', N'/qdAEB27cniGtpCOe8GWpVBUN0xoJ7QaYAgcJSWXW00=', 1401, 1, N'A');
SET IDENTITY_INSERT [dbo].[Usuario] OFF;
GO

-- AM/Cliente: contact areas, payment-method kinds and the support-ticket lookups.
SET IDENTITY_INSERT [dbo].[Area] ON;
INSERT INTO [dbo].[Area] ([AreaId], [Nombre]) VALUES (101, N'VENTAS'), (102, N'COMPRAS'), (103, N'CONTABILIDAD'), (104, N'LOGÍSTICA');
SET IDENTITY_INSERT [dbo].[Area] OFF;
SET IDENTITY_INSERT [dbo].[TipoMetodo] ON;
INSERT INTO [dbo].[TipoMetodo] ([TipoMetodoId], [TipoMetodoVar], [Nombre]) VALUES (101, N'TARJETA', N'VISA'), (102, N'TARJETA', N'MASTERCARD'), (103, N'BILLETERA', N'YAPE'), (104, N'CUENTA', N'TRANSFERENCIA BANCARIA');
SET IDENTITY_INSERT [dbo].[TipoMetodo] OFF;
SET IDENTITY_INSERT [dbo].[TipoTicket] ON;
INSERT INTO [dbo].[TipoTicket] ([TipoTicketId], [Nombre]) VALUES (101, N'CONSULTA'), (102, N'RECLAMO'), (103, N'GARANTÍA');
SET IDENTITY_INSERT [dbo].[TipoTicket] OFF;
SET IDENTITY_INSERT [dbo].[Prioridad] ON;
INSERT INTO [dbo].[Prioridad] ([PrioridadId], [Nombre]) VALUES (101, N'BAJA'), (102, N'MEDIA'), (103, N'ALTA');
SET IDENTITY_INSERT [dbo].[Prioridad] OFF;
SET IDENTITY_INSERT [dbo].[EstadoTicket] ON;
INSERT INTO [dbo].[EstadoTicket] ([EstadoTicketId], [Nombre]) VALUES (101, N'ABIERTO'), (102, N'EN PROCESO'), (103, N'CERRADO');
SET IDENTITY_INSERT [dbo].[EstadoTicket] OFF;
GO

-- OP purchasing/sales orders: the state a sales order takes once a Factura/Boleta is made from it; the
-- warehouse address offered as delivery place of purchase requests and purchases.
SET IDENTITY_INSERT [dbo].[EstadoOperacion] ON;
INSERT INTO [dbo].[EstadoOperacion] ([EstadoOperacionId], [Codigo], [Nombre]) VALUES (101, N'T', N'ATENDIDO');
SET IDENTITY_INSERT [dbo].[EstadoOperacion] OFF;
UPDATE [dbo].[Almacen] SET [Direccion] = N'AV. LARCO 101, MIRAFLORES' WHERE [AlmacenId] = 1;
GO

-- The cashier's role (CAJ): the petty cash menus (Caja: opening, movements, closing) for cajero.
SET IDENTITY_INSERT [dbo].[Rol] ON;
INSERT INTO [dbo].[Rol] ([RolId], [Codigo], [Nombre], [Estado]) VALUES (1401, N'CAJ', N'CAJERO', N'A');
SET IDENTITY_INSERT [dbo].[Rol] OFF;
INSERT INTO [dbo].[UsuarioRol] ([UsuarioId], [RolId], [Estado]) VALUES (1401, 1401, N'A');
INSERT INTO [dbo].[RolMenu] ([RolId], [MenuId], [Lectura], [Escritura]) VALUES
(1401, 27, N'1', N'1'), (1401, 28, N'1', N'1'), (1401, 29, N'1', N'1'), (1401, 30, N'1', N'1');
GO
