-- belriVex stored procedures (T-SQL, SQL Server) that the repositories call through ADO.NET (CommandType.StoredProcedure).
-- Run after schema.sql and seed.sql. One CREATE PROCEDURE per batch (GO); simple statements end in ';' and blocks use BEGIN ... END.
-- Sales are the orders whose commercial document is a factura (01), boleta (03) or nota de venta (12).
-- Stock is MovimientoAlmacenSaldo.CantidadSaldo of the latest company period of each product and warehouse.

-- ReporteRepository.ListarUtilidadAsync: profit of each sold line (dates as dd/mm/yyyy text; 0 = any staff, company, warehouse).
CREATE PROCEDURE dbo.spl_utilidad_producto
    @fecha_inicio nvarchar(30) = NULL,
    @fecha_final nvarchar(30) = NULL,
    @personal_id int = 0,
    @empresa_id int = 0,
    @almacen_id int = 0
AS
BEGIN
    SET NOCOUNT ON;
    DECLARE @igv decimal(18, 4), @renta decimal(18, 4);
    SELECT @igv = ISNULL(MAX(ValorNumerico), 0) / 100 FROM dbo.ParametroSistema WHERE Codigo = N'0001';
    SELECT @renta = ISNULL(MAX(ValorNumerico), 0) / 100 FROM dbo.ParametroSistema WHERE Codigo = N'0011';
    SELECT v.num_doc_ident, v.razon_social, v.orden, v.codigo_com, v.descripcion, v.moneda, v.pasarela, v.usuario, v.cantidad,
           v.costo_sn AS costo_unit_sn_igv, v.costo_cn AS costo_unit_cn_igv, v.pasa_sn AS costo_pasa_sn_igv, v.pasa_cn AS costo_pasa_cn_igv,
           v.costo_cn + v.pasa_cn AS costo_unitario, v.margen_lista, v.precio_sn AS precio_unitario_sn_igv, v.precio_cn AS precio_unitario_cn_igv,
           (v.precio_sn - v.costo_sn - v.pasa_sn) * v.cantidad AS utilidad_sn_igv,
           (v.precio_cn - v.costo_cn - v.pasa_cn) * v.cantidad AS utilidad_cn_igv,
           ISNULL((v.precio_sn - v.costo_sn - v.pasa_sn) / NULLIF(v.precio_sn, 0), 0) AS porcentaje_sn_igv,
           ISNULL((v.precio_cn - v.costo_cn - v.pasa_cn) / NULLIF(v.precio_cn, 0), 0) AS porcentaje_cn_igv,
           (v.precio_cn - v.precio_sn - v.costo_cn + v.costo_sn) * v.cantidad AS impuesto_sunat,
           @renta AS renta_porcent,
           (v.precio_sn - v.costo_sn - v.pasa_sn) * v.cantidad * @renta AS impuesto_renta,
           (v.precio_cn - v.precio_sn - v.costo_cn + v.costo_sn) * v.cantidad + (v.precio_sn - v.costo_sn - v.pasa_sn) * v.cantidad * @renta AS impuesto_total
    FROM (SELECT c.NumeroDocumento AS num_doc_ident, c.RazonSocial AS razon_social, o.Codigo AS orden, bs.CodigoComercial AS codigo_com,
                 ISNULL(oi.Descripcion, bs.Descripcion) AS descripcion, m.Codigo AS moneda, ba.Pasarela AS pasarela, u.UserName AS usuario,
                 oi.Cantidad AS cantidad, ISNULL(ba.PrecioCompraSn, 0) AS costo_sn, ISNULL(ba.PrecioCompraInc, 0) AS costo_cn,
                 oi.ValorUnitario * ISNULL(ba.PorcentajePasarela, 0) / 100 AS pasa_sn,
                 oi.ValorUnitario * (1 + @igv) * ISNULL(ba.PorcentajePasarela, 0) / 100 AS pasa_cn,
                 ISNULL(ba.MargenLista, 0) AS margen_lista, oi.ValorUnitario AS precio_sn, oi.ValorUnitario * (1 + @igv) AS precio_cn
          FROM dbo.OrdenItem oi
          JOIN dbo.Orden o ON o.OrdenId = oi.OrdenId
          JOIN dbo.DocumentoComercial dc ON dc.DocumentoComercialId = o.DocumentoComercialId AND dc.Codigo IN (N'01', N'03', N'12')
          JOIN dbo.Cliente c ON c.ClienteId = o.ClienteId
          JOIN dbo.BienServicio bs ON bs.BienServicioId = oi.BienServicioId
          JOIN dbo.Moneda m ON m.MonedaId = o.MonedaId
          JOIN dbo.Almacen a ON a.AlmacenId = o.AlmacenId
          JOIN dbo.Sucursal s ON s.SucursalId = a.SucursalId
          LEFT JOIN dbo.BienAlmacen ba ON ba.BienServicioId = oi.BienServicioId AND ba.AlmacenId = o.AlmacenId
          LEFT JOIN dbo.Usuario u ON u.UsuarioId = o.UsuarioCreacionId
          WHERE (@fecha_inicio IS NULL OR o.FechaEmision >= CONVERT(datetime, LEFT(@fecha_inicio, 10), 103))
            AND (@fecha_final IS NULL OR o.FechaEmision < DATEADD(day, 1, CONVERT(datetime, LEFT(@fecha_final, 10), 103)))
            AND (@personal_id = 0 OR o.PersonalId = @personal_id)
            AND (@empresa_id = 0 OR s.EmpresaId = @empresa_id)
            AND (@almacen_id = 0 OR o.AlmacenId = @almacen_id)) v
    ORDER BY v.orden, v.codigo_com;
END
GO

-- ReporteRepository.ListarUtilidadesAsync: profit per product sold between two dates (dd/mm/yyyy text).
CREATE PROCEDURE dbo.spl_lista_utilidad
    @fecha_inicio nvarchar(30) = NULL,
    @fecha_final nvarchar(30) = NULL
AS
BEGIN
    SET NOCOUNT ON;
    DECLARE @igv decimal(18, 4);
    SELECT @igv = ISNULL(MAX(ValorNumerico), 0) / 100 FROM dbo.ParametroSistema WHERE Codigo = N'0001';
    SELECT v.codigo_com, v.descripcion, v.cantidad, v.valor_unit_mov, v.margen_lista, v.pasarela_porcen, v.costo_plataforma,
           v.costo_pasarela, v.costo_pasarela * @igv AS impuesto_pasarela,
           v.costo_plataforma + v.costo_pasarela * (1 + @igv) AS costo_total_pasarela,
           v.precio AS precio_unit_no_pasarela,
           v.precio + v.costo_plataforma + v.costo_pasarela * (1 + @igv) AS precio_unit_mas_pasarela,
           (v.precio + v.costo_plataforma + v.costo_pasarela * (1 + @igv)) * (1 + @igv) AS prec_unit_pasa_impuesto,
           (v.precio + v.costo_plataforma + v.costo_pasarela * (1 + @igv)) * (1 + @igv) * v.cantidad AS precio_total,
           (v.precio - v.valor_unit_mov) * v.cantidad AS utilidad_neta,
           ISNULL((v.precio - v.valor_unit_mov) / NULLIF(v.precio, 0), 0) AS margen_utilidad
    FROM (SELECT bs.CodigoComercial AS codigo_com, bs.Descripcion AS descripcion, SUM(oi.Cantidad) AS cantidad,
                 ISNULL(SUM(oi.ValorUnitMov * oi.Cantidad) / NULLIF(SUM(oi.Cantidad), 0), 0) AS valor_unit_mov,
                 ISNULL(MAX(ba.MargenLista), 0) AS margen_lista, ISNULL(MAX(ba.PorcentajePasarela), 0) AS pasarela_porcen,
                 ISNULL(MAX(ba.CostoAdicionalSoles), 0) AS costo_plataforma,
                 ISNULL(SUM(oi.ValorUnitario * oi.Cantidad) / NULLIF(SUM(oi.Cantidad), 0), 0) * ISNULL(MAX(ba.PorcentajePasarela), 0) / 100 AS costo_pasarela,
                 ISNULL(SUM(oi.ValorUnitario * oi.Cantidad) / NULLIF(SUM(oi.Cantidad), 0), 0) AS precio
          FROM dbo.OrdenItem oi
          JOIN dbo.Orden o ON o.OrdenId = oi.OrdenId
          JOIN dbo.DocumentoComercial dc ON dc.DocumentoComercialId = o.DocumentoComercialId AND dc.Codigo IN (N'01', N'03', N'12')
          JOIN dbo.BienServicio bs ON bs.BienServicioId = oi.BienServicioId
          LEFT JOIN dbo.BienAlmacen ba ON ba.BienServicioId = oi.BienServicioId AND ba.AlmacenId = o.AlmacenId
          WHERE (@fecha_inicio IS NULL OR o.FechaEmision >= CONVERT(datetime, LEFT(@fecha_inicio, 10), 103))
            AND (@fecha_final IS NULL OR o.FechaEmision < DATEADD(day, 1, CONVERT(datetime, LEFT(@fecha_final, 10), 103)))
          GROUP BY bs.BienServicioId, bs.CodigoComercial, bs.Descripcion) v
    ORDER BY v.codigo_com;
