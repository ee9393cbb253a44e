/*
 * Local CRUD client for ProcessProjectDeliveryDayTemplateDto; every member comes from
 * IBaseCrudClient.
 */
using RenreTra.TransferModels.DTOs;

namespace RenreTra.LocalData.Interfaces;

public interface IProcessProjectDeliveryDayTemplateClient : IBaseCrudClient<ProcessProjectDeliveryDayTemplateDto>
{
}
