/*
 * Carries an accounting entry header for one client, with its date, description and entry lines.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Transport
{
    public class AsientoDTO
    {
        public int AsientoId { get; set; }
        public ClienteDTO ClienteDTO { get; set; }
        public int ClienteId { get; set; }
        public string Descripcion { get; set; }
        public DateTime FechaEmision { get; set; }
        /// <summary>
        /// Starts null, so it must be assigned before lines are added.
        /// </summary>
        public List<AsientoItemDTO> asientoItemDTOs { get; set; }
    }
}
