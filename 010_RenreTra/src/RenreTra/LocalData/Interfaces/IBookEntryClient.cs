/*
 * Local CRUD client for BookEntryDto; every member comes from IBaseCrudClient.
 */
using RenreTra.TransferModels.DTOs;

namespace RenreTra.LocalData.Interfaces;

public interface IBookEntryClient : IBaseCrudClient<BookEntryDto>
{
}
