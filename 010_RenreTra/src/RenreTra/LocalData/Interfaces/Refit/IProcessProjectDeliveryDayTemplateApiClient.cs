using RenreTra.TransferModels.DTOs;

namespace RenreTra.LocalData.Interfaces.Refit;

/// <summary>
/// Refit client for ProcessProjectDeliveryDayTemplateDto; every call comes from the generic CRUD contract.
/// </summary>
public interface IProcessProjectDeliveryDayTemplateApiClient : IGenericCrudApiClient<ProcessProjectDeliveryDayTemplateDto>
{
}
