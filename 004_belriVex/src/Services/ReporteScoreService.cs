/*
 * Serves the ListarStockProduct, ListarTopCustomer and ListarTopProducto score reports. Each
 * passes the caller's parameter dictionary unchanged to the matching repository query and maps the
 * rows to ReporteScoreDto. All three follow the same path: query, map with the static AutoMapper
 * Mapper, then copy into a list. On failure each logs the exception through the class's NLog
 * logger before rethrowing it.
 */
using AutoMapper;
using belriVex.Repositories.Contracts;
using belriVex.Services.Contratos;
using belriVex.Transport;
using NLog;
using System;
using System.Collections.Generic;
using System.Linq;

namespace belriVex.Services
{
    public class ReporteScoreService : IReporteScoreService
    {
        /// <summary>
        /// Static, so every instance writes to the one logger named after this class.
        /// </summary>
        private static Logger logger = LogManager.GetCurrentClassLogger();

        private readonly IReporteScoreRepository _reporteScoreRepository;

        public ReporteScoreService(IReporteScoreRepository reporteScoreRepository)
        {
            _reporteScoreRepository = reporteScoreRepository;
        }

        public IEnumerable<ReporteScoreDto> ListarStockProduct(Dictionary<string, object> parameters)
        {
            try
            {
                return Mapper.Map<IEnumerable<ReporteScoreDto>>(_reporteScoreRepository.ListarStockProduct(parameters)).ToList();
            }
            catch (Exception ex)
            {
                // Logged here so the failure is recorded even if a caller swallows the rethrown
                // exception.
                logger.Error(ex);
                throw ex;
            }
        }

        public IEnumerable<ReporteScoreDto> ListarTopCustomer(Dictionary<string, object> parameters)
        {
            try
            {
                return Mapper.Map<IEnumerable<ReporteScoreDto>>(_reporteScoreRepository.ListarTopCustomer(parameters)).ToList();
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                throw ex;
            }
        }

        public IEnumerable<ReporteScoreDto> ListarTopProducto(Dictionary<string, object> parameters)
        {
            try
            {
                return Mapper.Map<IEnumerable<ReporteScoreDto>>(_reporteScoreRepository.ListarTopProducto(parameters)).ToList();
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                throw ex;
            }
        }
    }
}
