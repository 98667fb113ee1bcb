/*
 * Carries an item or service with its codes, names, classification, brand, unit, tax type,
 * account, currencies, prices, costs, stock limits, weights and web fields. Several links appear
 * twice, as an id and as a nested DTO, and some again as text, such as Moneda and UnidadMedida.
 * These are separate members, and nothing here keeps them in step.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Transport
{
    public class BienServicioDTO
    {
        public int AlmacenId { get; set; }
        public int BienServicioId { get; set; }
        public string Busqueda { get; set; }
        public CategoriaDTO CategoriaDTO { get; set; }
        /// <summary>
        /// Nullable ids mean the link may be absent; MarcaId is a plain int, so an unset brand
        /// reads 0.
        /// </summary>
        public int? CategoriaId { get; set; }
        public int? ClienteId { get; set; }
        public string Codigo { get; set; }
        public string CodigoComercial { get; set; }
        public string CodigoFabricante { get; set; }
        public decimal CostoAdicionalDolar { get; set; }
        public decimal CostoAdicionalSoles { get; set; }
        public decimal CostoDelivery { get; set; }
        public decimal CostoDolar { get; set; }
        public decimal CostoDolarIgv { get; set; }
        public string Descripcion { get; set; }
        public int? DetalleCategoriaId { get; set; }
        public string Ecommerce { get; set; }
        /// <summary>
        /// EditAction and Busqueda are free strings, and nothing here limits their values.
        /// </summary>
        public string EditAction { get; set; }
        public int? EmpresaId { get; set; }
        public DateTime FechaCreacion { get; set; }
        public DateTime FechaModificacion { get; set; }
        public string Garantia { get; set; }
        public int? GrupoId { get; set; }
        public int? LineaId { get; set; }
        public MarcaDTO MarcaDTO { get; set; }
        public int MarcaId { get; set; }
        public decimal MargenLista { get; set; }
        public string Modelo { get; set; }
        /// <summary>
        /// Moneda is text beside MonedaId and MonedaVentaId; MonedaId is nullable while
        /// MonedaVentaId is not.
        /// </summary>
        public string Moneda { get; set; }
        public int? MonedaId { get; set; }
        public int MonedaVentaId { get; set; }
        public string Nombre { get; set; }
        public string NombreCorto { get; set; }
        public string Observacion { get; set; }
        public string Pagina { get; set; }
        public string Pasarela { get; set; }
        public decimal PesoBruto { get; set; }
        public decimal PesoNeto { get; set; }
        public PlanContableDTO PlanContableDTO { get; set; }
        public int? PlanContableId { get; set; }
        public decimal PorcentajePasarela { get; set; }
        /// <summary>
        /// Purchase and sale prices come in Inc and Sn pairs, and PrecioUnitario and PrecioVenta
        /// are further stored figures; none is computed from another or from TipoImpuestoId.
        /// </summary>
        public decimal PrecioCompraInc { get; set; }
        public decimal PrecioCompraSn { get; set; }
        public decimal PrecioUnitario { get; set; }
        public decimal PrecioVenta { get; set; }
        public decimal PrecioVentaInc { get; set; }
        public decimal PrecioVentaSn { get; set; }
        public string Procedencia { get; set; }
        public string Seo { get; set; }
        public string Sku { get; set; }
        /// <summary>
        /// Stock limits are only stored; nothing here checks that StockMinimo is at most
        /// StockMaximo.
        /// </summary>
        public decimal StockMaximo { get; set; }
        public decimal StockMinimo { get; set; }
        public int? SubCategoriaId { get; set; }
        public string Tag { get; set; }
        public string TipoAfectacion { get; set; }
        public int? TipoBienId { get; set; }
        public int? TipoExistenciaId { get; set; }
        public TipoImpuestoDTO TipoImpuestoDTO { get; set; }
        public int? TipoImpuestoId { get; set; }
        /// <summary>
        /// The UnidadMedida text, UnidadMedidaDTO and UnidadMedidaId can each be set on its own.
        /// </summary>
        public string UnidadMedida { get; set; }
        public UnidadMedidaDTO UnidadMedidaDTO { get; set; }
        public int? UnidadMedidaId { get; set; }
        public string Url { get; set; }
    }
}
