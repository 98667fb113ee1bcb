/*
 * Builds priced line items and document totals for goods held in a warehouse, and also writes
 * price records through a repository. Most list methods share one pattern. They read a
 * BienPrecioViewModel from the caller's parameters dictionary, add lookup keys to that same
 * dictionary, and fetch the tax option and the warehouse rows. They then turn each row into a
 * BienServicioViewModel by switching on its tax type code and on the tax option's trimmed letter.
 * Several of them then sum ImporteTotal into SubTotal, TotalImpuesto and MontoTotal on the
 * returned BienAlmacenViewModel. Write methods map DTOs with AutoMapper's static Mapper and run
 * repository calls inside a TransactionScope that is completed only after every call returns.
 */
using AutoMapper;
using Newtonsoft.Json;
using belriVex.Common;
using belriVex.Domain;
using belriVex.Infra.Factory.Core;
using belriVex.Repositories;
using belriVex.Repositories.Contracts;
using belriVex.Transport;
using belriVex.Transport.ViewModel;
using NLog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Transactions;
using System.Web.Configuration;

namespace belriVex.Service
{
    /// <summary>
    /// Implements both the generic service contract for BienPrecioDTO and IBienPrecioService. Apart
    /// from the injected readonly repositories, the only state is the static logger and the static
    /// image path.
    /// </summary>
    public class BienPrecioService : belriVex.Infra.Factory.Core.IServiceBase<belriVex.Transport.BienPrecioDTO>, belriVex.Service.IBienPrecioService
    {
        /// <summary>
        /// Shared logger for the class. Only the write, search and ListarPrecioCompra paths log
        /// before rethrowing; the other list methods rethrow without logging.
        /// </summary>
        private static NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Repositories are injected once and never reassigned. Each method asks them again on
        /// every call, and nothing is cached in this class.
        /// </summary>
        private readonly IEmpresaRepository empresaRepository;
        private readonly IBienPrecioRepository bienPrecioRepository;
        private readonly IBienAlmacenRepository bienAlmacenRepository;
        private readonly IParametroSistemaRepository parametroSistemaRepository;
        private readonly IMonedaRepository monedaRepository;
        private readonly IImpuestoRepository impuestoRepository;
        private readonly ITipoPrecioRepository _tipoPrecioRepository;
        /// <summary>
        /// Read once, when the type is initialised, from the UrlPathImg app setting, and used by
        /// ListarBienPreciosPOS as a prefix for image file names. A missing key gives null, and
        /// string concatenation then yields just the file name.
        /// </summary>
        private static string pathUrlImage = WebConfigurationManager.AppSettings["UrlPathImg"];


        /// <summary>
        /// Each dependency is used by at least one method. None is null-checked here, so a missing
        /// one only shows up as a NullReferenceException when a method first uses it.
        /// </summary>
        public BienPrecioService(IBienPrecioRepository bienPrecioRepository,
            IParametroSistemaRepository parametroSistemaRepository,
            IMonedaRepository monedaRepository,
            IImpuestoRepository impuestoRepository,
            IBienAlmacenRepository bienAlmacenRepository,
            ITipoPrecioRepository tipoPrecioRepository,
            IEmpresaRepository empresaRepository)
        {
            this.bienPrecioRepository = bienPrecioRepository;
            this.bienAlmacenRepository = bienAlmacenRepository;
            this.parametroSistemaRepository = parametroSistemaRepository;
            this.monedaRepository = monedaRepository;
            this.impuestoRepository = impuestoRepository;
            this._tipoPrecioRepository = tipoPrecioRepository;
            this.empresaRepository = empresaRepository;
        }

        /// <summary>
        /// Maps the whole DTO sequence first, then updates each mapped row inside a single
        /// TransactionScope. If any Update throws, the scope is disposed without Complete and the
        /// ambient transaction is not committed. An empty sequence opens and completes a scope with
        /// no updates.
        /// </summary>
        public void ActualizarPrecioBien(IEnumerable<BienPrecioDTO> bienPrecioDTO)
        {
            try
            {
                // Mapping runs before the scope opens, so a mapping failure is logged and rethrown
                // without a transaction ever starting.
                var bienPrecio = AutoMapper.Mapper.Map<IEnumerable<BienPrecio>>(bienPrecioDTO);
                using (TransactionScope transactionScope = new TransactionScope())
                {
                    foreach (var item in bienPrecio)
                    {
                        // Rows are updated in the order the mapped sequence yields them; an
                        // exception part way through skips Complete.
                        this.bienPrecioRepository.Update(item);
                    }

                    // Complete has to stay the last step inside the using block, because disposing
                    // the scope without it aborts the transaction.
                    transactionScope.Complete();
                }

            }
            catch (Exception ex)
            {
                // Logs, then rethrows to the caller; any scope opened above has already been
                // disposed by the time control reaches here.
                logger.Error(ex);
                throw ex;
            }
        }

        /// <summary>
        /// Maps one DTO to a BienPrecio and inserts it in its own scope, so an Insert failure
        /// leaves nothing committed by this call.
        /// </summary>
        public void Create(BienPrecioDTO entity)
        {
            try
            {
                var DomainBien = AutoMapper.Mapper.Map<BienPrecio>(entity);
                using (TransactionScope transactionScope = new TransactionScope())
                {
                    this.bienPrecioRepository.Insert(DomainBien);
                    transactionScope.Complete();
                }

            }
            catch (Exception ex)
            {
                logger.Error(ex);
                throw ex;
            }
        }

        /// <summary>
        /// Delete, GetById and both Insert overloads only throw NotSupportedException, so callers
        /// must use Create to add a row and Update or ActualizarPrecioBien to change one.
        /// </summary>
        public void Delete(BienPrecioDTO entity)
        {
            throw new NotSupportedException();
        }

        public BienPrecioDTO GetById(int id)
        {
            throw new NotSupportedException();
        }

        public void Insert(BienPrecioDTO entity)
        {
            throw new NotSupportedException();
        }

