/*
 * Local CRUD client for TaxDto; every member comes from IBaseCrudClient.
 */
using RenreTra.TransferModels.DTOs;

namespace RenreTra.LocalData.Interfaces;

public interface ITaxClient : IBaseCrudClient<TaxDto>
{
}
