/*
 * Per-warehouse record of a BienServicio. It holds costs in dollars and soles, purchase and sale
 * prices, stock limits, weights, fields such as Ecommerce, Pagina, Pasarela and Url, and audit
 * data. Its BienPrecio collection holds the price rows for each TipoPrecio.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class BienAlmacen
    {
        public int BienAlmacenId { get; set; }
        public virtual Almacen Almacen { get; set; }
        public int AlmacenId { get; set; }
        /// <summary>
        /// Null until assigned; each BienPrecio points back here through BienAlmacenId.
        /// </summary>
        public virtual ICollection<BienPrecio> BienPrecio { get; set; }
        public virtual BienServicio BienServicio { get; set; }
        public int BienServicioId { get; set; }
        public decimal CostoAdicionalDolar { get; set; }
        public decimal CostoAdicionalSoles { get; set; }
        public decimal CostoDelivery { get; set; }
        public decimal CostoDolar { get; set; }
        public decimal CostoDolarIgv { get; set; }
        public string Ecommerce { get; set; }
        /// <summary>
        /// Both dates are non-nullable, so an unset one reads as DateTime.MinValue.
        /// </summary>
        public DateTime FechaCreacion { get; set; }
        public DateTime FechaModificacion { get; set; }
        public decimal MargenLista { get; set; }
        public virtual Moneda Moneda { get; set; }
        /// <summary>
        /// MonedaId is optional and backs the Moneda reference; MonedaVentaId is a second optional
        /// currency id with no reference of its own.
        /// </summary>
        public int? MonedaId { get; set; }
        public int? MonedaVentaId { get; set; }
        public string Observacion { get; set; }
        public string Pagina { get; set; }
        public string Pasarela { get; set; }
        public decimal PesoBruto { get; set; }
        public decimal PesoNeto { get; set; }
        public decimal PorcentajePasarela { get; set; }
        public decimal PrecioCompraInc { get; set; }
        public decimal PrecioCompraSn { get; set; }
        public decimal PrecioVentaInc { get; set; }
        public decimal PrecioVentaSn { get; set; }
        public string Sku { get; set; }
        public decimal StockMaximo { get; set; }
        public decimal StockMinimo { get; set; }
        public string Tag { get; set; }
        public string Url { get; set; }
        public int UsuarioCreacionId { get; set; }
        public int UsuarioModificacionId { get; set; }
    }
}