        public void Insert(List<BienPrecioDTO> entity)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns unit prices only and sets no header totals. For code "10" it reads purchase
        /// prices, and for "20" and "30" it reads sale prices. In each case it chooses the Sn field
        /// when the tax option code is N and the Inc field otherwise. Rows with "11", "40" or any
        /// other code never get ValorUnitario assigned.
        /// </summary>
        public async Task<BienAlmacenViewModel> ListarBienAlmacen(Dictionary<string, object> parameters)
        {
            var listBienServicioViews = new List<BienServicioViewModel>();
            var bienAlmacenViewModel = new BienAlmacenViewModel();
            try
            {

                // parameters must hold a BienPrecioViewModel under "bienPrecio". A missing key
                // throws KeyNotFoundException, and a value of another type throws
                // InvalidCastException.
                var bienPrecioViewModel = (BienPrecioViewModel)parameters["bienPrecio"];

                // Dictionary.Add throws ArgumentException when the key already exists, so a
                // dictionary that has already been through one of these methods cannot be passed
                // again as is. GetImpuesto receives the same dictionary, now holding impuestoId.
                parameters.Add("impuestoId", bienPrecioViewModel.ImpuestoId);
                var impuesto = impuestoRepository.GetImpuesto(parameters);

                // data carries the selected item ids as a JSON array of integers, for example
                // "[4,9]". The list travels to the repository under listBienServ, together with
                // almacenId.
                var list = JsonConvert.DeserializeObject<List<Int32>>(bienPrecioViewModel.data);
                parameters.Add("listBienServ", list);
                parameters.Add("almacenId", bienPrecioViewModel.almacenId);
                // The repository gets the dictionary with bienPrecio, impuestoId, listBienServ,
                // almacenId and any keys the caller put in. It is awaited before any row is built.
                var res = await bienAlmacenRepository.ListarBienPrecios(parameters);
                var lstBienServ = res.ToList();
                // ForEach runs the lambda synchronously for each row in list order, so output rows
                // keep the order the repository returned.
                lstBienServ.ForEach(x =>
                {
                    var bservicio = new BienServicioViewModel();
                    bservicio.BienAlmacenId = x.BienAlmacenId;
                    bservicio.BienServicioId = x.BienServicio.BienServicioId;
                    bservicio.Codigo = x.BienServicio.Codigo;
                    bservicio.CodigoComercial = x.BienServicio.CodigoComercial;
                    bservicio.Descripcion = x.BienServicio.Descripcion;
                    bservicio.NombreCorto = x.BienServicio.NombreCorto;
                    bservicio.MarcaId = x.BienServicio.MarcaId;
                    bservicio.UnidadMedidaId = x.BienServicio.UnidadMedidaId;
                    // BienServicio is dereferenced on the lines above without a check, so the ?.
                    // here only guards a missing TipoImpuesto. A null code matches no case below,
                    // and the row keeps only its descriptive fields.
                    bservicio.TipoImpuesto = x.BienServicio?.TipoImpuesto?.Codigo;
                    bservicio.TipoImpuestoId = x.BienServicio.TipoImpuestoId;
                    // Every row starts at quantity 1, so any line total computed below equals the
                    // rounded unit price.
                    bservicio.Cantidad = 1;


                    // The cases compare the raw code without trimming, so a code stored with
                    // trailing spaces matches none of them. ListarBienPrecioCompra applies TrimEnd
                    // before its switch.
                    switch (bservicio.TipoImpuesto)
                    {
                        case "10":
                            // The tax option code is trimmed before comparison. N picks the Sn
                            // price; any other value, S and E included, picks the Inc price.
                            if (impuesto.Codigo.Trim() == "N")
                            {
                                bservicio.ValorUnitario = x.PrecioCompraSn;
                                bservicio.ValorDescuento = 0;
                                bservicio.ImporteDescuento = 0;
                            }
                            else
                            {
                                bservicio.ValorUnitario = x.PrecioCompraInc;
                                bservicio.ValorDescuento = 0;
                                bservicio.ImporteDescuento = 0;
                            }
                            break;
                        case "20":
                            if (impuesto.Codigo.Trim() == "N")
                            {
                                bservicio.ValorDescuento = 0;
                                bservicio.ImporteDescuento = 0;
                                bservicio.ValorUnitario = x.PrecioVentaSn;
                                bservicio.ValorImpuesto = 0;
                            }
                            else
                            {
                                bservicio.ValorDescuento = 0;
                                bservicio.ImporteDescuento = 0;
                                bservicio.ValorUnitario = x.PrecioVentaInc;
                                bservicio.ValorImpuesto = 0;
                            }
                            break;
                        case "30":
                            if (impuesto.Codigo.Trim() == "N")
                            {
                                bservicio.ValorDescuento = 0;
                                bservicio.ImporteDescuento = 0;
                                bservicio.ValorUnitario = x.PrecioVentaSn;
                                // Only the N branch of code "30" fills TotalInafecto and
                                // ImporteTotal here; the other branch sets the unit price without
                                // totals. Example: PrecioVentaSn 12.345 gives TotalInafecto 12.35,
                                // because AwayFromZero rounds a trailing 5 up.
                                bservicio.TotalInafecto = Decimal.Round(bservicio.Cantidad * x.PrecioVentaSn, 2, MidpointRounding.AwayFromZero);
                                bservicio.TotalExonerado = 0;
                                bservicio.ValorImpuesto = 0;
                                bservicio.ImporteTotal = Decimal.Round(bservicio.TotalInafecto, 2, MidpointRounding.AwayFromZero);
                            }
                            else
                            {
                                bservicio.ValorDescuento = 0;
                                bservicio.ImporteDescuento = 0;
                                bservicio.ValorUnitario = x.PrecioVentaInc;
                                bservicio.TotalExonerado = 0;
                                bservicio.ValorImpuesto = 0;
                            }
                            break;
                        // Codes "11" and "40" clear the discount and tax fields and set
                        // ImporteTotal to 0, but never assign a unit price.
                        case "11":
                            bservicio.ValorDescuento = 0;
                            bservicio.ImporteDescuento = 0;
                            bservicio.ValorGravada = 0;
                            bservicio.ValorImpuesto = 0;
                            bservicio.ImporteTotal = 0;
                            break;
                        case "40":
                            bservicio.ValorDescuento = 0;
                            bservicio.ImporteDescuento = 0;
                            bservicio.TotalInafecto = 0;
                            bservicio.TotalExonerado = 0;
                            bservicio.ValorImpuesto = 0;
                            bservicio.TotalGratuita = 0;
                            bservicio.ImporteTotal = 0;
                            break;
                    }

                    listBienServicioViews.Add(bservicio);
                });

                // Rows are gathered in a local list and appended in one AddRange after the loop.
                // SubTotal, TotalImpuesto and MontoTotal are left as constructed.
                bienAlmacenViewModel.lista.AddRange(listBienServicioViews);

                return bienAlmacenViewModel;
            }
            catch (Exception ex)
            {

                // Rethrows without logging.
                throw ex;
            }
        }

