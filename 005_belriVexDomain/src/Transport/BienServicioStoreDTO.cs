/*
 * Carries a flattened item row for a store: ids, codes, description, brand and unit as text plus
 * id, lot number, account text, dollar costs, purchase and sale prices, margin and stock figures.
 * Unlike BienServicioDTO it nests no other DTO, and every id is a plain int that reads 0 when
 * unset.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Transport
{
    public class BienServicioStoreDTO
    {
        public string Abreaviatura { get; set; }
        public int BienAlmacenId { get; set; }
        public int BienServicioId { get; set; }
        public string Codigo { get; set; }
        public string CodigoComercial { get; set; }
        public decimal CostoDolar { get; set; }
        public decimal CostoDolarIgv { get; set; }
        public string Descripcion { get; set; }
        public string Marca { get; set; }
        public int MarcaId { get; set; }
        public decimal MargenLista { get; set; }
        public string NumeroLote { get; set; }
        public string PlanContable { get; set; }
        public decimal PrecioCompraInc { get; set; }
        public decimal PrecioCompraSn { get; set; }
        public decimal PrecioVentaInc { get; set; }
        public decimal PrecioVentaSn { get; set; }
        public decimal StockMaximo { get; set; }
        public decimal StockMinimo { get; set; }
        public decimal StockSistema { get; set; }
        public string UnidadMedida { get; set; }
        public int UnidadMedidaId { get; set; }
    }
}
