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
INSERT INTO [dbo].[TipoPersona] ([TipoPersonaId], [Codigo], [Nombre]) VALUES (1, N'N', N'PERSONA NATURAL'), (2, N'J', N'PERSONA JURÍDICA');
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
(1, N'0002', N'PRODUCTOS', N'000000'), (2, N'0007', N'ÓRDENES DE COMPRA', N'00000000'), (3, N'0012', N'COTIZACIONES', N'00000000'),
(4, N'0015', N'GUÍAS DE REMISIÓN', N'00000000'), (5, N'0016', N'MOVIMIENTOS DE ALMACÉN', N'00000000'), (6, N'0017', N'ÓRDENES DE PEDIDO', N'00000000'),
(7, N'0020', N'SOLICITUDES DE COMPRA', N'00000000'), (8, N'0023', N'VENTAS DE SALDO', N'00000000');
SET IDENTITY_INSERT [dbo].[Tabla] OFF;
INSERT INTO [dbo].[PeriodoCorrelativo] ([PeriodoEmpresaId], [TablaId], [Correlativo]) VALUES (1, 1, 0), (1, 2, 0), (1, 3, 0), (1, 4, 0), (1, 5, 0), (1, 6, 0), (1, 7, 0), (1, 8, 0);
GO