        /// <summary>
        /// Prices each row from its purchase prices: PrecioCompraSn when the tax option code is N,
        /// PrecioCompraInc otherwise. It fills the row's per-type total field, then sums
        /// ImporteTotal into the header. Unlike ListarBienAlmacen, it also reads the rate from
        /// system parameter "0001" and trims the tax type code before switching.
        /// </summary>
        public async Task<BienAlmacenViewModel> ListarBienPrecioCompra(Dictionary<string, object> parameters)
        {
            var listBienServicioViews = new List<BienServicioViewModel>();
            var bienAlmacenViewModel = new BienAlmacenViewModel();
            try
            {

                var bienPrecioViewModel = (BienPrecioViewModel)parameters["bienPrecio"];

                parameters.Add("impuestoId", bienPrecioViewModel.ImpuestoId);
                var impuesto = impuestoRepository.GetImpuesto(parameters);
                // If ValorNumerico is an empty nullable, .Value throws InvalidOperationException.
                // The rate is kept as read, without cutting any fraction, unlike the int
                // conversions in later methods.
                decimal tasaImpuesto = parametroSistemaRepository.GetParametroSistema("0001").ValorNumerico.Value;


                var list = JsonConvert.DeserializeObject<List<Int32>>(bienPrecioViewModel.data);

                parameters.Add("listBienServ", list);
                parameters.Add("almacenId", bienPrecioViewModel.almacenId);

                var res = await bienAlmacenRepository.ListarBienPrecios(parameters);
                var lstBienServ = res.ToList();
                lstBienServ.ForEach(x =>
                {

                    var bservicio = new BienServicioViewModel();
                    bservicio.BienAlmacenId = x.BienAlmacenId;
                    bservicio.BienServicioId = x.BienServicio.BienServicioId;
                    bservicio.Codigo = x.BienServicio.Codigo;
                    bservicio.CodigoComercial = x.BienServicio.CodigoComercial;
                    bservicio.Descripcion = x.BienServicio.Descripcion;
                    bservicio.NombreCorto = x.BienServicio.NombreCorto;
                    bservicio.MarcaId = x.BienServicio.MarcaId;
                    bservicio.UnidadMedidaId = x.BienServicio.UnidadMedidaId;
                    // TrimEnd lets a code stored with trailing spaces still match the cases.
                    // TipoImpuestoId is not copied in this method.
                    bservicio.TipoImpuesto = x.BienServicio?.TipoImpuesto?.Codigo.TrimEnd();
                    bservicio.Cantidad = 1;


                    switch (bservicio.TipoImpuesto)
                    {
                        case "10":
                            if (impuesto.Codigo.Trim().Equals("N"))
                            {
                                bservicio.ValorDescuento = 0;
                                bservicio.ImporteDescuento = 0;
                                bservicio.ValorUnitario = x.PrecioCompraSn;
                                bservicio.ValorGravada = Decimal.Round(x.PrecioCompraSn * bservicio.Cantidad, 2, MidpointRounding.AwayFromZero);
                                // The tax is rounded to two places before the division by 100, so
                                // it can carry up to four decimals. Example: ValorGravada 10.05
                                // with tasaImpuesto 7 gives 70.35, then 0.7035. ImporteTotal below
                                // is ValorGravada alone, without this tax.
                                bservicio.ValorImpuesto = Decimal.Round(bservicio.ValorGravada * tasaImpuesto, 2, MidpointRounding.AwayFromZero) / 100;
                                bservicio.ImporteTotal = Decimal.Round(bservicio.ValorGravada, 2, MidpointRounding.AwayFromZero);
                            }
                            else
                            {
                                bservicio.ValorDescuento = 0;
                                bservicio.ImporteDescuento = 0;
                                // With any tax option other than N, the Inc purchase price feeds
                                // the same formula, so ValorImpuesto is computed on the Inc amount
                                // as well.
                                bservicio.ValorUnitario = x.PrecioCompraInc;
                                bservicio.ValorGravada = Decimal.Round(x.PrecioCompraInc * bservicio.Cantidad, 2, MidpointRounding.AwayFromZero);
                                bservicio.ValorImpuesto = Decimal.Round(bservicio.ValorGravada * tasaImpuesto, 2, MidpointRounding.AwayFromZero) / 100;
                                bservicio.ImporteTotal = Decimal.Round(bservicio.ValorGravada, 2, MidpointRounding.AwayFromZero);
                            }
                            break;
                        case "20":
                            if (impuesto.Codigo.Trim().Equals("N"))
                            {
                                bservicio.ValorDescuento = 0;
                                bservicio.ImporteDescuento = 0;
                                bservicio.ValorUnitario = x.PrecioCompraSn;
                                // Code "20" puts the line amount in TotalExonerado with zero tax,
                                // and ImporteTotal repeats it.
                                bservicio.TotalExonerado = Decimal.Round(x.PrecioCompraSn * bservicio.Cantidad, 2, MidpointRounding.AwayFromZero);
                                bservicio.ValorImpuesto = 0;
                                bservicio.ImporteTotal = Decimal.Round(bservicio.TotalExonerado, 2, MidpointRounding.AwayFromZero);
                            }
                            else
                            {
                                bservicio.ValorDescuento = 0;
                                bservicio.ImporteDescuento = 0;
                                bservicio.ValorUnitario = x.PrecioCompraInc;
                                bservicio.TotalExonerado = Decimal.Round(x.PrecioCompraInc * bservicio.Cantidad, 2, MidpointRounding.AwayFromZero);
                                bservicio.ValorImpuesto = 0;
                                bservicio.ImporteTotal = Decimal.Round(bservicio.TotalExonerado, 2, MidpointRounding.AwayFromZero);
                            }
                            break;
                        case "30":

                            if (impuesto.Codigo.Trim() == "N")
                            {
                                bservicio.ValorDescuento = 0;
                                bservicio.ImporteDescuento = 0;
                                bservicio.ValorUnitario = x.PrecioCompraSn;
                                // Code "30" puts the line amount in TotalInafecto and zeroes
                                // TotalExonerado, so each row fills only one of the two fields.
                                bservicio.TotalInafecto = Decimal.Round(x.PrecioCompraSn * bservicio.Cantidad, 2, MidpointRounding.AwayFromZero);
                                bservicio.TotalExonerado = 0;
                                bservicio.ValorImpuesto = 0;
                                bservicio.ImporteTotal = Decimal.Round(bservicio.TotalInafecto, 2, MidpointRounding.AwayFromZero);
                            }
                            else
                            {
                                bservicio.ValorDescuento = 0;
                                bservicio.ImporteDescuento = 0;
                                bservicio.ValorUnitario = x.PrecioCompraInc;
                                bservicio.TotalInafecto = Decimal.Round(x.PrecioCompraInc * bservicio.Cantidad, 2, MidpointRounding.AwayFromZero);
                                bservicio.TotalExonerado = 0;
                                bservicio.ValorImpuesto = 0;
                                bservicio.ImporteTotal = Decimal.Round(bservicio.TotalInafecto, 2, MidpointRounding.AwayFromZero);
                            }
                            break;
                        case "11":
                            bservicio.ValorDescuento = 0;
                            bservicio.ImporteDescuento = 0;
                            // For code "11" the line value goes only to TotalGratuita, always from
                            // PrecioCompraSn whatever the tax option. ImporteTotal is 0, so the
                            // row adds nothing to the header sum.
                            bservicio.TotalGratuita = Decimal.Round(x.PrecioCompraSn * bservicio.Cantidad, 2, MidpointRounding.AwayFromZero);
                            bservicio.ValorGravada = 0;
                            bservicio.ValorImpuesto = 0;
                            bservicio.ImporteTotal = 0;
                            break;
                        case "40":
                            bservicio.ValorDescuento = 0;
                            bservicio.ImporteDescuento = 0;
                            bservicio.TotalInafecto = 0;
                            bservicio.TotalExonerado = 0;
                            bservicio.ValorImpuesto = 0;
                            bservicio.TotalGratuita = 0;
                            bservicio.ImporteTotal = 0;
                            break;
                    }

                    listBienServicioViews.Add(bservicio);


                });

                bienAlmacenViewModel.lista.AddRange(listBienServicioViews);
                // IncluyeImpuesto echoes the tax option code with both ends trimmed; for example "
                // S " becomes "S".
                bienAlmacenViewModel.IncluyeImpuesto = impuesto.Codigo.TrimStart().TrimEnd();

                // Header totals start from the sum of ImporteTotal, so rows with codes "11" and
                // "40" contribute 0.
                var TotalLstBienServicio = bienAlmacenViewModel.lista.Sum(x => x.ImporteTotal);
                decimal montoTotal = 0;

                // With tax option S, the sum is divided by the constant 1.18 to get SubTotal; any
                // other code takes the sum itself as SubTotal. Example: a sum of 118.00 gives
                // SubTotal 100.00 under S. TotalImpuesto is then SubTotal × tasaImpuesto / 100.
                // None of these header values is rounded.
                if (impuesto.Codigo.Trim() == "S")
                {
                    bienAlmacenViewModel.SubTotal = TotalLstBienServicio / Convert.ToDecimal(1.18);
                    bienAlmacenViewModel.TotalImpuesto = bienAlmacenViewModel.SubTotal * (decimal)tasaImpuesto / 100;
                    montoTotal = bienAlmacenViewModel.SubTotal + bienAlmacenViewModel.TotalImpuesto;
                }
                else
                {
                    bienAlmacenViewModel.SubTotal = TotalLstBienServicio;
                    // Without S, the tax is added on top of the full sum. Example: a sum of 100
                    // with tasaImpuesto 10 gives TotalImpuesto 10 and MontoTotal 110.
                    bienAlmacenViewModel.TotalImpuesto = bienAlmacenViewModel.SubTotal * (decimal)tasaImpuesto / 100;
                    montoTotal = bienAlmacenViewModel.SubTotal + bienAlmacenViewModel.TotalImpuesto;
                }

                // TotalExonerado, TotalInafecto and Descuento on the header are set to 0 even when
                // rows carry exempt or unaffected amounts; those amounts remain only on the rows.
                bienAlmacenViewModel.TotalExonerado = 0;
                bienAlmacenViewModel.TotalInafecto = 0;
                bienAlmacenViewModel.Descuento = 0;
                bienAlmacenViewModel.MontoTotal = montoTotal;

                return bienAlmacenViewModel;
            }
            catch (Exception ex)
            {

                throw ex;
            }
        }