END
GO

-- ReporteScoreRepository.ListarStockProduct: stock of each product over all warehouses.
CREATE PROCEDURE dbo.spl_reporte_listar_stock
AS
BEGIN
    SET NOCOUNT ON;
    SELECT bs.BienServicioId AS bien_servicio_id, bs.Codigo AS bien_servicio, bs.Descripcion AS nombre, SUM(ms.CantidadSaldo) AS cant_sald
    FROM dbo.MovimientoAlmacenSaldo ms
    JOIN dbo.BienServicio bs ON bs.BienServicioId = ms.BienServicioId
    WHERE ms.PeriodoEmpresaId = (SELECT MAX(x.PeriodoEmpresaId) FROM dbo.MovimientoAlmacenSaldo x WHERE x.AlmacenId = ms.AlmacenId AND x.BienServicioId = ms.BienServicioId)
    GROUP BY bs.BienServicioId, bs.Codigo, bs.Descripcion
    ORDER BY cant_sald DESC;
END
GO

-- ReporteScoreRepository.ListarTopCustomer: the ten customers who bought the most units.
CREATE PROCEDURE dbo.spl_reporte_top_cliente
AS
BEGIN
    SET NOCOUNT ON;
    SELECT TOP (10) c.ClienteId AS cliente_id, c.NumeroDocumento AS num_doc_ident,
           ISNULL(NULLIF(c.RazonSocial, N''), LTRIM(ISNULL(c.Nombres, N'') + N' ' + ISNULL(c.ApellidoPaterno, N'') + N' ' + ISNULL(c.ApellidoMaterno, N''))) AS denominacion,
           SUM(oi.Cantidad) AS cantidad
    FROM dbo.OrdenItem oi
    JOIN dbo.Orden o ON o.OrdenId = oi.OrdenId
    JOIN dbo.DocumentoComercial dc ON dc.DocumentoComercialId = o.DocumentoComercialId AND dc.Codigo IN (N'01', N'03', N'12')
    JOIN dbo.Cliente c ON c.ClienteId = o.ClienteId
    GROUP BY c.ClienteId, c.NumeroDocumento, c.RazonSocial, c.Nombres, c.ApellidoPaterno, c.ApellidoMaterno
    ORDER BY cantidad DESC;
END
GO

-- ReporteScoreRepository.ListarTopProducto: the ten products sold in the most units.
CREATE PROCEDURE dbo.spl_reporte_top_producto
AS
BEGIN
    SET NOCOUNT ON;
    SELECT TOP (10) bs.BienServicioId AS bien_servicio_id, bs.Codigo AS bien_servicio, bs.Descripcion AS nombre, SUM(oi.Cantidad) AS cantidad
    FROM dbo.OrdenItem oi
    JOIN dbo.Orden o ON o.OrdenId = oi.OrdenId
    JOIN dbo.DocumentoComercial dc ON dc.DocumentoComercialId = o.DocumentoComercialId AND dc.Codigo IN (N'01', N'03', N'12')
    JOIN dbo.BienServicio bs ON bs.BienServicioId = oi.BienServicioId
    GROUP BY bs.BienServicioId, bs.Codigo, bs.Descripcion
    ORDER BY cantidad DESC;
END
GO

-- DashboardRepository.ListarVentaMensual: sales total of each month of the current year (0 = every warehouse).
CREATE PROCEDURE dbo.spd_listar_venta_mensual
    @almacenId int = 0
AS
BEGIN
    SET NOCOUNT ON;
    SELECT e.NumeroRuc AS numero_ruc, e.RazonSocial AS razon_social, SUM(o.TotalPedido) AS promedio, DATEPART(month, o.FechaEmision) AS mes
    FROM dbo.Orden o
    JOIN dbo.DocumentoComercial dc ON dc.DocumentoComercialId = o.DocumentoComercialId AND dc.Codigo IN (N'01', N'03', N'12')
    JOIN dbo.Almacen a ON a.AlmacenId = o.AlmacenId
    JOIN dbo.Sucursal s ON s.SucursalId = a.SucursalId
    JOIN dbo.Empresa e ON e.EmpresaId = s.EmpresaId
    WHERE (@almacenId = 0 OR o.AlmacenId = @almacenId) AND DATEPART(year, o.FechaEmision) = DATEPART(year, GETDATE())
    GROUP BY e.NumeroRuc, e.RazonSocial, DATEPART(month, o.FechaEmision)
    ORDER BY mes;
END
GO

-- DashboardRepository.ListarVentas: number of sales of each user on each of the last seven days (0 = every warehouse).
CREATE PROCEDURE dbo.spd_listar_venta_semanal
    @almacenId int = 0
AS
BEGIN
    SET NOCOUNT ON;
    SELECT CASE DATEPART(dw, o.FechaEmision) WHEN 1 THEN N'Domingo' WHEN 2 THEN N'Lunes' WHEN 3 THEN N'Martes' WHEN 4 THEN N'Miércoles'
               WHEN 5 THEN N'Jueves' WHEN 6 THEN N'Viernes' ELSE N'Sábado' END AS nom_dia,
           DATEPART(dw, o.FechaEmision) AS dia, CAST(o.FechaEmision AS date) AS fecha_orden, ISNULL(u.UserName, N'') AS usuario, COUNT(*) AS cantidad
    FROM dbo.Orden o
    JOIN dbo.DocumentoComercial dc ON dc.DocumentoComercialId = o.DocumentoComercialId AND dc.Codigo IN (N'01', N'03', N'12')
    LEFT JOIN dbo.Usuario u ON u.UsuarioId = o.UsuarioCreacionId
    WHERE (@almacenId = 0 OR o.AlmacenId = @almacenId)
      AND o.FechaEmision >= DATEADD(day, -6, CAST(GETDATE() AS date)) AND o.FechaEmision < DATEADD(day, 1, CAST(GETDATE() AS date))
    GROUP BY CAST(o.FechaEmision AS date), DATEPART(dw, o.FechaEmision), u.UserName
    ORDER BY fecha_orden, usuario;
END
GO

-- ComprobanteRepository.FacturaBoleta: header (issuer, receiver, totals) and lines of an invoice or boleta.
CREATE PROCEDURE dbo.lista_comprobante
    @orden_id int = 0
