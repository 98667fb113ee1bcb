/*
 * Repository contract for SorteoPayment that adds creation returning the payment, a listing by
 * parameter dictionary and a lookup by sorteoPaymentId.
 */
using belriVex.Domain;
using belriVex.Infra.Factory;
using System.Collections.Generic;

namespace belriVex.Repositories.Contracts
{
    public interface ISorteoPaymentRepository : IRepositoryBase<SorteoPayment>
    {
        SorteoPayment CreateSorteoPayment(SorteoPayment sorteoPayment);
        IEnumerable<SorteoPayment> ListarSorteoPayment(Dictionary<string, object> parameters);
        SorteoPayment GetSorteoPayment(int sorteoPaymentId);
    }
}
