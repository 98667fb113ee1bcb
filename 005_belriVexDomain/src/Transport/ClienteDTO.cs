/*
 * Carries a customer or user profile: names, identity document, contact data, location ids,
 * address objects, contacts, pricing and sales options, credentials, and status through the
 * inherited Estado. It is plain data with many overlapping name fields, such as Nombres,
 * NombresCliente, NombreCompleto, RazonSocial and Denominacion, which are stored separately and
 * never built from one another here.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Transport
{
    public class ClienteDTO : AuditableEntityDto
    {
        public string ApellidoMaterno { get; set; }
        public string ApellidoPaterno { get; set; }
        public string Avatar { get; set; }
        public string Celular { get; set; }
        public int ClienteId { get; set; }
        public List<ContactoDTO> ContactoDTOList { get; set; }
        public string CorreoDos { get; set; }
        public string CorreoUno { get; set; }
        public string Denominacion { get; set; }
        /// <summary>
        /// Location ids are nullable, so null means none chosen.
        /// </summary>
        public int? DepartamentoId { get; set; }
        /// <summary>
        /// Starts as a new instance, so its fields can be set at once, whereas DireccionDTO and the
        /// lists start null.
        /// </summary>
        public DireccionClienteDTO DireccionClienteDTO { get; set; } = new DireccionClienteDTO();
        public DireccionClienteDTO DireccionDTO { get; set; }
        public List<DireccionClienteDTO> DireccionDTOList { get; set; }
        public DistritoDTO DistritoDTO { get; set; }
        public int? DistritoId { get; set; }
        public DocumentoIdentidadDTO DocumentoIdentidadDTO { get; set; }
        public int DocumentoIdentidadId { get; set; }
        public string EditAction { get; set; }
        public int EmpresaId { get; set; }
        public DateTime FechaCreacion { get; set; }
        /// <summary>
        /// Nullable date, so a missing birth date stays null instead of defaulting to
        /// DateTime.MinValue.
        /// </summary>
        public DateTime? FechaNacimiento { get; set; }
        public int? FormaVentaId { get; set; }
        public string Interior { get; set; }
        public int? MonedaId { get; set; }
        public string NombreComercial { get; set; }
        public string NombreCompleto { get; set; }
        public string NombreVia { get; set; }
        public string Nombres { get; set; }
        public string NombresCliente { get; set; }
        public string NumeroDocumento { get; set; }
        public string NumeroVia { get; set; }
        public string PaginaWeb { get; set; }
        public int? PaisId { get; set; }
        public string Password { get; set; }
        public int? PersonalId { get; set; }
        public int? ProvinciaId { get; set; }
        public string RazonSocial { get; set; }
        public string Telefono { get; set; }
        public string TipoCliente { get; set; }
        public TipoPersonaDTO TipoPersonaDTO { get; set; }
        public int? TipoPersonaId { get; set; }
        public int? TipoPrecioId { get; set; }
        public string UserName { get; set; }
    }
}
