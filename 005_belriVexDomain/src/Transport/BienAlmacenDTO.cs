/*
 * Carries an item as stocked in one store: the store link, the item id with a nested
 * BienServicioDTO, and a flat copy of many item fields such as codes, names, classification ids,
 * prices, costs, margins, stock limits, web fields and weights. The flat fields are separate from
 * the nested DTO, so a change to one is not seen in the other. All prices and costs are plain
 * stored decimals.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Transport
{
    public class BienAlmacenDTO
    {
        public int AlmacenId { get; set; }
        public string BarCode { get; set; }
        public int BienAlmacenId { get; set; }
        public BienServicioDTO BienServicioDTO { get; set; }
        public int BienServicioId { get; set; }
        public string Busqueda { get; set; }
        /// <summary>
        /// Classification ids are nullable, so null means not set, while a plain int id such as
        /// AlmacenId reads 0 when unset.
        /// </summary>
        public int? CategoriaId { get; set; }
        public int? ClienteId { get; set; }
        public string Codigo { get; set; }
        public string CodigoComercial { get; set; }
        public string CodigoFabricante { get; set; }
        public decimal CostoAdicionalDolar { get; set; }
        public decimal CostoAdicionalSoles { get; set; }
        public string Descripcion { get; set; }
        public int? DetalleCategoriaId { get; set; }
        /// <summary>
        /// EditAction is free text, and nothing here restricts its values.
        /// </summary>
        public string EditAction { get; set; }
        public string Garantia { get; set; }
        public int? GrupoId { get; set; }
        public string ImagenFisico { get; set; }
        public decimal Impuesto { get; set; }
        public int? LineaId { get; set; }
        public int? MarcaId { get; set; }
        public decimal MargenLista { get; set; }
        public string Modelo { get; set; }
        public int MonedaId { get; set; }
        public string Nombre { get; set; }
        public string NombreCorto { get; set; }
        public string Pasarela { get; set; }
        public string PlanContable { get; set; }
        public int? PlanContableId { get; set; }
        public decimal PorcentajePasarela { get; set; }
        /// <summary>
        /// Prices come in Inc and Sn pairs that are stored separately; neither is computed from the
        /// other or from Impuesto.
        /// </summary>
        public decimal PrecioCompraInc { get; set; }
        public decimal PrecioCompraSn { get; set; }
        public decimal PrecioVentaInc { get; set; }
        public decimal PrecioVentaSn { get; set; }
        public string Procedencia { get; set; }
        public decimal StockMaximo { get; set; }
        /// <summary>
        /// StockSistema is a stored figure, not checked against StockMinimo or StockMaximo.
        /// </summary>
        public decimal StockSistema { get; set; }
        public int? SubCategoriaId { get; set; }
        public int? TipoBienId { get; set; }
        public decimal TipoCambio { get; set; }
        public int? TipoExistenciaId { get; set; }
        public int? TipoImpuestoId { get; set; }
        public int? UnidadMedidaId { get; set; }
        public decimal ValorUnitario { get; set; }
        public MonedaDTO MonedaDTO { get; set; }
        public string Sku { get; set; }
        public string Tag { get; set; }
        public string Url { get; set; }
        public string Pagina { get; set; }
        public string Observacion { get; set; }
        public string Ecommerce { get; set; }
        public decimal CostoDelivery { get; set; }
        public decimal CostoDolar { get; set; }
        public decimal CostoDolarIgv { get; set; }
        /// <summary>
        /// MonedaVentaId is nullable while MonedaId is not, so a sale currency may be absent.
        /// </summary>
        public int? MonedaVentaId { get; set; }
        public decimal StockMinimo { get; set; }
        public decimal PesoNeto { get; set; }
        public decimal PesoBruto { get; set; }
    }
}
