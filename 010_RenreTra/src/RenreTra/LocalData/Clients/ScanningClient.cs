/*
 * Forwards scan requests to five scanning endpoints of the Refit API client, fetching a token from
 * the provider before each call. Unlike the CRUD clients it has no base class, so it holds its own
 * token provider. Every method returns the deserialized body only for a success status and null
 * otherwise, so callers must treat null as a failed scan.
 */
using RenreTra.LocalData.Interfaces;
using RenreTra.LocalData.Interfaces.Refit;
using RenreTra.TransferModels.DTOs;
using RenreTra.TransferModels.Requests;
using RenreTra.TransferModels.Responses.Scan;

namespace RenreTra.LocalData.Clients;

public class ScanningClient : IScanningClient
{
    private readonly IScanningApiClient _apiClient;
    /// <summary>
    /// Kept here because this class does not derive from BaseCrudClient, which otherwise exposes
    /// tokenProvider.
    /// </summary>
    private readonly ITokenProvider _tokenProvider;

    public ScanningClient(IScanningApiClient apiClient, ITokenProvider tokenProvider)
    {
        _apiClient = apiClient;
        _tokenProvider = tokenProvider;
    }

    public async Task<ArticleInstanceScanResponse?> SendArticleInstanceScanAsync(ScanRequest scanRequest, CancellationToken token = default)
    {
        var response = await _apiClient.ScanArticleInstanceAsync(scanRequest, await _tokenProvider.GetTokenAsync(), token);

        ArticleInstanceScanResponse? content = null;
        // Content stays null for any non-success status, so an error body never surfaces as a scan
        // result.
        if (response.IsSuccessStatusCode)
        {
            content = response.Content;
        }

        return content;
    }

    public async Task<MassArticleScanResponse?> SendMassArticleScanAsync(ScanRequest scanRequest, CancellationToken token = default)
    {
        var response = await _apiClient.ScanMassArticleAsync(scanRequest, await _tokenProvider.GetTokenAsync(), token);

        MassArticleScanResponse? content = null;
        if (response.IsSuccessStatusCode)
        {
            content = response.Content;
        }

        return content;
    }

    /// <summary>
    /// Same MassArticleScanResponse shape as the mass-article scan, but sent to a separate
    /// endpoint.
    /// </summary>
    public async Task<MassArticleScanResponse?> SendNoManagementArticleScanAsync(ScanRequest scanRequest, CancellationToken token = default)
    {
        var response = await _apiClient.ScanNoManagementArticleAsync(scanRequest, await _tokenProvider.GetTokenAsync(), token);

        MassArticleScanResponse? content = null;
        if (response.IsSuccessStatusCode)
        {
            content = response.Content;
        }

        return content;
    }

    /// <summary>
    /// Returns the ArticleInstanceScanResponse shape, like SendArticleInstanceScanAsync, from a
    /// different endpoint.
    /// </summary>
    public async Task<ArticleInstanceScanResponse?> SendArticleScanAsync(ScanRequest scanRequest, CancellationToken token = default)
    {
        var response = await _apiClient.ScanArticleAsync(scanRequest, await _tokenProvider.GetTokenAsync(), token);

        ArticleInstanceScanResponse? content = null;
        if (response.IsSuccessStatusCode)
        {
            content = response.Content;
        }

        return content;
    }

    /// <summary>
    /// Returns a ScanResponse wrapping a ProcessDto, with null on failure as in the other scan
    /// methods.
    /// </summary>
    public async Task<ScanResponse<ProcessDto>?> SendProcessScanAsync(ScanRequest scanRequest, CancellationToken token = default)
    {
        var response = await _apiClient.ScanProcessAsync(scanRequest, await _tokenProvider.GetTokenAsync(), token);

        ScanResponse<ProcessDto>? content = null;
        if (response.IsSuccessStatusCode)
        {
            content = response.Content;
        }

        return content;
    }
}
