/*
 * Three strings: a type, a reference number and a description.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain.StoreProcedure
{
    public class Discrepancia
    {
        public string Descripcion { get; set; }
        public string NroReferencia { get; set; }
        public string Tipo { get; set; }
    }
}
