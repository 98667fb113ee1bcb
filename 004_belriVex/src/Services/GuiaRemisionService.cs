/*
 * Connects GuiaRemision DTOs with the repository, including each guia's item list.
 * IsertarGuiaRemision gets a new Codigo from the correlative repository, maps the header and
 * GuiaItemList into one domain object, saves it asynchronously and maps the stored result back.
 * ActualizarGuiaRemision maps the same way and hands the object to the repository's update.
 * GetGuiaRemision maps one record and sets the destination district by hand. ListarGuiaRemision
 * maps each record and adds status fields taken from its first EnvioDocumento. GetResultStatus
 * turns that status letter into display text. One static NLog logger serves every instance.
 */
using belriVex.Common;
using belriVex.Domain;
using belriVex.Infra.Factory;
using belriVex.Repositories;
using belriVex.Repositories.Contracts;
using belriVex.Services.Interfaces;
using belriVex.Services.RestClient;
using belriVex.Transport;
using NLog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AutoMapper;

namespace belriVex.Services
{
    public class GuiaRemisionService : IEntityServiceBase<GuiaRemisionDTO>, IGuiaRemisionService
    {
        private IGuiaRemisionRepository guiaRemisionRepository;
        private IPeriodoCorrelativoRepository periodoCorrelativoRepository;
        private IRestSharpClient restSharpClient;
        private IGuiaRemisionBienService remisionBienService;
        /// <summary>
        /// Static logger named after this class through GetCurrentClassLogger.
        /// </summary>
        private static Logger logger = LogManager.GetCurrentClassLogger();

        public GuiaRemisionService(IGuiaRemisionRepository guiaRemisionRepository, IPeriodoCorrelativoRepository periodoCorrelativoRepository, IRestSharpClient restSharpClient, IGuiaRemisionBienService remisionBienService)
        {
            this.guiaRemisionRepository = guiaRemisionRepository;
            this.periodoCorrelativoRepository = periodoCorrelativoRepository;
            this.restSharpClient = restSharpClient;
            this.remisionBienService = remisionBienService;
        }

