/*
 * Maps EmpresaDTO objects to Domain.Empresa through AutoMapper for an injected repository. For
 * CreateEmpresa and UpdateEmpresa, it also POSTs the DTO's data to a REST API. Those two methods
 * first fill TipoDocumento and Ubigeo on the DTO from generalRepository lookups keyed by
 * DocumentoIdentidadId and DistritoId, then map, persist and call SendCompany. They differ in the
 * order of the repository write and the API call. SendCompany throws when the request fails or the
 * body reports failure, and that exception reaches the callers' catch blocks, which log it with
 * NLog before rethrowing. The plain CRUD and search methods are one repository call each between
 * mappings.
 */
using AutoMapper;
using belriVex.Repositories;
using belriVex.Repositories.Contracts;
using belriVex.Services;
using belriVex.Services.RestClient;
using belriVex.Transport;
using Newtonsoft.Json;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Web.Configuration;

namespace belriVex.Service
{
    public class EmpresaService : IEmpresaService
    {
        /// <summary>
        /// Static, so all instances share one logger. Only ListarEmpresa(Dictionary), GetEmpresa,
        /// CreateEmpresa and UpdateEmpresa write to it.
        /// </summary>
        private static NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();
        private readonly IEmpresaRepository empresaRepository;
        private readonly IPeriodoCorrelativoRepository periodoCorrelativoRepository;
        /// <summary>
        /// Used only for the TipoDocumento and Ubigeo lookups in CreateEmpresa and UpdateEmpresa.
        /// </summary>
        private IGeneralRepository generalRepository;
        private IServiceClient serviceClient;

        public EmpresaService(IEmpresaRepository empresaRepository, IPeriodoCorrelativoRepository periodoCorrelativoRepository,
            IServiceClient serviceClient, IGeneralRepository generalRepository)
        {
            this.empresaRepository = empresaRepository;
            this.periodoCorrelativoRepository = periodoCorrelativoRepository;
            this.serviceClient = serviceClient;
            this.generalRepository = generalRepository;
        }


        public void Create(EmpresaDTO entity)
        {
            try
            {
                // Create, Update and Delete each map the whole DTO to Domain.Empresa and pass it
                // to the matching repository method. Unlike CreateEmpresa, they do no lookups and
                // make no API call.
                var empresaDomain = Mapper.Map<Domain.Empresa>(entity);
                empresaRepository.Insert(empresaDomain);
            } catch(Exception ex)
            {
                throw ex;
            }
        }
        

