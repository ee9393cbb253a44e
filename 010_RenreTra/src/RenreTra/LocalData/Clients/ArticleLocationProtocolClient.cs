using RenreTra.LocalData.Bases;
using RenreTra.LocalData.Interfaces;
using RenreTra.LocalData.Interfaces.Refit;
using RenreTra.TransferModels.DTOs;

namespace RenreTra.LocalData.Clients
{
    /// <summary>
    /// Plain CRUD client; every operation and token handling lives in the base class.
    /// </summary>
    public class ArticleLocationProtocolClient : BaseCrudClient<ArticleLocationProtocolDto>, IArticleLocationProtocolClient
    {
        public ArticleLocationProtocolClient(IArticleLocationProtocolApiClient apiClient, ITokenProvider tokenProvider)
        : base(
              apiClient,
              tokenProvider)
        {
        }
    }
}
