/*
 * Header with a client, dates and description, whose SaldoItem collection holds the debit and
 * credit lines; the collection starts null.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class Saldo
    {
        public int SaldoId { get; set; }
        public virtual Cliente Cliente { get; set; }
        public DateTime FechaCreacion { get; set; }
        public virtual ICollection<SaldoItem> SaldoItem { get; set; }
        public int ClienteId { get; set; }
        public DateTime FechaEmision { get; set; }
        public string Descripcion { get; set; }
    }
}
