/*
 * Reads system parameters and CajaChica records for a person from GeneralRepository and maps them
 * to DTOs with AutoMapper's static mapper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using belriVex.Domain;
using belriVex.Repositories;
using belriVex.Transport;
using NLog;

namespace belriVex.Services
{
    public class GeneralService
    {
        private GeneralRepository generalRepository;
        /// <summary>
        /// Creates its own repository rather than receiving one, so each service instance holds a
        /// separate GeneralRepository.
        /// </summary>
        public GeneralService()
        {
            this.generalRepository = new GeneralRepository();
        }

        private static Logger logger = LogManager.GetCurrentClassLogger();
        public ParametroSistemaDTO GetParametroSistema(Dictionary<string, object> parameters)
        {
            try
            {
                return AutoMapper.Mapper.Map<ParametroSistemaDTO>(this.generalRepository.GetParametroSistema(parameters));
            }
            catch (Exception ex)
            {

                // Logs the full exception text and then rethrows the same exception object.
                logger.Error(ex.ToString());
                throw ex;
            }
        }

        public IEnumerable<CajaChicaDTO> ListarCajaSession(int personaId)
        {
            try
            {
                return AutoMapper.Mapper.Map<IEnumerable<CajaChica>, IEnumerable<CajaChicaDTO>>(this.generalRepository.ListarCajaSession(personaId)).ToList();
            }
            catch (Exception ex)
            {
                // Unlike GetParametroSistema, failures here are rethrown without logging.
                throw ex;
            }
        }
    }
}
