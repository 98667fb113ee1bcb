/*
 * Describes one user: its user name and status, its linked staff record, the warehouse, branch,
 * company and period keys tied to it, a RUC, and its role names.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Transport
{
    public class UsuarioDTO
    {
        public PersonalDTO PersonalDTO { get; set; }
        public string UserName { get; set; }
        public int UsuarioId { get; set; }
        public int PersonalId { get; set; }
        public string Estado { get; set; }
        public int AlmacenId { get; set; }
        public int SucursalId { get; set; }
        public int EmpresaId { get; set; }
        public int PeriodoEmpresaId { get; set; }
        public string NumeroRuc { get; set; }
        /// <summary>
        /// The role names are plain strings, and the list is null until assigned.
        /// </summary>
        public List<string> Roles { get; set; }
    }
}
