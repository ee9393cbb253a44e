/*
 * Binds the generic CRUD base to book entry DTOs through the book entry API client; the base class
 * supplies all the behaviour.
 */
using RenreTra.LocalData.Bases;
using RenreTra.LocalData.Interfaces;
using RenreTra.LocalData.Interfaces.Refit;
using RenreTra.TransferModels.DTOs;

namespace RenreTra.LocalData.Clients;

public class BookEntryClient: BaseCrudClient<BookEntryDto>, IBookEntryClient
{
    public BookEntryClient(IBookEntryApiClient apiClient, ITokenProvider tokenProvider) : base(apiClient, tokenProvider) { }
}
