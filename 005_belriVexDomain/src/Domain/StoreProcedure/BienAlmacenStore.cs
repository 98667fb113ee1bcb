/*
 * Flat result row with no navigation properties: every related item is a plain id, and several are
 * repeated as ready-to-show text such as Marca, UnidadMedida, TipoBien and TipoImpuesto. It
 * combines a good's codes and descriptions with warehouse stock limits, costs, prices, weights and
 * the company and client ids, so one row can be read without further lookups.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain.StoreProcedure
{
    public class BienAlmacenStore
    {
        public int AlmacenId { get; set; }
        public int BienAlmacenId { get; set; }
        public int BienServicioId { get; set; }
        public decimal Cantidad { get; set; }
        public int CategoriaId { get; set; }
        public int ClienteId { get; set; }
        public string CodigoBarra { get; set; }
        public string CodigoComercial { get; set; }
        /// <summary>
        /// Costs and prices come in Con and Sin pairs for the same figure; the class stores both
        /// and derives neither from the other.
        /// </summary>
        public decimal CostoCompraConIgv { get; set; }
        public decimal CostoCompraSinIgv { get; set; }
        public string Descripcion { get; set; }
        public int EmpresaId { get; set; }
        public string Existencia { get; set; }
        public int LineaId { get; set; }
        public string Marca { get; set; }
        /// <summary>
        /// MarcaId and MesContableId are the only nullable ids, so these are the only links a row
        /// may lack.
        /// </summary>
        public int? MarcaId { get; set; }
        public decimal Margen { get; set; }
        public string Modelo { get; set; }
        public string MonedaCompra { get; set; }
        public string MonedaVenta { get; set; }
        public string NombreCorto { get; set; }
        public string Observacion { get; set; }
        public decimal PesoBruto { get; set; }
        public decimal PesoNeto { get; set; }
        public int PlanContableId { get; set; }
        public decimal PrecioUnitario { get; set; }
        public decimal PrecioVenta { get; set; }
        public decimal PrecioVentaConIgv { get; set; }
        public decimal PrecioVentaSinIgv { get; set; }
        public string Procendencia { get; set; }
        public decimal StockMaximo { get; set; }
        public decimal StockMinimo { get; set; }
        public string TipoBien { get; set; }
        public int TipoBienId { get; set; }
        public int TipoExistenciaId { get; set; }
        public string TipoImpuesto { get; set; }
        public string UnidadMedida { get; set; }
        /// <summary>
        /// UnidadMedidadId, UsuarioCreacioId and Procendencia are spelled as shown and must be used
        /// that way when reading or filling the row.
        /// </summary>
        public int UnidadMedidadId { get; set; }
        public int UsuarioCreacioId { get; set; }
        public int? MesContableId { get; set; }
    }
}
