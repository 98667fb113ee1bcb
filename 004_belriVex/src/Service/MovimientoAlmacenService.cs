/*
 * Turns warehouse movement DTOs into MovimientoAlmacen domain objects with AutoMapper and passes
 * them to IMovimientoAlmacenRepository for inventory counts, stock entries and exits, and
 * transfers between warehouses. Each insert first asks the correlative repository for the next
 * document code, keyed by a table code plus warehouse, branch and company period. It then writes
 * the movement inside a TransactionScope that is completed only after the repository call returns.
 * The two Excel imports match spreadsheet rows to the warehouse's goods by commercial code, build
 * the detail lines themselves and fill the header with defaults looked up by code. Query, approval
 * and update methods only map, delegate and rethrow.
 */
using belriVex.Domain;
using belriVex.Domain.StoreProcedure;
using belriVex.Infra.Factory;
using belriVex.Repositories;
using belriVex.Transport;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using belriVex.Transport.StoreProcedure;
using System.Transactions;
using AutoMapper;
using NLog;

namespace belriVex.Service
{
    public class MovimientoAlmacenService : IEntityServiceBase<MovimientoAlmacenDTO>, IMovimientoAlmacenService
    {
        #region Fields
        /// <summary>
        /// Repositories are injected once and kept read-only; the catalogue ones (state, currency,
        /// movement type, operation type, tax) are used only to turn fixed codes into foreign-key
        /// ids during the Excel imports.
        /// </summary>
        private readonly IMovimientoAlmacenRepository movimientoAlmacenRepository;
			readonly IPeriodoCorrelativoRepository periodoCorrelativoRepository;
		readonly IEstadoOperacionRepository estadoOperacionRepository;
		readonly IBienAlmacenRepository bienAlmacenRepository;
		readonly IMonedaRepository monedaRepository;
		readonly ITipoMovimientoRepository tipoMovimientoRepository;
		readonly ITipoOperacionRepository tipoOperacionRepository;
		readonly IImpuestoRepository impuestoRepository;
		/// <summary>
		/// A single static NLog logger is shared by every instance; only some methods log before
		/// rethrowing, and the imports also write trace entries around the repository call.
		/// </summary>
		private static Logger logger = LogManager.GetCurrentClassLogger();
			#endregion

		#region Constructors
        /// <summary>
        /// Stores each dependency as given, with no null checks, so a missing registration surfaces
        /// only when a method first touches that repository.
        /// </summary>
        public MovimientoAlmacenService(IMovimientoAlmacenRepository movimientoAlmacenRepository,
					IPeriodoCorrelativoRepository periodoCorrelativoRepository,
					IEstadoOperacionRepository estadoOperacionRepository,
					IBienAlmacenRepository bienAlmacenRepository,
					IMonedaRepository monedaRepository,
					ITipoMovimientoRepository tipoMovimientoRepository,
					ITipoOperacionRepository tipoOperacionRepository,
					IImpuestoRepository impuestoRepository
    )
        {
            this.movimientoAlmacenRepository = movimientoAlmacenRepository;
			this.periodoCorrelativoRepository = periodoCorrelativoRepository;
			this.estadoOperacionRepository = estadoOperacionRepository;
			this.bienAlmacenRepository = bienAlmacenRepository;
			this.monedaRepository = monedaRepository;
			this.tipoMovimientoRepository = tipoMovimientoRepository;
			this.tipoOperacionRepository = tipoOperacionRepository;
			this.impuestoRepository = impuestoRepository;
		}