AS
BEGIN
    SET NOCOUNT ON;
    DECLARE @igv decimal(18, 4);
    SELECT @igv = ISNULL(MAX(ValorNumerico), 0) / 100 FROM dbo.ParametroSistema WHERE Codigo = N'0001';
    SELECT ISNULL(o.Formato, N'A4') AS formato, o.Codigo AS codigo, dc.Codigo AS cod_doc_com, m.Codigo AS cod_moneda, m.Nombre AS moneda_nombre,
           m.Simbolo AS simbolo, o.NumeroOrdenCompra AS num_doc_oc, o.NumeroCotizacion AS num_doc_cot, tp.Codigo AS cod_operacion, fp.Nombre AS forma_pago,
           o.FechaEmision AS fecha_emision,
           ISNULL((SELECT MAX(fc.FechaVencimiento) FROM dbo.FormaCancelacion fc WHERE fc.OrdenId = o.OrdenId), o.FechaEmision) AS fecha_vencim,
           e.NumeroRuc AS nro_doc_emp, die.Codigo AS doc_ident_emp, e.RazonSocial AS nombre_legal_emp, e.Nombre AS nombre_com_emp,
           dpe.Codigo + pe.Codigo + de.Codigo AS ubigeo_emp, e.Direccion AS direccion_empresa, e.Urbanizacion AS urbanizacion_emp,
           dpe.Nombre AS depart_emp, pe.Nombre AS prov_nom_emp, de.Nombre AS dit_nom_emp, e.Telefono AS telefono, e.PaginaWeb AS pagina_web,
           dic.Codigo AS doc_ident_cli, c.NumeroDocumento AS nro_doc_cli,
           ISNULL(NULLIF(c.RazonSocial, N''), LTRIM(ISNULL(c.Nombres, N'') + N' ' + ISNULL(c.ApellidoPaterno, N'') + N' ' + ISNULL(c.ApellidoMaterno, N''))) AS cliente,
           c.NombreComercial AS nombre_com_cli, dpc.Codigo + pc.Codigo + dcl.Codigo AS ubigeo_cli, ISNULL(o.Direccion, c.NombreVia) AS direccion_cli,
           c.NombreVia AS urbanizacion_cli, dpc.Nombre AS depart_cli, pc.Nombre AS prov_nom_cli, dcl.Nombre AS dit_nom_cli,
           o.SubTotal AS sub_total, o.TotalImpuesto AS impuesto, o.TotalInafecto AS total_inafec, o.TotalExonerado AS total_exone, o.TotalPedido AS total_pedido
    FROM dbo.Orden o
    JOIN dbo.DocumentoComercial dc ON dc.DocumentoComercialId = o.DocumentoComercialId
    JOIN dbo.Moneda m ON m.MonedaId = o.MonedaId
    JOIN dbo.Cliente c ON c.ClienteId = o.ClienteId
    JOIN dbo.Almacen a ON a.AlmacenId = o.AlmacenId
    JOIN dbo.Sucursal s ON s.SucursalId = a.SucursalId
    JOIN dbo.Empresa e ON e.EmpresaId = s.EmpresaId
    LEFT JOIN dbo.TipoOperacion tp ON tp.TipoOperacionId = o.TipoOperacionId
    LEFT JOIN dbo.FormaPago fp ON fp.FormaPagoId = o.FormaPagoId
    LEFT JOIN dbo.DocumentoIdentidad die ON die.DocumentoIdentidadId = e.DocumentoIdentidadId
    LEFT JOIN dbo.Distrito de ON de.DistritoId = e.DistritoId
    LEFT JOIN dbo.Provincia pe ON pe.ProvinciaId = de.ProvinciaId
    LEFT JOIN dbo.Departamento dpe ON dpe.DepartamentoId = pe.DepartamentoId
    LEFT JOIN dbo.DocumentoIdentidad dic ON dic.DocumentoIdentidadId = c.DocumentoIdentidadId
    LEFT JOIN dbo.Distrito dcl ON dcl.DistritoId = c.DistritoId
    LEFT JOIN dbo.Provincia pc ON pc.ProvinciaId = dcl.ProvinciaId
    LEFT JOIN dbo.Departamento dpc ON dpc.DepartamentoId = pc.DepartamentoId
    WHERE o.OrdenId = @orden_id;
    SELECT bs.Codigo AS codigo, ISNULL(oi.Descripcion, bs.Descripcion) AS descripcion, um.Codigo AS unidad_medida, ti.Codigo AS tipo_impuesto,
           oi.Cantidad AS cantidad, oi.ValorUnitario AS valor_unit,
           CASE WHEN ti.Codigo = N'10' THEN oi.ImporteTotal ELSE 0 END AS valor_grav, oi.ValorUnitario AS valor_referen,
           CASE WHEN ti.Codigo = N'10' THEN ROUND(oi.ImporteTotal * @igv, 2) ELSE 0 END AS valor_impu,
           oi.ValorDescuento AS valor_desc, oi.ImporteTotal AS importe_total
    FROM dbo.OrdenItem oi
    JOIN dbo.BienServicio bs ON bs.BienServicioId = oi.BienServicioId
    LEFT JOIN dbo.UnidadMedida um ON um.UnidadMedidaId = oi.UnidadMedidaId
    LEFT JOIN dbo.TipoImpuesto ti ON ti.TipoImpuestoId = bs.TipoImpuestoId
    WHERE oi.OrdenId = @orden_id
    ORDER BY oi.OrdenItemId;
END
GO

-- ComprobanteRepository.ResumenDiario: daily summary of the boletas whose ids come comma-separated ("12,15,20").
CREATE PROCEDURE dbo.lista_resumen
    @ordenId nvarchar(4000) = N''
AS
BEGIN
    SET NOCOUNT ON;
    SELECT TOP (1) N'RC-' + CONVERT(varchar(8), GETDATE(), 112) + N'-1' AS secuencia, N'RC' AS tipo_documento,
           e.NumeroRuc AS nro_doc_emp, die.Codigo AS doc_ident_emp, e.RazonSocial AS nombre_legal_emp, e.Nombre AS nombre_com_emp,
           dpe.Codigo + pe.Codigo + de.Codigo AS ubigeo_emp, e.Direccion AS direccion_empresa, e.Urbanizacion AS urbanizacion_emp,
           dpe.Nombre AS depart_emp, pe.Nombre AS prov_nom_emp, de.Nombre AS dit_nom_emp
    FROM dbo.Orden o
    JOIN dbo.Almacen a ON a.AlmacenId = o.AlmacenId
    JOIN dbo.Sucursal s ON s.SucursalId = a.SucursalId
    JOIN dbo.Empresa e ON e.EmpresaId = s.EmpresaId
    LEFT JOIN dbo.DocumentoIdentidad die ON die.DocumentoIdentidadId = e.DocumentoIdentidadId
    LEFT JOIN dbo.Distrito de ON de.DistritoId = e.DistritoId
    LEFT JOIN dbo.Provincia pe ON pe.ProvinciaId = de.ProvinciaId
    LEFT JOIN dbo.Departamento dpe ON dpe.DepartamentoId = pe.DepartamentoId
    WHERE CHARINDEX(N',' + CAST(o.OrdenId AS nvarchar(12)) + N',', N',' + @ordenId + N',') > 0;
    SELECT o.Codigo AS codigo, dc.Codigo AS tipo_doc_com, m.Codigo AS cod_moneda, di.Codigo AS tipo_doc_ident, c.NumeroDocumento AS num_doc_ident,
           o.SubTotal AS sub_total, o.TotalImpuesto AS impuesto, o.TotalPedido AS total_pedido
    FROM dbo.Orden o
    JOIN dbo.DocumentoComercial dc ON dc.DocumentoComercialId = o.DocumentoComercialId
    JOIN dbo.Moneda m ON m.MonedaId = o.MonedaId
    JOIN dbo.Cliente c ON c.ClienteId = o.ClienteId
    LEFT JOIN dbo.DocumentoIdentidad di ON di.DocumentoIdentidadId = c.DocumentoIdentidadId
    WHERE CHARINDEX(N',' + CAST(o.OrdenId AS nvarchar(12)) + N',', N',' + @ordenId + N',') > 0
    ORDER BY o.OrdenId;
END
GO

-- ComprobanteRepository.GuiaRemision: header (sender, recipient, transport, addresses) and goods of a dispatch guide.
CREATE PROCEDURE dbo.spl_guia_remision
    @guia_rem_id int = 0
