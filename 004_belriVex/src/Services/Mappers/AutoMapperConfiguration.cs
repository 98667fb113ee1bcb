using AutoMapper;
using System;
using System.Collections.Generic;
using System.Linq;

namespace belriVex.Services.Mappers
{
    /// <summary>
    /// The one AutoMapper set-up behind the static Mapper.Map calls. Each entity maps both ways to
    /// its DTO (X and XDTO or XDto); a DTO's XDTO members and XDTOList/XList members match the
    /// entity's X members. Mapping a DTO back to an entity leaves the entity's references to other
    /// entities empty, so saving it never inserts copies of them; its item collections are kept.
    /// Other pairs are mapped on first use.
    /// </summary>
    public static class AutoMapperConfiguration
    {
        private static readonly object Candado = new object();
        private static bool configurado;

        public static void Configure()
        {
            lock (Candado)
            {
                if (configurado)
                {
                    return;
                }
                Mapper.Initialize(cfg =>
                {
                    cfg.CreateMissingTypeMaps = true;
                    cfg.ValidateInlineMaps = false;
                    cfg.RecognizePostfixes("DTO", "Dto", "DTOList", "List", "DTOs");
                    cfg.RecognizeDestinationPostfixes("DTO", "Dto", "DTOList", "List", "DTOs");
                    var entidades = typeof(belriVex.Domain.Almacen).Assembly.GetTypes()
                        .Where(t => t.IsClass && t.Namespace == "belriVex.Domain").ToList();
                    var dtos = typeof(belriVex.Transport.AlmacenDTO).Assembly.GetTypes()
                        .Where(t => t.IsClass && t.Namespace == "belriVex.Transport")
                        .ToDictionary(t => t.Name, t => t, StringComparer.OrdinalIgnoreCase);
                    foreach (var entidad in entidades)
                    {
                        // Menus is the one entity whose DTO drops its plural: MenuDTO.
                        var nombre = entidad.Name == "Menus" ? "Menu" : entidad.Name;
                        if (!dtos.TryGetValue(nombre + "DTO", out Type dto))
                        {
                            continue;
                        }
                        var ida = cfg.CreateMap(entidad, dto);
                        if (entidad == typeof(belriVex.Domain.Cliente))
                        {
                            // The name the screens list a customer or supplier by.
                            ida.ForMember("Denominacion", o => o.MapFrom("RazonSocial"));
                        }
                        var inversa = cfg.CreateMap(dto, entidad);
                        if (entidad == typeof(belriVex.Domain.GuiaRemision))
                        {
                            // A guide's gross weight: PesoBruto on its form, PesoBrutoTotal in its table and print.
                            ida.ForMember("PesoBruto", o => o.MapFrom("PesoBrutoTotal"));
                            inversa.ForMember("PesoBrutoTotal", o => o.MapFrom("PesoBruto"));
                        }
                        foreach (var propiedad in entidad.GetProperties().Where(p => entidades.Contains(p.PropertyType)))
                        {
                            inversa.ForMember(propiedad.Name, o => o.Ignore());
                        }
                    }
                });
                configurado = true;
            }
        }
    }
}
