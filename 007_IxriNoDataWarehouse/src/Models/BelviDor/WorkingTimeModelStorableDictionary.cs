/*
 * Binds the webservice-backed storable dictionary to working time models. It pairs
 * WorkingTimeModelTemplate storables with WorkingTimeModelDto and gets WorkingTimeModelClient and
 * IMapper from the service provider.
 */
using System;
using AutoMapper;
using RenreTra.LocalData.Clients;
using IxriNo.DataWarehouse.Models.Storable;
using RenreTra.TransferModels.DTOs;
using Microsoft.Extensions.DependencyInjection;

namespace IxriNo.DataWarehouse.Models.BelviDor
{
    public class WorkingTimeModelStorableDictionary : WebserviceStorableDictionary<WorkingTimeModelTemplate, WorkingTimeModelDto>
    {
        /// <summary>
        /// GetRequiredService throws if either service is not registered, and a null provider
        /// passes null for both.
        /// </summary>
        public WorkingTimeModelStorableDictionary(IServiceProvider serviceProvider) : base(serviceProvider?.GetRequiredService<WorkingTimeModelClient>(), serviceProvider?.GetRequiredService<IMapper>())
        {
        }

        protected override void AugmentSubStorables(WorkingTimeModelTemplate storable)
        {
        }

    }
}
