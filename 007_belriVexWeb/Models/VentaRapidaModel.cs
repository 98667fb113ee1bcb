using System;
using System.Collections.Generic;

namespace belriVex.Web.Models
{
    public class VentaRapidaModel
    {
        public int BienServicioId { get; set; }
        public decimal Cantidad { get; set; }
        public string Codigo { get; set; }
        public string CodigoComercial { get; set; }
        public string Descripcion { get; set; }
        public decimal ImporteTotal { get; set; }
        public string Marca { get; set; }
        public int? MarcaId { get; set; }
        public string Moneda { get; set; }
        public string NombreCorto { get; set; }
        public decimal TotalGravada { get; set; }
        public decimal TotalImpuesto { get; set; }
        public int? UnidadMedidaId { get; set; }
        public decimal ValorUnitario { get; set; }
    }
}
