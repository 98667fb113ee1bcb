/*
 * Entity shape carrying only an integer identifier, with no other data or behavior.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class MovimientoHistorico
    {
        public int MovimientoHistoricoId { get; set; }
    }
}
