using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class VentaSaldoItem
    {
        public int VentaSaldoItemId { get; set; }
        public virtual UnidadMedida UnidadMedida { get; set; }
        public int VentaSaldoId { get; set; }
        public int UnidadMedidaId { get; set; }
    }
}
