/*
 * Banner belonging to a Campana through CampanaId, with titles, extra text and two image values,
 * ImagenMax and ImagenMin.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class CampanaBanner
    {
        public int CampanaBannerId { get; set; }
        public int CampanaId { get; set; }
        public string Descripcion { get; set; }
        public string ImagenMax { get; set; }
        public string ImagenMin { get; set; }
        public string SubTitulo { get; set; }
        public string TextoAdicional { get; set; }
        public string Titulo { get; set; }
    }
}
