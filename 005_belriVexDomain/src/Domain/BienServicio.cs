/*
 * Catalog record with codes, names, brand and model, and classification through Categoria,
 * SubCategoria and DetalleCategoria. It also holds the tax type, unit, accounting plan, prices,
 * weights, stock limits and audit data. It owns per-warehouse BienAlmacen rows, BienControl lot
 * records, BienImagen images and MovimientoAlmacenSaldo rows.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class BienServicio
    {
        public int BienServicioId { get; set; }
        /// <summary>
        /// These collections have no initializer and stay null until assigned.
        /// </summary>
        public virtual ICollection<BienAlmacen> BienAlmacen { get; set; }
        public virtual ICollection<BienControl> BienControl { get; set; }
        public virtual ICollection<BienImagen> BienImagen { get; set; }
        public string Busqueda { get; set; }
        public virtual Categoria Categoria { get; set; }
        public int? CategoriaId { get; set; }
        /// <summary>
        /// ClienteId, EmpresaId, GrupoId, LineaId, MonedaId, TipoBienId and TipoExistenciaId are
        /// bare optional ids with no reference property here.
        /// </summary>
        public int? ClienteId { get; set; }
        public string Codigo { get; set; }
        public string CodigoComercial { get; set; }
        public string CodigoFabricante { get; set; }
        public string Descripcion { get; set; }
        public virtual DetalleCategoria DetalleCategoria { get; set; }
        public int? DetalleCategoriaId { get; set; }
        public int? EmpresaId { get; set; }
        public string Estado { get; set; }
        public decimal Existencias { get; set; }
        public DateTime FechaCreacion { get; set; }
        public DateTime FechaModificacion { get; set; }
        public string Garantia { get; set; }
        public int? GrupoId { get; set; }
        public int? LineaId { get; set; }
        public virtual Marca Marca { get; set; }
        /// <summary>
        /// MarcaId is the one required link; the other classification links are nullable.
        /// </summary>
        public int MarcaId { get; set; }
        public string Modelo { get; set; }
        public int? MonedaId { get; set; }
        public virtual ICollection<MovimientoAlmacenSaldo> MovimientoAlmacenSaldo { get; set; }
        public string Nombre { get; set; }
        public string NombreCorto { get; set; }
        public string Observacion { get; set; }
        public decimal PesoBruto { get; set; }
        public decimal PesoNeto { get; set; }
        public virtual PlanContable PlanContable { get; set; }
        public int? PlanContableId { get; set; }
        public decimal PrecioUnitario { get; set; }
        public decimal PrecioVenta { get; set; }
        public string Procedencia { get; set; }
        /// <summary>
        /// Proveedor is a Cliente reference with no matching Id property in this class.
        /// </summary>
        public virtual Cliente Proveedor { get; set; }
        /// <summary>
        /// StockMinimo and StockMaximo also exist on each BienAlmacen row as separate values.
        /// </summary>
        public decimal StockMaximo { get; set; }
        public decimal StockMinimo { get; set; }
        public virtual SubCategoria SubCategoria { get; set; }
        public int? SubCategoriaId { get; set; }
        public int? TipoBienId { get; set; }
        public int? TipoExistenciaId { get; set; }
        public virtual TipoImpuesto TipoImpuesto { get; set; }
        public int? TipoImpuestoId { get; set; }
        public virtual UnidadMedida UnidadMedida { get; set; }
        public int? UnidadMedidaId { get; set; }
        public int UsuarioCreacionId { get; set; }
        public int UsuarioModificacionId { get; set; }
    }
}
