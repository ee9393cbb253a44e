/*
 * Implements three HTTP API client interfaces by forwarding each interface method to a Refit
 * IRequestBuilder. Each nested class keeps the HttpClient and request builder passed to its
 * constructor. Every method boxes its arguments into an object array in declaration order and asks
 * the builder for a request delegate, matched by method name and a static Type array. It runs that
 * delegate against Client, casts the returned object to the declared Task of ApiResponse, and
 * awaits it. The classes share no state with each other, and both collaborators are set only in
 * the constructors.
 */
using global::System;
using global::System.Collections;
using global::System.Collections.Generic;
using global::System.Diagnostics;
using global::System.Diagnostics.CodeAnalysis;
using global::System.Linq;
using global::System.Net;
using global::System.Net.Http;
using global::System.Net.Http.Headers;
using global::System.Text;
using global::System.Text.Json;
using global::System.Text.Json.Serialization;
using global::System.Runtime.CompilerServices;
using global::System.Threading;
using global::System.Threading.Tasks;
using global::Refit;
#nullable enable
#pragma warning disable
namespace Refit.Implementation
{
    [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::RenreTra.LocalDataRefitInternalGenerated.Preserve]
    [global::System.Reflection.Obfuscation(Exclude=true)]
    [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
    internal static partial class Generated
    {
    /// <inheritdoc cref="global::RenreTra.LocalData.Interfaces.Refit.IArticleInstanceApiClient" />
    [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::RenreTra.LocalDataRefitInternalGenerated.Preserve]
    [global::System.Reflection.Obfuscation(Exclude=true)]
    [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
    private class RenreTraLocalDataInterfacesRefitIArticleInstanceApiClient : global::RenreTra.LocalData.Interfaces.Refit.IArticleInstanceApiClient, global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ArticleInstanceDto>
    {
        /// <inheritdoc />
        public global::System.Net.Http.HttpClient Client { get; }
        /// <summary>
        /// Readonly, so the builder given at construction serves every call for the life of the
        /// instance; Refit's builder reads the interface's attributes to produce URL, verb, headers
        /// and body, none of which appear in this class.
        /// </summary>
        readonly global::Refit.IRequestBuilder requestBuilder;
        
        /// <inheritdoc />
        public RenreTraLocalDataInterfacesRefitIArticleInstanceApiClient(global::System.Net.Http.HttpClient client, global::Refit.IRequestBuilder requestBuilder)
        {
            // Get-only and passed to every request delegate, so whatever base address and handlers
            // the caller configured on this HttpClient apply to all calls made through this
            // instance.
            Client = client;
            // Neither argument is null-checked; a null builder shows up only as a
            // NullReferenceException at the first method call, not at construction.
            this.requestBuilder = requestBuilder;
        }

        /// <inheritdoc />
        public async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Collections.Generic.List<RenreTra.TransferModels.DTOs.ArticleBookingStatusDto>>> CheckBookingStatusAsync(global::RenreTra.TransferModels.Requests.CheckArticleBookingStatusRequest checkArticleBookingStatusRequest, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
        {
            // The builder binds arguments by position, so this order must match both the interface
            // parameter list and ______typeParameters: index 0 the request object, 1 the token
            // string, 2 the CancellationToken (boxed).
            var arguments = new object[] { checkArticleBookingStatusRequest, bearerToken, cancellationToken };
            // BuildRestResultFuncForMethod returns an untyped delegate over (HttpClient, object[])
            // whose object result is cast to this exact Task type; a mismatch between the
            // interface return type and what the builder produces fails here as an
            // InvalidCastException. The delegate is asked for again on every call, since this
            // class caches nothing. ConfigureAwait(false) keeps the continuation off any captured
            // synchronization context.
            return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Collections.Generic.List<RenreTra.TransferModels.DTOs.ArticleBookingStatusDto>>>)requestBuilder.BuildRestResultFuncForMethod("CheckBookingStatusAsync", ______typeParameters)(Client, arguments)).ConfigureAwait(false);
        }

        /// <inheritdoc />
        public async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Collections.Generic.List<RenreTra.TransferModels.DTOs.ArticleInstanceDto>>> GetForSummaryAsync(string articleSummaryHashcode, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
        {
            // articleSummaryHashcode sits at index 0, matching the first typeof(string) in
            // ______typeParameters0; bearerToken follows at 1.
            var arguments = new object[] { articleSummaryHashcode, bearerToken, cancellationToken };
            // Several methods in this class share the (string, string, CancellationToken)
            // signature, so the method-name string is what makes the builder pick
            // GetForSummaryAsync rather than GetByIdAsync or DeleteAsync.
            return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Collections.Generic.List<RenreTra.TransferModels.DTOs.ArticleInstanceDto>>>)requestBuilder.BuildRestResultFuncForMethod("GetForSummaryAsync", ______typeParameters0)(Client, arguments)).ConfigureAwait(false);
        }

        /// <inheritdoc />
        async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Collections.Generic.List<RenreTra.TransferModels.DTOs.ArticleBookingStatusDto>>> global::RenreTra.LocalData.Interfaces.Refit.IArticleInstanceApiClient.CheckBookingStatusAsync(global::RenreTra.TransferModels.Requests.CheckArticleBookingStatusRequest checkArticleBookingStatusRequest, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
        {
            // An explicit interface implementation takes precedence over the public method when
            // the call goes through IArticleInstanceApiClient, so interface callers land here; the
            // argument array is built the same way.
            var arguments = new object[] { checkArticleBookingStatusRequest, bearerToken, cancellationToken };
            // ______typeParameters1 holds the same types as ______typeParameters. If the interface
            // signature changes, both arrays and both argument lists have to change together, or
            // one path stops resolving.
            return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Collections.Generic.List<RenreTra.TransferModels.DTOs.ArticleBookingStatusDto>>>)requestBuilder.BuildRestResultFuncForMethod("CheckBookingStatusAsync", ______typeParameters1)(Client, arguments)).ConfigureAwait(false);
        }

        /// <inheritdoc />
        async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Collections.Generic.List<RenreTra.TransferModels.DTOs.ArticleInstanceDto>>> global::RenreTra.LocalData.Interfaces.Refit.IArticleInstanceApiClient.GetForSummaryAsync(string articleSummaryHashcode, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
        {
            // Explicit counterpart of GetForSummaryAsync: same three arguments in the same order,
            // with the hashcode first.
            var arguments = new object[] { articleSummaryHashcode, bearerToken, cancellationToken };
            // Resolves through ______typeParameters2, which again lists (string, string,
            // CancellationToken) and relies on the name for disambiguation.
            return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Collections.Generic.List<RenreTra.TransferModels.DTOs.ArticleInstanceDto>>>)requestBuilder.BuildRestResultFuncForMethod("GetForSummaryAsync", ______typeParameters2)(Client, arguments)).ConfigureAwait(false);
        }

