using System;
using System.Collections.Generic;

namespace belriVex.Transport
{
    public class MenuTree
    {
        public string children { get; set; }
        public int id { get; set; }
        public string order { get; set; }
        public string text { get; set; }
    }
}