        public void Update(EmpresaDTO entity)
        {
            try
            {
                var empresaDomain = Mapper.Map<Domain.Empresa>(entity);
                empresaRepository.Update(empresaDomain);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void Delete(EmpresaDTO entity)
        {
            try
            {
                var empresaDomain = Mapper.Map<Domain.Empresa>(entity);
                empresaRepository.Delete(empresaDomain);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public EmpresaDTO GetById(int id)
        {
            try
            {
                return Mapper.Map<EmpresaDTO>(empresaRepository.GetById(id));
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public List<EmpresaDTO> SearchFor(Dictionary<string, object> parametersList, string orderBy)
        {
            // Passes 0 as pageCount, leaving its meaning to the repository's SearchFor.
            return this.SearchFor(parametersList, 0, orderBy);
        }

        public List<EmpresaDTO> SearchFor(Dictionary<string, object> parametersList, int pageCount, string orderBy)
        {
            try
            {
                return Mapper.Map<List<Domain.Empresa>, List<EmpresaDTO>>(empresaRepository.SearchFor(parametersList, pageCount, orderBy)).ToList();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public EmpresaDTO SearchFor(Dictionary<string, object> parameterList)
        {
            throw new NotImplementedException();
        }

        public void Insert(EmpresaDTO entity)
        {
            throw new NotImplementedException();
        }

        public void Insert(List<EmpresaDTO> entity)
        {
            throw new NotImplementedException();
        }

        public async  Task<IEnumerable<EmpresaDTO>> ListarEmpresa(string query)
        {
            try
            {
                // Awaits the repository query first and then maps the finished result. Because the
                // method is async, an exception from either step surfaces through the returned
                // Task.
                return Mapper.Map<IEnumerable<Domain.Empresa>, IEnumerable<EmpresaDTO>>(await empresaRepository.ListarEmpresa(query)).ToList();

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public IEnumerable<EmpresaDTO> ListarEmpresa(Dictionary<string, object> parameters)
        {
            try
            {
                // This overload logs the exception before rethrowing; the string-query overload
                // above does not.
                return Mapper.Map<IEnumerable<Domain.Empresa>, IEnumerable<EmpresaDTO>>(empresaRepository.ListarEmpresa(parameters)).ToList();
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                throw ex;
            }
        }

        public EmpresaDTO GetEmpresa(Dictionary<string, object> parameters)
        {
            try
            {
                return Mapper.Map<EmpresaDTO>(empresaRepository.GetEmpresa(parameters));
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                throw ex;
            }
        }

        public EmpresaDTO CreateEmpresa(EmpresaDTO empresaDTO)
        {
            try
            {
                // The lookups run before mapping so that both the mapped Domain.Empresa and the
                // API payload carry TipoDocumento and Ubigeo. The caller's DTO is changed in place
                // and is also the return value.
                empresaDTO.TipoDocumento = generalRepository.GetTipoDocumento(empresaDTO.DocumentoIdentidadId);
                empresaDTO.Ubigeo = generalRepository.GetUbigeo(empresaDTO.DistritoId);
                var empresa = Mapper.Map<Domain.Empresa>(empresaDTO);
                
                // The API is called before the repository write. If SendCompany throws, the
                // repository's CreateEmpresa is never called.
                SendCompany(empresaDTO);
                empresaRepository.CreateEmpresa(empresa);
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                throw ex;
            }
            return empresaDTO;

        }

        public EmpresaDTO UpdateEmpresa(EmpresaDTO empresaDTO)
        {
            try
            {
                empresaDTO.TipoDocumento = generalRepository.GetTipoDocumento(empresaDTO.DocumentoIdentidadId);
                empresaDTO.Ubigeo = generalRepository.GetUbigeo(empresaDTO.DistritoId);
                var empresa = Mapper.Map<Domain.Empresa>(empresaDTO);
                // Here the order is reversed: the repository's UpdateEmpresa runs before
                // SendCompany. An API failure is therefore thrown after the repository call has
                // already been made.
                empresaRepository.UpdateEmpresa(empresa);
                SendCompany(empresaDTO);

            }
            catch (Exception ex)
            {
                logger.Error(ex);
                throw ex;
            }
            return empresaDTO;

        }

        private void SendCompany(EmpresaDTO empresaDTO)
        {

            // The base address is read from the UrlApiRest app setting, and a new client is built
            // on every call.
            var client = new RestClient(WebConfigurationManager.AppSettings["UrlApiRest"]);

            // Creation and update both use this same POST to the empresas resource.
            var request = new RestRequest("empresas", Method.POST);

            // RestSharp's AddObject adds each property of this anonymous object as a request
            // parameter, so these property names are the names the API receives. NombreComercial
            // is taken from Nombre, and Usuario and Contrasena fill both the Smtp and the Clave
            // pairs.
            request.AddObject(new
            {
                Tipodocumento = empresaDTO.TipoDocumento,
                NumeroRuc = empresaDTO.NumeroRuc,
                RazonSocial = empresaDTO.RazonSocial,
                NombreComercial = empresaDTO.Nombre,

                Direccion = empresaDTO.Direccion,
                Telefono = empresaDTO.Telefono,

                AliasCorreo = empresaDTO.AliasCorreo,
                CorreoRemitente = empresaDTO.CorreoRemitente,
                ServidorSmtp = empresaDTO.ServerSmtp,

                UsuarioSmtp = empresaDTO.Usuario,
                ClaveSmtp = empresaDTO.Contrasena,

                CorreoClave = empresaDTO.Correo,
                UsuarioClave = empresaDTO.Usuario,
                ClaveClave = empresaDTO.Contrasena,

                PuertoSmtp = empresaDTO.PuertoSmtp,

                SeguridadSmtp = empresaDTO.Seguridad,
                UsuarioSol = empresaDTO.UsuarioSol,
                ClaveSol = empresaDTO.ClaveSol,
                Certificado = empresaDTO.Certificado,
                Logotipo = empresaDTO.Logo,
                ClaveCertificado = empresaDTO.ContrasenaFirma,
                Ubigeo = empresaDTO.Ubigeo
            });

            // Execute runs synchronously and reports transport failures on the response object
            // instead of throwing. That is why the check below reads IsSuccessful and
            // ErrorMessage.
            var response = client.Execute(request);

            // If the content is not valid JSON, DeserializeObject throws, and the exception
            // propagates to CreateEmpresa or UpdateEmpresa. So does an unreachable API, an error
            // status or a body that reports failure.
            var routes = JsonConvert.DeserializeObject<ServiceResult>(response.Content);
            if (!response.IsSuccessful || routes == null || !routes.success)
            {
                // The message comes from the body's error first, then RestSharp's ErrorMessage,
                // then the HTTP status text. For example, a 200 response whose body parses with
                // success false and error "X" throws with "X". A body that parses to null falls
                // back to ErrorMessage, or to StatusDescription when that is null.
                throw new belriVex.Common.ExceptionHandlers(routes?.error ?? response.ErrorMessage ?? response.StatusDescription);
            }
        }

        public void InsertEmpresa(belriVex.Transport.API.EmpresaDto empresa)
        {
            throw new NotImplementedException();
        }

        public void UpdateApiEmpresa(belriVex.Transport.API.EmpresaDto empresa)
        {
            throw new NotImplementedException();
        }
    }
}
