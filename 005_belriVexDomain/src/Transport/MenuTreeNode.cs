using System;
using System.Collections.Generic;

namespace belriVex.Transport
{
    public class MenuTreeNode
    {
        public string Icon { get; set; }
        public int Id { get; set; }
        public string Nodes { get; set; }
        public string Order { get; set; }
        public string Text { get; set; }
        public string Url { get; set; }
    }
}