        /// <summary>
        /// Sale-side pricing that depends on the requested price type. tipoPrecioId selects a
        /// TipoPrecio record and, for each warehouse row, the matching BienPrecio entry. Rows whose
        /// Pasarela is "1" can have their unit price recomputed from MargenLista and
        /// CostoAdicionalSoles. Header totals follow the same S / other split as
        /// ListarBienPrecioCompra.
        /// </summary>
        public async Task<BienAlmacenViewModel> ListarBienPrecios(Dictionary<string, object> parameters)
        {
            var bienAlmacenViewModel = new BienAlmacenViewModel();
            try
            {

                // Same dictionary contract as ListarBienAlmacen: bienPrecio must be present, and
                // impuestoId, listBienServ and almacenId must not be.
                var bienPrecioViewModel = (BienPrecioViewModel)parameters["bienPrecio"];

                parameters.Add("impuestoId", bienPrecioViewModel.ImpuestoId);
                var impuesto = impuestoRepository.GetImpuesto(parameters);

                // The TipoPrecio record is read once per call; its Codigo then decides, for every
                // row, which price source is used.
                var tiempoPrecio = _tipoPrecioRepository.GetById(bienPrecioViewModel.tipoPrecioId);

                // The cast to int drops any fraction of the parameter (18.5 becomes 18) before it
                // is stored as a decimal. porcentajeImpuesto is that whole rate divided by 100 and
                // is used only in the recomputed non-N price.
                decimal tasaImpuesto = (int)parametroSistemaRepository.GetParametroSistema("0001").ValorNumerico.Value;
                var porcentajeImpuesto = tasaImpuesto / 100;

                var list = JsonConvert.DeserializeObject<List<Int32>>(bienPrecioViewModel.data);

                parameters.Add("listBienServ", list);
                parameters.Add("almacenId", bienPrecioViewModel.almacenId);


                var res = await bienAlmacenRepository.ListarBienPrecios(parameters);

                var lstBienServ = res.ToList();

                lstBienServ.ForEach(x =>
                {
                    var bservicio = new BienServicioViewModel();
                    bservicio.BienAlmacenId = x.BienAlmacenId;
                    bservicio.BienServicioId = x.BienServicio.BienServicioId;
                    bservicio.Codigo = x.BienServicio.Codigo;
                    bservicio.CodigoComercial = x.BienServicio.CodigoComercial;
                    bservicio.Descripcion = x.BienServicio.Descripcion;
                    bservicio.NombreCorto = x.BienServicio.NombreCorto;
                    bservicio.MarcaId = x.BienServicio.MarcaId;
                    bservicio.UnidadMedidaId = x.BienServicio.UnidadMedidaId;
                    bservicio.TipoImpuesto = x.BienServicio?.TipoImpuesto?.Codigo;
                    bservicio.TipoImpuestoId = x.BienServicio.TipoImpuestoId;
                    bservicio.Cantidad = 1;

                    // First throws InvalidOperationException when a row has no BienPrecio with the
                    // requested tipoPrecioId, which aborts the whole call. It runs for every row,
                    // including rows whose tax code never uses the entry.
                    var bienPrecio = x.BienPrecio.First(d => d.TipoPrecioId == bienPrecioViewModel.tipoPrecioId);

                    // A TipoPrecio code of "01" takes prices from the warehouse row
                    // (PrecioVentaSn, PrecioVentaInc). Any other code takes them from the matched
                    // BienPrecio (PrecioSinIgv, PrecioNacional).
                    var porMargen = (tiempoPrecio.Codigo.Equals("01")) ? 1 : 0;
                    var porMargenSN = (porMargen == 1) ? x.PrecioVentaSn : bienPrecio.PrecioSinIgv;
                    var porMargenInc = (porMargen == 1) ? x.PrecioVentaInc : bienPrecio.PrecioNacional;

                    switch (bservicio.TipoImpuesto)
                    {
                        case "10":
                            if (impuesto.Codigo.Trim() == "N")
                            {

                                // margenLista is MargenLista as a fraction (20 becomes 0.20) and
                                // appears in the divisor (1 − margenLista).
                                decimal precioCalculado = 0;
                                decimal margenLista = x.MargenLista / 100;

                                // The price is recomputed only when the item's Pasarela is "1" and
                                // the request's pasarela is "0". Example: porMargenSN 100,
                                // MargenLista 20 and CostoAdicionalSoles 5 give (100 − 20 − 5) /
                                // (1 − 0.20) = 93.75. A MargenLista of exactly 100 makes the
                                // divisor zero and throws DivideByZeroException.
                                if (x.Pasarela.Equals("1") && bienPrecioViewModel.pasarela.Equals("0"))
                                {
                                    precioCalculado = (porMargenSN - (porMargenSN * x.MargenLista / 100) - x.CostoAdicionalSoles) / (1 - margenLista);
                                    bservicio.ValorUnitario = precioCalculado;
                                }
                                else
                                {
                                    // Without the recomputation, the unit price is porMargenSN as
                                    // chosen by the price type.
                                    bservicio.ValorUnitario = porMargenSN;
                                }

                            }
                            else
                            {
                                decimal precioCalculado = 0;
                                decimal margenLista = x.MargenLista / 100;

                                if (x.Pasarela.Equals("1") && bienPrecioViewModel.pasarela.Equals("0"))
                                {
                                    decimal precioBase = (porMargenSN - (porMargenSN * x.MargenLista / 100) - x.CostoAdicionalSoles) / (1 - margenLista);
                                    // The non-N branch starts from the same Sn-based figure and
                                    // adds the rate. Continuing the example with tasaImpuesto 10:
                                    // 93.75 + 9.375 = 103.125. The unit price itself is not
                                    // rounded; only ValorGravada below is.
                                    precioCalculado = precioBase + precioBase * porcentajeImpuesto;
                                    bservicio.ValorUnitario = precioCalculado;
                                }
                                else
                                {
                                    // Without the recomputation, the non-N option uses
                                    // porMargenInc, which also follows the price type.
                                    bservicio.ValorUnitario = porMargenInc;
                                }
                            }

                            // Runs for both branches of code "10". ValorGravada is quantity × unit
                            // price rounded to two places, ValorImpuesto uses the
                            // round-then-divide-by-100 step, and ImporteTotal equals ValorGravada.
                            bservicio.ValorDescuento = 0;
                            bservicio.ImporteDescuento = 0;
                            bservicio.ValorGravada = Decimal.Round(bservicio.Cantidad * bservicio.ValorUnitario, 2, MidpointRounding.AwayFromZero);
                            bservicio.ValorImpuesto = Decimal.Round(bservicio.ValorGravada * tasaImpuesto, 2, MidpointRounding.AwayFromZero) / 100;
                            bservicio.ImporteTotal = Decimal.Round(bservicio.ValorGravada, 2, MidpointRounding.AwayFromZero);
                            break;
                        case "20":
                            if (impuesto.Codigo.Trim() == "N")
                            {
                                bservicio.ValorDescuento = 0;
                                bservicio.ImporteDescuento = 0;
                                // Under N, codes "20" and "30" use porMargenSN, so they follow the
                                // price type as code "10" does.
                                bservicio.ValorUnitario = porMargenSN;
                                bservicio.TotalExonerado = Decimal.Round(bservicio.Cantidad * porMargenSN, 2, MidpointRounding.AwayFromZero);
                                bservicio.ValorImpuesto = 0;
                                bservicio.ImporteTotal = Decimal.Round(bservicio.TotalExonerado, 2, MidpointRounding.AwayFromZero);
                            }
                            else
                            {
                                bservicio.ValorDescuento = 0;
                                bservicio.ImporteDescuento = 0;
                                // Outside the N option, codes "20" and "30" read x.PrecioVentaInc
                                // directly rather than porMargenInc, so the price type does not
                                // affect them there.
                                bservicio.ValorUnitario = x.PrecioVentaInc;
                                bservicio.TotalExonerado = Decimal.Round(bservicio.Cantidad * x.PrecioVentaInc, 2, MidpointRounding.AwayFromZero);
                                bservicio.ValorImpuesto = 0;
                                bservicio.ImporteTotal = Decimal.Round(bservicio.TotalExonerado, 2, MidpointRounding.AwayFromZero);
                            }
                            break;
                        case "30":
                            if (impuesto.Codigo.Trim() == "N")
                            {
                                bservicio.ValorDescuento = 0;
                                bservicio.ImporteDescuento = 0;
                                bservicio.ValorUnitario = porMargenSN;
                                bservicio.TotalInafecto = Decimal.Round(bservicio.Cantidad * porMargenSN, 2, MidpointRounding.AwayFromZero);
                                bservicio.TotalExonerado = 0;
                                bservicio.ValorImpuesto = 0;
                                bservicio.ImporteTotal = Decimal.Round(bservicio.TotalInafecto, 2, MidpointRounding.AwayFromZero);
                            }
                            else
                            {
                                bservicio.ValorDescuento = 0;
                                bservicio.ImporteDescuento = 0;
                                bservicio.ValorUnitario = x.PrecioVentaInc;
                                bservicio.TotalInafecto = Decimal.Round(bservicio.Cantidad * x.PrecioVentaInc, 2, MidpointRounding.AwayFromZero);
                                bservicio.TotalExonerado = 0;
                                bservicio.ValorImpuesto = 0;
                                bservicio.ImporteTotal = Decimal.Round(bservicio.TotalInafecto, 2, MidpointRounding.AwayFromZero);
                            }
                            break;
                        case "11":
                            bservicio.ValorDescuento = 0;
                            bservicio.ImporteDescuento = 0;
                            // TotalGratuita always comes from x.PrecioVentaInc, whatever the tax
                            // option and price type.
                            bservicio.TotalGratuita = Decimal.Round(bservicio.Cantidad * x.PrecioVentaInc, 2, MidpointRounding.AwayFromZero);
                            bservicio.ValorGravada = 0;
                            bservicio.ValorImpuesto = 0;
                            bservicio.ImporteTotal = 0;
                            break;
                        case "40":
                            bservicio.ValorDescuento = 0;
                            bservicio.ImporteDescuento = 0;
                            bservicio.TotalInafecto = 0;
                            bservicio.TotalExonerado = 0;
                            bservicio.ValorImpuesto = 0;
                            bservicio.TotalGratuita = 0;
                            bservicio.ImporteTotal = 0;
                            break;
                    }


                    // Rows go straight into the view model's list rather than through a local
                    // list.
                    bienAlmacenViewModel.lista.Add(bservicio);
                });


                bienAlmacenViewModel.IncluyeImpuesto = impuesto.Codigo.TrimStart().TrimEnd();

                var TotalLstBienServicio = bienAlmacenViewModel.lista.Sum(x => x.ImporteTotal);
                decimal montoTotal = 0;
                // Same header computation as ListarBienPrecioCompra, except that tasaImpuesto here
                // is the truncated whole-number rate.
                if (impuesto.Codigo.Trim() == "S")
                {
                    bienAlmacenViewModel.SubTotal = TotalLstBienServicio / Convert.ToDecimal(1.18);
                    bienAlmacenViewModel.TotalImpuesto = bienAlmacenViewModel.SubTotal * (decimal)tasaImpuesto / 100;
                    montoTotal = bienAlmacenViewModel.SubTotal + bienAlmacenViewModel.TotalImpuesto;
                }
                else
                {
                    bienAlmacenViewModel.SubTotal = TotalLstBienServicio;
                    bienAlmacenViewModel.TotalImpuesto = bienAlmacenViewModel.SubTotal * (decimal)tasaImpuesto / 100;
                    montoTotal = bienAlmacenViewModel.SubTotal + bienAlmacenViewModel.TotalImpuesto;
                }

                bienAlmacenViewModel.TotalExonerado = 0;
                bienAlmacenViewModel.TotalInafecto = 0;
                bienAlmacenViewModel.Descuento = 0;
                bienAlmacenViewModel.MontoTotal = montoTotal;

                return bienAlmacenViewModel;
            }
            catch (Exception ex)
            {

                // Rethrows without logging.
                throw ex;
            }
        }

