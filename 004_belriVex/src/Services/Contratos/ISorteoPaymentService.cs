/*
 * Extends the SorteoPaymentDTO entity service with CreateSorteoPayment, which returns a
 * SorteoPaymentDTO, a dictionary-driven list and a lookup by integer id.
 */
using belriVex.Infra.Factory;
using belriVex.Transport;
using System.Collections.Generic;

namespace belriVex.Services.Contratos
{
    public interface ISorteoPaymentService : IEntityServiceBase<SorteoPaymentDTO>
    {
        SorteoPaymentDTO CreateSorteoPayment(SorteoPaymentDTO sorteoPayment);
        IEnumerable<SorteoPaymentDTO> ListarSorteoPayment(Dictionary<string, object> parameters);
        SorteoPaymentDTO GetSorteoPayment(int sorteoPaymentId);
    }
}
