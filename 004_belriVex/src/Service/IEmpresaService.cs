/*
 * Extends IEntityServiceBase<EmpresaDTO> with text and dictionary listings, a dictionary lookup,
 * and create and update methods that return the resulting EmpresaDTO.
 */
using belriVex.Infra.Factory;
using belriVex.Transport;
using belriVex.Transport.API;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace belriVex.Service
{
    public partial interface IEmpresaService : IEntityServiceBase<EmpresaDTO>
    {
        Task<IEnumerable<EmpresaDTO>> ListarEmpresa(string query);
        IEnumerable<EmpresaDTO> ListarEmpresa(Dictionary<string, object> parameters);
        EmpresaDTO GetEmpresa(Dictionary<string, object> parameters);
        EmpresaDTO CreateEmpresa(EmpresaDTO empresaDTO);
        EmpresaDTO UpdateEmpresa(EmpresaDTO empresaDTO);
        /// <summary>
        /// These two take EmpresaDto from the Transport.API namespace, a different type from
        /// EmpresaDTO, and return nothing.
        /// </summary>
        void InsertEmpresa(EmpresaDto empresa);
        void UpdateApiEmpresa(EmpresaDto empresa);
    }
}
