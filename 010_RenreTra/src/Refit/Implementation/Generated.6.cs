/*
 * Provides typed HTTP clients for article location protocol entries, article summary texts, bank
 * accounts and book entries by passing each interface call through Refit's request builder. Each
 * class holds one HttpClient and one IRequestBuilder, both set in the constructor and never
 * changed afterwards. Every method packs its arguments into an object array in parameter order. It
 * then asks the builder for a delegate keyed by method name and parameter types, runs that
 * delegate against the client, casts the returned object to the expected task type and awaits it.
 * The classes share no state with each other.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using RenreTra.LocalData.Interfaces.Refit;
using RenreTra.TransferModels.DTOs;
using RenreTra.TransferModels.Requests;
using RenreTra.TransferModels.Responses;
using RenreTra.LocalDataRefitInternalGenerated;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.ComponentModel;
// ReSharper disable RedundantNameQualifier
#pragma warning disable 108
#pragma warning disable 114
#pragma warning disable 472
#pragma warning disable 1591

namespace Refit.Implementation {
    internal static partial class Generated {

        private partial class RenreTraLocalDataInterfacesRefitIArticleLocationProtocolEntryApiClient : RenreTra.LocalData.Interfaces.Refit.IArticleLocationProtocolEntryApiClient, RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<RenreTra.TransferModels.DTOs.ArticleLocationProtocolEntryDto> {
         /// <summary>
         /// Stores the client and builder that every method below reads, so the instance is usable
         /// as soon as this returns and cannot later be pointed at another client.
         /// </summary>
         public RenreTraLocalDataInterfacesRefitIArticleLocationProtocolEntryApiClient(HttpClient client, IRequestBuilder requestBuilder)
            {
                // Client is the HttpClient handed to each request delegate; Refit resolves
                // relative request paths against its BaseAddress, so this one reference decides
                // where every call of the class goes.
                Client = client;
                // The builder produces, for each interface method, the delegate that turns an
                // argument array into an HTTP request and a typed result; the class itself holds
                // no request logic.
                this.requestBuilder = requestBuilder;
            }
            /// <summary>
            /// Explicit implementation, so it can only be called through an IGenericCrudApiClient
            /// reference and not on the concrete class; fetches one entry by its hashcode.
            /// </summary>
            async Task<ApiResponse<RenreTra.TransferModels.DTOs.ArticleLocationProtocolEntryDto>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<RenreTra.TransferModels.DTOs.ArticleLocationProtocolEntryDto>.GetByIdAsync(String hashcode, String bearerToken, CancellationToken cancellationToken)
            {
                // Arguments are boxed in declaration order because the delegate binds them by
                // position: GetByIdAsync("a1", token, ct) yields ["a1", token, ct], and swapping
                // the first two would send the token as the hashcode.
                var ______arguments = new object[] { hashcode, bearerToken, cancellationToken };
                // Name plus exact parameter types select the interface method; if this type list
                // drifts from the interface signature, the lookup finds no match and the call
                // fails before any request is sent.
                var ______func = requestBuilder.BuildRestResultFuncForMethod("GetByIdAsync", new Type[] { typeof(String), typeof(String), typeof(global::System.Threading.CancellationToken) });
                // The delegate returns object, so this cast must name exactly the ApiResponse type
                // the interface declares, or an InvalidCastException is thrown here.
                var ______task = (Task<ApiResponse<RenreTra.TransferModels.DTOs.ArticleLocationProtocolEntryDto>>)______func(Client, ______arguments);
                // ConfigureAwait(false) resumes on any thread rather than the caller's
                // synchronization context, so a caller blocking on the task cannot deadlock it.
                // Because the result is an ApiResponse, a non-success status comes back inside the
                // response rather than as a thrown exception.
                return await ______task.ConfigureAwait(false);
            }

            /// <summary>
            /// Sends a new entry and returns the server's reply parsed as the same DTO type, so
            /// server-assigned values are read from the result rather than from the body passed in.
            /// </summary>
            async Task<ApiResponse<RenreTra.TransferModels.DTOs.ArticleLocationProtocolEntryDto>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<RenreTra.TransferModels.DTOs.ArticleLocationProtocolEntryDto>.CreateAsync(RenreTra.TransferModels.DTOs.ArticleLocationProtocolEntryDto body, String bearerToken, CancellationToken cancellationToken)
            {
                // The body sits first to match the interface; a null body is placed in the array
                // as is, and what happens to it is up to the delegate.
                var ______arguments = new object[] { body, bearerToken, cancellationToken };
                // The DTO type leads the type list, mirroring the argument array one entry for one
                // entry.
                var ______func = requestBuilder.BuildRestResultFuncForMethod("CreateAsync", new Type[] { typeof(RenreTra.TransferModels.DTOs.ArticleLocationProtocolEntryDto), typeof(String), typeof(global::System.Threading.CancellationToken) });
                var ______task = (Task<ApiResponse<RenreTra.TransferModels.DTOs.ArticleLocationProtocolEntryDto>>)______func(Client, ______arguments);
                return await ______task.ConfigureAwait(false);
            }

            /// <summary>
            /// Unlike Create, Update yields the raw HttpResponseMessage inside ApiResponse, so
            /// callers inspect status and content themselves.
            /// </summary>
            async Task<ApiResponse<System.Net.Http.HttpResponseMessage>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<RenreTra.TransferModels.DTOs.ArticleLocationProtocolEntryDto>.UpdateAsync(RenreTra.TransferModels.DTOs.ArticleLocationProtocolEntryDto body, String bearerToken, CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { body, bearerToken, cancellationToken };
                // The type list here matches Create's, so only the method name tells the builder
                // which request to build.
                var ______func = requestBuilder.BuildRestResultFuncForMethod("UpdateAsync", new Type[] { typeof(RenreTra.TransferModels.DTOs.ArticleLocationProtocolEntryDto), typeof(String), typeof(global::System.Threading.CancellationToken) });
                // The cast targets ApiResponse of HttpResponseMessage, not of the DTO; copying
                // Create's cast here would fail at runtime.
                var ______task = (Task<ApiResponse<System.Net.Http.HttpResponseMessage>>)______func(Client, ______arguments);
                return await ______task.ConfigureAwait(false);
            }

            /// <summary>
            /// Patch sends only a map of field names to new values for the entry named by hashcode,
            /// instead of a whole DTO.
            /// </summary>
            async Task<ApiResponse<System.Net.Http.HttpResponseMessage>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<RenreTra.TransferModels.DTOs.ArticleLocationProtocolEntryDto>.PatchAsync(String hashcode, Dictionary<string, object> body, String bearerToken, CancellationToken cancellationToken)
            {
                // Four entries in order: hashcode, field map, bearer token, cancellation token.
                var ______arguments = new object[] { hashcode, body, bearerToken, cancellationToken };
                // The dictionary type must be given with its exact generic arguments; any other
                // map type would not match the interface signature.
                var ______func = requestBuilder.BuildRestResultFuncForMethod("PatchAsync", new Type[] { typeof(String), typeof(Dictionary<string, object>), typeof(String), typeof(global::System.Threading.CancellationToken) });
                var ______task = (Task<ApiResponse<System.Net.Http.HttpResponseMessage>>)______func(Client, ______arguments);
                return await ______task.ConfigureAwait(false);
            }

            /// <summary>
            /// Removes the entry with the given hashcode; like Update and Patch it returns the raw
            /// response message.
            /// </summary>
            async Task<ApiResponse<System.Net.Http.HttpResponseMessage>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<RenreTra.TransferModels.DTOs.ArticleLocationProtocolEntryDto>.DeleteAsync(String hashcode, String bearerToken, CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { hashcode, bearerToken, cancellationToken };
                // Same types as GetByIdAsync; again only the name distinguishes the two lookups.
                var ______func = requestBuilder.BuildRestResultFuncForMethod("DeleteAsync", new Type[] { typeof(String), typeof(String), typeof(global::System.Threading.CancellationToken) });
                var ______task = (Task<ApiResponse<System.Net.Http.HttpResponseMessage>>)______func(Client, ______arguments);
                return await ______task.ConfigureAwait(false);
            }

            /// <summary>
            /// Returns a plain list of matches; start and desc are value types that get boxed, and
            /// a missing limit goes into the array as null.
            /// </summary>
            async Task<ApiResponse<List<RenreTra.TransferModels.DTOs.ArticleLocationProtocolEntryDto>>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<RenreTra.TransferModels.DTOs.ArticleLocationProtocolEntryDto>.SearchAsync(String bearerToken, int start, int? limit, List<SearchParameter> filter, String orderBy, bool desc, CancellationToken cancellationToken)
            {
                // For start 20, limit null, desc true the array is [token, 20, null, filter,
                // orderBy, true, ct], giving seven entries for the seven types listed below.
                var ______arguments = new object[] { bearerToken, start, limit, filter, orderBy, desc, cancellationToken };
                // Nullable<Int32> has to stay nullable here, because typeof(Int32) would not match
                // the int? parameter of the interface method.
                var ______func = requestBuilder.BuildRestResultFuncForMethod("SearchAsync", new Type[] { typeof(String), typeof(Int32), typeof(Nullable<Int32>), typeof(List<SearchParameter>), typeof(String), typeof(Boolean), typeof(global::System.Threading.CancellationToken) });
                var ______task = (Task<ApiResponse<List<RenreTra.TransferModels.DTOs.ArticleLocationProtocolEntryDto>>>)______func(Client, ______arguments);
                return await ______task.ConfigureAwait(false);
            }

            /// <summary>
            /// Takes the same inputs as SearchAsync, but the result is wrapped in
            /// PaginatedSearchResponse rather than returned as a bare list.
            /// </summary>
            async Task<ApiResponse<PaginatedSearchResponse<RenreTra.TransferModels.DTOs.ArticleLocationProtocolEntryDto>>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<RenreTra.TransferModels.DTOs.ArticleLocationProtocolEntryDto>.PaginatedSearchAsync(String bearerToken, int start, int? limit, List<SearchParameter> filter, String orderBy, bool desc, CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { bearerToken, start, limit, filter, orderBy, desc, cancellationToken };
                // The type list is identical to SearchAsync's, so the method name alone routes the
                // call to the paginated variant.
                var ______func = requestBuilder.BuildRestResultFuncForMethod("PaginatedSearchAsync", new Type[] { typeof(String), typeof(Int32), typeof(Nullable<Int32>), typeof(List<SearchParameter>), typeof(String), typeof(Boolean), typeof(global::System.Threading.CancellationToken) });
                // A cast to the list-returning type would throw here, since the delegate's task
                // carries the paginated response type.
                var ______task = (Task<ApiResponse<PaginatedSearchResponse<RenreTra.TransferModels.DTOs.ArticleLocationProtocolEntryDto>>>)______func(Client, ______arguments);
                return await ______task.ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Marks the class as excluded from coverage, stepped over by the debugger, kept by Refit's
        /// Preserve marker when the linker trims, and hidden from IntelliSense.
        /// </summary>
        [ExcludeFromCodeCoverage]
        [System.Diagnostics.DebuggerNonUserCode]
        [Preserve]
        [global::System.Reflection.Obfuscation(Exclude=true)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        private class RenreTraLocalDataInterfacesRefitIArticleSummaryTextApiClient : RenreTra.LocalData.Interfaces.Refit.IArticleSummaryTextApiClient, RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<RenreTra.TransferModels.DTOs.ArticleSummaryTextDto> {
            /// <summary>
            /// Assigned once in the constructor and read by every method; readonly keeps later code
            /// from replacing it.
            /// </summary>
            readonly IRequestBuilder requestBuilder;
            /// <summary>
            /// Get-only, so the client can be read from outside but only set in the constructor.
            /// </summary>
            public HttpClient Client { get; }
         /// <summary>
         /// Takes the client and builder for article summary texts; nothing else is initialized.
         /// </summary>
         public RenreTraLocalDataInterfacesRefitIArticleSummaryTextApiClient(HttpClient client, IRequestBuilder requestBuilder)
            {
                Client = client;
                this.requestBuilder = requestBuilder;
            }
            /// <summary>
            /// Looks up one summary text by hashcode through the generic CRUD interface.
            /// </summary>
            async Task<ApiResponse<RenreTra.TransferModels.DTOs.ArticleSummaryTextDto>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<RenreTra.TransferModels.DTOs.ArticleSummaryTextDto>.GetByIdAsync(String hashcode, String bearerToken, CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { hashcode, bearerToken, cancellationToken };
                // The lookup key is the method name and parameter types, so this builder call
                // picks the summary-text GetByIdAsync on this client's interface.
                var ______func = requestBuilder.BuildRestResultFuncForMethod("GetByIdAsync", new Type[] { typeof(String), typeof(String), typeof(global::System.Threading.CancellationToken) });
                var ______task = (Task<ApiResponse<RenreTra.TransferModels.DTOs.ArticleSummaryTextDto>>)______func(Client, ______arguments);
                // Awaiting here unwraps the delegate's task so the interface method can return
                // ApiResponse directly.
                return await ______task.ConfigureAwait(false);
            }

            /// <summary>
            /// Posts a new summary text and returns the reply parsed as ArticleSummaryTextDto.
            /// </summary>
            async Task<ApiResponse<RenreTra.TransferModels.DTOs.ArticleSummaryTextDto>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<RenreTra.TransferModels.DTOs.ArticleSummaryTextDto>.CreateAsync(RenreTra.TransferModels.DTOs.ArticleSummaryTextDto body, String bearerToken, CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { body, bearerToken, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("CreateAsync", new Type[] { typeof(RenreTra.TransferModels.DTOs.ArticleSummaryTextDto), typeof(String), typeof(global::System.Threading.CancellationToken) });
                var ______task = (Task<ApiResponse<RenreTra.TransferModels.DTOs.ArticleSummaryTextDto>>)______func(Client, ______arguments);
                return await ______task.ConfigureAwait(false);
            }

            /// <summary>
            /// Replaces a summary text and hands back the unparsed response message for status
            /// checks.
            /// </summary>
            async Task<ApiResponse<System.Net.Http.HttpResponseMessage>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<RenreTra.TransferModels.DTOs.ArticleSummaryTextDto>.UpdateAsync(RenreTra.TransferModels.DTOs.ArticleSummaryTextDto body, String bearerToken, CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { body, bearerToken, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("UpdateAsync", new Type[] { typeof(RenreTra.TransferModels.DTOs.ArticleSummaryTextDto), typeof(String), typeof(global::System.Threading.CancellationToken) });
                var ______task = (Task<ApiResponse<System.Net.Http.HttpResponseMessage>>)______func(Client, ______arguments);
                return await ______task.ConfigureAwait(false);
            }

            /// <summary>
            /// Partial update of one summary text, keyed by hashcode, with only the fields present
            /// in the map.
            /// </summary>
            async Task<ApiResponse<System.Net.Http.HttpResponseMessage>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<RenreTra.TransferModels.DTOs.ArticleSummaryTextDto>.PatchAsync(String hashcode, Dictionary<string, object> body, String bearerToken, CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { hashcode, body, bearerToken, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("PatchAsync", new Type[] { typeof(String), typeof(Dictionary<string, object>), typeof(String), typeof(global::System.Threading.CancellationToken) });
                var ______task = (Task<ApiResponse<System.Net.Http.HttpResponseMessage>>)______func(Client, ______arguments);
                return await ______task.ConfigureAwait(false);
            }

            /// <summary>
            /// Deletes the summary text with the given hashcode.
            /// </summary>
            async Task<ApiResponse<System.Net.Http.HttpResponseMessage>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<RenreTra.TransferModels.DTOs.ArticleSummaryTextDto>.DeleteAsync(String hashcode, String bearerToken, CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { hashcode, bearerToken, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("DeleteAsync", new Type[] { typeof(String), typeof(String), typeof(global::System.Threading.CancellationToken) });
                var ______task = (Task<ApiResponse<System.Net.Http.HttpResponseMessage>>)______func(Client, ______arguments);
                return await ______task.ConfigureAwait(false);
            }

            /// <summary>
            /// List search for summary texts with paging offset, optional limit, filter list,
            /// ordering field and direction.
            /// </summary>
            async Task<ApiResponse<List<RenreTra.TransferModels.DTOs.ArticleSummaryTextDto>>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<RenreTra.TransferModels.DTOs.ArticleSummaryTextDto>.SearchAsync(String bearerToken, int start, int? limit, List<SearchParameter> filter, String orderBy, bool desc, CancellationToken cancellationToken)
            {
                // The order must mirror the interface: token first, then start, limit, filter,
                // orderBy, desc and cancellation token.
                var ______arguments = new object[] { bearerToken, start, limit, filter, orderBy, desc, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("SearchAsync", new Type[] { typeof(String), typeof(Int32), typeof(Nullable<Int32>), typeof(List<SearchParameter>), typeof(String), typeof(Boolean), typeof(global::System.Threading.CancellationToken) });
                var ______task = (Task<ApiResponse<List<RenreTra.TransferModels.DTOs.ArticleSummaryTextDto>>>)______func(Client, ______arguments);
                return await ______task.ConfigureAwait(false);
            }

            /// <summary>
            /// Paginated variant of the summary-text search, returning the paginated response
            /// wrapper instead of a list.
            /// </summary>
            async Task<ApiResponse<PaginatedSearchResponse<RenreTra.TransferModels.DTOs.ArticleSummaryTextDto>>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<RenreTra.TransferModels.DTOs.ArticleSummaryTextDto>.PaginatedSearchAsync(String bearerToken, int start, int? limit, List<SearchParameter> filter, String orderBy, bool desc, CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { bearerToken, start, limit, filter, orderBy, desc, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("PaginatedSearchAsync", new Type[] { typeof(String), typeof(Int32), typeof(Nullable<Int32>), typeof(List<SearchParameter>), typeof(String), typeof(Boolean), typeof(global::System.Threading.CancellationToken) });
                var ______task = (Task<ApiResponse<PaginatedSearchResponse<RenreTra.TransferModels.DTOs.ArticleSummaryTextDto>>>)______func(Client, ______arguments);
                return await ______task.ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Same attribute set as the other clients: excluded from coverage, non-user code for the
        /// debugger, preserved from trimming, hidden from editors.
        /// </summary>
        [ExcludeFromCodeCoverage]
        [System.Diagnostics.DebuggerNonUserCode]
        [Preserve]
        [global::System.Reflection.Obfuscation(Exclude=true)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        private class RenreTraLocalDataInterfacesRefitIBankAccountApiClient : RenreTra.LocalData.Interfaces.Refit.IBankAccountApiClient, RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<RenreTra.TransferModels.DTOs.BankAccountDto> {
            /// <summary>
            /// Builder used by every bank-account method to get its request delegate.
            /// </summary>
            readonly IRequestBuilder requestBuilder;
            /// <summary>
            /// The HttpClient through which all bank-account requests go.
            /// </summary>
            public HttpClient Client { get; }
         /// <summary>
         /// Ties a bank-account client to one HttpClient and builder for its whole lifetime.
         /// </summary>
         public RenreTraLocalDataInterfacesRefitIBankAccountApiClient(HttpClient client, IRequestBuilder requestBuilder)
            {
                Client = client;
                this.requestBuilder = requestBuilder;
            }
            /// <summary>
            /// Reads one bank account by hashcode.
            /// </summary>
            async Task<ApiResponse<RenreTra.TransferModels.DTOs.BankAccountDto>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<RenreTra.TransferModels.DTOs.BankAccountDto>.GetByIdAsync(String hashcode, String bearerToken, CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { hashcode, bearerToken, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("GetByIdAsync", new Type[] { typeof(String), typeof(String), typeof(global::System.Threading.CancellationToken) });
                // A cast type that does not match the interface return type would throw here
                // rather than at the call site.
                var ______task = (Task<ApiResponse<RenreTra.TransferModels.DTOs.BankAccountDto>>)______func(Client, ______arguments);
                return await ______task.ConfigureAwait(false);
            }

            /// <summary>
            /// Creates a bank account and returns the server's copy as BankAccountDto.
            /// </summary>
            async Task<ApiResponse<RenreTra.TransferModels.DTOs.BankAccountDto>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<RenreTra.TransferModels.DTOs.BankAccountDto>.CreateAsync(RenreTra.TransferModels.DTOs.BankAccountDto body, String bearerToken, CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { body, bearerToken, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("CreateAsync", new Type[] { typeof(RenreTra.TransferModels.DTOs.BankAccountDto), typeof(String), typeof(global::System.Threading.CancellationToken) });
                var ______task = (Task<ApiResponse<RenreTra.TransferModels.DTOs.BankAccountDto>>)______func(Client, ______arguments);
                return await ______task.ConfigureAwait(false);
            }

            /// <summary>
            /// Updates a bank account; the result carries the raw HttpResponseMessage.
            /// </summary>
            async Task<ApiResponse<System.Net.Http.HttpResponseMessage>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<RenreTra.TransferModels.DTOs.BankAccountDto>.UpdateAsync(RenreTra.TransferModels.DTOs.BankAccountDto body, String bearerToken, CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { body, bearerToken, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("UpdateAsync", new Type[] { typeof(RenreTra.TransferModels.DTOs.BankAccountDto), typeof(String), typeof(global::System.Threading.CancellationToken) });
                var ______task = (Task<ApiResponse<System.Net.Http.HttpResponseMessage>>)______func(Client, ______arguments);
                return await ______task.ConfigureAwait(false);
            }

            /// <summary>
            /// Applies a field map to the bank account with the given hashcode.
            /// </summary>
            async Task<ApiResponse<System.Net.Http.HttpResponseMessage>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<RenreTra.TransferModels.DTOs.BankAccountDto>.PatchAsync(String hashcode, Dictionary<string, object> body, String bearerToken, CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { hashcode, body, bearerToken, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("PatchAsync", new Type[] { typeof(String), typeof(Dictionary<string, object>), typeof(String), typeof(global::System.Threading.CancellationToken) });
                var ______task = (Task<ApiResponse<System.Net.Http.HttpResponseMessage>>)______func(Client, ______arguments);
                return await ______task.ConfigureAwait(false);
            }

            /// <summary>
            /// Deletes the bank account with the given hashcode.
            /// </summary>
            async Task<ApiResponse<System.Net.Http.HttpResponseMessage>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<RenreTra.TransferModels.DTOs.BankAccountDto>.DeleteAsync(String hashcode, String bearerToken, CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { hashcode, bearerToken, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("DeleteAsync", new Type[] { typeof(String), typeof(String), typeof(global::System.Threading.CancellationToken) });
                var ______task = (Task<ApiResponse<System.Net.Http.HttpResponseMessage>>)______func(Client, ______arguments);
                return await ______task.ConfigureAwait(false);
            }

            /// <summary>
            /// Searches bank accounts and returns a plain list.
            /// </summary>
            async Task<ApiResponse<List<RenreTra.TransferModels.DTOs.BankAccountDto>>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<RenreTra.TransferModels.DTOs.BankAccountDto>.SearchAsync(String bearerToken, int start, int? limit, List<SearchParameter> filter, String orderBy, bool desc, CancellationToken cancellationToken)
            {
                // The int start and bool desc are boxed into object slots; a null limit stays
                // null.
                var ______arguments = new object[] { bearerToken, start, limit, filter, orderBy, desc, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("SearchAsync", new Type[] { typeof(String), typeof(Int32), typeof(Nullable<Int32>), typeof(List<SearchParameter>), typeof(String), typeof(Boolean), typeof(global::System.Threading.CancellationToken) });
                var ______task = (Task<ApiResponse<List<RenreTra.TransferModels.DTOs.BankAccountDto>>>)______func(Client, ______arguments);
                return await ______task.ConfigureAwait(false);
            }

            /// <summary>
            /// Paginated bank-account search over the same inputs as SearchAsync.
            /// </summary>
            async Task<ApiResponse<PaginatedSearchResponse<RenreTra.TransferModels.DTOs.BankAccountDto>>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<RenreTra.TransferModels.DTOs.BankAccountDto>.PaginatedSearchAsync(String bearerToken, int start, int? limit, List<SearchParameter> filter, String orderBy, bool desc, CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { bearerToken, start, limit, filter, orderBy, desc, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("PaginatedSearchAsync", new Type[] { typeof(String), typeof(Int32), typeof(Nullable<Int32>), typeof(List<SearchParameter>), typeof(String), typeof(Boolean), typeof(global::System.Threading.CancellationToken) });
                var ______task = (Task<ApiResponse<PaginatedSearchResponse<RenreTra.TransferModels.DTOs.BankAccountDto>>>)______func(Client, ______arguments);
                return await ______task.ConfigureAwait(false);
            }
        }

        [ExcludeFromCodeCoverage]
        [System.Diagnostics.DebuggerNonUserCode]
        [Preserve]
        [global::System.Reflection.Obfuscation(Exclude=true)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        private partial class RenreTraLocalDataInterfacesRefitIBookEntryApiClient : RenreTra.LocalData.Interfaces.Refit.IBookEntryApiClient, RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<RenreTra.TransferModels.DTOs.BookEntryDto> {
            /// <summary>
            /// Set once by the constructor; every book-entry method calls
            /// BuildRestResultFuncForMethod on it.
            /// </summary>
            readonly IRequestBuilder requestBuilder;
            /// <summary>
            /// The client every book-entry delegate is run against.
            /// </summary>
            public HttpClient Client { get; }
         /// <summary>
         /// Takes the HttpClient and builder for book entries and stores both unchanged.
         /// </summary>
         public RenreTraLocalDataInterfacesRefitIBookEntryApiClient(HttpClient client, IRequestBuilder requestBuilder)
            {
                Client = client;
                this.requestBuilder = requestBuilder;
            }
            /// <summary>
            /// Fetches one book entry by hashcode, returning it as BookEntryDto inside ApiResponse.
            /// </summary>
            async Task<ApiResponse<RenreTra.TransferModels.DTOs.BookEntryDto>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<RenreTra.TransferModels.DTOs.BookEntryDto>.GetByIdAsync(String hashcode, String bearerToken, CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { hashcode, bearerToken, cancellationToken };
                // The three types must match the interface's GetByIdAsync parameters exactly for
                // the lookup to succeed.
                var ______func = requestBuilder.BuildRestResultFuncForMethod("GetByIdAsync", new Type[] { typeof(String), typeof(String), typeof(global::System.Threading.CancellationToken) });
                var ______task = (Task<ApiResponse<RenreTra.TransferModels.DTOs.BookEntryDto>>)______func(Client, ______arguments);
                return await ______task.ConfigureAwait(false);
            }

            /// <summary>
            /// Creates a book entry and returns the reply parsed as BookEntryDto.
            /// </summary>
            async Task<ApiResponse<RenreTra.TransferModels.DTOs.BookEntryDto>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<RenreTra.TransferModels.DTOs.BookEntryDto>.CreateAsync(RenreTra.TransferModels.DTOs.BookEntryDto body, String bearerToken, CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { body, bearerToken, cancellationToken };
                // The DTO type comes first in both this list and the argument array, so position 0
                // binds to the body.
                var ______func = requestBuilder.BuildRestResultFuncForMethod("CreateAsync", new Type[] { typeof(RenreTra.TransferModels.DTOs.BookEntryDto), typeof(String), typeof(global::System.Threading.CancellationToken) });
                var ______task = (Task<ApiResponse<RenreTra.TransferModels.DTOs.BookEntryDto>>)______func(Client, ______arguments);
                return await ______task.ConfigureAwait(false);
            }

            /// <summary>
            /// Updates a book entry and returns the raw response message rather than a parsed DTO.
            /// </summary>
            async Task<ApiResponse<System.Net.Http.HttpResponseMessage>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<RenreTra.TransferModels.DTOs.BookEntryDto>.UpdateAsync(RenreTra.TransferModels.DTOs.BookEntryDto body, String bearerToken, CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { body, bearerToken, cancellationToken };
                // The type list matches Create's; the name "UpdateAsync" is what selects the
                // update request.
                var ______func = requestBuilder.BuildRestResultFuncForMethod("UpdateAsync", new Type[] { typeof(RenreTra.TransferModels.DTOs.BookEntryDto), typeof(String), typeof(global::System.Threading.CancellationToken) });
                var ______task = (Task<ApiResponse<System.Net.Http.HttpResponseMessage>>)______func(Client, ______arguments);
                // Awaited without the caller's context, so the book-entry update completes even
                // where that context is blocked.
                return await ______task.ConfigureAwait(false);
            }
        }
    }
}