AS
BEGIN
    SET NOCOUNT ON;
    SELECT g.Codigo AS codigo, CONVERT(varchar(10), g.FechaEmision, 23) AS fecha_emision, dc.Codigo AS codigo_tipo_doc, g.Glosa AS glosa,
           ISNULL(g.CodigoMotivoTraslado, ct.Codigo) AS cod_tipo_traslado, ISNULL(g.DescripcionMotivo, ct.Descripcion) AS descrip_mot_tralado,
           CONVERT(varchar(10), ISNULL(g.FechaInicioTraslado, g.FechaPartida), 23) AS fecha_partida, mt.Codigo AS codigo_modalida, g.RucTransportista AS nro_ruc_transporte,
           g.RazonSocialTransportista AS razon_social_transp, ISNULL(g.NroPlacaVehiculo, g.NumeroPlaca) AS numero_placa,
           g.NroDocumentoConductor AS nro_doc_cond, g.NumeroContenedor AS nro_contenedor, g.CodigoPuerto AS cod_puerto, g.NroDocumento AS num_doc,
           e.PaginaWeb AS pagina_web, g.Transbordo AS trasbordo, g.PesoBrutoTotal AS peso_bruto,
           e.NumeroRuc AS nro_doc_rem, die.Codigo AS tip_doc_iden_rem, e.RazonSocial AS razon_soc_rem, e.Nombre AS nombre_comercial_rem,
           dpe.Codigo + pe.Codigo + de.Codigo AS ubigeo_rem, e.Direccion AS direcion_rem, e.Urbanizacion AS urbanizacion_rem,
           dpe.Nombre AS depart_rem, pe.Nombre AS prov_nom_rem, de.Nombre AS dit_nom_rem, e.Telefono AS telefono_rem,
           c.NumeroDocumento AS nro_doc_iden_cli, dic.Codigo AS tipo_doc_cli,
           ISNULL(NULLIF(c.RazonSocial, N''), LTRIM(ISNULL(c.Nombres, N'') + N' ' + ISNULL(c.ApellidoPaterno, N'') + N' ' + ISNULL(c.ApellidoMaterno, N''))) AS razon_social_cli,
           c.NombreComercial AS nombre_comer_cli, dpc.Codigo + pc.Codigo + dcl.Codigo AS ubigeo_cli, c.NombreVia AS direccion_cli,
           c.NombreVia AS urbanizacion_cli, dpc.Nombre AS depart_cli, pc.Nombre AS prov_nom_cli, dcl.Nombre AS dit_nom_cli, c.Telefono AS telefono_cli,
           ISNULL(g.DocumentoRelacionado, o.Codigo) AS codigo_doc_rela, dco.Codigo AS tipo_doc_com,
           dpp.Codigo + pp.Codigo + dp.Codigo AS ubigeo_part, ISNULL(g.DireccionPartida, g.LugarPartida) AS lugar_partida, g.LugarPartida AS lugar_part_rep,
           dpl.Codigo + pl.Codigo + dl.Codigo AS ubigeo_llega, ISNULL(g.DireccionLlegada, g.LugarLlegada) AS lugar_llegada, g.LugarLlegada AS lugar_lleg_rep
    FROM dbo.GuiaRemision g
    JOIN dbo.Empresa e ON e.EmpresaId = g.EmpresaId
    JOIN dbo.Cliente c ON c.ClienteId = g.ClienteId
    LEFT JOIN dbo.DocumentoComercial dc ON dc.DocumentoComercialId = g.DocumentoComercialId
    LEFT JOIN dbo.ConceptoTraslado ct ON ct.ConceptoTrasladoId = g.ConceptoTrasladoId
    LEFT JOIN dbo.ModalidadTraslado mt ON mt.ModalidadTrasladoId = g.ModalidadTrasladoId
    LEFT JOIN dbo.Orden o ON o.OrdenId = g.OrdenId
    LEFT JOIN dbo.DocumentoComercial dco ON dco.DocumentoComercialId = o.DocumentoComercialId
    LEFT JOIN dbo.DocumentoIdentidad die ON die.DocumentoIdentidadId = e.DocumentoIdentidadId
    LEFT JOIN dbo.Distrito de ON de.DistritoId = e.DistritoId
    LEFT JOIN dbo.Provincia pe ON pe.ProvinciaId = de.ProvinciaId
    LEFT JOIN dbo.Departamento dpe ON dpe.DepartamentoId = pe.DepartamentoId
    LEFT JOIN dbo.DocumentoIdentidad dic ON dic.DocumentoIdentidadId = c.DocumentoIdentidadId
    LEFT JOIN dbo.Distrito dcl ON dcl.DistritoId = c.DistritoId
    LEFT JOIN dbo.Provincia pc ON pc.ProvinciaId = dcl.ProvinciaId
    LEFT JOIN dbo.Departamento dpc ON dpc.DepartamentoId = pc.DepartamentoId
    LEFT JOIN dbo.Distrito dp ON dp.DistritoId = g.DistritoId
    LEFT JOIN dbo.Provincia pp ON pp.ProvinciaId = dp.ProvinciaId
    LEFT JOIN dbo.Departamento dpp ON dpp.DepartamentoId = pp.DepartamentoId
    LEFT JOIN dbo.Distrito dl ON dl.DistritoId = g.DistritoDestId
    LEFT JOIN dbo.Provincia pl ON pl.ProvinciaId = dl.ProvinciaId
    LEFT JOIN dbo.Departamento dpl ON dpl.DepartamentoId = pl.DepartamentoId
    WHERE g.GuiaRemisionId = @guia_rem_id;
    SELECT bs.Codigo AS codigo, bs.Descripcion AS descripcion, um.Codigo AS unidad_medida, gb.Cantidad AS cantidad
    FROM dbo.GuiaRemisionBien gb
    JOIN dbo.BienServicio bs ON bs.BienServicioId = gb.BienServicioId
    LEFT JOIN dbo.UnidadMedida um ON um.UnidadMedidaId = gb.UnidadMedidaId
    WHERE gb.GuiaRemisionId = @guia_rem_id
    ORDER BY gb.GuiaRemisionBienId;
END
GO

-- ComprobanteRepository.DocumentoBaja: voiding notice (comunicación de baja) of one document.
CREATE PROCEDURE dbo.sp_documento_baja
    @orden_id int = 0,
    @almacen_id int = 0,
    @motivo nvarchar(500) = N''
AS
BEGIN
    SET NOCOUNT ON;
    SELECT N'RA-' + CONVERT(varchar(8), GETDATE(), 112) + N'-1' AS serie, N'RA' AS tipo_documento,
           CONVERT(varchar(10), GETDATE(), 23) AS fecha_emision, CONVERT(varchar(10), o.FechaEmision, 23) AS fecha_referencia,
           e.NumeroRuc AS nro_doc_emp, die.Codigo AS doc_ident_emp, e.RazonSocial AS nombre_legal_emp, e.Nombre AS nombre_com_emp,
           dpe.Codigo + pe.Codigo + de.Codigo AS ubigeo_emp, e.Direccion AS direccion_empresa, e.Urbanizacion AS urbanizacion_emp,
           dpe.Nombre AS depart_emp, pe.Nombre AS prov_nom_emp, de.Nombre AS dit_nom_emp, e.Telefono AS telefono
    FROM dbo.Orden o
    JOIN dbo.Almacen a ON a.AlmacenId = CASE WHEN @almacen_id = 0 THEN o.AlmacenId ELSE @almacen_id END
    JOIN dbo.Sucursal s ON s.SucursalId = a.SucursalId
    JOIN dbo.Empresa e ON e.EmpresaId = s.EmpresaId
    LEFT JOIN dbo.DocumentoIdentidad die ON die.DocumentoIdentidadId = e.DocumentoIdentidadId
    LEFT JOIN dbo.Distrito de ON de.DistritoId = e.DistritoId
    LEFT JOIN dbo.Provincia pe ON pe.ProvinciaId = de.ProvinciaId
    LEFT JOIN dbo.Departamento dpe ON dpe.DepartamentoId = pe.DepartamentoId
    WHERE o.OrdenId = @orden_id;
    SELECT 1 AS id, SUBSTRING(o.Codigo, CHARINDEX(N'-', o.Codigo) + 1, 20) AS correlativo,
           LEFT(o.Codigo, CHARINDEX(N'-', o.Codigo) - 1) AS num_serie, dc.Codigo AS tipo_docu_com, @motivo AS motivo_baja
    FROM dbo.Orden o
    JOIN dbo.DocumentoComercial dc ON dc.DocumentoComercialId = o.DocumentoComercialId
    WHERE o.OrdenId = @orden_id;
END
GO

-- ComprobanteRepository.NotaCredito (and NotaDebito): a credit or debit note, the document it refers to and its lines.
CREATE PROCEDURE dbo.list_notas
    @orden_id int = 0
