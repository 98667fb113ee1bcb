/*
 * Carries a module with name, image, order and its menu entries in menuDTOs, which stays null
 * until assigned.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Transport
{
    public class ModuloDTO
    {
        public string Imagen { get; set; }
        public int ModuloId { get; set; }
        public string Nombre { get; set; }
        public int Orden { get; set; }
        public List<MenuDTO> menuDTOs { get; set; }
    }
}
