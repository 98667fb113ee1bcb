/*
 * Header of a warehouse movement. It links a source warehouse and an optional destination
 * warehouse to a required state, currency, month, period, staff member, movement type and
 * operation type. It holds dated totals and reference numbers, and its goods are listed in the
 * MovimientoAlmacenBien lines and BienControl rows. MovientoAlmacenOrigenId is a nullable int that
 * can hold another movement's id, with no navigation property mapped to it.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class MovimientoAlmacen
    {
        public int MovimientoAlmacenId { get; set; }
        /// <summary>
        /// Both Almacen navigations share one type, so each attribute names the key property it
        /// uses. AlmacenDest may be null because AlmacenDestinoId is int?.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.ForeignKey("AlmacenId")]
        public virtual Almacen Almacen { get; set; }
        [System.ComponentModel.DataAnnotations.Schema.ForeignKey("AlmacenDestinoId")]
        public virtual Almacen AlmacenDest { get; set; }
        public int? AlmacenDestinoId { get; set; }
        public int AlmacenId { get; set; }
        public virtual ICollection<BienControl> BienControl { get; set; }
        public decimal Cantidad { get; set; }
        public int? ClienteId { get; set; }
        public string Codigo { get; set; }
        public decimal Descuento { get; set; }
        public virtual DocumentoComercial DocumentoComercial { get; set; }
        public int? DocumentoComercialId { get; set; }
        public virtual EstadoOperacion EstadoOperacion { get; set; }
        public int EstadoOperacionId { get; set; }
        public DateTime? FechaEntrega { get; set; }
        /// <summary>
        /// Non-nullable movement date; among the dates here, only FechaEntrega may be null.
        /// </summary>
        public DateTime FechaMovimiento { get; set; }
        public decimal Impuesto { get; set; }
        public int? ImpuestoId { get; set; }
        public string LugarEntrega { get; set; }
        public int MesContableId { get; set; }
        public virtual Moneda Moneda { get; set; }
        public int MonedaId { get; set; }
        public int? MovientoAlmacenOrigenId { get; set; }
        public virtual ICollection<MovimientoAlmacenBien> MovimientoAlmacenBien { get; set; }
        public string NumeroAdicional { get; set; }
        public string NumeroGuiaRemision { get; set; }
        public string NumeroOrdenCompra { get; set; }
        public string Observacion { get; set; }
        public string Operacion { get; set; }
        public virtual PeriodoEmpresa PeriodoEmpresa { get; set; }
        public int PeriodoEmpresaId { get; set; }
        public virtual Personal Personal { get; set; }
        public int PersonalId { get; set; }
        /// <summary>
        /// Stored alongside SubTotal, Impuesto and Descuento; nothing in this type computes one of
        /// them from the others.
        /// </summary>
        public decimal PrecioTotal { get; set; }
        public virtual Cliente Proveedor { get; set; }
        public decimal SubTotal { get; set; }
        public virtual TipoMovimiento TipoMovimiento { get; set; }
        public int TipoMovimientoId { get; set; }
        public virtual TipoOperacion TipoOperacion { get; set; }
        public int TipoOperacionId { get; set; }
        public DateTime FechaCreacion { get; set; }
    }
}
