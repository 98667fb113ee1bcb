/*
 * Defines a vehicle with its plate number, brand, description and a Constancia string.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class Vehiculo
    {
        public int VehiculoId { get; set; }
        public string Constancia { get; set; }
        public string Descripcion { get; set; }
        public string Marca { get; set; }
        public string NumeroPlaca { get; set; }
    }
}
