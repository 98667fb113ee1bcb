/*
 * Holds one province's name and key, with its department given as a nullable key and an optional
 * nested DTO.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Transport
{
    public class ProvinciaDTO
    {
        public DepartamentoDTO DepartamentoDTO { get; set; }
        public int? DepartamentoId { get; set; }
        public string Nombre { get; set; }
        public int ProvinciaId { get; set; }
    }
}
