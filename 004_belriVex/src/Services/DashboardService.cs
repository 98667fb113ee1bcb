/*
 * Supplies sales report data for a dashboard. Both methods pass a parameter dictionary to
 * IDashboardRepository, await the VentasReporte rows it returns, and map them to VentasReporteDto
 * with AutoMapper's static mapper.
 */
using AutoMapper;
using belriVex.Domain.StoreProcedure;
using belriVex.Repositories.Contracts;
using belriVex.Services.Contratos;
using belriVex.Transport;
using belriVex.Transport.StoreProcedure;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace belriVex.Services
{
    public class DashboardService : IDashboardService
    {
        private readonly IDashboardRepository _dashboardRepository;
        public DashboardService(IDashboardRepository dashboardRepository)
        {
            _dashboardRepository = dashboardRepository;
        }

        public async Task<IEnumerable<VentasReporteDto>> ListarVentaMensual(Dictionary<string, object> parameters)
        {
            try
            {
                // Monthly and general sales share one row type, so a single
                // VentasReporte-to-VentasReporteDto map serves both queries. The await is inside
                // the try, so query errors are caught and rethrown.
                return Mapper.Map<IEnumerable<VentasReporte>, IEnumerable<VentasReporteDto>>(await _dashboardRepository.ListarVentaMensual(parameters));

            }
            catch (Exception ex)
            {
                throw (ex);
            }
        }

        public async Task<IEnumerable<VentasReporteDto>> ListarVentas(Dictionary<string, object> parameters)
        {
            try
            {
                return Mapper.Map<IEnumerable<VentasReporte>, IEnumerable<VentasReporteDto>>(await _dashboardRepository.ListarVentas(parameters));

            }
            catch (Exception ex)
            {
                throw (ex);
            }
        }

    }
}
