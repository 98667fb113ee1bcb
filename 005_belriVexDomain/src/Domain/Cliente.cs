/*
 * Client record with identity data (names, RazonSocial, document type and number), contact data,
 * address parts, login fields and links to sales settings. Required links use plain int ids
 * (DocumentoIdentidadId, EmpresaId). Optional ones are int?, so a client may exist without a
 * district, sale form, staff member, person type, currency or price type. Addresses and contacts
 * hang off it as collections, and each Contacto row carries ClienteId back to its client.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class Cliente
    {
        public int ClienteId { get; set; }
        public string ApellidoMaterno { get; set; }
        public string ApellidoPaterno { get; set; }
        public string Avatar { get; set; }
        public string Celular { get; set; }
        public virtual ICollection<Contacto> Contacto { get; set; }
        public string CorreoDos { get; set; }
        public string CorreoUno { get; set; }
        public virtual ICollection<DireccionCliente> Direccion { get; set; }
        public virtual Distrito Distrito { get; set; }
        public int? DistritoId { get; set; }
        public virtual DocumentoIdentidad DocumentoIdentidad { get; set; }
        public int DocumentoIdentidadId { get; set; }
        public int EmpresaId { get; set; }
        public DateTime? FechaNacimiento { get; set; }
        public virtual FormaVenta FormaVenta { get; set; }
        public int? FormaVentaId { get; set; }
        public string Interior { get; set; }
        public int? MonedaId { get; set; }
        public string NombreComercial { get; set; }
        public string NombreVia { get; set; }
        public string Nombres { get; set; }
        public string NumeroDocumento { get; set; }
        public string NumeroVia { get; set; }
        public string PaginaWeb { get; set; }
        public string Password { get; set; }
        public byte[] PasswordHash { get; set; }
        public virtual Personal Personal { get; set; }
        public int? PersonalId { get; set; }
        public string RazonSocial { get; set; }
        /// <summary>
        /// Stored as a decimal, so balances add without binary rounding, and an unset value is 0.
        /// </summary>
        public decimal SaldoPuntos { get; set; }
        public string Telefono { get; set; }
        public string TipoCliente { get; set; }
        public virtual TipoPersona TipoPersona { get; set; }
        public int? TipoPersonaId { get; set; }
        public int? TipoPrecioId { get; set; }
        public string UserName { get; set; }
        /// <summary>
        /// Non-nullable, so a record whose date was never set holds DateTime.MinValue here rather
        /// than null.
        /// </summary>
        public DateTime FechaModificacion { get; set; }
    }
}
