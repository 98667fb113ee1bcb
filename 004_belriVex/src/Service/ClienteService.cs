/*
 * Maps client records between ClienteDTO and the Domain.Cliente entity with the static AutoMapper
 * Mapper, and sends each operation to the one IClienteRepository held in proveedorRepository.
 * Reads call the repository first and then map to DTOs; some also add addresses and contacts or
 * pick the fiscal address. Writes map the DTO to the domain entity first. Create and the two
 * import methods run their repository call inside a TransactionScope. ExportCliente reuses the
 * ListarCliente query to build an .xlsx sheet with NPOI and returns its bytes. Every catch block
 * rethrows, so callers see the repository or mapping error.
 */
using AutoMapper;
using belriVex.Domain;
using belriVex.Infra.Factory;
using belriVex.Repositories;
using belriVex.Repositories.Contracts;
using belriVex.Services.Contratos;
using belriVex.Transport;
using belriVex.Transport.StoreProcedure;
using NLog;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using NPOI.XSSF.UserModel;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Transactions;

namespace belriVex.Service
{
    public partial class ClienteService : IEntityServiceBase<Transport.ClienteDTO>, IClienteService
    {
        /// <summary>
        /// Every repository call in this class goes through this field, including the
        /// client-specific insert, update, import and photo operations.
        /// </summary>
        private readonly IClienteRepository proveedorRepository;
        private readonly IDocumentoIdentidadRepository documentoIdentidadRepository;

        public ClienteService(IClienteRepository proveedorRepository, IDocumentoIdentidadRepository documentoIdentidadRepository)
        {
            this.proveedorRepository = proveedorRepository;
            this.documentoIdentidadRepository = documentoIdentidadRepository;
        }

        public void Create(ClienteDTO entity)
        {
            try
            {
                // Insert runs inside an ambient transaction. If it throws, Complete is never
                // reached and disposing the scope rolls the work back.
                using (var scope = new TransactionScope())
                {
                    Domain.Cliente proveedor = Mapper.Map<Domain.Cliente>(entity);


                    proveedorRepository.Insert(proveedor);

                    scope.Complete();
                }
            }
            catch (Exception)
            {

                throw;
            }
        }

        public void Update(ClienteDTO entity)
        {
            try
            {
                // Unlike Create, no TransactionScope is opened here, and the mapped entity goes
                // straight to the repository's Update.
                Domain.Cliente proveedor = Mapper.Map<Domain.Cliente>(entity);


                proveedorRepository.Update(proveedor);
            }
            catch (Exception)
            {

                throw;
            }
        }

        public void Delete(ClienteDTO entity)
        {
            throw new NotImplementedException();
        }

        public ClienteDTO GetById(int id)
        {
            try
            {
                var data = proveedorRepository.GetById(id);
                return Mapper.Map<Transport.ClienteDTO>(data);
            }
            catch (Exception)
            {
                throw;
            }
        }


        public List<ClienteDTO> SearchFor(Dictionary<string, object> parametersList, string orderBy)
        {
            // Forwards with pageCount 0; the repository decides what that page count means.
            return SearchFor(parametersList, 0, orderBy);
        }

