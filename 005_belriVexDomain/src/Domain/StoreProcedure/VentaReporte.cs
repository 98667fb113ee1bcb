/*
 * Holds one sale line for a report: its document, customer, user, currency and item, and a wide
 * spread of cost, price, tax, margin and profit values. Every figure is stored as delivered and
 * none is derived from another here, so changing one price leaves its related fields untouched.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain.StoreProcedure
{
    public class VentaReporte
    {
        public decimal Cantidad { get; set; }
        public string CodigoComercial { get; set; }
        /// <summary>
        /// Cost, price and profit figures appear in plain, CnIgv and SnIgv forms; each form must be
        /// filled on its own, since none is computed from the others.
        /// </summary>
        public decimal CostoMovimiento { get; set; }
        public decimal CostoPasarela { get; set; }
        public decimal CostoPasarelaCnIgv { get; set; }
        public decimal CostoPasarelaSnIgv { get; set; }
        public decimal CostoPlataforma { get; set; }
        public decimal CostoTotalPasarela { get; set; }
        public decimal CostoUnitario { get; set; }
        public decimal CostoUnitarioCnIgv { get; set; }
        public decimal CostoUnitarioSnIgv { get; set; }
        public string Descripcion { get; set; }
        public decimal ImpuestoPasarela { get; set; }
        /// <summary>
        /// The tax values sit beside RentaPorcentaje, but no sum across them is kept here;
        /// ImpuestoTotal is just another stored field.
        /// </summary>
        public decimal ImpuestoRenta { get; set; }
        public decimal ImpuestoSunat { get; set; }
        public decimal ImpuestoTotal { get; set; }
        public decimal MargenLista { get; set; }
        public decimal MargenPasarela { get; set; }
        public decimal MargenUtilidad { get; set; }
        public string Moneda { get; set; }
        public string NumeroDocumento { get; set; }
        public string Pasarela { get; set; }
        public decimal PorcenajeCnIgv { get; set; }
        public decimal PorcenajeSnIgv { get; set; }
        public decimal PrecioUnitario { get; set; }
        public decimal PrecioUnitarioCnIgv { get; set; }
        public decimal PrecioUnitarioImpuesto { get; set; }
        public decimal PrecioUnitarioPasarela { get; set; }
        public decimal PrecioUnitarioSnIgv { get; set; }
        public decimal PrecioUnitarioTotal { get; set; }
        public string RazonSocial { get; set; }
        public decimal RentaPorcentaje { get; set; }
        public string Serie { get; set; }
        public string Usuario { get; set; }
        public decimal UtilidadCnIgv { get; set; }
        public decimal UtilidadNeta { get; set; }
        public decimal UtilidadSnIgv { get; set; }
    }
}
