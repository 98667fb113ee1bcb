/*
 * Records one client's payment toward a draw, keyed by SorteoId with an optional nested SorteoDTO.
 * Opcion is an int while Opciones is a string, so the chosen option and the options text travel in
 * different forms. The nested client object is typed ClienteDTO but named ProveedorDTO.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Transport
{
    public class SorteoPaymentDTO
    {
        public int Alternativa { get; set; }
        public int Asierto { get; set; }
        public int ClienteId { get; set; }
        public decimal Costo { get; set; }
        public DateTime FechaCreacion { get; set; }
        public string Direccion { get; set; }
        public string NumeroRuc { get; set; }
        public int Opcion { get; set; }
        public string Opciones { get; set; }
        public ClienteDTO ProveedorDTO { get; set; }
        public SorteoDTO SorteoDTO { get; set; }
        public int SorteoId { get; set; }
        public int SorteoPaymentId { get; set; }
    }
}
