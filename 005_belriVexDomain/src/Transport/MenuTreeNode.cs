/*
 * Recursive menu node with icon, URL and ordering. Id is a string, unlike the int id of MenuTree
 * and the int? MenuId of MenuDTO, so conversions between them must format or parse it.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Transport
{
    public class MenuTreeNode
    {
        public string Icon { get; set; }
        public string Id { get; set; }
        public List<MenuTreeNode> Nodes { get; set; }
        public int Order { get; set; }
        public string Text { get; set; }
        public string Url { get; set; }
    }
}