        /// <summary>
        /// Builds rows without any tax option lookup, so every priced case uses PrecioVentaSn
        /// whatever the option. Code "30" has no case, so such rows keep only their descriptive
        /// fields. The header gets fixed values instead of sums of the rows.
        /// </summary>
        public async Task<BienAlmacenViewModel> ListarBienGuias(Dictionary<string, object> parameters)
        {
            var listBienServicioViews = new List<BienServicioViewModel>();
            var bienAlmacenViewModel = new BienAlmacenViewModel();
            try
            {
                var bienPrecioViewModel = (BienPrecioViewModel)parameters["bienPrecio"];
                // Held as int, so any fraction of the parameter is cut off before it multiplies
                // ValorGravada.
                int tasaImpuesto = (int)parametroSistemaRepository.GetParametroSistema("0001").ValorNumerico.Value;


                var list = JsonConvert.DeserializeObject<List<Int32>>(bienPrecioViewModel.data);

                parameters.Add("listBienServ", list);
                parameters.Add("almacenId", bienPrecioViewModel.almacenId);
                // Reuses the same repository query as the other list methods. Only listBienServ
                // and almacenId are added; no impuestoId is added here.
                var res = await bienAlmacenRepository.ListarBienPrecios(parameters);
                var lstBienServ = res.ToList();
                lstBienServ.ForEach(x =>
                {
                    var bservicio = new BienServicioViewModel();
                    bservicio.BienAlmacenId = x.BienAlmacenId;
                    bservicio.BienServicioId = x.BienServicio.BienServicioId;
                    bservicio.Codigo = x.BienServicio.Codigo;
                    bservicio.CodigoComercial = x.BienServicio.CodigoComercial;
                    bservicio.Descripcion = x.BienServicio.Descripcion;
                    bservicio.NombreCorto = x.BienServicio.NombreCorto;
                    bservicio.MarcaId = x.BienServicio.MarcaId;
                    bservicio.UnidadMedidaId = x.BienServicio.UnidadMedidaId;
                    // Not trimmed, so codes must match the case labels exactly.
                    bservicio.TipoImpuesto = x.BienServicio?.TipoImpuesto?.Codigo;
                    bservicio.TipoImpuestoId = x.BienServicio.TipoImpuestoId;
                    bservicio.Cantidad = 1;


                    switch (bservicio.TipoImpuesto)
                    {
                        case "10":
                            bservicio.ValorDescuento = 0;
                            bservicio.ImporteDescuento = 0;
                            bservicio.ValorUnitario = x.PrecioVentaSn;
                            bservicio.ValorGravada = Decimal.Round(bservicio.Cantidad * x.PrecioVentaSn, 2, MidpointRounding.AwayFromZero);
                            // Same two-step tax as elsewhere: round ValorGravada × rate to two
                            // places, then divide by 100.
                            bservicio.ValorImpuesto = Decimal.Round(bservicio.ValorGravada * tasaImpuesto, 2, MidpointRounding.AwayFromZero) / 100;
                            bservicio.ImporteTotal = Decimal.Round(bservicio.ValorGravada, 2, MidpointRounding.AwayFromZero);
                            break;

                        case "20":
                            bservicio.ValorDescuento = 0;
                            bservicio.ImporteDescuento = 0;
                            bservicio.ValorUnitario = x.PrecioVentaSn;
                            bservicio.TotalExonerado = Decimal.Round(bservicio.Cantidad * x.PrecioVentaSn, 2, MidpointRounding.AwayFromZero);
                            bservicio.ValorImpuesto = 0;
                            bservicio.ImporteTotal = Decimal.Round(bservicio.TotalExonerado, 2, MidpointRounding.AwayFromZero);
                            break;

                        case "11":
                            bservicio.ValorDescuento = 0;
                            bservicio.ImporteDescuento = 0;
                            // Code "11" values the line at PrecioVentaInc, while "10" and "20" use
                            // PrecioVentaSn.
                            bservicio.TotalGratuita = Decimal.Round(bservicio.Cantidad * x.PrecioVentaInc, 2, MidpointRounding.AwayFromZero);
                            bservicio.ValorGravada = 0;
                            bservicio.ValorImpuesto = 0;
                            bservicio.ImporteTotal = 0;
                            break;

                        case "40":
                            bservicio.ValorDescuento = 0;
                            bservicio.ImporteDescuento = 0;
                            bservicio.TotalInafecto = 0;
                            bservicio.TotalExonerado = 0;
                            bservicio.ValorImpuesto = 0;
                            bservicio.TotalGratuita = 0;
                            bservicio.ImporteTotal = 0;
                            break;
                    }

                    listBienServicioViews.Add(bservicio);
                });

                bienAlmacenViewModel.lista.AddRange(listBienServicioViews);
                // IncluyeImpuesto is fixed to "S" and MontoTotal to 0. SubTotal and TotalImpuesto
                // are never assigned, and the rows' ImporteTotal values are not summed.
                bienAlmacenViewModel.IncluyeImpuesto = "S";
                bienAlmacenViewModel.TotalExonerado = 0;
                bienAlmacenViewModel.TotalInafecto = 0;
                bienAlmacenViewModel.Descuento = 0;
                bienAlmacenViewModel.MontoTotal = 0;
                return bienAlmacenViewModel;
            }
            catch (Exception ex)
            {

                throw ex;
            }
        }

