/*
 * Repository contract for Atributo: the IRepositoryBase members plus a listing that takes no
 * filter.
 */
using belriVex.Domain;
using belriVex.Infra.Factory;
using System;
using System.Collections.Generic;

namespace belriVex.Repositories.Contracts
{
    public interface IAtributoRepository : IRepositoryBase<Atributo>
    {
        IEnumerable<Atributo> ListarAtributo();
    }
}
