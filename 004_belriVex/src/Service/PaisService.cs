/*
 * Serves countries through the inherited EntityService operations alone, adding nothing of its
 * own.
 */
using belriVex.Domain;
using belriVex.Repositories;
using belriVex.Transport;

namespace belriVex.Service
{
    public class PaisService : EntityService<PaisDTO, Pais>, IPaisService
    {
        public PaisService(IPaisRepository paisRepository) : base(paisRepository)
        {
        }
    }
}
