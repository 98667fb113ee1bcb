using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class DeliveryDetalle
    {
        public int DeliveryDetalleId { get; set; }
        public virtual Delivery Delivery { get; set; }
        public virtual Distrito Distrito { get; set; }
    }
}
