using RenreTra.TransferModels.DTOs;

namespace RenreTra.LocalData.Interfaces.Refit;

/// <summary>
/// Refit client for ArticleSummaryTextDto; every call comes from the generic CRUD contract.
/// </summary>
public interface IArticleSummaryTextApiClient : IGenericCrudApiClient<ArticleSummaryTextDto>
{
}
