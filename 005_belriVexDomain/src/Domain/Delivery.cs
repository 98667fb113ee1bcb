using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class Delivery
    {
        public int DeliveryId { get; set; }
        public decimal CostoEnvio { get; set; }
        public string DiaFinal { get; set; }
        public string DiaInicio { get; set; }
        public virtual Empresa Empresa { get; set; }
        public string Nombre { get; set; }
        public string Principal { get; set; }
    }
}