AS
BEGIN
    SET NOCOUNT ON;
    DECLARE @igv decimal(18, 4);
    SELECT @igv = ISNULL(MAX(ValorNumerico), 0) / 100 FROM dbo.ParametroSistema WHERE Codigo = N'0001';
    SELECT ISNULL(o.Formato, N'A4') AS formato, o.Codigo AS codigo, dc.Codigo AS cod_doc_com, m.Codigo AS cod_moneda, m.Nombre AS moneda_nombre,
           m.Simbolo AS simbolo, o.FechaEmision AS fecha_emision, o.FechaEmision AS fecha_vencim,
           r.Codigo AS serie_ref, dcr.Codigo AS tipo_doc_ref, ISNULL(o.Concepto, ISNULL(tn.Concepto, o.Observacion)) AS descripcion,
           e.NumeroRuc AS nro_doc_emp, die.Codigo AS doc_ident_emp, e.RazonSocial AS nombre_legal_emp, e.Nombre AS nombre_com_emp,
           dpe.Codigo + pe.Codigo + de.Codigo AS ubigeo_emp, e.Direccion AS direccion_empresa, e.Urbanizacion AS urbanizacion_emp,
           dpe.Nombre AS depart_emp, pe.Nombre AS prov_nom_emp, de.Nombre AS dit_nom_emp, e.Telefono AS telefono,
           dic.Codigo AS doc_ident_cli, c.NumeroDocumento AS nro_doc_cli,
           ISNULL(NULLIF(c.RazonSocial, N''), LTRIM(ISNULL(c.Nombres, N'') + N' ' + ISNULL(c.ApellidoPaterno, N'') + N' ' + ISNULL(c.ApellidoMaterno, N''))) AS cliente,
           c.NombreComercial AS nombre_com_cli, dpc.Codigo + pc.Codigo + dcl.Codigo AS ubigeo_cli, ISNULL(o.Direccion, c.NombreVia) AS direccion_cli,
           c.NombreVia AS urbanizacion_cli, dpc.Nombre AS depart_cli, pc.Nombre AS prov_nom_cli, dcl.Nombre AS dit_nom_cli,
           o.SubTotal AS sub_total, o.TotalImpuesto AS impuesto, o.TotalInafecto AS total_inafec, o.TotalExonerado AS total_exone, o.TotalPedido AS total_pedido
    FROM dbo.Orden o
    JOIN dbo.DocumentoComercial dc ON dc.DocumentoComercialId = o.DocumentoComercialId
    JOIN dbo.Moneda m ON m.MonedaId = o.MonedaId
    JOIN dbo.Cliente c ON c.ClienteId = o.ClienteId
    JOIN dbo.Almacen a ON a.AlmacenId = o.AlmacenId
    JOIN dbo.Sucursal s ON s.SucursalId = a.SucursalId
    JOIN dbo.Empresa e ON e.EmpresaId = s.EmpresaId
    LEFT JOIN dbo.Orden r ON r.OrdenId = o.OrdenPadreId
    LEFT JOIN dbo.DocumentoComercial dcr ON dcr.DocumentoComercialId = r.DocumentoComercialId
    LEFT JOIN dbo.TipoNota tn ON tn.TipoNotaId = o.TipoNotaId
    LEFT JOIN dbo.DocumentoIdentidad die ON die.DocumentoIdentidadId = e.DocumentoIdentidadId
    LEFT JOIN dbo.Distrito de ON de.DistritoId = e.DistritoId
    LEFT JOIN dbo.Provincia pe ON pe.ProvinciaId = de.ProvinciaId
    LEFT JOIN dbo.Departamento dpe ON dpe.DepartamentoId = pe.DepartamentoId
    LEFT JOIN dbo.DocumentoIdentidad dic ON dic.DocumentoIdentidadId = c.DocumentoIdentidadId
    LEFT JOIN dbo.Distrito dcl ON dcl.DistritoId = c.DistritoId
    LEFT JOIN dbo.Provincia pc ON pc.ProvinciaId = dcl.ProvinciaId
    LEFT JOIN dbo.Departamento dpc ON dpc.DepartamentoId = pc.DepartamentoId
    WHERE o.OrdenId = @orden_id;
    SELECT bs.Codigo AS codigo, ISNULL(oi.Descripcion, bs.Descripcion) AS descripcion, um.Codigo AS unidad_medida, ti.Codigo AS tipo_impuesto,
           oi.Cantidad AS cantidad, oi.ValorUnitario AS valor_unit,
           CASE WHEN ti.Codigo = N'10' THEN oi.ImporteTotal ELSE 0 END AS valor_grav, oi.ValorUnitario AS valor_referen,
           CASE WHEN ti.Codigo = N'10' THEN ROUND(oi.ImporteTotal * @igv, 2) ELSE 0 END AS valor_impu,
           oi.ValorDescuento AS valor_desc, oi.ImporteTotal AS importe_total
    FROM dbo.OrdenItem oi
    JOIN dbo.BienServicio bs ON bs.BienServicioId = oi.BienServicioId
    LEFT JOIN dbo.UnidadMedida um ON um.UnidadMedidaId = oi.UnidadMedidaId
    LEFT JOIN dbo.TipoImpuesto ti ON ti.TipoImpuestoId = bs.TipoImpuestoId
    WHERE oi.OrdenId = @orden_id
    ORDER BY oi.OrdenItemId;
END
GO

-- EnvioDocumentoRepository.ListarEnvioDocumentoStore: documents sent (or to send) to the e-invoicing gateway (0 = any).
CREATE PROCEDURE dbo.spl_list_document
    @docComercialId int = 0,
    @almacen_id int = 0
AS
BEGIN
    SET NOCOUNT ON;
    SELECT ed.EnvioDocumentoId AS envio_doc_id, ed.OrdenId AS orden_id, fp.Codigo AS cod_forma_pago, fp.Nombre AS forma_pago,
           c.NumeroDocumento AS num_doc_ident, ed.RequestId AS request_id, ed.Descripcion AS descripcion, ed.Codigo AS codigo, dc.Nombre AS documento,
           ed.FechaEmision AS fecha_emision, ed.FechaEnvio AS fecha_envio, c.RazonSocial AS razon_social, a.Nombre AS almacen, ed.EstadoEnvio AS estado_envio
    FROM dbo.EnvioDocumento ed
    JOIN dbo.DocumentoComercial dc ON dc.DocumentoComercialId = ed.DocumentoComercialId
    JOIN dbo.Almacen a ON a.AlmacenId = ed.AlmacenId
    LEFT JOIN dbo.Orden o ON o.OrdenId = ed.OrdenId
    LEFT JOIN dbo.FormaPago fp ON fp.FormaPagoId = o.FormaPagoId
    LEFT JOIN dbo.Cliente c ON c.ClienteId = o.ClienteId
    WHERE (@docComercialId = 0 OR ed.DocumentoComercialId = @docComercialId) AND (@almacen_id = 0 OR ed.AlmacenId = @almacen_id)
    ORDER BY ed.FechaEmision DESC, ed.EnvioDocumentoId DESC;
END
GO

-- BienAlmacenRepository.RefrecarBienes: refreshes the stock (Existencias) of the company's products held in the warehouse.
CREATE PROCEDURE dbo.sps_actualizar_bien
    @almacen_id int = 0,
    @empresa_id int = 0
AS
BEGIN
    SET NOCOUNT ON;
    UPDATE dbo.BienServicio
    SET Existencias = ISNULL((SELECT SUM(ms.CantidadSaldo) FROM dbo.MovimientoAlmacenSaldo ms
                              WHERE ms.BienServicioId = BienServicio.BienServicioId AND ms.AlmacenId = @almacen_id
                                AND ms.PeriodoEmpresaId = (SELECT MAX(x.PeriodoEmpresaId) FROM dbo.MovimientoAlmacenSaldo x
                                                           WHERE x.AlmacenId = ms.AlmacenId AND x.BienServicioId = ms.BienServicioId)), 0),
        FechaModificacion = GETDATE()
    WHERE (@empresa_id = 0 OR EmpresaId = @empresa_id)
      AND EXISTS (SELECT 1 FROM dbo.BienAlmacen ba WHERE ba.BienServicioId = BienServicio.BienServicioId AND ba.AlmacenId = @almacen_id);
END
GO

-- BienAlmacenRepository.ListarBienAlmacenStore: every product of a warehouse with its stock and prices.
CREATE PROCEDURE dbo.spl_listar_bien_almacen
    @almacen_id int = 0
