/*
 * Balance snapshot of one good in one warehouse for a company period and month. It holds previous
 * quantity and unit value, incoming and outgoing quantities and values, and the resulting
 * quantity, amount and unit values. Every figure is a stored decimal, and nothing here derives
 * CantidadSaldo or MontoSaldo from the others, so the code writing a row must compute them
 * together.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class MovimientoAlmacenSaldo
    {
        public int MovimientoAlmacenSaldoId { get; set; }
        /// <summary>
        /// Plain id with no navigation here, unlike BienServicio and PeriodoEmpresa.
        /// </summary>
        public int AlmacenId { get; set; }
        public virtual BienServicio BienServicio { get; set; }
        public int BienServicioId { get; set; }
        public decimal CantidadAnterior { get; set; }
        public decimal CantidadIngreso { get; set; }
        public decimal CantidadIngresoAnterior { get; set; }
        public decimal CantidadSaldo { get; set; }
        public decimal CantidadSalida { get; set; }
        public decimal CantidadSalidaSaldo { get; set; }
        public DateTime FechaCreacion { get; set; }
        public int MesContableId { get; set; }
        public decimal MontoSaldo { get; set; }
        public decimal MontoSalidaSaldo { get; set; }
        public virtual PeriodoEmpresa PeriodoEmpresa { get; set; }
        public int PeriodoEmpresaId { get; set; }
        public int UsuarioCreacionId { get; set; }
        public decimal ValorIngreso { get; set; }
        public decimal ValorIngresoAnterior { get; set; }
        public decimal ValorSalida { get; set; }
        public decimal ValorUnitAnterior { get; set; }
        public decimal ValorUnitSaldo { get; set; }
        public decimal ValorUnitSalida { get; set; }
        public decimal ValorUnitSalidaSaldo { get; set; }
        public decimal ValorUnitario { get; set; }
    }
}
