/*
 * Flat row describing one good in one warehouse slot, with codes, lot, brand and unit as text plus
 * nullable ids, and StockSistema as the stock figure.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain.StoreProcedure
{
    public class BienServicioStore
    {
        public int BienAlmacenId { get; set; }
        public int BienServicioId { get; set; }
        public string Codigo { get; set; }
        public string CodigoComercial { get; set; }
        public string CodigoFabricante { get; set; }
        public decimal CostoDolar { get; set; }
        public decimal CostoDolarIgv { get; set; }
        public string Descripcion { get; set; }
        public string Marca { get; set; }
        public int? MarcaId { get; set; }
        public decimal MargenLista { get; set; }
        public string NombreCorto { get; set; }
        public string NumeroLote { get; set; }
        /// <summary>
        /// Purchase and sale prices come in Inc and Sn pairs, and CostoDolar has an Igv twin; each
        /// value is stored independently.
        /// </summary>
        public decimal PrecioCompraInc { get; set; }
        public decimal PrecioCompraSn { get; set; }
        public decimal PrecioVentaInc { get; set; }
        public decimal PrecioVentaSn { get; set; }
        public decimal StockSistema { get; set; }
        public int? TipoImpuestoId { get; set; }
        public string UnidadMedida { get; set; }
        public int? UnidadMedidaId { get; set; }
    }
}
