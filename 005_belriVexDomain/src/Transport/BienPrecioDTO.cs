/*
 * Carries one price of a store item under one TipoPrecio: margin, national, dollar and untaxed
 * prices, unit value, tax type text, status and date, all stored as given rather than derived.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Transport
{
    public class BienPrecioDTO
    {
        public int BienAlmacenId { get; set; }
        public int BienPrecioId { get; set; }
        public string Estado { get; set; }
        public decimal Margen { get; set; }
        public decimal PrecioDolares { get; set; }
        public decimal PrecioNacional { get; set; }
        public decimal PrecioSinIgv { get; set; }
        public string TipoImpuesto { get; set; }
        public TipoPrecioDTO TipoPrecioDTO { get; set; }
        public int TipoPrecioId { get; set; }
        public decimal ValorUnitario { get; set; }
        public DateTime FechaCreacion { get; set; }
    }
}