AS
BEGIN
    SET NOCOUNT ON;
    SELECT ba.BienAlmacenId AS bien_almacen_id, bs.BienServicioId AS bien_servicio_id, bs.Codigo AS bien_servicio, bs.CodigoComercial AS codigo_com,
           bs.CodigoFabricante AS codigo_fab, bs.Descripcion AS descripcion, bs.NombreCorto AS nombre_corto, bs.TipoImpuestoId AS tipo_impuesto_id,
           bs.MarcaId AS marca_id, mc.Nombre AS nombre_marca,
           (SELECT MAX(bc.NumeroLote) FROM dbo.BienControl bc WHERE bc.BienServicioId = bs.BienServicioId) AS num_lote,
           bs.UnidadMedidaId AS unidad_medida_id, um.Abreaviatura AS abreviatura, ba.MargenLista AS margen_lista,
           ISNULL((SELECT SUM(ms.CantidadSaldo) FROM dbo.MovimientoAlmacenSaldo ms WHERE ms.BienServicioId = ba.BienServicioId AND ms.AlmacenId = ba.AlmacenId
                     AND ms.PeriodoEmpresaId = (SELECT MAX(x.PeriodoEmpresaId) FROM dbo.MovimientoAlmacenSaldo x WHERE x.AlmacenId = ba.AlmacenId AND x.BienServicioId = ba.BienServicioId)), 0) AS cant_sal,
           ba.CostoDolar AS costo_dolar, ba.CostoDolarIgv AS costo_dolar_igv, ba.PrecioCompraSn AS prec_comp_sn, ba.PrecioCompraInc AS prec_comp_inc,
           ba.PrecioVentaSn AS prec_venta_sn, ba.PrecioVentaInc AS prec_venta_inc
    FROM dbo.BienAlmacen ba
    JOIN dbo.BienServicio bs ON bs.BienServicioId = ba.BienServicioId
    LEFT JOIN dbo.Marca mc ON mc.MarcaId = bs.MarcaId
    LEFT JOIN dbo.UnidadMedida um ON um.UnidadMedidaId = bs.UnidadMedidaId
    WHERE @almacen_id = 0 OR ba.AlmacenId = @almacen_id
    ORDER BY bs.Descripcion;
END
GO

-- BienAlmacenRepository.ListarProductos: the products of a warehouse filtered by code, commercial code, description, brand, lot,
-- payment gateway, category and group (an empty or missing filter matches everything), with stock and prices.
CREATE PROCEDURE dbo.spl_listar_productos
    @almacen_id int = 0,
    @codigo nvarchar(100) = N'',
    @codigoComer nvarchar(100) = N'',
    @descripcion nvarchar(250) = NULL,
    @marcaId nvarchar(20) = NULL,
    @num_lote nvarchar(100) = NULL,
    @pasarela nvarchar(100) = NULL,
    @categoria_id nvarchar(20) = NULL,
    @grupo_id nvarchar(20) = NULL
AS
BEGIN
    SET NOCOUNT ON;
    SELECT ba.BienAlmacenId AS bien_almacen_id, bs.BienServicioId AS bien_servicio_id, bs.Codigo AS bien_servicio, bs.CodigoComercial AS codigo_com,
           bs.CodigoFabricante AS codigo_fab, bs.Descripcion AS descripcion, bs.NombreCorto AS nombre_corto, bs.TipoImpuestoId AS tipo_impuesto_id,
           bs.MarcaId AS marca_id, mc.Nombre AS nombre_marca,
           (SELECT MAX(bc.NumeroLote) FROM dbo.BienControl bc WHERE bc.BienServicioId = bs.BienServicioId) AS num_lote,
           bs.UnidadMedidaId AS unidad_medida_id, um.Abreaviatura AS abreviatura, ba.MargenLista AS margen_lista,
           ISNULL((SELECT SUM(ms.CantidadSaldo) FROM dbo.MovimientoAlmacenSaldo ms WHERE ms.BienServicioId = ba.BienServicioId AND ms.AlmacenId = ba.AlmacenId
                     AND ms.PeriodoEmpresaId = (SELECT MAX(x.PeriodoEmpresaId) FROM dbo.MovimientoAlmacenSaldo x WHERE x.AlmacenId = ba.AlmacenId AND x.BienServicioId = ba.BienServicioId)), 0) AS cant_sal,
           ba.CostoDolar AS costo_dolar, ba.CostoDolarIgv AS costo_dolar_igv, ba.PrecioCompraSn AS prec_comp_sn, ba.PrecioCompraInc AS prec_comp_inc,
           ba.PrecioVentaSn AS prec_venta_sn, ba.PrecioVentaInc AS prec_venta_inc
    FROM dbo.BienAlmacen ba
    JOIN dbo.BienServicio bs ON bs.BienServicioId = ba.BienServicioId
    LEFT JOIN dbo.Marca mc ON mc.MarcaId = bs.MarcaId
    LEFT JOIN dbo.UnidadMedida um ON um.UnidadMedidaId = bs.UnidadMedidaId
    WHERE (@almacen_id = 0 OR ba.AlmacenId = @almacen_id)
      AND (ISNULL(@codigo, N'') = N'' OR bs.Codigo LIKE N'%' + @codigo + N'%')
      AND (ISNULL(@codigoComer, N'') = N'' OR bs.CodigoComercial LIKE N'%' + @codigoComer + N'%')
      AND (ISNULL(@descripcion, N'') = N'' OR bs.Descripcion LIKE N'%' + @descripcion + N'%' OR bs.Nombre LIKE N'%' + @descripcion + N'%')
      AND (ISNULL(@marcaId, N'') = N'' OR CAST(bs.MarcaId AS nvarchar(20)) = @marcaId)
      AND (ISNULL(@num_lote, N'') = N'' OR EXISTS (SELECT 1 FROM dbo.BienControl bc WHERE bc.BienServicioId = bs.BienServicioId AND bc.NumeroLote LIKE N'%' + @num_lote + N'%'))
      AND (ISNULL(@pasarela, N'') = N'' OR ba.Pasarela = @pasarela)
      AND (ISNULL(@categoria_id, N'') = N'' OR CAST(bs.CategoriaId AS nvarchar(20)) = @categoria_id)
      AND (ISNULL(@grupo_id, N'') = N'' OR CAST(bs.GrupoId AS nvarchar(20)) = @grupo_id)
    ORDER BY bs.Descripcion;
END
GO

-- BienAlmacenRepository.ImportarBienAlmacen: creates one imported product (BienServicio) and its warehouse row (BienAlmacen),
-- finding or creating its unit and brand by name; gives back the three ids. The stock comes with spi_movimiento_almacen/spi_mov_bien_almacen.
CREATE PROCEDURE dbo.spi_import_almacen
    @bien_servicio_id int = NULL OUTPUT,
    @bien_almacen_id int = NULL OUTPUT,
    @unidad_medida_id int = NULL OUTPUT,
    @empresa_id int = 0,
    @almacen_id int = 0,
    @cod_barra nvarchar(100) = NULL,
    @codigo_com nvarchar(100) = NULL,
    @descripcion nvarchar(500) = NULL,
    @nombre_corto nvarchar(250) = NULL,
    @tipo_impuesto nvarchar(10) = NULL,
    @unidad_medida nvarchar(50) = NULL,
    @plan_conta_id int = NULL,
    @categoria_id int = NULL,
    @tipo_existencia_id int = NULL,
    @linea_id int = NULL,
    @tipo_bien_id int = NULL,
    @tipo_bien nvarchar(50) = NULL,
    @marca_id int = NULL,
    @marca nvarchar(100) = NULL,
    @cliente_id int = NULL,
    @moneda_comp nvarchar(10) = NULL,
    @moneda_vent nvarchar(10) = NULL,
    @procedencia nvarchar(100) = NULL,
    @modelo nvarchar(100) = NULL,
    @existencia nvarchar(50) = NULL,
    @precio_unitario decimal(18, 2) = 0,
    @precio_venta decimal(18, 2) = 0,
    @peso_bruto decimal(18, 2) = 0,
    @peso_neto decimal(18, 2) = 0,
    @stock_minimo decimal(18, 2) = 0,
    @stock_maximo decimal(18, 2) = 0,
    @prec_comp_sn decimal(18, 2) = 0,
    @prec_comp_inc decimal(18, 2) = 0,
    @margen decimal(18, 2) = 0,
    @prec_venta_sn decimal(18, 2) = 0,
    @prec_venta_inc decimal(18, 2) = 0,
    @observacion nvarchar(500) = NULL,
    @usuario_creacion_id int = 1
