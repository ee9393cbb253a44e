/*
 * Local CRUD client for TermsDto; every member comes from IBaseCrudClient.
 */
using RenreTra.TransferModels.DTOs;

namespace RenreTra.LocalData.Interfaces;

public interface ITermsClient : IBaseCrudClient<TermsDto>
{
}
