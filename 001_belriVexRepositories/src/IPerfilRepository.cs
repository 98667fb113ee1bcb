/*
 * Repository contract for Perfil: IRepositoryBase plus a List returned by a named-parameter
 * filter.
 */
using System;
using System.Collections.Generic;
using belriVex.Infra.Factory;
using belriVex.Domain;

namespace belriVex.Repositories
{
    public interface IPerfilRepository : IRepositoryBase<Perfil>
    {
        List<Perfil> ListarPerfil(Dictionary<string, object> parameters);
    }
}
