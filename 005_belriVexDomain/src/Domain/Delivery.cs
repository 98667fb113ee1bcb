/*
 * Delivery option of a company, with a shipping cost and an integer day range from DiaInicio to
 * DiaFinal. Principal and Estado are strings whose values are not checked here.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class Delivery
    {
        public int DeliveryId { get; set; }
        public decimal CostoEnvio { get; set; }
        public int DiaFinal { get; set; }
        public int DiaInicio { get; set; }
        public virtual Empresa Empresa { get; set; }
        public string Nombre { get; set; }
        public string Principal { get; set; }
        public int EmpresaId { get; set; }
        public string Estado { get; set; }
        public DateTime FechaCreacion { get; set; }
        public DateTime FechaEnvio { get; set; }
    }
}
