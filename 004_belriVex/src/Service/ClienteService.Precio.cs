using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Web;
using belriVex.Repositories;
using belriVex.Repositories.Contracts;
using belriVex.Transport;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;

namespace belriVex.Service
{
    public partial class ClienteService
    {
        /// <summary>
        /// One ClienteDTO per filled row after the header: column A NumeroDocumento, column B
        /// RazonSocial; EmpresaId is the given company.
        /// </summary>
        private readonly ITipoProveedorRepository tipoProveedorRepository;

        /// <summary>
        /// The container builds the service with the person types as well, which the supplier import needs.
        /// </summary>
        public ClienteService(IClienteRepository proveedorRepository, IDocumentoIdentidadRepository documentoIdentidadRepository,
            ITipoProveedorRepository tipoProveedorRepository)
            : this(proveedorRepository, documentoIdentidadRepository)
        {
            this.tipoProveedorRepository = tipoProveedorRepository;
        }

        public Task<List<ClienteDTO>> ProcesoExcel(HttpPostedFileBase fileBase, int empresaId)
        {
            var clientes = new List<ClienteDTO>();
            var formatter = new DataFormatter();
            var sheet = new XSSFWorkbook(fileBase.InputStream).GetSheetAt(0);
            for (int i = sheet.FirstRowNum + 1; i <= sheet.LastRowNum; i++)
            {
                var row = sheet.GetRow(i);
                var numeroDocumento = row == null ? null : formatter.FormatCellValue(row.GetCell(0))?.Trim();
                if (string.IsNullOrEmpty(numeroDocumento))
                {
                    continue;
                }
                clientes.Add(new ClienteDTO
                {
                    NumeroDocumento = numeroDocumento,
                    RazonSocial = formatter.FormatCellValue(row.GetCell(1))?.Trim(),
                    EmpresaId = empresaId,
                    // Suppliers, as ProveedorController saves them: an 11-digit number is a company's RUC
                    // (document code 6, person type 002), any other a person's DNI (code 1, type 001).
                    TipoCliente = "P",
                    DocumentoIdentidadId = documentoIdentidadRepository.GetDocumentoIdentidad(
                        new Dictionary<string, object> { { "codigo", numeroDocumento.Length == 11 ? "6" : "1" } }).DocumentoIdentidadId,
                    TipoPersonaId = tipoProveedorRepository.GetTipoProveedor(
                        new Dictionary<string, object> { { "codigo", numeroDocumento.Length == 11 ? "002" : "001" } }).TipoPersonaId
                });
            }
            return Task.FromResult(clientes);
        }

        /// <summary>
        /// Saves the rows read by ProcesoExcel through the supplier import, in one transaction.
        /// </summary>
        public void InsertarPrecio(List<ClienteDTO> clientes)
        {
            Task.Run(() => ImportarProveedor(clientes)).GetAwaiter().GetResult();
        }
    }
}
