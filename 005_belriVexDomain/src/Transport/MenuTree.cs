/*
 * Recursive menu node with lower-case property names, which default serializer settings emit as
 * written; children is null until assigned.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Transport
{
    public class MenuTree
    {
        public List<MenuTree> children { get; set; }
        public int id { get; set; }
        public int order { get; set; }
        public string text { get; set; }
    }
}
