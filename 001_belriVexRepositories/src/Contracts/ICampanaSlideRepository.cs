/*
 * Repository contract for CampanaSlide: the IRepositoryBase members plus an asynchronous listing
 * filtered by named parameters.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using belriVex.Domain;
using belriVex.Infra.Factory;

namespace belriVex.Repositories.Contracts
{
    public interface ICampanaSlideRepository : IRepositoryBase<CampanaSlide>
    {
        Task<IEnumerable<CampanaSlide>> ListarSlideAsync(Dictionary<String, Object> parameters);
    }
}