AS
BEGIN
    SET NOCOUNT ON;
    DECLARE @subcategoria_id int, @detalle_categoria_id int, @tipo_impuesto_id int, @moneda_id int, @moneda_venta_id int, @tipo_cambio decimal(18, 4);
    SET @unidad_medida_id = NULL;
    SELECT @unidad_medida_id = MIN(UnidadMedidaId) FROM dbo.UnidadMedida WHERE Codigo = @unidad_medida OR Abreaviatura = @unidad_medida OR Nombre = @unidad_medida;
    IF @unidad_medida_id IS NULL AND ISNULL(@unidad_medida, N'') <> N''
    BEGIN
        INSERT INTO dbo.UnidadMedida (Codigo, Nombre, Abreaviatura) VALUES (@unidad_medida, @unidad_medida, @unidad_medida);
        SET @unidad_medida_id = SCOPE_IDENTITY();
    END
    IF ISNULL(@marca_id, 0) = 0
    BEGIN
        SELECT @marca_id = MIN(MarcaId) FROM dbo.Marca WHERE Nombre = @marca;
        IF @marca_id IS NULL AND ISNULL(@marca, N'') <> N''
        BEGIN
            INSERT INTO dbo.Marca (Nombre) VALUES (@marca);
            SET @marca_id = SCOPE_IDENTITY();
        END
        IF @marca_id IS NULL
        BEGIN
            SELECT @marca_id = MIN(MarcaId) FROM dbo.Marca;
        END
    END
    IF ISNULL(@categoria_id, 0) = 0
    BEGIN
        SELECT @categoria_id = MIN(CategoriaId) FROM dbo.Categoria;
    END
    SELECT @subcategoria_id = MIN(SubCategoriaId) FROM dbo.SubCategoria WHERE CategoriaId = @categoria_id;
    SELECT @detalle_categoria_id = MIN(DetalleCategoriaId) FROM dbo.DetalleCategoria WHERE SubCategoriaId = @subcategoria_id;
    SELECT @tipo_impuesto_id = MIN(TipoImpuestoId) FROM dbo.TipoImpuesto WHERE Codigo = @tipo_impuesto;
    SELECT @moneda_id = MIN(MonedaId) FROM dbo.Moneda WHERE Codigo = @moneda_comp;
    SELECT @moneda_venta_id = MIN(MonedaId) FROM dbo.Moneda WHERE Codigo = @moneda_vent;
    SELECT @tipo_cambio = NULLIF(MAX(ValorNumerico), 0) FROM dbo.ParametroSistema WHERE Codigo = N'0002';
    INSERT INTO dbo.BienServicio (Busqueda, CategoriaId, ClienteId, Codigo, CodigoComercial, CodigoFabricante, Descripcion, DetalleCategoriaId, EmpresaId,
        Estado, Existencias, FechaCreacion, FechaModificacion, GrupoId, LineaId, MarcaId, Modelo, MonedaId, Nombre, NombreCorto, Observacion,
        PesoBruto, PesoNeto, PlanContableId, PrecioUnitario, PrecioVenta, Procedencia, StockMaximo, StockMinimo, SubCategoriaId, TipoBienId,
        TipoExistenciaId, TipoImpuestoId, UnidadMedidaId, UsuarioCreacionId, UsuarioModificacionId)
    VALUES (ISNULL(@codigo_com, N'') + N' ' + ISNULL(@descripcion, N''), @categoria_id, NULLIF(@cliente_id, 0), ISNULL(NULLIF(@cod_barra, N''), @codigo_com),
        @codigo_com, @cod_barra, @descripcion, @detalle_categoria_id, @empresa_id, N'A', 0, GETDATE(), GETDATE(), 0, ISNULL(@linea_id, 0),
        @marca_id, @modelo, @moneda_id, @descripcion, @nombre_corto, @observacion, ISNULL(@peso_bruto, 0), ISNULL(@peso_neto, 0),
        NULLIF(@plan_conta_id, 0), ISNULL(@precio_unitario, 0), ISNULL(@precio_venta, 0), @procedencia, ISNULL(@stock_maximo, 0),
        ISNULL(@stock_minimo, 0), @subcategoria_id, ISNULL(@tipo_bien_id, 0), ISNULL(@tipo_existencia_id, 0), @tipo_impuesto_id,
        @unidad_medida_id, ISNULL(@usuario_creacion_id, 1), ISNULL(@usuario_creacion_id, 1));
    SET @bien_servicio_id = SCOPE_IDENTITY();
    INSERT INTO dbo.BienAlmacen (AlmacenId, BienServicioId, CostoAdicionalDolar, CostoAdicionalSoles, CostoDelivery, CostoDolar, CostoDolarIgv,
        FechaCreacion, FechaModificacion, MargenLista, MonedaId, MonedaVentaId, Observacion, PesoBruto, PesoNeto, PorcentajePasarela,
        PrecioCompraInc, PrecioCompraSn, PrecioVentaInc, PrecioVentaSn, StockMaximo, StockMinimo, UsuarioCreacionId, UsuarioModificacionId)
    VALUES (@almacen_id, @bien_servicio_id, 0, 0, 0, ISNULL(ROUND(@prec_comp_sn / @tipo_cambio, 2), 0), ISNULL(ROUND(@prec_comp_inc / @tipo_cambio, 2), 0),
        GETDATE(), GETDATE(), ISNULL(@margen, 0), @moneda_id, @moneda_venta_id, @observacion, ISNULL(@peso_bruto, 0), ISNULL(@peso_neto, 0), 0,
        ISNULL(@prec_comp_inc, 0), ISNULL(@prec_comp_sn, 0), ISNULL(@prec_venta_inc, 0), ISNULL(@prec_venta_sn, 0), ISNULL(@stock_maximo, 0),
        ISNULL(@stock_minimo, 0), ISNULL(@usuario_creacion_id, 1), ISNULL(@usuario_creacion_id, 1));
    SET @bien_almacen_id = SCOPE_IDENTITY();
END
GO

