/*
 * Header record holding totals, dates and document numbers, with its line rows in the OrdenItem
 * collection, each of which points back through OrdenId. Most related records appear twice: as a
 * virtual navigation property and as a plain id property beside it. Nullable ids (client,
 * personnel, state, note, operation, price and movement types) mark links that may be absent,
 * while non-nullable ids read 0 when never set. The collection properties are not initialized
 * here, so they stay null until assigned or loaded.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class Orden
    {
        public int OrdenId { get; set; }
        public virtual Almacen Almacen { get; set; }
        public int AlmacenId { get; set; }
        public decimal Cantidad { get; set; }
        public virtual Cliente Cliente { get; set; }
        public int? ClienteId { get; set; }
        public string Codigo { get; set; }
        public string Concepto { get; set; }
        public decimal Descuento { get; set; }
        public string Direccion { get; set; }
        public virtual DocumentoComercial DocumentoComercial { get; set; }
        public int DocumentoComercialId { get; set; }
        public int? EstadoOperacionId { get; set; }
        /// <summary>
        /// These dates are non-nullable, so an unset value is DateTime.MinValue rather than null.
        /// </summary>
        public DateTime FechaCreacion { get; set; }
        public DateTime FechaEmision { get; set; }
        public DateTime FechaEntrega { get; set; }
        public virtual FormaPago FormaPago { get; set; }
        public int FormaPagoId { get; set; }
        public int ImpuestoId { get; set; }
        public int MesContableId { get; set; }
        public virtual Moneda Moneda { get; set; }
        public int MonedaId { get; set; }
        public string NumeroCotizacion { get; set; }
        public string NumeroDocumento { get; set; }
        public string NumeroOrdenCompra { get; set; }
        public string Observacion { get; set; }
        public int OrdenCompraId { get; set; }
        public virtual ICollection<OrdenItem> OrdenItem { get; set; }
        /// <summary>
        /// OrdenPadreId and OrdenCompraId are plain ints with no navigation property in this class,
        /// so nothing here resolves them to records.
        /// </summary>
        public int OrdenPadreId { get; set; }
        public virtual PeriodoEmpresa PeriodoEmpresa { get; set; }
        public int PeriodoEmpresaId { get; set; }
        /// <summary>
        /// This navigation pairs with the nullable PersonalId declared further down, so an order
        /// may have no personnel.
        /// </summary>
        public virtual Personal Personal { get; set; }
        /// <summary>
        /// The amount fields are stored values only: nothing in this class computes SubTotal,
        /// Descuento or the Total fields from the OrdenItem rows, so whatever writes an Orden must
        /// keep them consistent.
        /// </summary>
        public decimal SubTotal { get; set; }
        /// <summary>
        /// Pairs with the nullable TipoMovimientoId declared at the end of the class.
        /// </summary>
        public virtual TipoMovimiento TipoMovimiento { get; set; }
        public virtual TipoNota TipoNota { get; set; }
        public int? TipoNotaId { get; set; }
        public virtual TipoOperacion TipoOperacion { get; set; }
        public int? TipoOperacionId { get; set; }
        public virtual TipoPrecio TipoPrecio { get; set; }
        public int? TipoPrecioId { get; set; }
        public decimal TotalExonerado { get; set; }
        public decimal TotalImpuesto { get; set; }
        public decimal TotalInafecto { get; set; }
        public decimal TotalPedido { get; set; }
        public int UsuarioCreacionId { get; set; }
        public virtual EstadoOperacion EstadoOperacion { get; set; }
        public virtual ICollection<EnvioDocumento> EnvioDocumento { get; set; }
        public virtual Impuesto Impuesto { get; set; }
        public int? PersonalId { get; set; }
        public virtual ICollection<FormaCancelacion> FormaCancelacion { get; set; }
        public string Formato { get; set; }
        public int? TipoMovimientoId { get; set; }
    }
}
