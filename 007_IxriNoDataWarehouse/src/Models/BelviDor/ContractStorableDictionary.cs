/*
 * Binds the generic webservice-backed storable dictionary to contracts. It pairs the Contract
 * storable with ContractDto and resolves ContractClient and IMapper from the service provider.
 */
using System;
using AutoMapper;
using RenreTra.LocalData.Clients;
using IxriNo.DataWarehouse.Models.Storable;
using RenreTra.TransferModels.DTOs;
using Microsoft.Extensions.DependencyInjection;

namespace IxriNo.DataWarehouse.Models.BelviDor
{
    public class ContractStorableDictionary : WebserviceStorableDictionary<Contract, ContractDto>
    {
        public ContractStorableDictionary(IServiceProvider serviceProvider) : base(serviceProvider?.GetRequiredService<ContractClient>(), serviceProvider?.GetRequiredService<IMapper>())
        {
        }

        /// <summary>
        /// Empty override, so contracts gain no sub-storables here.
        /// </summary>
        protected override void AugmentSubStorables(Contract storable)
        {
        }

    }
}
