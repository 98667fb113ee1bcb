using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class Menus
    {
        public int MenusId { get; set; }
        public string Area { get; set; }
        public string Estado { get; set; }
        public int MenuId { get; set; }
        public string Nombre { get; set; }
        public int Orden { get; set; }
        public string Url { get; set; }
    }
}
