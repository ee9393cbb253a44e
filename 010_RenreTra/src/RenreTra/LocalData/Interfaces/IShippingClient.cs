/*
 * Local CRUD client for ShippingDto; every member comes from IBaseCrudClient.
 */
using RenreTra.TransferModels.DTOs;

namespace RenreTra.LocalData.Interfaces;

public interface IShippingClient : IBaseCrudClient<ShippingDto>
{
}
