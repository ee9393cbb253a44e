/*
 * Fixes the generic CRUD client to TaxDto, whose searches take start, optional limit, filters,
 * ordering and direction.
 */
using RenreTra.TransferModels.DTOs;
using RenreTra.TransferModels.Requests;
using RenreTra.TransferModels.Responses;
using Refit;

namespace RenreTra.LocalData.Interfaces.Refit
{
	[RequestFieldChecker(PropertyName = "Hashcode", ExceptionMessage = "A hashcode is required to get required data")]
	public interface ITaxApiClient : IGenericCrudApiClient<TaxDto>
	{
	}
}
