using RenreTra.LocalData.Bases;
using RenreTra.LocalData.Interfaces;
using RenreTra.LocalData.Interfaces.Refit;
using RenreTra.TransferModels.DTOs;

namespace RenreTra.LocalData.Clients
{
    /// <summary>
    /// Plain CRUD client for protocol entries; all behaviour comes from the base class.
    /// </summary>
    public class ArticleLocationProtocolEntryClient : BaseCrudClient<ArticleLocationProtocolEntryDto>, IArticleLocationProtocolEntryClient
    {
        public ArticleLocationProtocolEntryClient(IArticleLocationProtocolEntryApiClient apiClient, ITokenProvider tokenProvider)
        : base(
              apiClient,
              tokenProvider)
        {
        }
    }
}