        /// <summary>
        /// Prices rows by currency and tax option from each item's BienPrecio list, optionally
        /// starting from quantities and amounts the client sent back in the row JSON. A PEN request
        /// applies the price entry's Margen as a percentage discount. A USD request only copies
        /// PrecioDolares and Margen. Header totals are then built from the row sums according to
        /// the tax option letter.
        /// </summary>
        public async Task<BienAlmacenViewModel> ListarBienPreciosOT(Dictionary<string, object> parameters)
        {
            var listBienServicioViews = new List<BienServicioViewModel>();
            var bienAlmacenViewModel = new BienAlmacenViewModel();
            var listBienServicioViewsLst = new List<BienServicioViewModel>();
            try
            {
                BienPrecioViewModel bienPrecioViewModel = (BienPrecioViewModel)parameters["bienPrecio"];

                // row is optional. When present, each object's BienAlmacenId, BienServicioId,
                // ValorUnitario, Cantidad and ImporteTotal strings are converted, so a missing key
                // throws KeyNotFoundException and a non-numeric string throws FormatException.
                if (!string.IsNullOrEmpty(bienPrecioViewModel.row))
                {
                    List<Dictionary<string, string>> arrSerProds = WebHelper.JsonToArrayDictionary(bienPrecioViewModel.row);

                    foreach (Dictionary<string, string> item in arrSerProds)
                    {
                        var dato = new BienServicioViewModel();
                        dato.BienAlmacenId = Convert.ToInt32(item["BienAlmacenId"]);
                        dato.BienServicioId = Convert.ToInt32(item["BienServicioId"]);
                        dato.ValorUnitario = Convert.ToDecimal(item["ValorUnitario"]);
                        dato.Cantidad = Convert.ToDecimal(item["Cantidad"]);
                        dato.ImporteTotal = Convert.ToDecimal(item["ImporteTotal"]);
                        listBienServicioViewsLst.Add(dato);
                    }

                }


                parameters.Add("monedaId", bienPrecioViewModel.monedaId);
                // The currency code is compared, after trimming, with the ISO 4217 strings PEN and
                // USD. Any other currency leaves the price loop below without effect on the row.
                var monedaDTO = monedaRepository.GetMoneda(parameters);

                parameters.Add("impuestoId", bienPrecioViewModel.ImpuestoId);
                // impuestoId is added after monedaId, so GetImpuesto sees both keys along with
                // bienPrecio.
                var impuesto = impuestoRepository.GetImpuesto(parameters);

                parametroSistemaRepository.GetParametroSistema("0002");
                // impuestoNacional keeps the whole parameter record; its ValorNumerico is
                // converted only at the header step.
                var impuestoNacional = parametroSistemaRepository.GetParametroSistema("0001");

                var list = JsonConvert.DeserializeObject<List<Int32>>(bienPrecioViewModel.data);

                parameters.Add("listBienServ", list);
                parameters.Add("almacenId", bienPrecioViewModel.almacenId);

                var res = await bienAlmacenRepository.ListarBienPrecios(parameters);
                var lstBienServ = res.ToList();

                lstBienServ.ForEach(x =>
                {
                    var bservicio = new BienServicioViewModel();
                    bservicio.BienAlmacenId = x.BienAlmacenId;
                    bservicio.BienServicioId = x.BienServicio.BienServicioId;
                    bservicio.Codigo = x.BienServicio.Codigo;
                    bservicio.CodigoComercial = x.BienServicio.CodigoComercial;
                    bservicio.Descripcion = x.BienServicio.Descripcion;
                    bservicio.NombreCorto = x.BienServicio.NombreCorto;
                    bservicio.MarcaId = x.BienServicio.MarcaId;
                    bservicio.UnidadMedidaId = x.BienServicio.UnidadMedidaId;
                    bservicio.TipoImpuesto = x.BienServicio?.TipoImpuesto?.Codigo;
                    // Cantidad defaults to 1 and is replaced only by a matching client row.
                    bservicio.Cantidad = 1;
                    // When any client rows were sent, each warehouse row must have one with the
                    // same BienAlmacenId; otherwise First throws InvalidOperationException. A
                    // matching PEN price entry below overwrites ValorUnitario and ImporteTotal
                    // again and keeps only the client quantity. Under USD, only ValorUnitario is
                    // replaced.
                    if (listBienServicioViewsLst.Count() > 0)
                    {
                        var lstSerProduct = listBienServicioViewsLst.Where(s => s.BienAlmacenId == x.BienAlmacenId).First();
                        bservicio.Cantidad = lstSerProduct.Cantidad;
                        bservicio.ValorUnitario = lstSerProduct.ValorUnitario;
                        bservicio.ImporteTotal = lstSerProduct.ImporteTotal;
                    }

                    // Every price entry is visited, but only entries whose TipoPrecioId equals the
                    // requested tipoPrecioId change the row.
                    x.BienPrecio.ToList().ForEach(precio =>
                    {
                        // Si la moneda es PEN
                        if (monedaDTO.Codigo.Trim() == "PEN")
                        {
                            decimal precioNacional = 0;
                            decimal precioNacionalPor = 0;

                            if (impuesto.Codigo.Trim() == "S")
                            {
                                if (precio.TipoPrecioId.Equals(bienPrecioViewModel.tipoPrecioId))
                                {
                                    // Margen is a percentage of the price. Example: PrecioNacional
                                    // 200, Margen 10 and Cantidad 3 give valorPorcentaje 20,
                                    // precioNacional 180, ImporteTotal 540 and ImporteDescuento
                                    // 60.
                                    var valorPorcentaje = (precio.PrecioNacional * precio.Margen / 100);

                                    // With a zero discount, precioNacional stays 0, so
                                    // ValorDescuento becomes 0 and ImporteTotal is the full price
                                    // × quantity, for example 200 × 3 = 600.
                                    if (valorPorcentaje != 0)
                                    {
                                        precioNacional = precio.PrecioNacional - valorPorcentaje;
                                        precioNacionalPor = precioNacional * bservicio.Cantidad;
                                    }
                                    else
                                    {
                                        precioNacionalPor = precio.PrecioNacional * bservicio.Cantidad;
                                    }

                                    bservicio.IncluyeImpuesto = "S";
                                    // ValorUnitario keeps the list price before the discount,
                                    // while ValorDescuento holds the discounted unit price (180 in
                                    // the example above).
                                    bservicio.ValorUnitario = precio.PrecioNacional;
                                    bservicio.PorcentajeDescuento = precio.Margen;
                                    bservicio.ValorDescuento = precioNacional;
                                    bservicio.ImporteDescuento = valorPorcentaje * bservicio.Cantidad;
                                    bservicio.ImporteTotal = precioNacionalPor;
                                    // This return only leaves the callback for the current entry.
                                    // Remaining entries are still checked, and a later entry with
                                    // the same TipoPrecioId would overwrite these fields.
                                    return;
                                }

                            }
                            else if (impuesto.Codigo.Trim() == "N")
                            {
                                if (precio.TipoPrecioId.Equals(bienPrecioViewModel.tipoPrecioId))
                                {
                                    // Options N and E apply the same arithmetic to PrecioSinIgv
                                    // and differ only in the IncluyeImpuesto letter written to the
                                    // row.
                                    var valorPorcentaje = (precio.PrecioSinIgv * precio.Margen / 100);

                                    if (valorPorcentaje != 0)
                                    {
                                        precioNacional = precio.PrecioSinIgv - valorPorcentaje;
                                        precioNacionalPor = precioNacional * bservicio.Cantidad;
                                    }
                                    else
                                    {
                                        precioNacionalPor = precio.PrecioSinIgv * bservicio.Cantidad;
                                    }

                                    bservicio.IncluyeImpuesto = "N";
                                    bservicio.ValorUnitario = precio.PrecioSinIgv;
                                    bservicio.PorcentajeDescuento = precio.Margen;
                                    bservicio.ValorDescuento = precioNacional;
                                    bservicio.ImporteDescuento = valorPorcentaje * bservicio.Cantidad;
                                    bservicio.ImporteTotal = precioNacionalPor;
                                }
                            }
                            else if (impuesto.Codigo.Trim() == "E")
                            {
                                if (precio.TipoPrecioId.Equals(bienPrecioViewModel.tipoPrecioId))
                                {
                                    var valorPorcentaje = (precio.PrecioSinIgv * precio.Margen / 100);

                                    if (valorPorcentaje != 0)
                                    {
                                        precioNacional = precio.PrecioSinIgv - valorPorcentaje;
                                        precioNacionalPor = precioNacional * bservicio.Cantidad;
                                    }
                                    else
                                    {
                                        precioNacionalPor = precio.PrecioSinIgv * bservicio.Cantidad;
                                    }

                                    bservicio.IncluyeImpuesto = "E";
                                    bservicio.ValorUnitario = precio.PrecioSinIgv;
                                    bservicio.PorcentajeDescuento = precio.Margen;
                                    bservicio.ValorDescuento = precioNacional;
                                    bservicio.ImporteDescuento = valorPorcentaje * bservicio.Cantidad;
                                    bservicio.ImporteTotal = precioNacionalPor;
                                }
                            }

                        }

                        else if (monedaDTO.Codigo.Trim() == "USD")
                        {
                            // For USD, ImporteTotal and the discount amounts are not recalculated
                            // and the row's IncluyeImpuesto is not set. ImporteTotal stays as the
                            // client row supplied it, if there was one.
                            if (impuesto.Codigo.Trim() == "S")
                            {
                                if (precio.TipoPrecioId.Equals(bienPrecioViewModel.tipoPrecioId))
                                {
                                    bservicio.PorcentajeDescuento = precio.Margen;
                                    bservicio.ValorUnitario = precio.PrecioDolares;
                                    return;
                                }
                            }
                            else if (impuesto.Codigo.Trim() == "N")
                            {
                                if (precio.TipoPrecioId.Equals(bienPrecioViewModel.tipoPrecioId))
                                {
                                    bservicio.PorcentajeDescuento = precio.Margen;
                                    bservicio.ValorUnitario = precio.PrecioDolares;
                                    return;
                                }
                            }
                            else if (impuesto.Codigo.Trim() == "E")
                            {
                                if (precio.TipoPrecioId.Equals(bienPrecioViewModel.tipoPrecioId))
                                {
                                    bservicio.PorcentajeDescuento = precio.Margen;
                                    bservicio.ValorUnitario = precio.PrecioDolares;
                                }
                            }
                        }
                    });

                    // Rows with no price entries still get the trimmed tax option letter. Rows
                    // whose entries exist but none matches tipoPrecioId leave IncluyeImpuesto
                    // unassigned.
                    if (x.BienPrecio.Count() == 0)
                    {
                        bservicio.IncluyeImpuesto = impuesto.Codigo?.Trim();
                    }

                    listBienServicioViews.Add(bservicio);
                });

                bienAlmacenViewModel.lista.AddRange(listBienServicioViews);

                // Both sums read the local list, which holds the same rows just appended to the
                // view model.
                var TotalLstBienServicio = listBienServicioViews.Sum(x => x.ImporteTotal);
                var totalLstDescuentos = listBienServicioViews.Sum(x => x.ImporteDescuento);


                // S divides the sum by 1.18 for SubTotal and adds tax on that. N adds tax on top
                // of the full sum, and E adds none. Descuento is reported beside these and not
                // subtracted, since PEN row totals are already net of it. Any other letter leaves
                // the header totals unassigned.
                switch (impuesto.Codigo.Trim())
                {
                    case "S":

                        bienAlmacenViewModel.IncluyeImpuesto = "S";
                        // Example: a row sum of 118.00 gives SubTotal 100.00. TotalImpuesto is
                        // SubTotal × the parameter rate / 100, and MontoTotal adds the two.
                        bienAlmacenViewModel.SubTotal = TotalLstBienServicio / Convert.ToDecimal(1.18);
                        bienAlmacenViewModel.Descuento = totalLstDescuentos;
                        // Convert.ToDecimal keeps any fraction of the rate, unlike the int
                        // conversions in ListarBienPrecios and ListarBienGuias.
                        bienAlmacenViewModel.TotalImpuesto = bienAlmacenViewModel.SubTotal * Convert.ToDecimal(impuestoNacional.ValorNumerico) / 100;
                        bienAlmacenViewModel.MontoTotal = bienAlmacenViewModel.SubTotal + bienAlmacenViewModel.TotalImpuesto;
                        break;
                    case "N":

                        bienAlmacenViewModel.IncluyeImpuesto = "N";
                        bienAlmacenViewModel.SubTotal = TotalLstBienServicio;
                        bienAlmacenViewModel.Descuento = totalLstDescuentos;
                        // Example with a rate of 10: a sum of 540 gives TotalImpuesto 54 and
                        // MontoTotal 594.
                        bienAlmacenViewModel.TotalImpuesto = TotalLstBienServicio * Convert.ToDecimal(impuestoNacional.ValorNumerico) / 100;
                        bienAlmacenViewModel.MontoTotal = TotalLstBienServicio + bienAlmacenViewModel.TotalImpuesto;
                        break;

                    case "E":

                        // Option E reports "N" on the header, while rows priced under E carry "E".
                        bienAlmacenViewModel.IncluyeImpuesto = "N";
                        bienAlmacenViewModel.SubTotal = TotalLstBienServicio;
                        bienAlmacenViewModel.Descuento = totalLstDescuentos;
                        bienAlmacenViewModel.TotalImpuesto = 0;
                        bienAlmacenViewModel.MontoTotal = TotalLstBienServicio;
                        break;
                }



                return bienAlmacenViewModel;
            }
            catch (Exception ex)
            {

                // Rethrows without logging.
                throw ex;
            }
        }

