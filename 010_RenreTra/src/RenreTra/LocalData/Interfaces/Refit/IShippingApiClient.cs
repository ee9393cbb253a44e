/*
 * Binds the generic CRUD API client to ShippingDto, so get, create, update, patch, delete and both
 * searches carry shipping records.
 */
using RenreTra.TransferModels.DTOs;
using RenreTra.TransferModels.Requests;
using RenreTra.TransferModels.Responses;
using Refit;
using System.Net.Http.Headers;

namespace RenreTra.LocalData.Interfaces.Refit
{
	[RequestFieldChecker(PropertyName = "Hashcode", ExceptionMessage = "A hashcode is required to get required data")]
	public interface IShippingApiClient : IGenericCrudApiClient<ShippingDto>
	{
	}
}
