/*
 * Image of a BienServicio, with NombreFisico and NombreReal names, a URL, a status and a Principal
 * flag.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class BienImagen
    {
        /// <summary>
        /// [Key] marks BienImageId as the key explicitly, since its name does not follow the class
        /// name.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Key]
        public int BienImageId { get; set; }
        public int BienServicioId { get; set; }
        public string Estado { get; set; }
        public bool Principal { get; set; }
        public string NombreFisico { get; set; }
        public string NombreReal { get; set; }
        public string Url { get; set; }
    }
}