        /// <inheritdoc />
        async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.ArticleInstanceDto>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ArticleInstanceDto>.GetByIdAsync(string hashcode, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
        {
            // GetByIdAsync comes from IGenericCrudApiClient closed over ArticleInstanceDto and has
            // only this explicit form; hashcode is index 0.
            var arguments = new object[] { hashcode, bearerToken, cancellationToken };
            // ______typeParameters3 is identical to DeleteAsync's array, so only the
            // "GetByIdAsync" string separates the two endpoints; a typo in that string compiles
            // fine and fails only when the builder looks up the method.
            return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.ArticleInstanceDto>>)requestBuilder.BuildRestResultFuncForMethod("GetByIdAsync", ______typeParameters3)(Client, arguments)).ConfigureAwait(false);
        }

        /// <inheritdoc />
        async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.ArticleInstanceDto>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ArticleInstanceDto>.CreateAsync(global::RenreTra.TransferModels.DTOs.ArticleInstanceDto body, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
        {
            // The DTO is placed in the array as a reference; how it becomes the request body is
            // decided by the builder's content serialization settings, not here.
            var arguments = new object[] { body, bearerToken, cancellationToken };
            // The created entity comes back deserialized as ArticleInstanceDto inside ApiResponse.
            // ______typeParameters4 lists (ArticleInstanceDto, string, CancellationToken).
            return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.ArticleInstanceDto>>)requestBuilder.BuildRestResultFuncForMethod("CreateAsync", ______typeParameters4)(Client, arguments)).ConfigureAwait(false);
        }

        /// <inheritdoc />
        async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ArticleInstanceDto>.UpdateAsync(global::RenreTra.TransferModels.DTOs.ArticleInstanceDto body, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
        {
            // Same argument shape as CreateAsync, but the declared result is
            // ApiResponse<HttpResponseMessage>, so the caller receives the raw response rather
            // than a deserialized DTO.
            var arguments = new object[] { body, bearerToken, cancellationToken };
            // ______typeParameters5 has exactly the same contents as CreateAsync's array; the name
            // "UpdateAsync" is the only thing telling them apart.
            return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>>)requestBuilder.BuildRestResultFuncForMethod("UpdateAsync", ______typeParameters5)(Client, arguments)).ConfigureAwait(false);
        }

        /// <inheritdoc />
        async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ArticleInstanceDto>.PatchAsync(string hashcode, global::System.Collections.Generic.Dictionary<string, object> body, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
        {
            // Four arguments here: hashcode at 0, the Dictionary<string, object> body at 1, then
            // bearerToken and the CancellationToken.
            var arguments = new object[] { hashcode, body, bearerToken, cancellationToken };
            // ______typeParameters6 is the only four-entry array in this class, and it must name
            // Dictionary<string, object> with these exact generic arguments for the signature
            // lookup to line up.
            return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>>)requestBuilder.BuildRestResultFuncForMethod("PatchAsync", ______typeParameters6)(Client, arguments)).ConfigureAwait(false);
        }

        /// <inheritdoc />
        async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ArticleInstanceDto>.DeleteAsync(string hashcode, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
        {
            // Same shape as GetByIdAsync: hashcode at 0, token at 1, CancellationToken at 2.
            var arguments = new object[] { hashcode, bearerToken, cancellationToken };
            // The raw HttpResponseMessage is returned as content, so callers read the status from
            // the response instead of a body DTO.
            return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>>)requestBuilder.BuildRestResultFuncForMethod("DeleteAsync", ______typeParameters7)(Client, arguments)).ConfigureAwait(false);
        }

        /// <inheritdoc />
        async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Collections.Generic.List<RenreTra.TransferModels.DTOs.ArticleInstanceDto>>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ArticleInstanceDto>.SearchAsync(string bearerToken, int start, int? limit, global::System.Collections.Generic.List<global::RenreTra.TransferModels.Requests.SearchParameter> filter, string orderBy, bool desc, global::System.Threading.CancellationToken cancellationToken)
        {
            // Seven arguments, all boxed. start always boxes to an int. limit boxes to null when
            // it has no value: limit = null gives arguments[2] == null, while limit = 50 gives a
            // boxed 50. desc boxes to a bool, and filter may be any list reference, including
            // null.
            var arguments = new object[] { bearerToken, start, limit, filter, orderBy, desc, cancellationToken };
            // SearchAsync and PaginatedSearchAsync take identical parameters and differ only in
            // name and result: a plain List of DTOs here, a PaginatedSearchResponse wrapper in the
            // next method.
            return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Collections.Generic.List<RenreTra.TransferModels.DTOs.ArticleInstanceDto>>>)requestBuilder.BuildRestResultFuncForMethod("SearchAsync", ______typeParameters8)(Client, arguments)).ConfigureAwait(false);
        }

        /// <inheritdoc />
        async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.Responses.PaginatedSearchResponse<global::RenreTra.TransferModels.DTOs.ArticleInstanceDto>>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ArticleInstanceDto>.PaginatedSearchAsync(string bearerToken, int start, int? limit, global::System.Collections.Generic.List<global::RenreTra.TransferModels.Requests.SearchParameter> filter, string orderBy, bool desc, global::System.Threading.CancellationToken cancellationToken)
        {
            // Argument order is identical to SearchAsync, so the same positional mapping applies:
            // token 0, start 1, limit 2, filter 3, orderBy 4, desc 5, CancellationToken 6.
            var arguments = new object[] { bearerToken, start, limit, filter, orderBy, desc, cancellationToken };
            // The result is cast to Task of ApiResponse of
            // PaginatedSearchResponse<ArticleInstanceDto>; that type must match what the interface
            // declares for the cast to hold.
            return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.Responses.PaginatedSearchResponse<global::RenreTra.TransferModels.DTOs.ArticleInstanceDto>>>)requestBuilder.BuildRestResultFuncForMethod("PaginatedSearchAsync", ______typeParameters9)(Client, arguments)).ConfigureAwait(false);
        }

        /// <summary>
        /// Static readonly: built once when the class is initialized and shared by every instance
        /// and call, so no Type array is allocated per request. Its elements are still writable, so
        /// it must stay equal to CheckBookingStatusAsync's parameter types, in order.
        /// </summary>
        private static readonly global::System.Type[] ______typeParameters = new global::System.Type[] { typeof(global::RenreTra.TransferModels.Requests.CheckArticleBookingStatusRequest),typeof(string),typeof(global::System.Threading.CancellationToken) };
        /// <summary>
        /// Paired with the public GetForSummaryAsync.
        /// </summary>
        private static readonly global::System.Type[] ______typeParameters0 = new global::System.Type[] { typeof(string),typeof(string),typeof(global::System.Threading.CancellationToken) };
        /// <summary>
        /// Same contents as ______typeParameters; used by the explicit CheckBookingStatusAsync.
        /// </summary>
        private static readonly global::System.Type[] ______typeParameters1 = new global::System.Type[] { typeof(global::RenreTra.TransferModels.Requests.CheckArticleBookingStatusRequest),typeof(string),typeof(global::System.Threading.CancellationToken) };
        /// <summary>
        /// Used by the explicit GetForSummaryAsync.
        /// </summary>
        private static readonly global::System.Type[] ______typeParameters2 = new global::System.Type[] { typeof(string),typeof(string),typeof(global::System.Threading.CancellationToken) };
        /// <summary>
        /// Used by GetByIdAsync.
        /// </summary>
        private static readonly global::System.Type[] ______typeParameters3 = new global::System.Type[] { typeof(string),typeof(string),typeof(global::System.Threading.CancellationToken) };
        /// <summary>
        /// Used by CreateAsync; the first entry is the DTO type, not string.
        /// </summary>
        private static readonly global::System.Type[] ______typeParameters4 = new global::System.Type[] { typeof(global::RenreTra.TransferModels.DTOs.ArticleInstanceDto),typeof(string),typeof(global::System.Threading.CancellationToken) };
        /// <summary>
        /// Used by UpdateAsync; identical to the CreateAsync array.
        /// </summary>
        private static readonly global::System.Type[] ______typeParameters5 = new global::System.Type[] { typeof(global::RenreTra.TransferModels.DTOs.ArticleInstanceDto),typeof(string),typeof(global::System.Threading.CancellationToken) };
        /// <summary>
        /// Used by PatchAsync; its four entries must mirror the four-element argument array.
        /// </summary>
        private static readonly global::System.Type[] ______typeParameters6 = new global::System.Type[] { typeof(string),typeof(global::System.Collections.Generic.Dictionary<string, object>),typeof(string),typeof(global::System.Threading.CancellationToken) };
        /// <summary>
        /// Used by DeleteAsync.
        /// </summary>
        private static readonly global::System.Type[] ______typeParameters7 = new global::System.Type[] { typeof(string),typeof(string),typeof(global::System.Threading.CancellationToken) };
        /// <summary>
        /// Used by SearchAsync. limit is listed as typeof(int?), i.e. Nullable&lt;int&gt;; listing
        /// typeof(int) would not match that parameter.
        /// </summary>
        private static readonly global::System.Type[] ______typeParameters8 = new global::System.Type[] { typeof(string),typeof(int),typeof(int?),typeof(global::System.Collections.Generic.List<global::RenreTra.TransferModels.Requests.SearchParameter>),typeof(string),typeof(bool),typeof(global::System.Threading.CancellationToken) };
        /// <summary>
        /// Used by PaginatedSearchAsync; same contents as the SearchAsync array.
        /// </summary>
        private static readonly global::System.Type[] ______typeParameters9 = new global::System.Type[] { typeof(string),typeof(int),typeof(int?),typeof(global::System.Collections.Generic.List<global::RenreTra.TransferModels.Requests.SearchParameter>),typeof(string),typeof(bool),typeof(global::System.Threading.CancellationToken) };
    }

    /// <inheritdoc cref="global::RenreTra.LocalData.Interfaces.Refit.IArticleSummaryApiClient" />
    [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::RenreTra.LocalDataRefitInternalGenerated.Preserve]
    [global::System.Reflection.Obfuscation(Exclude=true)]
    [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
    private class RenreTraLocalDataInterfacesRefitIArticleSummaryApiClient : global::RenreTra.LocalData.Interfaces.Refit.IArticleSummaryApiClient, global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ArticleSummaryDto>
    {
        /// <inheritdoc />
        public global::System.Net.Http.HttpClient Client { get; }
        /// <summary>
        /// Holds the builder for this class only; it is supplied separately from the
        /// ArticleInstance client's builder, even if callers pass the same object to both.
        /// </summary>
        readonly global::Refit.IRequestBuilder requestBuilder;
        
        /// <inheritdoc />
        public RenreTraLocalDataInterfacesRefitIArticleSummaryApiClient(global::System.Net.Http.HttpClient client, global::Refit.IRequestBuilder requestBuilder)
        {
            // Stored as given, with no null check; every method below passes this client to its
            // request delegate.
            Client = client;
            // A null builder is not caught here and surfaces as a NullReferenceException on the
            // first call.
            this.requestBuilder = requestBuilder;
        }

        /// <inheritdoc />
        public async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Collections.Generic.List<RenreTra.TransferModels.DTOs.ArticleSummaryDto>>> GetForAvailabilityGroupAsync(string groupHashcode, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
        {
            // groupHashcode at index 0, matching ______typeParameters, which in this class is
            // (string, string, CancellationToken).
            var arguments = new object[] { groupHashcode, bearerToken, cancellationToken };
            // The static fields of this class are separate from the same-named fields in the
            // ArticleInstance client, so ______typeParameters here means a different array than it
            // does there.
            return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Collections.Generic.List<RenreTra.TransferModels.DTOs.ArticleSummaryDto>>>)requestBuilder.BuildRestResultFuncForMethod("GetForAvailabilityGroupAsync", ______typeParameters)(Client, arguments)).ConfigureAwait(false);
        }

        /// <inheritdoc />
        public async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Collections.Generic.List<RenreTra.TransferModels.DTOs.ContainerArticleChildDto>>> GetContainerChildrenForSummaryAsync(string summaryHashcode, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
        {
            // summaryHashcode at 0; the result type is a list of ContainerArticleChildDto, not
            // ArticleSummaryDto.
            var arguments = new object[] { summaryHashcode, bearerToken, cancellationToken };
            // Resolved by name through ______typeParameters0; the signature alone would also match
            // GetForAvailabilityGroupAsync and GetBarcodeAsync.
            return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Collections.Generic.List<RenreTra.TransferModels.DTOs.ContainerArticleChildDto>>>)requestBuilder.BuildRestResultFuncForMethod("GetContainerChildrenForSummaryAsync", ______typeParameters0)(Client, arguments)).ConfigureAwait(false);
        }

        /// <inheritdoc />
        public async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<string>> GetBarcodeAsync(string articleType, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
        {
            // articleType is sent as a string at index 0, followed by the token and the
            // CancellationToken.
            var arguments = new object[] { articleType, bearerToken, cancellationToken };
            // Declared as ApiResponse<string>, so the response body is surfaced as a string rather
            // than deserialized into a DTO.
            return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<string>>)requestBuilder.BuildRestResultFuncForMethod("GetBarcodeAsync", ______typeParameters1)(Client, arguments)).ConfigureAwait(false);
        }

        /// <inheritdoc />
        async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Collections.Generic.List<RenreTra.TransferModels.DTOs.ArticleSummaryDto>>> global::RenreTra.LocalData.Interfaces.Refit.IArticleSummaryApiClient.GetForAvailabilityGroupAsync(string groupHashcode, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
        {
            // Interface calls through IArticleSummaryApiClient bind to this explicit form rather
            // than the public method; the arguments are the same.
            var arguments = new object[] { groupHashcode, bearerToken, cancellationToken };
            // Uses ______typeParameters2, equal in contents to the public method's
            // ______typeParameters.
            return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Collections.Generic.List<RenreTra.TransferModels.DTOs.ArticleSummaryDto>>>)requestBuilder.BuildRestResultFuncForMethod("GetForAvailabilityGroupAsync", ______typeParameters2)(Client, arguments)).ConfigureAwait(false);
        }

        /// <inheritdoc />
        async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Collections.Generic.List<RenreTra.TransferModels.DTOs.ContainerArticleChildDto>>> global::RenreTra.LocalData.Interfaces.Refit.IArticleSummaryApiClient.GetContainerChildrenForSummaryAsync(string summaryHashcode, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
        {
            // Explicit counterpart of GetContainerChildrenForSummaryAsync, with the same
            // three-element array.
            var arguments = new object[] { summaryHashcode, bearerToken, cancellationToken };
            // Uses ______typeParameters3; the name string picks the endpoint.
            return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Collections.Generic.List<RenreTra.TransferModels.DTOs.ContainerArticleChildDto>>>)requestBuilder.BuildRestResultFuncForMethod("GetContainerChildrenForSummaryAsync", ______typeParameters3)(Client, arguments)).ConfigureAwait(false);
        }

        /// <inheritdoc />
        async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<string>> global::RenreTra.LocalData.Interfaces.Refit.IArticleSummaryApiClient.GetBarcodeAsync(string articleType, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
        {
            // Explicit counterpart of GetBarcodeAsync; articleType stays at index 0.
            var arguments = new object[] { articleType, bearerToken, cancellationToken };
            // Uses ______typeParameters4, which matches ______typeParameters1 entry for entry.
            return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<string>>)requestBuilder.BuildRestResultFuncForMethod("GetBarcodeAsync", ______typeParameters4)(Client, arguments)).ConfigureAwait(false);
        }

        /// <inheritdoc />
        async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.ArticleSummaryDto>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ArticleSummaryDto>.GetByIdAsync(string hashcode, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
        {
            // CRUD lookup by hashcode for ArticleSummaryDto, with the same shape as the
            // ArticleInstance version.
            var arguments = new object[] { hashcode, bearerToken, cancellationToken };
            // ______typeParameters5 in this class belongs to GetByIdAsync, whereas in the
            // ArticleInstance client the same name belongs to UpdateAsync; the numbering is per
            // class.
            return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.ArticleSummaryDto>>)requestBuilder.BuildRestResultFuncForMethod("GetByIdAsync", ______typeParameters5)(Client, arguments)).ConfigureAwait(false);
        }

        /// <inheritdoc />
        async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.ArticleSummaryDto>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ArticleSummaryDto>.CreateAsync(global::RenreTra.TransferModels.DTOs.ArticleSummaryDto body, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
        {
            // The body at index 0 is an ArticleSummaryDto; token and CancellationToken follow.
            var arguments = new object[] { body, bearerToken, cancellationToken };
            // Resolved through ______typeParameters6, which lists (ArticleSummaryDto, string,
            // CancellationToken); the created DTO comes back inside ApiResponse.
            return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.ArticleSummaryDto>>)requestBuilder.BuildRestResultFuncForMethod("CreateAsync", ______typeParameters6)(Client, arguments)).ConfigureAwait(false);
        }

        /// <inheritdoc />
        async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ArticleSummaryDto>.UpdateAsync(global::RenreTra.TransferModels.DTOs.ArticleSummaryDto body, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
        {
            // Same argument layout as CreateAsync in this class.
            var arguments = new object[] { body, bearerToken, cancellationToken };
            // Returns the raw HttpResponseMessage as content; ______typeParameters7 equals
            // CreateAsync's array, so the name decides.
            return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>>)requestBuilder.BuildRestResultFuncForMethod("UpdateAsync", ______typeParameters7)(Client, arguments)).ConfigureAwait(false);
        }

        /// <inheritdoc />
        async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ArticleSummaryDto>.PatchAsync(string hashcode, global::System.Collections.Generic.Dictionary<string, object> body, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
        {
            // hashcode at 0, Dictionary<string, object> body at 1, token at 2, CancellationToken
            // at 3.
            var arguments = new object[] { hashcode, body, bearerToken, cancellationToken };
            // ______typeParameters8 must list the Dictionary type with its exact generic
            // arguments, in second position.
            return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>>)requestBuilder.BuildRestResultFuncForMethod("PatchAsync", ______typeParameters8)(Client, arguments)).ConfigureAwait(false);
        }

        /// <inheritdoc />
        async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ArticleSummaryDto>.DeleteAsync(string hashcode, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
        {
            // Three arguments, shaped like GetByIdAsync.
            var arguments = new object[] { hashcode, bearerToken, cancellationToken };
            // ______typeParameters9 is (string, string, CancellationToken); six methods in this
            // class share that signature, so the name string carries the whole distinction.
            return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>>)requestBuilder.BuildRestResultFuncForMethod("DeleteAsync", ______typeParameters9)(Client, arguments)).ConfigureAwait(false);
        }

        /// <inheritdoc />
        async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Collections.Generic.List<RenreTra.TransferModels.DTOs.ArticleSummaryDto>>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ArticleSummaryDto>.SearchAsync(string bearerToken, int start, int? limit, global::System.Collections.Generic.List<global::RenreTra.TransferModels.Requests.SearchParameter> filter, string orderBy, bool desc, global::System.Threading.CancellationToken cancellationToken)
        {
            // Seven boxed arguments; a null limit becomes a null entry at index 2, and orderBy and
            // filter are passed through unchanged.
            var arguments = new object[] { bearerToken, start, limit, filter, orderBy, desc, cancellationToken };
            // ______typeParameters10 is the first seven-entry array in this class; only the name
            // separates it from PaginatedSearchAsync.
            return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Collections.Generic.List<RenreTra.TransferModels.DTOs.ArticleSummaryDto>>>)requestBuilder.BuildRestResultFuncForMethod("SearchAsync", ______typeParameters10)(Client, arguments)).ConfigureAwait(false);
        }

        /// <inheritdoc />
        async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.Responses.PaginatedSearchResponse<global::RenreTra.TransferModels.DTOs.ArticleSummaryDto>>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ArticleSummaryDto>.PaginatedSearchAsync(string bearerToken, int start, int? limit, global::System.Collections.Generic.List<global::RenreTra.TransferModels.Requests.SearchParameter> filter, string orderBy, bool desc, global::System.Threading.CancellationToken cancellationToken)
        {
            // Same positional layout as SearchAsync: token 0, start 1, limit 2, filter 3, orderBy
            // 4, desc 5, CancellationToken 6.
            var arguments = new object[] { bearerToken, start, limit, filter, orderBy, desc, cancellationToken };
            // Cast to Task of ApiResponse of PaginatedSearchResponse<ArticleSummaryDto>; this must
            // match the interface's declared return.
            return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.Responses.PaginatedSearchResponse<global::RenreTra.TransferModels.DTOs.ArticleSummaryDto>>>)requestBuilder.BuildRestResultFuncForMethod("PaginatedSearchAsync", ______typeParameters11)(Client, arguments)).ConfigureAwait(false);
        }

        /// <summary>
        /// Used by the public GetForAvailabilityGroupAsync. Like every array below, it is created
        /// once per class and shared across instances.
        /// </summary>
        private static readonly global::System.Type[] ______typeParameters = new global::System.Type[] { typeof(string),typeof(string),typeof(global::System.Threading.CancellationToken) };
        /// <summary>
        /// Used by the public GetContainerChildrenForSummaryAsync.
        /// </summary>
        private static readonly global::System.Type[] ______typeParameters0 = new global::System.Type[] { typeof(string),typeof(string),typeof(global::System.Threading.CancellationToken) };
        /// <summary>
        /// Used by the public GetBarcodeAsync.
        /// </summary>
        private static readonly global::System.Type[] ______typeParameters1 = new global::System.Type[] { typeof(string),typeof(string),typeof(global::System.Threading.CancellationToken) };
        /// <summary>
        /// Used by the explicit GetForAvailabilityGroupAsync.
        /// </summary>
        private static readonly global::System.Type[] ______typeParameters2 = new global::System.Type[] { typeof(string),typeof(string),typeof(global::System.Threading.CancellationToken) };
        /// <summary>
        /// Used by the explicit GetContainerChildrenForSummaryAsync.
        /// </summary>
        private static readonly global::System.Type[] ______typeParameters3 = new global::System.Type[] { typeof(string),typeof(string),typeof(global::System.Threading.CancellationToken) };
        /// <summary>
        /// Used by the explicit GetBarcodeAsync.
        /// </summary>
        private static readonly global::System.Type[] ______typeParameters4 = new global::System.Type[] { typeof(string),typeof(string),typeof(global::System.Threading.CancellationToken) };
        /// <summary>
        /// Used by GetByIdAsync.
        /// </summary>
        private static readonly global::System.Type[] ______typeParameters5 = new global::System.Type[] { typeof(string),typeof(string),typeof(global::System.Threading.CancellationToken) };
        /// <summary>
        /// Used by CreateAsync; the first entry is ArticleSummaryDto.
        /// </summary>
        private static readonly global::System.Type[] ______typeParameters6 = new global::System.Type[] { typeof(global::RenreTra.TransferModels.DTOs.ArticleSummaryDto),typeof(string),typeof(global::System.Threading.CancellationToken) };
        /// <summary>
        /// Used by UpdateAsync; identical to the CreateAsync array.
        /// </summary>
        private static readonly global::System.Type[] ______typeParameters7 = new global::System.Type[] { typeof(global::RenreTra.TransferModels.DTOs.ArticleSummaryDto),typeof(string),typeof(global::System.Threading.CancellationToken) };
        /// <summary>
        /// Used by PatchAsync; its four entries mirror the four-element argument array.
        /// </summary>
        private static readonly global::System.Type[] ______typeParameters8 = new global::System.Type[] { typeof(string),typeof(global::System.Collections.Generic.Dictionary<string, object>),typeof(string),typeof(global::System.Threading.CancellationToken) };
        /// <summary>
        /// Used by DeleteAsync.
        /// </summary>
        private static readonly global::System.Type[] ______typeParameters9 = new global::System.Type[] { typeof(string),typeof(string),typeof(global::System.Threading.CancellationToken) };
        /// <summary>
        /// Used by SearchAsync; limit appears as typeof(int?).
        /// </summary>
        private static readonly global::System.Type[] ______typeParameters10 = new global::System.Type[] { typeof(string),typeof(int),typeof(int?),typeof(global::System.Collections.Generic.List<global::RenreTra.TransferModels.Requests.SearchParameter>),typeof(string),typeof(bool),typeof(global::System.Threading.CancellationToken) };
        /// <summary>
        /// Used by PaginatedSearchAsync; same contents as the SearchAsync array.
        /// </summary>
        private static readonly global::System.Type[] ______typeParameters11 = new global::System.Type[] { typeof(string),typeof(int),typeof(int?),typeof(global::System.Collections.Generic.List<global::RenreTra.TransferModels.Requests.SearchParameter>),typeof(string),typeof(bool),typeof(global::System.Threading.CancellationToken) };
    }

    /// <inheritdoc cref="global::RenreTra.LocalData.Interfaces.Refit.IArticleSummarySyncApiClient" />
    [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::RenreTra.LocalDataRefitInternalGenerated.Preserve]
    [global::System.Reflection.Obfuscation(Exclude=true)]
    [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
    private partial class RenreTraLocalDataInterfacesRefitIArticleSummarySyncApiClient : global::RenreTra.LocalData.Interfaces.Refit.IArticleSummarySyncApiClient, global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.Sync.ArticleSummarySyncDto>
    {
        /// <inheritdoc />
        public global::System.Net.Http.HttpClient Client { get; }
        /// <summary>
        /// Builder for the sync client, stored once and read by both methods below.
        /// </summary>
        readonly global::Refit.IRequestBuilder requestBuilder;
        
        /// <inheritdoc />
        public RenreTraLocalDataInterfacesRefitIArticleSummarySyncApiClient(global::System.Net.Http.HttpClient client, global::Refit.IRequestBuilder requestBuilder)
        {
            // Stored unchecked and handed to each request delegate.
            Client = client;
            // As in the other classes, a null builder fails only at the first call.
            this.requestBuilder = requestBuilder;
        }

        /// <inheritdoc />
        public async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Collections.Generic.List<RenreTra.TransferModels.DTOs.Sync.ArticleSummarySyncDto>>> GetAllTransferToBelvidorOthersAsync(string bearerToken, global::System.Threading.CancellationToken cancellationToken, global::System.DateTime dateChangedFilter)
        {
            // Unlike the other methods, the CancellationToken is second and dateChangedFilter
            // third; the array keeps declaration order, so the Type array for this method must
            // list (string, CancellationToken, DateTime) in that order. The DateTime is boxed as a
            // value, so its Kind travels with it.
            var arguments = new object[] { bearerToken, cancellationToken, dateChangedFilter };
            // The cast targets a list of ArticleSummarySyncDto inside ApiResponse, which must
            // agree with the interface's return type.
            return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Collections.Generic.List<RenreTra.TransferModels.DTOs.Sync.ArticleSummarySyncDto>>>)requestBuilder.BuildRestResultFuncForMethod("GetAllTransferToBelvidorOthersAsync", ______typeParameters)(Client, arguments)).ConfigureAwait(false);
        }

        /// <inheritdoc />
        async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Collections.Generic.List<RenreTra.TransferModels.DTOs.Sync.ArticleSummarySyncDto>>> global::RenreTra.LocalData.Interfaces.Refit.IArticleSummarySyncApiClient.GetAllTransferToBelvidorOthersAsync(string bearerToken, global::System.Threading.CancellationToken cancellationToken, global::System.DateTime dateChangedFilter)
        {
            // Explicit counterpart of the public method above; interface callers reach this one,
            // with the same argument order.
            var arguments = new object[] { bearerToken, cancellationToken, dateChangedFilter };
            // Resolved through ______typeParameters0, which must describe the same three parameter
            // types in the same order as the public method's array.
            return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Collections.Generic.List<RenreTra.TransferModels.DTOs.Sync.ArticleSummarySyncDto>>>)requestBuilder.BuildRestResultFuncForMethod("GetAllTransferToBelvidorOthersAsync", ______typeParameters0)(Client, arguments)).ConfigureAwait(false);
        }
    }
    }
}
#pragma warning restore
#nullable restore
