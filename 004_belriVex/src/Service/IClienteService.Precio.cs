using System.Collections.Generic;
using System.Threading.Tasks;
using System.Web;
using belriVex.Transport;

namespace belriVex.Service
{
    public partial interface IClienteService
    {
        /// <summary>
        /// Reads the uploaded supplier list (.xlsx, first sheet, header row) for the company.
        /// </summary>
        Task<List<ClienteDTO>> ProcesoExcel(HttpPostedFileBase fileBase, int empresaId);
        void InsertarPrecio(List<ClienteDTO> clientes);
    }
}
