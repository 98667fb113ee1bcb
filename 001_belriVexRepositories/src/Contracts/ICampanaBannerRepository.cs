/*
 * Repository contract for CampanaBanner: the IRepositoryBase members plus an asynchronous listing
 * filtered by a dictionary of named parameters.
 */
using belriVex.Domain;
using belriVex.Infra.Factory;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace belriVex.Repositories.Contracts
{
    public interface ICampanaBannerRepository : IRepositoryBase<CampanaBanner>
    {
        Task<IEnumerable<CampanaBanner>> ListarBannerAsync(Dictionary<string,object> parameters);
    }
}
