using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    /// <summary>
    /// Entity carrying only its key, EstadoCuentaId, and no other data.
    /// </summary>
    public class EstadoCuenta
    {
        public int EstadoCuentaId { get; set; }
    }
}