        /// <summary>
        /// Returns what ListarBienPrecio yields for an empty filter, with ValorUnitario and
        /// TipoImpuesto set from the requested currency and tax option. The caller's dictionary is
        /// used only for those two lookups.
        /// </summary>
        public IEnumerable<BienPrecioDTO> ListarPrecioCompra(Dictionary<string, object> parameters)
        {
            try
            {
                var bienPrecioViewModel = (BienPrecioViewModel)parameters["bienPrecio"];

                // monedaId and impuestoId are added with Add, so the caller's dictionary must not
                // already hold either key.
                parameters.Add("monedaId", bienPrecioViewModel.monedaId);
                var monedaDTO = monedaRepository.GetMoneda(parameters);

                parameters.Add("impuestoId", bienPrecioViewModel.ImpuestoId);
                var impuesto = impuestoRepository.GetImpuesto(parameters);

                // Replacing the dictionary means none of the caller's entries, nor the added
                // monedaId and impuestoId, reach ListarBienPrecio.
                parameters = new Dictionary<string, object>();

                // Rows are mapped to DTOs before any field is set, so ValorUnitario and
                // TipoImpuesto start from whatever the mapping produced.
                var res = AutoMapper.Mapper.Map<IEnumerable<BienPrecioDTO>>(bienPrecioRepository.ListarBienPrecio(parameters));
                var listBienServicioDTO = new List<BienPrecioDTO>();

                res.ToList().ForEach(x =>
                {
                    // Parameter "0002" is fetched again for every item and is used only in the USD
                    // case with a letter other than S or E.
                    var tipoTiempoPrecio = this.parametroSistemaRepository.GetParametroSistema("0002");
                    this.parametroSistemaRepository.GetParametroSistema("0001");

                    // Here TipoImpuesto on the DTO receives the tax option letter S, E or N rather
                    // than a tax type code. A currency other than PEN or USD leaves both fields as
                    // mapped.
                    if (monedaDTO.Codigo.Trim() == "PEN")
                    {
                        if (impuesto.Codigo.Trim() == "S")
                        {
                            // For PEN, S uses PrecioNacional, while E and every other letter use
                            // PrecioSinIgv.
                            x.ValorUnitario = x.PrecioNacional;
                            x.TipoImpuesto = "S";
                        }
                        else if (impuesto.Codigo.Trim() == "E")
                        {
                            x.ValorUnitario = x.PrecioSinIgv;
                            x.TipoImpuesto = "E";
                        }
                        else
                        {
                            x.ValorUnitario = x.PrecioSinIgv;
                            x.TipoImpuesto = "N";
                        }
                    }
                    else if (monedaDTO.Codigo.Trim() == "USD")
                    {
                        if (impuesto.Codigo.Trim() == "S")
                        {
                            // For USD, S and E both use PrecioDolares.
                            x.ValorUnitario = x.PrecioDolares;
                            x.TipoImpuesto = "S";

                        }
                        else if (impuesto.Codigo.Trim() == "E")
                        {
                            x.ValorUnitario = x.PrecioDolares;
                            x.TipoImpuesto = "E";

                        }
                        else
                        {
                            // Divides PrecioSinIgv by the "0002" parameter; for example 200 with a
                            // value of 4 gives 50. A value of zero throws DivideByZeroException.
                            x.ValorUnitario = x.PrecioSinIgv / Convert.ToDecimal(tipoTiempoPrecio.ValorNumerico);
                            x.TipoImpuesto = "N";

                        }
                    }

                    listBienServicioDTO.Add(x);
                });

                return listBienServicioDTO.ToList();
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                throw ex;
            }
        }

        public BienPrecioDTO SearchFor(Dictionary<string, object> parameterList)
        {
            throw new NotSupportedException();
        }

        public List<BienPrecioDTO> SearchFor(Dictionary<string, object> parametersList, string orderBy)
        {
            // Passes pageCount 0 to the paged overload.
            return SearchFor(parametersList, 0, orderBy);
        }

        public List<BienPrecioDTO> SearchFor(Dictionary<string, object> parametersList, int pageCount, string orderBy)
        {
            try
            {
                // Maps the repository result to a DTO list; errors are logged and rethrown.
                return AutoMapper.Mapper.Map<List<BienPrecioDTO>>(bienPrecioRepository.SearchFor(parametersList, pageCount, orderBy)).ToList();
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                throw ex;
            }
        }

