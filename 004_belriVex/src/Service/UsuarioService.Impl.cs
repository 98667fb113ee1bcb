/*
 * Lists user accounts with their session data and checks passwords, both over one generic Usuario
 * repository. ListarUsuario loads every user, narrows the list in memory and maps each remaining
 * row through Sesion. ValidateUser loads one user by id and compares hashes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AutoMapper;
using belriVex.Domain;
using belriVex.Infra.Factory;
using belriVex.Transport;

namespace belriVex.Service
{
    /// <summary>
    /// User accounts, over the generic repository of Usuario. Passwords are stored as the SHA-256
    /// Base64 hash OldSystemPasswordHasher.HashPassword makes.
    /// </summary>
    public class UsuarioService : IUsuarioService
    {
        private readonly IRepositoryBase<Usuario> usuarioRepository;

        public UsuarioService(IRepositoryBase<Usuario> usuarioRepository)
        {
            this.usuarioRepository = usuarioRepository;
        }

        /// <summary>
        /// Filters (keys case-insensitive): userName (exact, case-insensitive), personalId, estado.
        /// </summary>
        public IEnumerable<UsuarioDTO> ListarUsuario(Dictionary<string, object> parameters)
        {
            // Copying with OrdinalIgnoreCase lets "UserName" or "username" match; null parameters
            // act as no filters.
            var filtros = new Dictionary<string, object>(parameters ?? new Dictionary<string, object>(), StringComparer.OrdinalIgnoreCase);
            // The repository gets an empty filter, so every user is loaded and all filtering below
            // runs in memory.
            IEnumerable<Usuario> list = usuarioRepository.SearchFor(new Dictionary<string, object>(), 0, null);
            if (filtros.ContainsKey("userName"))
            {
                var userName = filtros["userName"].ToString().Trim();
                // Both sides are trimmed and compared ignoring case, so " ADMIN " matches "admin";
                // a null UserName never matches.
                list = list.Where(x => string.Equals(x.UserName?.Trim(), userName, StringComparison.OrdinalIgnoreCase));
            }
            if (filtros.ContainsKey("personalId"))
            {
                var personalId = Convert.ToInt32(filtros["personalId"]);
                list = list.Where(x => x.PersonalId == personalId);
            }
            if (filtros.ContainsKey("estado"))
            {
                var estado = filtros["estado"].ToString();
                // Unlike userName, estado matches exactly and is case-sensitive.
                list = list.Where(x => x.Estado == estado);
            }
            return list.ToList().Select(Sesion).ToList();
        }

        /// <summary>
        /// The user with what a session works with: the warehouse's branch and company, the
        /// branch's open period and the codes of the user's active roles.
        /// </summary>
        private static UsuarioDTO Sesion(Usuario usuario)
        {
            var dto = Mapper.Map<UsuarioDTO>(usuario);
            var sucursal = usuario.Almacen?.Sucursal;
            // Without a warehouse, the ids below become 0 and NumeroRuc becomes null.
            dto.AlmacenId = usuario.AlmacenId ?? 0;
            dto.SucursalId = sucursal?.SucursalId ?? 0;
            dto.EmpresaId = sucursal?.EmpresaId ?? 0;
            dto.NumeroRuc = sucursal?.Empresa?.NumeroRuc;
            // Takes the first period in state "A" in the collection's order, or 0 when there is
            // none.
            dto.PeriodoEmpresaId = sucursal?.PeriodoEmpresa?.Where(p => p.Estado == "A").Select(p => p.PeriodoEmpresaId).FirstOrDefault() ?? 0;
            dto.Roles = (usuario.UsuarioRol ?? new List<UsuarioRol>()).Where(r => r.Estado == "A").Select(r => r.Rol.Codigo).ToList();
            return dto;
        }

        public bool ValidateUser(int usuarioId, string password)
        {
            var usuario = usuarioRepository.GetById(usuarioId);
            // Returns false for an unknown id or a null password; the ordinal comparison makes
            // Base64 case significant.
            return usuario != null && password != null
                && string.Equals(usuario.Password, new OldSystemPasswordHasher(this).HashPassword(password), StringComparison.Ordinal);
        }
    }
}
