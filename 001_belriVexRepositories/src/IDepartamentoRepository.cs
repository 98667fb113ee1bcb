/*
 * Repository contract for Departamento that adds nothing to IRepositoryBase.
 */
using belriVex.Domain;
using belriVex.Infra.Factory;
using System;
using System.Collections.Generic;

namespace belriVex.Repositories
{
    public interface IDepartamentoRepository : IRepositoryBase<Departamento>
    {
    }
}
