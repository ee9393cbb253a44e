/*
 * Wraps a typed REST API client with generic create, read, update, patch, delete and search calls
 * for one entity type T. Every public method first awaits a token from the shared token provider,
 * then passes it with its arguments to the matching API client call. The response is turned into a
 * plain result: the content on success, or null, false, an empty list or an empty paginated
 * response otherwise. Subclasses supply the concrete API client and can reuse the protected token
 * provider for their own endpoints.
 */
using System;
using System.Collections.Generic;

using RenreTra.LocalData.Interfaces;
using RenreTra.LocalData.Interfaces.Refit;
using RenreTra.TransferModels.Base;
using RenreTra.TransferModels.Requests;

namespace RenreTra.LocalData.Bases
{
    using RenreTra.TransferModels.Responses;
    using Microsoft.Extensions.Logging;

    /// <summary>
    /// Generischer CRUD‐Client, der für jede Anfrage den Token abruft und Typ‐Sicherheit bietet.
    /// </summary>
    public abstract class BaseCrudClient<T> : IBaseCrudClient<T>
        where T : EntityDto
    {
        /// <summary>
        /// Typed as the generic CRUD interface; subclasses that need extra endpoints keep their own
        /// reference to the same instance under its specialised type.
        /// </summary>
        private readonly IGenericCrudApiClient<T> _apiClient;
        /// <summary>
        /// Resolved again on every access; when no static logger is available it is null and the
        /// debug line in the constructor is skipped.
        /// </summary>
        private ILogger? Logger => ApiClientLogger.GetStaticLogger<BaseCrudClient<T>>();
        /// <summary>
        /// Protected so derived clients can fetch tokens for their own endpoint calls the same way
        /// the base methods do.
        /// </summary>
        protected readonly ITokenProvider tokenProvider;

        protected BaseCrudClient(
            IGenericCrudApiClient<T> apiClient,
            ITokenProvider tokenProvider)
        {
            _apiClient = apiClient;
            // A null token provider fails here, at construction, instead of on the first request.
            this.tokenProvider = tokenProvider ?? throw new ArgumentNullException(nameof(tokenProvider));

            Logger?.LogDebug("Created ApiClient for type {Type}", typeof(T));
        }

        /// <summary>
        /// Abruf eines einzelnen Eintrags per Hashcode.
        /// </summary>
        public virtual async Task<T?> GetByHashcodeAsync(
            string? hashcode, CancellationToken cancellationToken = default)
        {
            // Token abrufen.
            var result = await _apiClient.GetByIdAsync(hashcode, await tokenProvider.GetTokenAsync(), cancellationToken).ConfigureAwait(false);

            // Any non-success status yields null; on success the deserialized content is returned
            // as is, which may itself be null.
            return result.IsSuccessStatusCode ? result.Content : null;
        }

        /// <summary>
        /// Erstellen eines neuen Datensatzes; bei Erfolg wird der angelegte Datensatz als T zurückgegeben.
        /// </summary>
        public virtual async Task<T?> CreateAsync(
            T dto, CancellationToken cancellationToken = default)
        {
            // The token argument is awaited before the create request starts, and the provider is
            // asked again on every call; whether that reuses a token is up to the provider.
            var result =
                await _apiClient.CreateAsync(dto, await tokenProvider.GetTokenAsync(), cancellationToken)
                    .ConfigureAwait(false);

            // On success the object handed back is the response content, not the dto passed in.
            return result.IsSuccessStatusCode ? result.Content : null;
        }

        /// <summary>
        /// Aktualisiert einen vorhandenen Eintrag.
        /// </summary>
        public virtual async Task<bool> UpdateAsync(
            T dto, CancellationToken cancellationToken = default)
        {
            var result =
                await _apiClient.UpdateAsync(dto, await tokenProvider.GetTokenAsync(), cancellationToken)
                    .ConfigureAwait(false);

            // Only the status is reported; any response body from the update is discarded.
            return result.IsSuccessStatusCode ? true : false;
        }

        /// <summary>
        /// Patch eines Eintrags per Hashcode mit Properties.
        /// </summary>
        public virtual async Task<bool> PatchAsync(
            string hashcode,
            Dictionary<string, object> properties,
            CancellationToken cancellationToken = default)
        {
            // properties maps property names to new values and is forwarded unchanged to the API
            // client together with the hashcode.
            var result = await _apiClient.PatchAsync(hashcode, properties, await tokenProvider.GetTokenAsync(),
                cancellationToken).ConfigureAwait(false);

            return result.IsSuccessStatusCode ? true : false;
        }

        /// <summary>
        /// Löscht einen Eintrag anhand des Hashcodes.
        /// </summary>
        public virtual async Task<bool> DeleteAsync(
            string? hashcode, CancellationToken cancellationToken = default)
        {
            // hashcode may be null and is passed through as given; the outcome is reduced to the
            // success flag.
            var result = await _apiClient.DeleteAsync(hashcode, await tokenProvider.GetTokenAsync(), cancellationToken)
                .ConfigureAwait(false);

            return result.IsSuccessStatusCode ? true : false;
        }

        /// <summary>
        /// Suchfunktion – liefert eine Liste von T.
        /// </summary>
        public virtual async Task<List<T>> SearchAsync(
            int start = 0,
            int? limit = null,
            List<SearchParameter>? filter = null,
            string? orderBy = null,
            bool desc = false,
            CancellationToken cancellationToken = default!)
        {
            // Paging, filter and sort arguments pass through unchanged; with the defaults, start 0
            // and limit null, the request begins at the first entry and sends no limit value.
            var result = await _apiClient
                .SearchAsync(await tokenProvider.GetTokenAsync(), start, limit, filter, orderBy, desc, cancellationToken)
                .ConfigureAwait(false);

            // Both a failed request and a successful one without content give an empty list, so an
            // empty result does not by itself mean zero matches.
            if (result.IsSuccessStatusCode && result.Content != null)
            {
                return result.Content;
            }

            return new List<T>();
        }

        /// <summary>
        /// Paginierte Suchfunktion – liefert ein Responseobjekt mit Liste von T.
        /// </summary>
        public virtual async Task<PaginatedSearchResponse<T>> PaginatedSearchAsync(
            int start = 0,
            int? limit = null,
            List<SearchParameter>? filter = null,
            string? orderBy = null,
            bool desc = false,
            CancellationToken cancellationToken = default!)
        {
            var result = await _apiClient
                .PaginatedSearchAsync(await tokenProvider.GetTokenAsync(), start, limit, filter, orderBy, desc, cancellationToken)
                .ConfigureAwait(false);

            // On a non-success status a new default PaginatedSearchResponse is returned, so that
            // branch never yields null.
            return result.IsSuccessStatusCode ? result.Content : new PaginatedSearchResponse<T>();
        }
    }
}
