/*
 * Carries one image of an item: stored and original file names, a URL, an Online flag and a
 * RequestId.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Transport
{
    public class BienImagenDTO
    {
        public int BienImageId { get; set; }
        public int BienServicioId { get; set; }
        public string NombreFisico { get; set; }
        public string NombreReal { get; set; }
        public bool Online { get; set; }
        public string RequestId { get; set; }
        public string Url { get; set; }
    }
}