        /// <summary>
        /// Same pattern as Create, but calls Update on a single mapped row inside its own scope.
        /// </summary>
        public void Update(BienPrecioDTO entity)
        {
            try
            {
                var modelBienPrecio = AutoMapper.Mapper.Map<BienPrecio>(entity);
                using (TransactionScope transactionScope = new TransactionScope())
                {
                    this.bienPrecioRepository.Update(modelBienPrecio);
                    transactionScope.Complete();
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                throw ex;
            }
        }

        /// <summary>
        /// Synchronous variant that takes its filters straight from the caller's dictionary and
        /// adds nothing to it. The dictionary must contain empresaId. Each row also gets the
        /// currency symbol, the principal image name and, for an online company, an image URL. Unit
        /// prices always come from the warehouse row's sale prices, and no header totals are
        /// computed.
        /// </summary>
        public BienAlmacenViewModel ListarBienPreciosPOS(Dictionary<string, object> parameters)
        {
            var listBienServicioViews = new List<BienServicioViewModel>();
            var bienAlmacenViewModel = new BienAlmacenViewModel();
            try
            {
                // Convert.ToInt32 accepts empresaId as any convertible object, such as a boxed int
                // or a numeric string.
                var empresa = empresaRepository.GetById(Convert.ToInt32(parameters["empresaId"]));
                // GetImpuesto gets the caller's dictionary unchanged; unlike the other list
                // methods, no impuestoId is added first.
                var impuesto = impuestoRepository.GetImpuesto(parameters);
                var parametroImpuesto = this.parametroSistemaRepository.GetParametroSistema("0001");

                // Convert.ToInt32 rounds a fractional rate to the nearest whole number with ties
                // to even (18.5 becomes 18, 19.5 becomes 20), where the cast in ListarBienPrecios
                // truncates.
                decimal tasaImpuesto = (decimal)Convert.ToInt32(parametroImpuesto.ValorNumerico);
                var porcentajeImpuesto = tasaImpuesto / 100;

                var resBienAlmacen = bienAlmacenRepository.ListarBienAlmacenPOS(parameters);

                var lstBienServ = resBienAlmacen.ToList();

                lstBienServ.ForEach(x =>
                {
                    var bservicio = new BienServicioViewModel();
                    bservicio.BienAlmacenId = x.BienAlmacenId;
                    bservicio.BienServicioId = x.BienServicio.BienServicioId;
                    bservicio.Codigo = x.BienServicio.Codigo;
                    // A row without a Moneda gets a null Simbolo.
                    bservicio.Simbolo = x.Moneda?.Simbolo;
                    bservicio.CodigoComercial = x.BienServicio.CodigoComercial;
                    bservicio.Descripcion = x.BienServicio.Descripcion;
                    bservicio.NombreCorto = x.BienServicio.NombreCorto;
                    bservicio.MarcaId = x.BienServicio.MarcaId;
                    bservicio.UnidadMedidaId = x.BienServicio.UnidadMedidaId;
                    bservicio.TipoImpuesto = x.BienServicio?.TipoImpuesto?.Codigo;
                    bservicio.TipoImpuestoId = x.BienServicio.TipoImpuestoId;
                    bservicio.Cantidad = 1;
                    // Takes the first image marked Principal. With no images, or none marked
                    // principal, ImagenFisico is null.
                    bservicio.ImagenFisico = x.BienServicio.BienImagen?.FirstOrDefault( c => c.Principal)?.NombreFisico;
                    bservicio.Online = empresa.Online;
                    // Offline companies get an empty URL. Online ones get the configured prefix
                    // followed by the file name, which is just the prefix when ImagenFisico is
                    // null.
                    bservicio.Url = empresa.Online ? pathUrlImage + bservicio.ImagenFisico : string.Empty;

                    switch (bservicio.TipoImpuesto)
                    {
                        case "10":
                            if (impuesto.Codigo.Trim() == "N")
                            {
                                decimal precioCalculado = 0;

                                decimal margenLista = x.MargenLista / 100;

                                // Here recomputation depends only on the item's Pasarela being
                                // "1", because this method has no request-side pasarela check. A
                                // MargenLista of 100 again divides by zero.
                                if (x.Pasarela.Equals("1"))
                                {
                                    // Example: PrecioVentaSn 50, MargenLista 10 and
                                    // CostoAdicionalSoles 2 give (50 − 5 − 2) / 0.90 ≈ 47.777, and
                                    // ValorGravada below rounds that to 47.78.
                                    precioCalculado = (x.PrecioVentaSn - (x.PrecioVentaSn * x.MargenLista / 100) - x.CostoAdicionalSoles) / (1 - margenLista);
                                    bservicio.ValorUnitario = precioCalculado;
                                }
                                else
                                {
                                    bservicio.ValorUnitario = x.PrecioVentaSn;
                                }
                            }
                            else
                            {
                                decimal precioCalculado = 0;

                                decimal margenLista = x.MargenLista / 100;

                                if (x.Pasarela.Equals("1"))
                                {
                                    decimal precioBase = (x.PrecioVentaSn - (x.PrecioVentaSn * x.MargenLista / 100) - x.CostoAdicionalSoles) / (1 - margenLista);
                                    // Non-N options add the rate to the recomputed base instead of
                                    // using PrecioVentaInc; for example, a base of 40 with
                                    // porcentajeImpuesto 0.10 gives 44.
                                    precioCalculado = precioBase + precioBase * porcentajeImpuesto;
                                    bservicio.ValorUnitario = precioCalculado;
                                }
                                else
                                {
                                    // Without a Pasarela of "1", the stored PrecioVentaInc is used
                                    // unchanged.
                                    bservicio.ValorUnitario = x.PrecioVentaInc;
                                }
                            }

                            // Common tail for code "10": ValorGravada, the round-then-divide tax
                            // and ImporteTotal follow the same steps as in the other methods.
                            bservicio.ValorDescuento = 0;
                            bservicio.ImporteDescuento = 0;
                            bservicio.ValorGravada = Decimal.Round(bservicio.Cantidad * bservicio.ValorUnitario, 2, MidpointRounding.AwayFromZero);
                            bservicio.ValorImpuesto = Decimal.Round(bservicio.ValorGravada * tasaImpuesto, 2, MidpointRounding.AwayFromZero) / 100;
                            bservicio.ImporteTotal = Decimal.Round(bservicio.ValorGravada, 2, MidpointRounding.AwayFromZero);
                            break;
                        case "20":
                            if (impuesto.Codigo.Trim() == "N")
                            {
                                bservicio.ValorDescuento = 0;
                                bservicio.ImporteDescuento = 0;
                                bservicio.ValorUnitario = x.PrecioVentaSn;
                                bservicio.TotalExonerado = Decimal.Round(bservicio.Cantidad * x.PrecioVentaSn, 2, MidpointRounding.AwayFromZero);
                                bservicio.ValorImpuesto = 0;
                                bservicio.ImporteTotal = Decimal.Round(bservicio.TotalExonerado, 2, MidpointRounding.AwayFromZero);
                            }
                            else
                            {
                                bservicio.ValorDescuento = 0;
                                bservicio.ImporteDescuento = 0;
                                bservicio.ValorUnitario = x.PrecioVentaInc;
                                bservicio.TotalExonerado = Decimal.Round(bservicio.Cantidad * x.PrecioVentaInc, 2, MidpointRounding.AwayFromZero);
                                bservicio.ValorImpuesto = 0;
                                bservicio.ImporteTotal = Decimal.Round(bservicio.TotalExonerado, 2, MidpointRounding.AwayFromZero);
                            }
                            break;
                        case "30":
                            if (impuesto.Codigo.Trim() == "N")
                            {
                                bservicio.ValorDescuento = 0;
                                bservicio.ImporteDescuento = 0;
                                bservicio.ValorUnitario = x.PrecioVentaSn;
                                bservicio.TotalInafecto = Decimal.Round(bservicio.Cantidad * x.PrecioVentaSn, 2, MidpointRounding.AwayFromZero);
                                bservicio.TotalExonerado = 0;
                                bservicio.ValorImpuesto = 0;
                                bservicio.ImporteTotal = Decimal.Round(bservicio.TotalInafecto, 2, MidpointRounding.AwayFromZero);
                            }
                            else
                            {
                                bservicio.ValorDescuento = 0;
                                bservicio.ImporteDescuento = 0;
                                bservicio.ValorUnitario = x.PrecioVentaInc;
                                bservicio.TotalInafecto = Decimal.Round(bservicio.Cantidad * x.PrecioVentaInc, 2, MidpointRounding.AwayFromZero);
                                bservicio.TotalExonerado = 0;
                                bservicio.ValorImpuesto = 0;
                                bservicio.ImporteTotal = Decimal.Round(bservicio.TotalInafecto, 2, MidpointRounding.AwayFromZero);
                            }
                            break;
                        case "11":
                            bservicio.ValorDescuento = 0;
                            bservicio.ImporteDescuento = 0;
                            // TotalGratuita uses PrecioVentaInc whatever the tax option.
                            bservicio.TotalGratuita = Decimal.Round(bservicio.Cantidad * x.PrecioVentaInc, 2, MidpointRounding.AwayFromZero);
                            bservicio.ValorGravada = 0;
                            bservicio.ValorImpuesto = 0;
                            bservicio.ImporteTotal = 0;
                            break;
                        case "40":
                            bservicio.ValorDescuento = 0;
                            bservicio.ImporteDescuento = 0;
                            bservicio.TotalInafecto = 0;
                            bservicio.TotalExonerado = 0;
                            bservicio.ValorImpuesto = 0;
                            bservicio.TotalGratuita = 0;
                            bservicio.ImporteTotal = 0;
                            break;
                    }

                    listBienServicioViews.Add(bservicio);
                });

                // Only the row list is filled; the header totals are left as constructed.
                bienAlmacenViewModel.lista.AddRange(listBienServicioViews);

                return bienAlmacenViewModel;
            }
            catch (Exception ex)
            {
                // Rethrows without logging.
                throw ex;
            }
        }
    }
}
