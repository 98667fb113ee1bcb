/*
 * Flat row for a stock movement line, carrying header data such as dates, document numbers, state
 * and personnel next to per-good quantities and values. There are no navigation properties: links
 * are plain ids, nullable where the link may be absent, and some are repeated as text (MovAlmacen,
 * TipoMovimiento, TipoImpuesto). Several figures also come with an Ant counterpart, so a single
 * row holds both versions side by side.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain.StoreProcedure
{
    public class BienMovimientoStore
    {
        public int AlmacenId { get; set; }
        public int? AlmacenOrgId { get; set; }
        public int BienServicioId { get; set; }
        public decimal Cantidad { get; set; }
        /// <summary>
        /// CantidadAnt, CantidadIngresoAnt, ValorIngresoAnt and ValorUnitAnt mirror the fields
        /// without the suffix; nothing here keeps each pair related.
        /// </summary>
        public decimal CantidadAnt { get; set; }
        public decimal CantidadIngreso { get; set; }
        public decimal CantidadIngresoAnt { get; set; }
        /// <summary>
        /// CantidadSal and CantidadSalida are two separate decimals, as are MovAlmacenId and
        /// MovimientoAlmacenId, so each must be filled on its own.
        /// </summary>
        public decimal CantidadSal { get; set; }
        public decimal CantidadSalida { get; set; }
        public int? ClienteId { get; set; }
        public string Concepto { get; set; }
        public decimal Descuento { get; set; }
        public int Diferencia { get; set; }
        public string Estado { get; set; }
        public int EstadoOperacionId { get; set; }
        public DateTime FechaCreacion { get; set; }
        public DateTime FechaEntrega { get; set; }
        public DateTime FechaModifica { get; set; }
        public decimal Impuesto { get; set; }
        /// <summary>
        /// ImpuestoID, with a capital D, is the nullable tax id; Impuesto beside it is a decimal
        /// amount, not a link.
        /// </summary>
        public int? ImpuestoID { get; set; }
        public string LugarEntrega { get; set; }
        public int? MarcaId { get; set; }
        public int? MesContableId { get; set; }
        public int? MonedaId { get; set; }
        public decimal MontoSal { get; set; }
        public string MovAlmacen { get; set; }
        public int MovAlmacenId { get; set; }
        public int MovimientoAlmacenId { get; set; }
        public int? MovimientoAlmacenOriginalId { get; set; }
        public string NumDocCs { get; set; }
        public string NumeroDocumentoAdi { get; set; }
        public string NumeroGuiaRemision { get; set; }
        public string Observacion { get; set; }
        public string Operacion { get; set; }
        /// <summary>
        /// PeriodEmpresaId is spelled as shown, unlike PeriodoEmpresaId on the entity classes.
        /// </summary>
        public int PeriodEmpresaId { get; set; }
        public int PersonalId { get; set; }
        public decimal PesoBruto { get; set; }
        public decimal PesoNeto { get; set; }
        public decimal PrecioTotal { get; set; }
        public decimal StockIngreso { get; set; }
        public decimal SubTotal { get; set; }
        public int? TipoDocumentoId { get; set; }
        public string TipoImpuesto { get; set; }
        public string TipoMovimiento { get; set; }
        public int? TipoMovimientoId { get; set; }
        public int? TipoOperacionId { get; set; }
        public int UnidadMedidaId { get; set; }
        public int UsuarioCreacionId { get; set; }
        public int UsuarioModificaId { get; set; }
        public decimal ValorIngreso { get; set; }
        public decimal ValorIngresoAnt { get; set; }
        public decimal ValorMovimiento { get; set; }
        public decimal ValorOrden { get; set; }
        public decimal ValorPromo { get; set; }
        public decimal ValorSalida { get; set; }
        public decimal ValorUnitAnt { get; set; }
        public decimal ValorUnitario { get; set; }
    }
}