        /// <summary>
        /// Updates an existing guia and its item lines in one repository call.
        /// </summary>
        public void ActualizarGuiaRemision(GuiaRemisionDTO guiaRemision)
        {
            logger.Trace("Trace ActualizarGuiaRemision");
            try
            {
                GuiaRemision guia = Mapper.Map<GuiaRemision>(guiaRemision);
                // The DTO keeps its items in GuiaItemList, but the entity keeps them in
                // GuiaRemisionBien. They are mapped and assigned explicitly so the items travel
                // with the header.
                guia.GuiaRemisionBien = Mapper.Map<List<GuiaRemisionBienDTO>,List<GuiaRemisionBien>>(guiaRemision.GuiaItemList);
                guiaRemisionRepository.ActualizarGuiaRemision(guia);
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        public void Create(GuiaRemisionDTO entity)
        {
            logger.Trace("Sample trace message");
            try
            {
                logger.Trace("Sample trace message");
            }
            catch (Exception ex)
            {
                logger.Error("Sample error message");
                throw ex;
            }
            throw new NotImplementedException();
        }

        public void Delete(GuiaRemisionDTO entity)
        {
            logger.Trace("Sample trace message");
            try
            {
                logger.Trace("Sample trace message");
            }
            catch (Exception ex)
            {
                logger.Error("Sample error message");
                throw ex;
            }
            throw new NotImplementedException();
        }

        public GuiaRemisionDTO GetById(int id)
        {
            logger.Trace("Sample trace message");
            try
            {
                logger.Trace("Sample trace message");
            }
            catch (Exception ex)
            {
                logger.Error("Sample error message");
                throw ex;
            }
            throw new NotImplementedException();
        }

        public GuiaRemisionDTO GetGuiaRemision(int guiaRemisionId)
        {
            try
            {
                // Loads one record by id. Its DistritoDest is mapped separately below.
                var guia = guiaRemisionRepository.GetGuiaRemision(guiaRemisionId);
                var dto = Mapper.Map<GuiaRemisionDTO>(guia);
                // The destination district's DTO member is not named after the entity's (DistritoDest).
                dto.DistritoDTODest = Mapper.Map<DistritoDTO>(guia.DistritoDest);
                return dto;
            }
            catch (Exception ex)
            {

                throw ex;
            }
        }

        public void Insert(GuiaRemisionDTO entity)
        {
            logger.Trace("Sample trace message");
            try
            {
                logger.Trace("Sample trace message");
            }
            catch (Exception ex)
            {
                logger.Error("Sample error message");
                throw ex;
            }
            throw new NotImplementedException();
        }

        public void Insert(List<GuiaRemisionDTO> entity)
        {
            logger.Trace("Sample trace message");
            try
            {
                logger.Trace("Sample trace message");
            }
            catch (Exception ex)
            {
                logger.Error("Sample error message");
                throw ex;
            }
            throw new NotImplementedException();
        }

        /// <summary>
        /// The order matters: the Codigo is set before the save, so the stored record already has
        /// it. Exceptions from the awaited save are rethrown and fault the returned task.
        /// </summary>
        public async Task<GuiaRemisionDTO> IsertarGuiaRemision(GuiaRemisionDTO guiaRemision)
        {
            try
            {
                // These keys select the correlative for the warehouse, branch, commercial document
                // and company period of this guia. The "tabla" value is passed as it stands.
                Dictionary<string, object> parameters = new Dictionary<string, object>()
                {
                    {"tabla", "0016" },
                    { "almacenId", guiaRemision.AlmacenId },
                    { "sucursalId", guiaRemision.SucursalId },
                    { "documentoComercialId", guiaRemision.DocumentoComercialId },
                    { "periodoEmpresaId", guiaRemision.PeriodoEmpresaId }
                };

                GuiaRemision guiaDomain = Mapper.Map<GuiaRemision>(guiaRemision);
                // OperacionFolio returns the next code for these parameters. It overwrites any
                // Codigo mapped from the incoming DTO.
                guiaDomain.Codigo = periodoCorrelativoRepository.OperacionFolio(parameters);
                // The items are mapped from GuiaItemList and attached to the entity, as in
                // ActualizarGuiaRemision.
                guiaDomain.GuiaRemisionBien = Mapper.Map<List<GuiaRemisionBienDTO>, List<GuiaRemisionBien>>(guiaRemision.GuiaItemList);

                // The saved entity is mapped and returned, so the caller receives the generated
                // code and the database id.
                var remision=Mapper.Map<GuiaRemisionDTO>(await guiaRemisionRepository.IsertarGuiaRemision(guiaDomain));

                return remision;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public IEnumerable<GuiaRemisionDTO> ListarGuiaRemision(Dictionary<string, object> parameters)
        {
            logger.Trace("Sample ListarGuiaRemision");
            try
            {
                List<GuiaRemisionDTO> guiaRemisionList = new List<GuiaRemisionDTO>();

                // Builds a new list with one DTO per repository record, in repository order.
                foreach (var item in guiaRemisionRepository.ListarGuiaRemision(parameters))
                {
                    GuiaRemisionDTO guia = Mapper.Map<GuiaRemisionDTO>(item);
                    // Count is checked before First, so First is never called on an empty
                    // collection. EnvioDocumento itself must not be null. For example, if the
                    // first entry has EstadoEnvio "A", EstadoTexto becomes
                    // EstadoTextoSunat.ACEPTADO and EstadoLetra becomes "A". With no entries, all
                    // three fields are empty strings.
                    guia.EstadoTexto = item.EnvioDocumento.Count > 0 ? GetResultStatus(item.EnvioDocumento?.First().EstadoEnvio) : string.Empty;
                    guia.EstadoLetra = item.EnvioDocumento.Count > 0 ? item.EnvioDocumento?.First().EstadoEnvio : string.Empty;
                    // RequestId is taken from the same first EnvioDocumento entry as the status
                    // fields.
                    guia.RequestId = item.EnvioDocumento.Count > 0 ? item.EnvioDocumento?.First().RequestId : string.Empty;
                    guiaRemisionList.Add(guia);
                }

                logger.Trace("Sample ListarGuiaRemision");
                return guiaRemisionList.ToList();
            }
            catch (Exception ex)
            {
                // Only the exception message is logged before it is rethrown.
                logger.Error(ex.Message);
                throw ex;
            }
            
        }

        /// <summary>
        /// Translates a one-letter submission status into its EstadoTextoSunat text. Six letters
        /// are recognised: P, E, R, A, N and F. Any other value, including null, matches no case
        /// and returns an empty string.
        /// </summary>
        private string GetResultStatus(string status)
        {
            string estadoTexto = string.Empty;
            switch (status)
            {
                case "P":
                    estadoTexto = EstadoTextoSunat.PENDIENTE;
                    break;
                case "E":
                    estadoTexto = EstadoTextoSunat.ENVIADO;
                    break;
                case "R":
                    estadoTexto = EstadoTextoSunat.RECHAZADO;
                    break;
                case "A":
                    estadoTexto = EstadoTextoSunat.ACEPTADO;
                    break;
                case "N":
                    estadoTexto = EstadoTextoSunat.ANULADO;
                    break;
                case "F":
                    estadoTexto = EstadoTextoSunat.ERRADO;
                    break;
            }
            return estadoTexto;
        }

        public GuiaRemisionDTO SearchFor(Dictionary<string, object> parameterList)
        {
            logger.Trace("Sample trace message");
            try
            {
                logger.Trace("Sample trace message");
            }
            catch (Exception ex)
            {
                logger.Error("Sample error message");
                throw ex;
            }
            throw new NotImplementedException();
        }

        public List<GuiaRemisionDTO> SearchFor(Dictionary<string, object> parametersList, string orderBy)
        {
            logger.Trace("Sample trace message");
            try
            {
                logger.Trace("Sample trace message");
            }
            catch (Exception ex)
            {
                logger.Error("Sample error message");
                throw ex;
            }
            throw new NotImplementedException();
        }

        public List<GuiaRemisionDTO> SearchFor(Dictionary<string, object> parametersList, int pageCount, string orderBy)
        {
            logger.Trace("Sample trace message");
            try
            {
                logger.Trace("Sample trace message");
            }
            catch (Exception ex)
            {
                logger.Error("Sample error message");
                throw ex;
            }
            throw new NotImplementedException();
        }

        public void Update(GuiaRemisionDTO entity)
        {
            throw new NotImplementedException();
        }
    }
}
