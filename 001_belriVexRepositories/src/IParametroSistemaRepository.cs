/*
 * Repository contract for ParametroSistema: two GetParametroSistema overloads each return one
 * record, looked up by a codigo string or by named parameters.
 */
using belriVex.Domain;
using belriVex.Infra.Factory;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace belriVex.Repositories
{
    public interface IParametroSistemaRepository : IRepositoryBase<ParametroSistema>
    {
        ParametroSistema GetParametroSistema(string codigo);
        ParametroSistema GetParametroSistema(Dictionary<string,object> parameters);
    }
}
