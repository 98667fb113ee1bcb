/*
 * Carries a brand as an integer id and a name; line DTOs reference it.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Transport
{
    public class MarcaDTO
    {
        public int MarcaId { get; set; }
        public string Nombre { get; set; }
    }
}
