using belriVex.Domain;
using belriVex.Infra.Factory;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace belriVex.Repositories.Contracts
{
    public interface IEmpresaRepository : IRepositoryBase<Empresa>
    {
        void CreateEmpresa(Empresa empresa);
        Empresa GetEmpresa(Dictionary<string, object> parameters);
        /// <summary>
        /// Free-text lookup on name, business name and RUC, for type-ahead lists.
        /// </summary>
        Task<IEnumerable<Empresa>> ListarEmpresa(string query);
        IEnumerable<Empresa> ListarEmpresa(Dictionary<string, object> parameters);
        void UpdateEmpresa(Empresa empresa);
    }
}
