/*
 * Fixes the generic CRUD client to TitleDto, which serves as both request body and returned model.
 */
using RenreTra.TransferModels.DTOs;
using RenreTra.TransferModels.Requests;
using Refit;

namespace RenreTra.LocalData.Interfaces.Refit
{
	[RequestFieldChecker(PropertyName = "Hashcode", ExceptionMessage = "A hashcode is required to get required data")]
	public interface ITitleApiClient : IGenericCrudApiClient<TitleDto>
	{

	}
}
