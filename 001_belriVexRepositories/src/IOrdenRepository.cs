/*
 * Repository contract for Orden that adds nothing to IRepositoryBase.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using belriVex.Domain;
using belriVex.Infra.Factory;

namespace belriVex.Repositories
{
    public interface IOrdenRepository : IRepositoryBase<Orden>
    {
    }
}
