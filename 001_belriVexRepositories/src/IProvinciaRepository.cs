/*
 * Repository contract for Provincia that adds nothing to IRepositoryBase.
 */
using belriVex.Domain;
using belriVex.Infra.Factory;
using System;
using System.Collections.Generic;

namespace belriVex.Repositories
{
    public interface IProvinciaRepository : IRepositoryBase<Provincia>
    {
    }
}
