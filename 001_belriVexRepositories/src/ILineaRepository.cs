/*
 * Repository contract for Linea that adds nothing to IRepositoryBase.
 */
using System;
using System.Collections.Generic;
using belriVex.Domain;
using belriVex.Infra.Factory;

namespace belriVex.Repositories
{
    public interface ILineaRepository : IRepositoryBase<Linea>
    {
    }
}
