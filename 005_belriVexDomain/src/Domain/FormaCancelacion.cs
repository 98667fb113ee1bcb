using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class FormaCancelacion
    {
        public int FormaCancelacionId { get; set; }
        public int OrdenId { get; set; }
    }
}
