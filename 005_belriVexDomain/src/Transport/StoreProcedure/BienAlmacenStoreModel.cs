/*
 * Flat row shaped for a stored procedure that places one good in one warehouse, period and staff
 * context. Lookups such as unit, brand, good type, existence, tax type and currencies travel as
 * text rather than keys, so the receiving side has to resolve them. Purchase cost and sale price
 * each come with and without IGV, and nothing here derives either figure from the other or from
 * Margen, so callers must supply consistent values.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Transport.StoreProcedure
{
    public class BienAlmacenStoreModel
    {
        public int AlmacenId { get; set; }
        public int PeriodoEmpresaId { get; set; }
        public int PersonalId { get; set; }
        public string CodigoBarra { get; set; }
        public string CodigoComercial { get; set; }
        public string Descripcion { get; set; }
        public string NombreCorto { get; set; }
        public string UnidadMedida { get; set; }
        public string Marca { get; set; }
        public string TipoBien { get; set; }
        public string Existencia { get; set; }
        public string TipoImpuesto { get; set; }
        public string Modelo { get; set; }
        public string Procendencia { get; set; }
        public string MonedaCompra { get; set; }
        public string MonedaVenta { get; set; }
        public decimal CostoCompraSinIgv { get; set; }
        public decimal CostoCompraConIgv { get; set; }
        public decimal Margen { get; set; }
        public decimal PrecioVentaSinIgv { get; set; }
        public decimal PrecioVentaConIgv { get; set; }
        public decimal PesoBruto { get; set; }
        public decimal PesoNeto { get; set; }
        public decimal StockMinimo { get; set; }
        public decimal StockMaximo { get; set; }
        public decimal Cantidad { get; set; }
        public string Observacion { get; set; }
    }
}
