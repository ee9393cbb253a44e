/*
 * Fixes the generic CRUD client to TermsDto; update, patch and delete return the raw
 * HttpResponseMessage wrapped in ApiResponse.
 */
using RenreTra.TransferModels.DTOs;
using RenreTra.TransferModels.Requests;
using RenreTra.TransferModels.Responses;
using Refit;

namespace RenreTra.LocalData.Interfaces.Refit
{
	[RequestFieldChecker(PropertyName = "Hashcode", ExceptionMessage = "A hashcode is required to get required data")]
	public interface ITermsApiClient : IGenericCrudApiClient<TermsDto>
	{
	}
}
