/*
 * Carries one client address with location ids at country, department, province and district
 * level. All of these are nullable, so any level may be missing. It derives from
 * AuditableEntityDto, so instances also carry that base type's members. Fiscal is a string flag
 * whose values are not constrained here.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Transport
{
    public class DireccionClienteDTO : AuditableEntityDto
    {
        public int ClienteId { get; set; }
        public int? DepartamentoId { get; set; }
        public int DireccionId { get; set; }
        public DistritoDTO DistritoDTO { get; set; }
        public int? DistritoId { get; set; }
        public string Fiscal { get; set; }
        public string NombreDireccion { get; set; }
        public int? PaisId { get; set; }
        public int? ProvinciaId { get; set; }
        public string Referencia { get; set; }
    }
}
