/*
 * Carries only a nested branch DTO, which stays null until a caller sets it.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Transport
{
    public class PeriodoEmpresaDTO
    {
        public SucursalDTO SucursalDTO { get; set; }
    }
}
