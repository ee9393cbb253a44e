/*
 * Adds image byte retrieval and an owner-based lookup to the generic image CRUD client. The file,
 * preview and preview-list reads call their own endpoints and return an empty array or list on a
 * failure status. The owner lookup reuses the generic search endpoint with a single filter. All of
 * these methods are virtual, so a subclass can replace any of them.
 */
using RenreTra.LocalData.Bases;
using RenreTra.LocalData.Interfaces;
using RenreTra.LocalData.Interfaces.Refit;
using RenreTra.TransferModels.DTOs;
using RenreTra.TransferModels.Requests;

namespace RenreTra.LocalData.Clients;

public class ImageClient : BaseCrudClient<ImageDto>, IImageClient
{
    private readonly IImageApiClient _apiClient;

    public ImageClient(IImageApiClient apiClient, ITokenProvider tokenProvider) : base(apiClient, tokenProvider)
    {
        _apiClient = apiClient;
    }

    public virtual async Task<byte[]> GetFileAsync(string hashcode, CancellationToken cancellationToken = default)
    {
        var response =
            await _apiClient.GetFileAsync(hashcode, await tokenProvider.GetTokenAsync(), cancellationToken)
                .ConfigureAwait(false);
        // Success returns the body as is, asserted non-null; failure gives a zero-length array,
        // not null.
        if (response.IsSuccessStatusCode) return response.Content!;
        return new byte[] { };
    }

    public virtual async Task<byte[]> GetPreviewAsync(string hashcode, CancellationToken cancellationToken = default)
    {
        var response =
            await _apiClient.GetPreviewAsync(hashcode, await tokenProvider.GetTokenAsync(), cancellationToken)
                .ConfigureAwait(false);
        // Same pattern as the full file: failure gives an empty array, so callers never need a
        // null check on failure.
        if (response.IsSuccessStatusCode) return response.Content!;
        return new byte[] { };
    }

    public virtual async Task<IEnumerable<byte[]>> GetPreviewsAsync(string ownerHashcode,
        CancellationToken cancellationToken = default)
    {
        var response =
            await _apiClient.GetPreviewsByOwnerHashcodeAsync(ownerHashcode, await tokenProvider.GetTokenAsync(),
                cancellationToken).ConfigureAwait(false);
        // A failure status gives an empty list of byte arrays.
        if (response.IsSuccessStatusCode) return response.Content!;
        return new List<byte[]>();
    }

    public virtual async Task<IEnumerable<ImageDto>> GetByOwnerHashcodeAsync(string ownerHashcode,
        CancellationToken cancellationToken = default)
    {
        // The single filter matches ImageDto.OwnerHashcode against the given value, and nameof
        // keeps the property name in step with the DTO if it is renamed.
        var images = await _apiClient.SearchAsync(await tokenProvider.GetTokenAsync(), 0, null,
            new List<SearchParameter>
            {
                new()
                {
                    PropertyName = nameof(ImageDto.OwnerHashcode),
                    PropertyValue = ownerHashcode
                }
            }, cancellationToken: cancellationToken).ConfigureAwait(false);
        // A failure status gives an empty list.
        if (images.IsSuccessStatusCode) return images.Content;
        return new List<ImageDto>();
    }
}