		/// <summary>
		/// Maps the header and, separately, OrderItemList into the detail collection, because the
		/// detail lines come from a differently named DTO property; the DTO is returned as
		/// received, without values written back by the repository.
		/// </summary>
		public async Task<MovimientoAlmacenDTO> ActualizarIventario(MovimientoAlmacenDTO ordenDTO)
		{
			try
			{
				MovimientoAlmacen movimiento = Mapper.Map<MovimientoAlmacen>(ordenDTO);

				movimiento.MovimientoAlmacenBien = Mapper.Map<List<MovimientoAlmacenBien>>(ordenDTO.OrderItemList);

				await movimientoAlmacenRepository.ActualizarIventario(movimiento);

				return ordenDTO;
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		public async Task ActualizarTransferencia(MovimientoAlmacenDTO movimiento)
		{
			try
			{
				// This dictionary is built but never passed on; the update goes straight to the
				// repository with the mapped entity.
				Dictionary<string, object> dicTipoMov = new Dictionary<string, object>();
				dicTipoMov.Add("tabla", "0007");

				MovimientoAlmacen movimientoAlmacen = Mapper.Map<MovimientoAlmacen>(movimiento);

				movimientoAlmacen.MovimientoAlmacenBien = Mapper.Map<List<MovimientoAlmacenBien>>(movimiento.OrderItemList);

				await movimientoAlmacenRepository.ActualizarTransferencia(movimientoAlmacen);
			}
			catch (Exception ex)
			{
				logger.Error(ex);
				throw ex;
			}
		}

		public async Task<MovimientoAlmacenDTO> AprobarInventario(int movimientoAlmacenId)
		{
			try
			{
				// The approval works on the id alone, and the method returns an empty new DTO
				// rather than the approved record, so callers get no data back from it.
				await movimientoAlmacenRepository.AprobarInventario(movimientoAlmacenId);

				return new MovimientoAlmacenDTO();
			}
			catch (Exception ex)
			{
				logger.Error(ex);
				throw ex;
			}
		}

		/// <summary>
		/// The DTO carries the state as a code, while the entity needs its id, so the state row is
		/// looked up by code first; if the lookup finds nothing, reading EstadoOperacionId throws
		/// and the transfer is not approved.
		/// </summary>
		public async Task AprobarTransferencia(MovimientoAlmacenDTO movimiento)
		{
			try
			{
				Dictionary<string, object> parameters = new Dictionary<string, object>();
				parameters.Add("codigo", movimiento.EstadoOperacion);

				EstadoOperacion estadoOperacion = estadoOperacionRepository.GetEstadoOperacion(parameters);

				MovimientoAlmacen movimientoAlmacen = Mapper.Map<MovimientoAlmacen>(movimiento);
				// Overrides whatever state id the mapping produced with the one resolved from the
				// code, so the order of these two lines matters.
				movimientoAlmacen.EstadoOperacionId = estadoOperacion.EstadoOperacionId;
				movimientoAlmacen.MovimientoAlmacenBien = Mapper.Map<List<MovimientoAlmacenBien>>(movimiento.OrderItemList);

				await movimientoAlmacenRepository.AprobarTransferencia(movimientoAlmacen);
			}
			catch (Exception ex)
			{
				logger.Error(ex);
				throw ex;
			}
		}

		public async Task<MovimientoAlmacenDTO> BuscarInventarioId(int id)
		{
			try
			{
				// Awaits the repository and maps its result; a null entity passes through the
				// mapper, and what that returns depends on the mapping configuration.
				return Mapper.Map<MovimientoAlmacenDTO>(await movimientoAlmacenRepository.BuscarInventarioId(id));
			}
			catch (Exception ex)
			{
				logger.Error(ex);
				throw ex;
			}
		}

		public async Task<MovimientoAlmacenDTO> BuscarMovimientoId(int id)
		{
			try
			{
				return Mapper.Map<MovimientoAlmacenDTO>(await movimientoAlmacenRepository.BuscarMovimientoId(id));
			}
			catch (Exception ex)
			{
				logger.Error(ex);
				throw ex;
			}
		}

		public async Task<MovimientoAlmacenDTO> BuscarTransferenciaId(int id)
		{
			try
			{
				// Loads the record through the repository's BuscarInventarioId and maps it to a
				// DTO.
				return Mapper.Map<MovimientoAlmacenDTO>(await movimientoAlmacenRepository.BuscarInventarioId(id));
			}
			catch (Exception ex)
			{
				logger.Error(ex);
				throw ex;
			}
		}

		/// <summary>
		/// Synchronous insert of the header only; detail lines and control records are not mapped
		/// here, and no correlative code is assigned.
		/// </summary>
		public void Create(MovimientoAlmacenDTO entity)
		{
			try
			{
				MovimientoAlmacen movimientoAlmacen = Mapper.Map<MovimientoAlmacen>(entity);

				this.movimientoAlmacenRepository.Insert(movimientoAlmacen);
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		public async Task<MovimientoAlmacenDTO> InsertarInventario(MovimientoAlmacenDTO entity)
		{
			try
			{
				// The scope takes its async flow option from belriVex.Common.FlujoTransaccion so
				// it can cover the awaited insert; if any exception skips Complete, disposing the
				// scope rolls the work back.
				using (TransactionScope scope = new TransactionScope(belriVex.Common.FlujoTransaccion.Asincrono))
				{
					// Table code 0007 together with warehouse, branch and period selects which
					// correlative series supplies the document number.
					Dictionary<string, object> parameters = new Dictionary<string, object>
					{
						{ "tabla", "0007" },   //Inventario
						{ "almacenId", entity.AlmacenId },
						{ "sucursalId", entity.SucursalId },
						{ "periodoEmpresaId", entity.PeriodoEmpresaId }
					};

					MovimientoAlmacen movimientoAlmacen = Mapper.Map<MovimientoAlmacen>(entity);
					string correlativo = periodoCorrelativoRepository.ObtenerCorrelativo(parameters);

					// A null or empty code means no series is set up for this warehouse and
					// period, and the whole insert is abandoned before anything is written.
					if (!String.IsNullOrEmpty(correlativo))
					{
						movimientoAlmacen.Codigo = correlativo;
					}
					else
					{
						throw new ApplicationException("No tiene configurado el correlativo de inventario");
					}

					var listItems = new List<MovimientoAlmacenBien>();

					// Each line's direction comes from the sign of its count difference:
					// Diferencia 3.5 gives "I", while 0 and -2 both give "S", so a line with no
					// difference is still recorded as an exit.
					foreach (var item in entity.OrderItemList)
					{
						var dummy = Mapper.Map<MovimientoAlmacenBien>(item);
						if (IsPositive<decimal>(dummy.Diferencia))
						{
							dummy.TipoMovimiento = "I";
						}
						else
						{
							dummy.TipoMovimiento = "S";
						}

						listItems.Add(dummy);
					}

					movimientoAlmacen.MovimientoAlmacenBien = listItems;

					// Control records are mapped alongside the detail lines so the repository
					// writes them in the same call and the same scope.
					movimientoAlmacen.BienControl = Mapper.Map<List<BienControl>>(entity.BienControlDTOs);

					await movimientoAlmacenRepository.InsertarIventario(movimientoAlmacen);

					scope.Complete();
				}

				// Returns the caller's DTO, which does not carry the generated Codigo; only the
				// entity received it.
				return entity;
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// Compares against default(T), which is zero for the numeric value types this is used
		/// with, so zero itself counts as not positive; for decimal, 0.01m gives true and 0m gives
		/// false.
		/// </summary>
		public static bool IsPositive<T>(T value) where T : struct, IComparable<T>
		{
			var zero = default(T);
			return value.CompareTo(zero) > 0;
		}



		public async Task InsertarMovimiento(MovimientoAlmacenDTO entity)
		{
			try
			{
				using (TransactionScope scope = new TransactionScope(belriVex.Common.FlujoTransaccion.Asincrono))
				{
					// Same correlative lookup as for inventory but with table code 0023; unlike
					// InsertarInventario, the code is assigned without an empty check.
					Dictionary<string, object> parameters = new Dictionary<string, object>
					{
						{ "tabla", "0023" },
						{ "almacenId", entity.AlmacenId },
						{ "sucursalId", entity.SucursalId },
						{ "periodoEmpresaId", entity.PeriodoEmpresaId }
					};
					MovimientoAlmacen movimientoAlmacen = Mapper.Map<MovimientoAlmacen>(entity);
					// The correlative is requested inside the scope, before the insert, so the
					// number and the movement are handled under the same transaction.
					movimientoAlmacen.Codigo = periodoCorrelativoRepository.ObtenerCorrelativo(parameters);
					movimientoAlmacen.MovimientoAlmacenBien = Mapper.Map<List<MovimientoAlmacenBien>>(entity.OrderItemList);
					movimientoAlmacen.BienControl = Mapper.Map<List<BienControl>>(entity.BienControlDTOs);

					await movimientoAlmacenRepository.InsertarMovimiento(movimientoAlmacen);

					scope.Complete();
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		public async Task<MovimientoAlmacenDTO> InsertarTransferencia(MovimientoAlmacenDTO movimiento)
		{
			try
			{
				using (TransactionScope scope = new TransactionScope(belriVex.Common.FlujoTransaccion.Asincrono))
				{
					// Transfers use table code 0025 for their numbering; no control records are
					// mapped for this operation.
					Dictionary<string, object> parameters = new Dictionary<string, object>
					{
						{ "tabla", "0025" },
						{ "almacenId", movimiento.AlmacenId },
						{ "sucursalId", movimiento.SucursalId },
						{ "periodoEmpresaId", movimiento.PeriodoEmpresaId }
					};

					MovimientoAlmacen movimientoAlmacen = Mapper.Map<MovimientoAlmacen>(movimiento);
					movimientoAlmacen.Codigo = periodoCorrelativoRepository.ObtenerCorrelativo(parameters);
					movimientoAlmacen.MovimientoAlmacenBien = Mapper.Map<List<MovimientoAlmacenBien>>(movimiento.OrderItemList);

					// Complete is reached only if this awaited insert succeeds, which keeps a
					// failed insert from committing work done inside the scope.
					await movimientoAlmacenRepository.InsertarTransferencia(movimientoAlmacen);

					scope.Complete();
				}

				return movimiento;
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		public IEnumerable<MovimientoAlmacenDTO> ListarInventario(Dictionary<string, object> parameters)
		{
			try
			{
				// ToList makes the method return a filled list, so the mapping work happens here
				// and not later when the caller enumerates the result.
				return Mapper.Map<IEnumerable<MovimientoAlmacenDTO>>(movimientoAlmacenRepository.ListarInventario(parameters)).ToList();
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		public IEnumerable<MovimientoAlmacenDTO> ListarMovimiento(Dictionary<string, object> parameters)
		{
			try
			{
				return Mapper.Map<IEnumerable<MovimientoAlmacenDTO>>(movimientoAlmacenRepository.ListarMovimiento(parameters)).ToList();
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		public IEnumerable<MovimientoAlmacenDTO> ListarRecepcionTransferencia(Dictionary<string, object> parameters)
		{
			try
			{
				return Mapper.Map<IEnumerable<MovimientoAlmacenDTO>>(movimientoAlmacenRepository.ListarRecepcionTransferencia(parameters)).ToList();
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		public IEnumerable<MovimientoAlmacenDTO> ListarTransferencia(Dictionary<string, object> parameters)
		{
			try
			{
				return Mapper.Map<IEnumerable<MovimientoAlmacenDTO>>(movimientoAlmacenRepository.ListarTransferencia(parameters)).ToList();
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		public List<MovimientoAlmacenDTO> SearchFor(Dictionary<string, object> parametersList, string orderBy)
		{
			// Delegates to the paged overload with pageCount 0; how the repository treats that
			// value is up to its SearchFor.
			return SearchFor(parametersList, 0, orderBy);
		}

		public List<MovimientoAlmacenDTO> SearchFor(Dictionary<string, object> parametersList, int pageCount, string orderBy)
		{
			try
			{
				// Passes filters, page count and ordering through unchanged and maps the
				// repository rows to DTOs.
				return Mapper.Map<List<MovimientoAlmacenDTO>>(this.movimientoAlmacenRepository.SearchFor(parametersList, pageCount, orderBy)).ToList();
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		public void Update(MovimientoAlmacenDTO entity)
		{
			try
			{
				MovimientoAlmacen movimientoAlmacen = Mapper.Map<MovimientoAlmacen>(entity);

				// Header-only update; the detail lines of the DTO are not mapped onto the entity
				// before saving.
				this.movimientoAlmacenRepository.Update(movimientoAlmacen);
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		public async Task<MovimientoAlmacenDTO> AprobarIngresos(int movimientoAlmacenId)
		{
			try
			{
				// Calls the repository's AprobarIngreso with the id only and, like
				// AprobarInventario, returns an empty DTO.
				await movimientoAlmacenRepository.AprobarIngreso(movimientoAlmacenId);

				return new MovimientoAlmacenDTO();
			}
			catch (Exception ex)
			{
				logger.Error(ex);
				throw ex;
			}
		}

		public async Task<MovimientoAlmacenDTO> InsertarSalidas(MovimientoAlmacenDTO entity)
		{
			try
			{
				using (TransactionScope scope = new TransactionScope(belriVex.Common.FlujoTransaccion.Asincrono))
				{
					// Exits number from table code 0024 but are written through the same
					// InsertarMovimiento repository call used for general movements, with no
					// control records attached.
					Dictionary<string, object> parameters = new Dictionary<string, object>
					{
						{ "tabla", "0024" },   //Salidas
						{ "almacenId", entity.AlmacenId },
						{ "sucursalId", entity.SucursalId },
						{ "periodoEmpresaId", entity.PeriodoEmpresaId }
					};

					MovimientoAlmacen movimientoAlmacen = Mapper.Map<MovimientoAlmacen>(entity);
					movimientoAlmacen.Codigo = periodoCorrelativoRepository.ObtenerCorrelativo(parameters);
					movimientoAlmacen.MovimientoAlmacenBien = Mapper.Map<List<MovimientoAlmacenBien>>(entity.OrderItemList);

					await movimientoAlmacenRepository.InsertarMovimiento(movimientoAlmacen);

					scope.Complete();
				}

				return entity;
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// Builds one inventory-adjustment movement from spreadsheet rows. The steps run in order:
		/// map the rows, fetch the matching warehouse goods, reserve a document code, build detail
		/// lines, fill header defaults, then import. An empty listModel makes First() throw before
		/// anything is reserved.
		/// </summary>
		public void ImportarInventarioExcel(List<BienAlmacenStoreModel> listModel, int almacenId, int susursalId, int periodoEmpresaId, int personaId)
		{
			try
			{
				logger.Trace("Inicio::[ImportarInventarioExcel]");

				var listProducto = Mapper.Map<List<BienAlmacenStore>>(listModel);

				Dictionary<string, object> parameters = new Dictionary<string, object>();
				// All commercial codes go to the repository in a single lookup; the warehouse
				// filter is taken from the first row, while the movement below is stored under the
				// almacenId argument.
				parameters.Add("codigoLst", listProducto.Select(c => c.CodigoComercial).ToList());
				parameters.Add("almacenId", listModel.First().AlmacenId);

				var listBienAlmacen = bienAlmacenRepository.ListarBienAlmacenExcel(parameters);

				var bienAlmacenDTOs = Mapper.Map<IEnumerable<BienAlmacenDTO>>(listBienAlmacen);

				MovimientoAlmacen movimientoAlmacen = new MovimientoAlmacen();

				// This scope wraps only the correlative request and is completed right after it,
				// so the later import runs outside it.
				using (TransactionScope scope = new TransactionScope())
				{
					parameters = new Dictionary<string, object>
					{
						{ "tabla", "0007" },   //Inventario
						{ "almacenId", almacenId },
						{ "sucursalId", susursalId },
						{ "periodoEmpresaId", periodoEmpresaId }
					};

					string correlativo = periodoCorrelativoRepository.ObtenerCorrelativo(parameters);

					if (!String.IsNullOrEmpty(correlativo))
					{
						movimientoAlmacen.Codigo = correlativo;
					}
					else
					{
						throw new ApplicationException("No tiene configurado el correlativo de inventario");
					}

					scope.Complete();
				}

				// Every row is compared with every fetched good, so the work grows with rows times
				// goods; a row with no matching code is silently dropped, and a code matched by
				// two goods adds two lines. Equals is an ordinal, case-sensitive comparison and
				// throws if a row's code is null.
				listProducto.ForEach(b =>
				{
					bienAlmacenDTOs.ToList().ForEach(c =>
					{
						if (b.CodigoComercial.Equals(c.BienServicioDTO.CodigoComercial))
						{
							MovimientoAlmacenBien bienAlmacen = new MovimientoAlmacenBien();
							bienAlmacen.BienServicioId = c.BienServicioId;
							bienAlmacen.UnidadMedidaId = c.BienServicioDTO.UnidadMedidaId;
							bienAlmacen.Cantidad = b.Cantidad;
							bienAlmacen.StockSistema = b.Cantidad;
							// Count, system stock and difference are all set to the spreadsheet
							// quantity, and the line is always an entry, unlike InsertarInventario
							// where the sign of Diferencia decides.
							bienAlmacen.Diferencia = b.Cantidad;
							bienAlmacen.ValorUnitario = b.CostoCompraSinIgv;
							// Line amount is quantity times unit cost without tax, for example 4
							// units at 2.50 give 10.00.
							bienAlmacen.Importe = bienAlmacen.Cantidad * bienAlmacen.ValorUnitario;
							bienAlmacen.Observacion = "-";
							bienAlmacen.TipoMovimiento = "I";

							// Lines are added directly to the entity's collection, so that
							// collection must already exist on a newly constructed
							// MovimientoAlmacen.
							movimientoAlmacen.MovimientoAlmacenBien.Add(bienAlmacen);
						}
					});

				});

				movimientoAlmacen.PersonalId = personaId;
				movimientoAlmacen.NumeroOrdenCompra = "-";
				movimientoAlmacen.NumeroGuiaRemision = "-";
				movimientoAlmacen.Operacion = "IN";
				movimientoAlmacen.NumeroAdicional = "-";
				// Each catalogue lookup is by a fixed code; if any code is not found, reading its
				// id throws and the import stops after the document code has been reserved.
				movimientoAlmacen.EstadoOperacionId = estadoOperacionRepository.EstadoOperacion("P").EstadoOperacionId;
				movimientoAlmacen.MonedaId = monedaRepository.GetMoneda("PEN").MonedaId;
				movimientoAlmacen.TipoMovimientoId = tipoMovimientoRepository.GetTipoMovimiento("IG").TipoMovimientoId;//Ingresos
				movimientoAlmacen.TipoOperacionId = tipoOperacionRepository.GetTipoOperacion("40").TipoOperacionId;//Ajuste por inventario
				movimientoAlmacen.ImpuestoId = impuestoRepository.GetImpuesto("N").ImpuestoId;
				movimientoAlmacen.PeriodoEmpresaId = periodoEmpresaId;
				movimientoAlmacen.AlmacenId = almacenId;
				movimientoAlmacen.MovientoAlmacenOrigenId = null;
				movimientoAlmacen.AlmacenDestinoId = null;
				movimientoAlmacen.ClienteId = null;
				movimientoAlmacen.DocumentoComercialId = null;
				// Both dates take the server's local time at import, and the header totals are
				// left at zero, so only the detail lines carry amounts.
				movimientoAlmacen.FechaMovimiento = DateTime.Now;
				movimientoAlmacen.FechaEntrega = DateTime.Now;
				movimientoAlmacen.LugarEntrega = string.Empty;
				movimientoAlmacen.Cantidad = decimal.Zero;
				movimientoAlmacen.Impuesto = decimal.Zero;
				movimientoAlmacen.SubTotal = decimal.Zero;
				movimientoAlmacen.Descuento = decimal.Zero;
				movimientoAlmacen.PrecioTotal = decimal.Zero;
				movimientoAlmacen.Observacion = string.Empty;

				logger.Trace("Insertando inventario::[ImportarInventarioExcel]");

				// The header and its lines are sent together in one synchronous repository call.
				movimientoAlmacenRepository.ImportarIventario(movimientoAlmacen);

				logger.Trace("Final inventario::[ImportarInventarioExcel]");

			}
			catch (Exception ex)
			{
				logger.Error(ex);
				throw ex;
			}
		}

		/// <summary>
		/// Same pipeline as ImportarInventarioExcel, reserving from the inventory series 0007 but
		/// saving through the repository's ImportarIngreso call; the empty-list and unmatched-code
		/// behaviour is identical.
		/// </summary>
		public void ImportarIngresoExcel(List<BienAlmacenStoreModel> listModel, int almacenId, int susursalId, int periodoEmpresaId, int personaId)
		{
			logger.Trace("Inicio::[ImportarIngresoExcel]");

			try
			{
				var listProducto = Mapper.Map<List<BienAlmacenStore>>(listModel);

				Dictionary<string, object> parameters = new Dictionary<string, object>();
				// Looks up all spreadsheet codes at once, filtered by the first row's warehouse.
				parameters.Add("codigoLst", listProducto.Select(c => c.CodigoComercial).ToList());
				parameters.Add("almacenId", listModel.First().AlmacenId);

				var listBienAlmacen = bienAlmacenRepository.ListarBienAlmacenExcel(parameters);

				var bienAlmacenDTOs = Mapper.Map<IEnumerable<BienAlmacenDTO>>(listBienAlmacen);

				MovimientoAlmacen movimientoAlmacen = new MovimientoAlmacen();

				using (TransactionScope scope = new TransactionScope())
				{
					parameters = new Dictionary<string, object>
					{
						{ "tabla", "0007" },   //Inventario
						{ "almacenId", almacenId },
						{ "sucursalId", susursalId },
						{ "periodoEmpresaId", periodoEmpresaId }
					};

					string correlativo = periodoCorrelativoRepository.ObtenerCorrelativo(parameters);

					if (!String.IsNullOrEmpty(correlativo))
					{
						movimientoAlmacen.Codigo = correlativo;
					}
					else
					{
						throw new ApplicationException("No tiene configurado el correlativo de inventario");
					}

					scope.Complete();
				}

				// Nested matching by commercial code, as in the inventory import: unmatched rows
				// are dropped and each line is an entry valued at quantity times cost without tax.
				listProducto.ForEach(b =>
				{
					bienAlmacenDTOs.ToList().ForEach(c =>
					{
						if (b.CodigoComercial.Equals(c.BienServicioDTO.CodigoComercial))
						{
							MovimientoAlmacenBien bienAlmacen = new MovimientoAlmacenBien();
							bienAlmacen.BienServicioId = c.BienServicioId;
							bienAlmacen.UnidadMedidaId = c.BienServicioDTO.UnidadMedidaId;
							bienAlmacen.Cantidad = b.Cantidad;
							bienAlmacen.StockSistema = b.Cantidad;
							bienAlmacen.Diferencia = b.Cantidad;
							bienAlmacen.ValorUnitario = b.CostoCompraSinIgv;
							bienAlmacen.Importe = bienAlmacen.Cantidad * bienAlmacen.ValorUnitario;
							bienAlmacen.Observacion = "-";
							bienAlmacen.TipoMovimiento = "I";

							movimientoAlmacen.MovimientoAlmacenBien.Add(bienAlmacen);
						}
					});

				});

				movimientoAlmacen.PersonalId = personaId;
				movimientoAlmacen.NumeroOrdenCompra = "-";
				movimientoAlmacen.NumeroGuiaRemision = "-";
				movimientoAlmacen.Operacion = "IN";
				movimientoAlmacen.NumeroAdicional = "-";
				// Header defaults are resolved from the same fixed codes used by the inventory
				// import, so the two imports differ mainly in the repository method that stores
				// them.
				movimientoAlmacen.EstadoOperacionId = estadoOperacionRepository.EstadoOperacion("P").EstadoOperacionId;
				movimientoAlmacen.MonedaId = monedaRepository.GetMoneda("PEN").MonedaId;
				movimientoAlmacen.TipoMovimientoId = tipoMovimientoRepository.GetTipoMovimiento("IG").TipoMovimientoId;//Ingresos
				movimientoAlmacen.TipoOperacionId = tipoOperacionRepository.GetTipoOperacion("40").TipoOperacionId;//Ajuste por inventario
				movimientoAlmacen.ImpuestoId = impuestoRepository.GetImpuesto("N").ImpuestoId;
				movimientoAlmacen.PeriodoEmpresaId = periodoEmpresaId;
				movimientoAlmacen.AlmacenId = almacenId;
				movimientoAlmacen.MovientoAlmacenOrigenId = null;
				movimientoAlmacen.AlmacenDestinoId = null;
				movimientoAlmacen.ClienteId = null;
				movimientoAlmacen.DocumentoComercialId = null;
				movimientoAlmacen.ImpuestoId = null;
				movimientoAlmacen.FechaMovimiento = DateTime.Now;
				movimientoAlmacen.FechaEntrega = DateTime.Now;
				movimientoAlmacen.LugarEntrega = string.Empty;
				movimientoAlmacen.Cantidad = decimal.Zero;
				movimientoAlmacen.Impuesto = decimal.Zero;
				movimientoAlmacen.SubTotal = decimal.Zero;
				movimientoAlmacen.Descuento = decimal.Zero;
				movimientoAlmacen.PrecioTotal = decimal.Zero;
				movimientoAlmacen.Observacion = string.Empty;

				logger.Trace("Inicio::[ImportarIngresoExcel]");

				// Stores header and lines in one synchronous call, outside the scope used for the
				// correlative.
				movimientoAlmacenRepository.ImportarIngreso(movimientoAlmacen);

				logger.Trace("Final::[ImportarIngresoExcel]");
			}
			catch (Exception ex)
			{
				logger.Error(ex);
				throw ex;
			}

		}
        #endregion

        /// <summary>
        /// These interface members throw NotImplementedException on every call.
        /// </summary>
        public void Delete(MovimientoAlmacenDTO entity) { throw new NotImplementedException(); }
        public MovimientoAlmacenDTO GetById(int id) { throw new NotImplementedException(); }
        public void Insert(List<MovimientoAlmacenDTO> entity) { throw new NotImplementedException(); }
    }
}
