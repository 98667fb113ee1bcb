/*
 * Repository contract for Pais that adds nothing to IRepositoryBase.
 */
using belriVex.Domain;
using System;
using System.Collections.Generic;
using belriVex.Infra.Factory;

namespace belriVex.Repositories
{
    public interface IPaisRepository : IRepositoryBase<Pais>
    {
    }
}