        public List<ClienteDTO> SearchFor(Dictionary<string, object> parametersList, int pageCount, string orderBy)
        {
            try
            {
                var data = proveedorRepository.SearchFor(parametersList, pageCount, orderBy);
                var dataDTO = Mapper.Map<List<Domain.Cliente>, List<Transport.ClienteDTO>>(data);

                return dataDTO.ToList();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Runs the unordered, page-0 search through the overloads above and keeps only the first
        /// match. For three matching rows it returns the first one in repository order, and for
        /// none it returns null.
        /// </summary>
        public ClienteDTO SearchFor(Dictionary<string, object> parameterList)
        {
            var list = SearchFor(parameterList, string.Empty);
            if (list.Count == 0)
                return null;

            return list[0];
        }

        public void Insert(ClienteDTO entity)
        {
            throw new NotImplementedException();
        }


        public async Task<IEnumerable<ClienteDTO>> ListarProveedor(string query)
        {
            try
            {
                List<ClienteDTO> listDto = new List<ClienteDTO>();
                var list = await proveedorRepository.ListarProveedor(query);
                var proveedorDTOs = Mapper.Map<IEnumerable<Domain.Cliente>, IEnumerable<Transport.ClienteDTO>>(list);
                list.ToList().ForEach(d =>
                {
                    ClienteDTO map = Mapper.Map<ClienteDTO>(d);
                    listDto.Add(map);
                });
                return listDto.ToList();
            }
            catch (Exception)
            {

                throw;
            }
        }

        /// <summary>
        /// Unlike the query overload, each client is mapped and then its Direccion and Contacto
        /// collections are mapped and appended to the DTO's DireccionDTOList and ContactoDTOList.
        /// </summary>
        public async Task<IEnumerable<ClienteDTO>> ListarProveedor(int id)
        {
            try
            {
                List<ClienteDTO> listDto = new List<ClienteDTO>();
                var list = await proveedorRepository.ListarProveedor(id);
                list.ToList().ForEach(d =>
                {
                    ClienteDTO map = Mapper.Map<ClienteDTO>(d);
                    // Count() is called on both collections, so the repository must return them
                    // non-null; the check only skips empty ones. The DTO lists must already exist
                    // after mapping for AddRange to work.
                    if(d.Direccion.Count()>0)
                    {
                         map.DireccionDTOList.AddRange(Mapper.Map<IEnumerable<DireccionCliente>, IEnumerable<DireccionClienteDTO>>(d.Direccion));
                    }
                    if (d.Contacto.Count() > 0)
                    {
                        map.ContactoDTOList.AddRange(Mapper.Map<IEnumerable<Contacto>, IEnumerable<ContactoDTO>>(d.Contacto));
                    }
                    listDto.Add(map);
                });
                return listDto;
            }
            catch (Exception)
            {

                throw;
            }
        }

        public async Task<ClienteDTO> BuscarProveedor(int id)
        {
            try
            {
                var response = await proveedorRepository.BuscarProveedor(id);
                var proveedorDTO = Mapper.Map<ClienteDTO>(response);
                // Keeps only the first address whose Fiscal flag is the string "1" and copies just
                // its id and name; if there is none, DireccionDTO is null. The repository result
                // must be non-null, since Direccion is read from it.
                proveedorDTO.DireccionDTO = response.Direccion.Where(x => x.Fiscal == "1").Select(x => new DireccionClienteDTO() { DireccionId = x.DireccionId, NombreDireccion = x.NombreDireccion }).FirstOrDefault();
                return proveedorDTO;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

     

        /// <summary>
        /// Rejects duplicates before inserting. The lookup keys are the DTO's TipoCliente under
        /// "tipoProveedor" and the mapped NumeroDocumento under "numeroDocumento".
        /// </summary>
        public ClienteDTO InsertarCliente(ClienteDTO entity)
        {
            try
            {
                var response = Mapper.Map<Domain.Cliente>(entity);
                Dictionary<string, object> clienteDic = new Dictionary<string, object>();
                clienteDic.Add("tipoProveedor", entity.TipoCliente);
                clienteDic.Add("numeroDocumento", response.NumeroDocumento);

                var searchSimilarClient = proveedorRepository.GetProveedor(clienteDic);
                // Any match, whatever its other fields, stops the insert with an
                // ApplicationException before anything is written.
                if (searchSimilarClient != null)
                {
                    throw new ApplicationException("El cliente con el numero RUC o DNI ya encuentra registrado...");
                }

                // Contacts go to the repository as a separate argument, while addresses are
                // attached to the domain entity itself. The returned DTO is mapped from whatever
                // the repository's InsertarCliente returns.
                var contac = Mapper.Map<IEnumerable<ContactoDTO>, IEnumerable<Contacto>>(entity.ContactoDTOList);
                response.Direccion = Mapper.Map<List<DireccionClienteDTO>, List<DireccionCliente>>(entity.DireccionDTOList);
                var proveedorDTO = Mapper.Map<ClienteDTO>(proveedorRepository.InsertarCliente(response, contac));
                return proveedorDTO;
            }
            catch (Exception e)
            {

                throw e;
            }
        }

        public ClienteDTO ActualizarCliente(ClienteDTO entity)
        {
            try
            {
                var response = Mapper.Map<Domain.Cliente>(entity);
                // The returned DTO is mapped from the repository's result, not copied from the
                // input entity.
                var proveedorDTO = Mapper.Map<ClienteDTO>(proveedorRepository.ActualizarCliente(response));

                return proveedorDTO;
            }
            catch (Exception)
            {

                throw;
            }
        }

        public async Task<IEnumerable<ClienteDTO>> BuscarPorRuc(string ruc)
        {
            try
            {
                List<ClienteDTO> listDto = new List<ClienteDTO>();
                var list = await proveedorRepository.BuscarPorRuc(ruc);
                list.ToList().ForEach(d =>
                {
                   ClienteDTO proveedorDTO = Mapper.Map<ClienteDTO>(d);
                    // Uses the same fiscal-address pick as BuscarProveedor: the first address with
                    // Fiscal equal to "1", id and name only.
                    proveedorDTO.DireccionDTO = d.Direccion.Where(x => x.Fiscal == "1").Select(x => new DireccionClienteDTO() { DireccionId = x.DireccionId, NombreDireccion = x.NombreDireccion }).FirstOrDefault();

                    // NombreVia is replaced by the fiscal address name when one exists. A client
                    // mapped with NombreVia "X" and a fiscal address named "Y" comes back with
                    // "Y"; without a fiscal address it keeps "X".
                    proveedorDTO.NombreVia = proveedorDTO.DireccionDTO != null ? proveedorDTO.DireccionDTO.NombreDireccion : proveedorDTO.NombreVia;
                    listDto.Add(proveedorDTO);
                });
                return listDto.ToList();
            }
            catch (Exception)
            {

                throw;
            }
        }

        /// <summary>
        /// Synchronous, unlike the other list queries. The repository result is enumerated and each
        /// element is mapped to a DTO.
        /// </summary>
        public IEnumerable<ClienteDTO> BuscarPorCodigo(int id)
        {
            try
            {
                List<ClienteDTO> listDto = new List<ClienteDTO>();
                var list = proveedorRepository.BuscarPorCodigo(id);
                list.ToList().ForEach(d =>
                {
                    ClienteDTO proveedorDTO = Mapper.Map<ClienteDTO>(d);
                    listDto.Add(proveedorDTO);
                });
                return listDto.ToList();
            }
            catch (Exception)
            {

                throw;
            }
        }

        public void Insert(List<ClienteDTO> entity)
        {
            throw new NotImplementedException();
        }

        public async Task<IEnumerable<ClienteDTO>> ListarProveedor(Dictionary<string, object> parameters)
        {
            try
            {
                List<ClienteDTO> listDto = new List<ClienteDTO>();
                var list = await proveedorRepository.ListarProveedor(parameters);
                list.ToList().ForEach(d =>
                {
                    ClienteDTO proveedorDTO = Mapper.Map<ClienteDTO>(d);
                    listDto.Add(proveedorDTO);
                });
                return listDto.ToList();
            }
            catch (Exception)
            {

                throw;
            }
        }

        public ClienteDTO GetCliente(Dictionary<string, object> parameters)
        {
            try
            {
                // Returns the single client the repository finds for these filters, mapped to a
                // DTO.
                var response = proveedorRepository.GetCliente(parameters);

                return Mapper.Map<ClienteDTO>(response);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public ClienteDTO ActualizarPhoto(ClienteDTO clienteDTO)
        {
            try
            {
                // Sends the whole mapped entity to the repository's photo update and returns the
                // DTO mapped from its result.
                Domain.Cliente proveedor = Mapper.Map<Domain.Cliente>(clienteDTO);
                var response = Mapper.Map<ClienteDTO>(proveedorRepository.ActualizarPhoto(proveedor));
                return response;
            }
            catch (Exception)
            {

                throw;
            }
        }

        public async Task<IEnumerable<ClienteDTO>> ListarCliente(Dictionary<string, object> parameters)
        {
            try
            {
                List<ClienteDTO> listDto = new List<ClienteDTO>();
                var list =await proveedorRepository.ListarCliente(parameters);
                list.ToList().ForEach(d =>
                {
                    ClienteDTO proveedorDTO = Mapper.Map<ClienteDTO>(d);
                    listDto.Add(proveedorDTO);
                });
                return listDto.ToList();
            }
            catch (Exception)
            {

                throw;
            }
        }
        public async Task<byte[]> ExportCliente(Dictionary<string, object> parameters)
        {
            try
            {
                byte[] bytes = null;
                // The rows come straight from the repository's domain objects, not from the DTOs
                // that ListarCliente in this service produces.
                var response=await proveedorRepository.ListarCliente(parameters);
                var stream = new MemoryStream();
                // Layout: row 0 holds the title merged across columns 0 to 10, row 1 stays empty,
                // row 2 holds the seven headers, and data starts at row 3. The title and header
                // cells share one bold, centred, medium-bordered style.
                IWorkbook workbook = new XSSFWorkbook();
                ISheet excelSheet1 = workbook.CreateSheet("DATOS DE CLIENTES");


                var font = workbook.CreateFont();
                ICellStyle style = workbook.CreateCellStyle();
                font.IsBold = true;
                style.SetFont(font);
                style.Alignment = HorizontalAlignment.Center;
                style.BorderLeft = BorderStyle.Medium;
                style.BorderTop = BorderStyle.Medium;
                style.BorderRight = BorderStyle.Medium;
                style.BorderBottom = BorderStyle.Medium;

                var headerText = new[] { "RUC/DNI", "DENOMINACION O RAZON SOCIAL ", "NOMBRES", "APELLIDO PATERNO", "APELLIDO MATERNO", "DIRECCION", "DISTRITO " };
                CellRangeAddress merge = new CellRangeAddress(0, 0, 0, 10);
                excelSheet1.AddMergedRegion(merge);


                excelSheet1.CreateRow(0).CreateCell(0, CellType.String).SetCellValue("DATOS DE CLIENTES");
                excelSheet1.GetRow(0).GetCell(0).CellStyle = style;
                excelSheet1.SetColumnWidth(0, 8700);

                IRow headerRow = excelSheet1.CreateRow(2);
                int rowHIndex = 0;
                headerText.ToList().ForEach(x =>
                {
                    ICell header = headerRow.CreateCell(rowHIndex);
                    excelSheet1.AutoSizeColumn(rowHIndex);

                    // NPOI widths are in 1/256ths of a character, so 4900 is about 19 characters.
                    // Because it is set after AutoSizeColumn, this is the width that remains.
                    excelSheet1.SetColumnWidth(rowHIndex, 4900);
                    excelSheet1.GetRow(2).GetCell(rowHIndex).CellStyle = style;

                    header.SetCellValue(x);
                    ++rowHIndex;
                });
                int rowIndex = 3;
                // Six cells are written per row, so the DISTRITO header column stays empty.
                foreach (var item in response)
                {

                    // headerRow is reused as the current data row. For two clients, rows 3 and 4
                    // are written and rowIndex ends at 5.
                    headerRow = excelSheet1.CreateRow(rowIndex);
                    headerRow.CreateCell(0).SetCellValue(item.NumeroDocumento);
                    headerRow.CreateCell(1).SetCellValue(item.RazonSocial);
                    headerRow.CreateCell(2).SetCellValue(item.Nombres);
                    headerRow.CreateCell(3).SetCellValue(item.ApellidoPaterno);
                    headerRow.CreateCell(4).SetCellValue(item.ApellidoMaterno);
                    headerRow.CreateCell(5).SetCellValue(item.NombreVia);
                    ++rowIndex;
                }


                // Write serializes the whole workbook into the MemoryStream. ToArray still works
                // after Close, because a closed MemoryStream keeps its buffer.
                workbook.Write(stream);
                stream.Close();

                await Task.Run(()=>
                {
                    bytes = stream.ToArray();
                });
                return bytes;
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Maps the whole list and imports it with one call to the repository's ImportarCliente
        /// inside a TransactionScope. The input list is returned as given, not data read back from
        /// storage.
        /// </summary>
        public async Task<List<ClienteDTO>> ImportarProveedor(List<ClienteDTO> entidads)
        {
            try
            {
                using (var scope = new TransactionScope(belriVex.Common.FlujoTransaccion.Asincrono))
                {


                    BienAlmacenStoreModel entity = new BienAlmacenStoreModel();
                    List<Domain.Cliente> padremaps = Mapper.Map<List<ClienteDTO>, List<Domain.Cliente>>(entidads);
                   await proveedorRepository.ImportarCliente(padremaps);
                    // Complete runs only after the awaited import finishes. An exception skips it,
                    // and the scope rolls back when disposed.
                    scope.Complete();
                }
                
                return entidads;
            }
            catch (Exception e)
            {
                throw e;
            }

          
        }

        /// <summary>
        /// Same steps as ImportarProveedor: one mapped batch, one repository ImportarCliente call,
        /// and the input list returned unchanged.
        /// </summary>
        public async Task<List<ClienteDTO>> ImportarCliente(List<ClienteDTO> entidads)
        {
            try
            {
                using (var scope = new TransactionScope(belriVex.Common.FlujoTransaccion.Asincrono))
                {


                    BienAlmacenStoreModel entity = new BienAlmacenStoreModel();
                    List<Domain.Cliente> padremaps = Mapper.Map<List<ClienteDTO>, List<Domain.Cliente>>(entidads);
                    await proveedorRepository.ImportarCliente(padremaps);
                    scope.Complete();
                }

                return entidads;
            }
            catch (Exception e)
            {
                throw e;
            }


        }

    }
}
