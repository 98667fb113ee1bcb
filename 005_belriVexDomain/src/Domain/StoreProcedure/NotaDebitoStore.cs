using System;
using System.Collections.Generic;

namespace belriVex.Domain.StoreProcedure
{
    public class NotaDebitoStore
    {
        public string RequestId { get; set; }
    }
}
