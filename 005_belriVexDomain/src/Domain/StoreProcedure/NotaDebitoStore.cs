using System;
using System.Collections.Generic;

namespace belriVex.Domain.StoreProcedure
{
    /// <summary>
    /// A debit note carries the same header, references and lines as a credit note.
    /// </summary>
    public class NotaDebitoStore : NotaCreditoStore
    {
    }
}
