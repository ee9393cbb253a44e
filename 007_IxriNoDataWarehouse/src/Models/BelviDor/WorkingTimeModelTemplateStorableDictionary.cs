/*
 * Binds the webservice-backed storable dictionary to working time model templates. It pairs
 * WorkingTimeModelTemplate with WorkingTimeModelTemplateDto and resolves
 * WorkingTimeModelTemplateClient and IMapper from the service provider.
 */
using System;
using AutoMapper;
using RenreTra.LocalData.Clients;
using IxriNo.DataWarehouse.Models.Storable;
using RenreTra.TransferModels.DTOs;
using Microsoft.Extensions.DependencyInjection;

namespace IxriNo.DataWarehouse.Models.BelviDor
{
    public class WorkingTimeModelTemplateStorableDictionary : WebserviceStorableDictionary<WorkingTimeModelTemplate, WorkingTimeModelTemplateDto>
    {
        public WorkingTimeModelTemplateStorableDictionary(IServiceProvider serviceProvider) : base(serviceProvider?.GetRequiredService<WorkingTimeModelTemplateClient>(), serviceProvider?.GetRequiredService<IMapper>())
        {
        }

        /// <summary>
        /// Empty override, so templates get no sub-storables attached here.
        /// </summary>
        protected override void AugmentSubStorables(WorkingTimeModelTemplate storable)
        {
        }

    }
}