-- BienAlmacenRepository.InsertarMovimientoAlmacen: header of a warehouse entry (by default an approved entry of today, numbered with
-- the period's correlative of table 0016); gives back its id.
CREATE PROCEDURE dbo.spi_movimiento_almacen
    @mov_almacen_id int = NULL OUTPUT,
    @almacen_id int = 0,
    @num_doc_cs nvarchar(50) = NULL,
    @num_guia_rem nvarchar(50) = NULL,
    @num_doc_adi nvarchar(50) = NULL,
    @concepto nvarchar(250) = NULL,
    @tipo_movimiento_id int = NULL,
    @mov_alm_orig_id int = NULL,
    @almacen_org_id int = NULL,
    @cliente_id int = NULL,
    @moneda_id int = NULL,
    @periodo_empresa_id int = NULL,
    @mes_contable_id int = NULL,
    @tipo_operacion_id int = NULL,
    @personal_id int = NULL,
    @tipo_doc_com_id int = NULL,
    @impuesto_id int = NULL,
    @estado_opera_id int = 1,
    @lugar_entrega nvarchar(250) = NULL,
    @descuento decimal(18, 2) = 0,
    @cantidad decimal(18, 2) = 0,
    @impuesto decimal(18, 2) = 0,
    @sub_total decimal(18, 2) = 0,
    @precio_total decimal(18, 2) = 0,
    @observacion nvarchar(500) = NULL,
    @estado nvarchar(10) = NULL,
    @usuario_creacion_id int = 1,
    @usuario_modifica_id int = NULL
AS
BEGIN
    SET NOCOUNT ON;
    DECLARE @correlativo int, @tabla_id int;
    SELECT @tabla_id = MIN(TablaId) FROM dbo.Tabla WHERE Codigo = N'0016';
    UPDATE dbo.PeriodoCorrelativo SET Correlativo = Correlativo + 1 WHERE PeriodoEmpresaId = @periodo_empresa_id AND TablaId = @tabla_id;
    SELECT @correlativo = MAX(Correlativo) FROM dbo.PeriodoCorrelativo WHERE PeriodoEmpresaId = @periodo_empresa_id AND TablaId = @tabla_id;
    INSERT INTO dbo.MovimientoAlmacen (AlmacenDestinoId, AlmacenId, Cantidad, ClienteId, Codigo, Descuento, DocumentoComercialId, EstadoOperacionId,
        FechaEntrega, FechaMovimiento, Impuesto, ImpuestoId, LugarEntrega, MesContableId, MonedaId, MovientoAlmacenOrigenId, NumeroAdicional,
        NumeroGuiaRemision, NumeroOrdenCompra, Observacion, Operacion, PeriodoEmpresaId, PersonalId, PrecioTotal, SubTotal, TipoMovimientoId,
        TipoOperacionId, FechaCreacion)
    VALUES (@almacen_org_id, @almacen_id, ISNULL(@cantidad, 0), @cliente_id, RIGHT(N'00000000' + CAST(ISNULL(@correlativo, 0) AS nvarchar(8)), 8),
        ISNULL(@descuento, 0), @tipo_doc_com_id, ISNULL(@estado_opera_id, 1), GETDATE(), GETDATE(), ISNULL(@impuesto, 0), @impuesto_id,
        @lugar_entrega, ISNULL(@mes_contable_id, DATEPART(month, GETDATE())), ISNULL(@moneda_id, (SELECT MIN(MonedaId) FROM dbo.Moneda)),
        @mov_alm_orig_id, @num_doc_adi, @num_guia_rem, @num_doc_cs, ISNULL(@observacion, @concepto), @concepto, @periodo_empresa_id,
        @personal_id, ISNULL(@precio_total, 0), ISNULL(@sub_total, 0),
        ISNULL(@tipo_movimiento_id, (SELECT MIN(TipoMovimientoId) FROM dbo.TipoMovimiento WHERE Codigo = N'IG')),
        ISNULL(@tipo_operacion_id, (SELECT MIN(TipoOperacionId) FROM dbo.TipoOperacion)), GETDATE());
    SET @mov_almacen_id = SCOPE_IDENTITY();
END
GO

-- BienAlmacenRepository.InsertarInventarioInicial: one line of a warehouse movement ('I' entry, 'S' exit), which also moves the
-- product's balance (MovimientoAlmacenSaldo) of the warehouse and period.
CREATE PROCEDURE dbo.spi_mov_bien_almacen
    @mov_almacen_id int = 0,
    @bien_servicio_id int = 0,
    @unidad_medida_id int = NULL,
    @marca_id int = NULL,
    @tipo_mov nvarchar(5) = N'I',
    @cantidad decimal(18, 2) = 0,
    @peso_neto decimal(18, 2) = 0,
    @peso_bruto decimal(18, 2) = 0,
    @valor_unit decimal(18, 2) = 0,
    @valor_orden decimal(18, 2) = 0,
    @valor_promo decimal(18, 2) = 0,
    @valor_mov decimal(18, 2) = 0,
    @stock_ingreso decimal(18, 2) = 0,
    @diferencia decimal(18, 2) = 0,
    @sub_total decimal(18, 2) = 0,
    @observacion nvarchar(500) = NULL,
    @periodo_empresa_id int = NULL,
    @mes_contable_id int = NULL,
    @almacen_id int = 0,
    @cant_ant decimal(18, 2) = 0,
    @cant_sal decimal(18, 2) = 0,
    @valor_unit_ant decimal(18, 2) = 0,
    @cant_ingr_ant decimal(18, 2) = 0,
    @cant_ingr decimal(18, 2) = 0,
    @valor_ingr_ant decimal(18, 2) = 0,
    @valor_ingr decimal(18, 2) = 0,
    @cant_salid decimal(18, 2) = 0,
    @valor_salid decimal(18, 2) = 0,
    @monto_sal decimal(18, 2) = 0,
    @estado nvarchar(10) = N'A',
    @usuario_creacion_id int = 1
AS
BEGIN
    SET NOCOUNT ON;
    DECLARE @entrada decimal(18, 2), @salida decimal(18, 2), @monto decimal(18, 2);
    SET @entrada = CASE WHEN @tipo_mov = N'S' THEN 0 ELSE ISNULL(@cantidad, 0) END;
    SET @salida = CASE WHEN @tipo_mov = N'S' THEN ISNULL(@cantidad, 0) ELSE 0 END;
    SET @monto = ISNULL(NULLIF(@sub_total, 0), ISNULL(@cantidad, 0) * ISNULL(@valor_unit, 0));
    INSERT INTO dbo.MovimientoAlmacenBien (BienServicioId, Cantidad, Diferencia, FechaCreacion, Importe, MovimientoAlmacenId, Observacion,
        StockSistema, TipoMovimiento, UnidadMedidaId, UsuarioCreacionId, ValorUnitario)
    VALUES (@bien_servicio_id, ISNULL(@cantidad, 0), ISNULL(@diferencia, 0), GETDATE(), @monto, @mov_almacen_id, @observacion,
        ISNULL(@stock_ingreso, 0), @tipo_mov, @unidad_medida_id, ISNULL(@usuario_creacion_id, 1), ISNULL(@valor_unit, 0));
    IF EXISTS (SELECT 1 FROM dbo.MovimientoAlmacenSaldo WHERE AlmacenId = @almacen_id AND BienServicioId = @bien_servicio_id AND PeriodoEmpresaId = @periodo_empresa_id)
    BEGIN
        UPDATE dbo.MovimientoAlmacenSaldo
        SET CantidadAnterior = CantidadSaldo, ValorUnitAnterior = ValorUnitSaldo,
            CantidadIngresoAnterior = CantidadIngreso, ValorIngresoAnterior = ValorIngreso,
            CantidadIngreso = CantidadIngreso + @entrada, ValorIngreso = ValorIngreso + CASE WHEN @entrada > 0 THEN @monto ELSE 0 END,
            CantidadSalida = CantidadSalida + @salida, ValorSalida = ValorSalida + CASE WHEN @salida > 0 THEN @salida * ValorUnitSaldo ELSE 0 END,
            MontoSaldo = MontoSaldo + CASE WHEN @entrada > 0 THEN @monto ELSE -@salida * ValorUnitSaldo END,
            CantidadSaldo = CantidadSaldo + @entrada - @salida,
            ValorUnitSaldo = ISNULL((MontoSaldo + CASE WHEN @entrada > 0 THEN @monto ELSE -@salida * ValorUnitSaldo END) / NULLIF(CantidadSaldo + @entrada - @salida, 0), ValorUnitSaldo),
            ValorUnitario = ISNULL((MontoSaldo + CASE WHEN @entrada > 0 THEN @monto ELSE -@salida * ValorUnitSaldo END) / NULLIF(CantidadSaldo + @entrada - @salida, 0), ValorUnitario)
        WHERE AlmacenId = @almacen_id AND BienServicioId = @bien_servicio_id AND PeriodoEmpresaId = @periodo_empresa_id;
    END
    ELSE
    BEGIN
        INSERT INTO dbo.MovimientoAlmacenSaldo (AlmacenId, BienServicioId, CantidadAnterior, CantidadIngreso, CantidadIngresoAnterior, CantidadSaldo,
            CantidadSalida, CantidadSalidaSaldo, FechaCreacion, MesContableId, MontoSaldo, MontoSalidaSaldo, PeriodoEmpresaId, UsuarioCreacionId,
            ValorIngreso, ValorIngresoAnterior, ValorSalida, ValorUnitAnterior, ValorUnitSaldo, ValorUnitSalida, ValorUnitSalidaSaldo, ValorUnitario)
        VALUES (@almacen_id, @bien_servicio_id, 0, @entrada, 0, @entrada - @salida, @salida, 0, GETDATE(), ISNULL(@mes_contable_id, DATEPART(month, GETDATE())),
            CASE WHEN @entrada > 0 THEN @monto ELSE 0 END, 0, @periodo_empresa_id, ISNULL(@usuario_creacion_id, 1),
            CASE WHEN @entrada > 0 THEN @monto ELSE 0 END, 0, 0, 0, ISNULL(@valor_unit, 0), 0, 0, ISNULL(@valor_unit, 0));
    END
END
GO
