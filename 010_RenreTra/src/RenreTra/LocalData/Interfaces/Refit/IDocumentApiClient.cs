/*
 * Refit document client that inherits the shared bearer-authenticated CRUD and search endpoints
 * unchanged.
 */
using RenreTra.TransferModels.DTOs;
using Refit;

namespace RenreTra.LocalData.Interfaces.Refit
{
    public interface IDocumentApiClient : IGenericCrudApiClient<DocumentDto>
    {
    }
}
