using belriVex.Repositories;

namespace belriVex.Service
{
    /// <summary>
    /// Accounting months; the sales repositories read MesContable themselves, so nothing is
    /// exposed yet.
    /// </summary>
    public class MesContableService : IMesContableService
    {
        private readonly IMesContableRepository mesContableRepository;

        public MesContableService(IMesContableRepository mesContableRepository)
        {
            this.mesContableRepository = mesContableRepository;
        }
    }
}
