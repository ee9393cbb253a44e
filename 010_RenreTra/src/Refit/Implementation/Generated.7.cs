/*
 * Maps calls on several typed REST client interfaces onto Refit, one class per DTO type, by
 * handing each call to the Refit request builder. Each class receives an HttpClient and an
 * IRequestBuilder in its constructor and keeps both read-only. A method looks up a request
 * function using the interface method's simple name and its exact list of parameter types. It
 * calls that function with the stored HttpClient and the arguments packed in declaration order,
 * casts the returned object to the expected task type, and awaits it. Nothing changes after
 * construction, so the instances keep no state between calls beyond those two references.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Net.Http;
using System.Runtime.Versioning;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using System.Threading;
using Refit;

namespace Refit.Implementation
{
    internal static partial class Generated
    {
        /// <inheritdoc />
        private partial class RenreTraLocalDataInterfacesRefitIDriverLicenceApiClient : global::RenreTra.LocalData.Interfaces.Refit.IDriverLicenceApiClient, global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.DriverLicenceDto>
        {
            /// <inheritdoc />
            async Task<ApiResponse<global::RenreTra.TransferModels.Responses.PaginatedSearchResponse<global::RenreTra.TransferModels.DTOs.DriverLicenceDto>>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.DriverLicenceDto>.PaginatedSearchAsync(string bearerToken, int start, int? limit, List<global::RenreTra.TransferModels.Requests.SearchParameter> filter, string orderBy, bool desc, CancellationToken cancellationToken)
            {
            // Looks up the request function by the name nameof produces, PaginatedSearchAsync,
            // together with the seven parameter types in declaration order, then calls it with
            // Client and the arguments in that same order. Value types are boxed into the object
            // array: a limit of null becomes a null element, while a limit of 50 becomes a boxed
            // int 50. The returned object is cast to the task type matching this method's return
            // type before it is awaited.
            var ______return = await ((Task<ApiResponse<global::RenreTra.TransferModels.Responses.PaginatedSearchResponse<global::RenreTra.TransferModels.DTOs.DriverLicenceDto>>>)requestBuilder.BuildRestResultFuncForMethod(nameof(global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.DriverLicenceDto>.PaginatedSearchAsync), new Type[] { typeof(string), typeof(int), typeof(int?), typeof(List<global::RenreTra.TransferModels.Requests.SearchParameter>), typeof(string), typeof(bool), typeof(CancellationToken) })(Client, new object[] { bearerToken, start, limit, filter, orderBy, desc, cancellationToken })).ConfigureAwait(false);
                // The ApiResponse goes back untouched; nothing here inspects its status, so any
                // success check is left to the caller.
                return ______return;
            }

        }

        /// <inheritdoc />
        [ExcludeFromCodeCoverage]
        [DebuggerNonUserCode]
        [RenreTra.LocalDataRefitInternalGenerated.Preserve]
        [Obfuscation(Exclude = true)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        private class RenreTraLocalDataInterfacesRefitIHireStatusApiClient : global::RenreTra.LocalData.Interfaces.Refit.IHireStatusApiClient, global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.HireStatusDto>
        {
            /// <summary>
            /// Supplies the request function for each interface method when asked; it is assigned
            /// once in the constructor and read by every method of this class.
            /// </summary>
            private readonly IRequestBuilder requestBuilder;

            /// <inheritdoc />
            public HttpClient Client { get; }

            /// <inheritdoc />
            public RenreTraLocalDataInterfacesRefitIHireStatusApiClient(HttpClient client, IRequestBuilder requestBuilder)
            {
                // Stores the HttpClient that each request function receives as its first argument;
                // no null check happens here.
                Client = client;
                // A null builder is stored as given and fails with a NullReferenceException only
                // at the first method call, not at construction.
                this.requestBuilder = requestBuilder;
            }

            /// <inheritdoc />
            async Task<ApiResponse<global::RenreTra.TransferModels.DTOs.HireStatusDto>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.HireStatusDto>.GetByIdAsync(string hashcode, string bearerToken, CancellationToken cancellationToken)
            {
            // GetByIdAsync and DeleteAsync share the parameter types string, string,
            // CancellationToken, so only the method name separates their lookups. The two strings
            // must stay in the order hashcode then bearerToken in the object array. If they were
            // swapped, the lookup would still succeed because both are strings, but each value
            // would land in the other's slot.
            var ______return = await ((Task<ApiResponse<global::RenreTra.TransferModels.DTOs.HireStatusDto>>)requestBuilder.BuildRestResultFuncForMethod(nameof(global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.HireStatusDto>.GetByIdAsync), new Type[] { typeof(string), typeof(string), typeof(CancellationToken) })(Client, new object[] { hashcode, bearerToken, cancellationToken })).ConfigureAwait(false);
                return ______return;
            }

            /// <inheritdoc />
            async Task<ApiResponse<global::RenreTra.TransferModels.DTOs.HireStatusDto>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.HireStatusDto>.CreateAsync(global::RenreTra.TransferModels.DTOs.HireStatusDto body, string bearerToken, CancellationToken cancellationToken)
            {
            // Creation is cast to ApiResponse<HireStatusDto>, so the awaited result carries the
            // DTO type. The type array must list HireStatusDto first, exactly as the parameter is
            // declared, for the lookup to find this method.
            var ______return = await ((Task<ApiResponse<global::RenreTra.TransferModels.DTOs.HireStatusDto>>)requestBuilder.BuildRestResultFuncForMethod(nameof(global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.HireStatusDto>.CreateAsync), new Type[] { typeof(global::RenreTra.TransferModels.DTOs.HireStatusDto), typeof(string), typeof(CancellationToken) })(Client, new object[] { body, bearerToken, cancellationToken })).ConfigureAwait(false);
                return ______return;
            }

            /// <inheritdoc />
            async Task<ApiResponse<HttpResponseMessage>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.HireStatusDto>.UpdateAsync(global::RenreTra.TransferModels.DTOs.HireStatusDto body, string bearerToken, CancellationToken cancellationToken)
            {
            // Unlike CreateAsync, this method yields ApiResponse<HttpResponseMessage>. Casting to
            // Task<ApiResponse<HireStatusDto>> instead would throw InvalidCastException at run
            // time, because a Task of one result type cannot be cast to a Task of another.
            var ______return = await ((Task<ApiResponse<HttpResponseMessage>>)requestBuilder.BuildRestResultFuncForMethod(nameof(global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.HireStatusDto>.UpdateAsync), new Type[] { typeof(global::RenreTra.TransferModels.DTOs.HireStatusDto), typeof(string), typeof(CancellationToken) })(Client, new object[] { body, bearerToken, cancellationToken })).ConfigureAwait(false);
                return ______return;
            }

            /// <inheritdoc />
            async Task<ApiResponse<HttpResponseMessage>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.HireStatusDto>.PatchAsync(string hashcode, Dictionary<string, object> body, string bearerToken, CancellationToken cancellationToken)
            {
            // The Type[] names Dictionary<string, object> exactly as the parameter is declared.
            // The dictionary sits second in the object array, between hashcode and bearerToken,
            // matching that declaration.
            var ______return = await ((Task<ApiResponse<HttpResponseMessage>>)requestBuilder.BuildRestResultFuncForMethod(nameof(global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.HireStatusDto>.PatchAsync), new Type[] { typeof(string), typeof(Dictionary<string, object>), typeof(string), typeof(CancellationToken) })(Client, new object[] { hashcode, body, bearerToken, cancellationToken })).ConfigureAwait(false);
                return ______return;
            }

            /// <inheritdoc />
            async Task<ApiResponse<HttpResponseMessage>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.HireStatusDto>.DeleteAsync(string hashcode, string bearerToken, CancellationToken cancellationToken)
            {
            // Same lookup shape as GetByIdAsync, but the cast is to the HttpResponseMessage
            // wrapper because this method's declared result carries no DTO.
            var ______return = await ((Task<ApiResponse<HttpResponseMessage>>)requestBuilder.BuildRestResultFuncForMethod(nameof(global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.HireStatusDto>.DeleteAsync), new Type[] { typeof(string), typeof(string), typeof(CancellationToken) })(Client, new object[] { hashcode, bearerToken, cancellationToken })).ConfigureAwait(false);
                return ______return;
            }

            /// <inheritdoc />
            async Task<ApiResponse<List<global::RenreTra.TransferModels.DTOs.HireStatusDto>>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.HireStatusDto>.SearchAsync(string bearerToken, int start, int? limit, List<global::RenreTra.TransferModels.Requests.SearchParameter> filter, string orderBy, bool desc, CancellationToken cancellationToken)
            {
            // SearchAsync and PaginatedSearchAsync take identical parameter lists and differ only
            // in name and result type: a plain List<HireStatusDto> here, a PaginatedSearchResponse
            // wrapper below. With start 0, limit null and desc false, the argument array becomes
            // bearerToken, 0, null, filter, orderBy, false, cancellationToken.
            var ______return = await ((Task<ApiResponse<List<global::RenreTra.TransferModels.DTOs.HireStatusDto>>>)requestBuilder.BuildRestResultFuncForMethod(nameof(global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.HireStatusDto>.SearchAsync), new Type[] { typeof(string), typeof(int), typeof(int?), typeof(List<global::RenreTra.TransferModels.Requests.SearchParameter>), typeof(string), typeof(bool), typeof(CancellationToken) })(Client, new object[] { bearerToken, start, limit, filter, orderBy, desc, cancellationToken })).ConfigureAwait(false);
                return ______return;
            }

            /// <inheritdoc />
            async Task<ApiResponse<global::RenreTra.TransferModels.Responses.PaginatedSearchResponse<global::RenreTra.TransferModels.DTOs.HireStatusDto>>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.HireStatusDto>.PaginatedSearchAsync(string bearerToken, int start, int? limit, List<global::RenreTra.TransferModels.Requests.SearchParameter> filter, string orderBy, bool desc, CancellationToken cancellationToken)
            {
            // ConfigureAwait(false) lets the continuation run without returning to the caller's
            // captured synchronization context. That is enough here because the only step after
            // the await is returning the value.
            var ______return = await ((Task<ApiResponse<global::RenreTra.TransferModels.Responses.PaginatedSearchResponse<global::RenreTra.TransferModels.DTOs.HireStatusDto>>>)requestBuilder.BuildRestResultFuncForMethod(nameof(global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.HireStatusDto>.PaginatedSearchAsync), new Type[] { typeof(string), typeof(int), typeof(int?), typeof(List<global::RenreTra.TransferModels.Requests.SearchParameter>), typeof(string), typeof(bool), typeof(CancellationToken) })(Client, new object[] { bearerToken, start, limit, filter, orderBy, desc, cancellationToken })).ConfigureAwait(false);
                return ______return;
            }

        }

        /// <inheritdoc />
        [ExcludeFromCodeCoverage]
        [DebuggerNonUserCode]
        [RenreTra.LocalDataRefitInternalGenerated.Preserve]
        [Obfuscation(Exclude = true)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        private class RenreTraLocalDataInterfacesRefitIHolidayApiClient : global::RenreTra.LocalData.Interfaces.Refit.IHolidayApiClient, global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.HolidayDto>
        {
            /// <summary>
            /// Holds the builder that serves the Holiday request functions; as in the other
            /// clients, there is one per instance and it is never reassigned.
            /// </summary>
            private readonly IRequestBuilder requestBuilder;

            /// <inheritdoc />
            public HttpClient Client { get; }

            /// <inheritdoc />
            public RenreTraLocalDataInterfacesRefitIHolidayApiClient(HttpClient client, IRequestBuilder requestBuilder)
            {
                // Client is publicly readable, so a caller can reach the same HttpClient this
                // instance passes to every request function.
                Client = client;
                this.requestBuilder = requestBuilder;
            }

            /// <inheritdoc />
            async Task<ApiResponse<global::RenreTra.TransferModels.DTOs.HolidayDto>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.HolidayDto>.GetByIdAsync(string hashcode, string bearerToken, CancellationToken cancellationToken)
            {
            // nameof returns only the simple name GetByIdAsync and ignores the interface qualifier
            // and HolidayDto argument written inside it, so the type array is what ties the lookup
            // to these parameters.
            var ______return = await ((Task<ApiResponse<global::RenreTra.TransferModels.DTOs.HolidayDto>>)requestBuilder.BuildRestResultFuncForMethod(nameof(global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.HolidayDto>.GetByIdAsync), new Type[] { typeof(string), typeof(string), typeof(CancellationToken) })(Client, new object[] { hashcode, bearerToken, cancellationToken })).ConfigureAwait(false);
                return ______return;
            }

            /// <inheritdoc />
            async Task<ApiResponse<global::RenreTra.TransferModels.DTOs.HolidayDto>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.HolidayDto>.CreateAsync(global::RenreTra.TransferModels.DTOs.HolidayDto body, string bearerToken, CancellationToken cancellationToken)
            {
            // The HolidayDto body goes first in the object array, matching the first entry of the
            // type array; the awaited result is typed as HolidayDto by the cast.
            var ______return = await ((Task<ApiResponse<global::RenreTra.TransferModels.DTOs.HolidayDto>>)requestBuilder.BuildRestResultFuncForMethod(nameof(global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.HolidayDto>.CreateAsync), new Type[] { typeof(global::RenreTra.TransferModels.DTOs.HolidayDto), typeof(string), typeof(CancellationToken) })(Client, new object[] { body, bearerToken, cancellationToken })).ConfigureAwait(false);
                return ______return;
            }

            /// <inheritdoc />
            async Task<ApiResponse<HttpResponseMessage>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.HolidayDto>.UpdateAsync(global::RenreTra.TransferModels.DTOs.HolidayDto body, string bearerToken, CancellationToken cancellationToken)
            {
            // Cast to the HttpResponseMessage wrapper rather than the DTO. If the cast and the
            // interface return type disagree, the cast throws before any await takes place.
            var ______return = await ((Task<ApiResponse<HttpResponseMessage>>)requestBuilder.BuildRestResultFuncForMethod(nameof(global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.HolidayDto>.UpdateAsync), new Type[] { typeof(global::RenreTra.TransferModels.DTOs.HolidayDto), typeof(string), typeof(CancellationToken) })(Client, new object[] { body, bearerToken, cancellationToken })).ConfigureAwait(false);
                return ______return;
            }

            /// <inheritdoc />
            async Task<ApiResponse<HttpResponseMessage>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.HolidayDto>.PatchAsync(string hashcode, Dictionary<string, object> body, string bearerToken, CancellationToken cancellationToken)
            {
            // The CancellationToken sits last in both arrays. Leaving it out of the Type[] would
            // list three types where the method declares four, and the lookup would no longer
            // describe this method.
            var ______return = await ((Task<ApiResponse<HttpResponseMessage>>)requestBuilder.BuildRestResultFuncForMethod(nameof(global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.HolidayDto>.PatchAsync), new Type[] { typeof(string), typeof(Dictionary<string, object>), typeof(string), typeof(CancellationToken) })(Client, new object[] { hashcode, body, bearerToken, cancellationToken })).ConfigureAwait(false);
                return ______return;
            }

            /// <inheritdoc />
            async Task<ApiResponse<HttpResponseMessage>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.HolidayDto>.DeleteAsync(string hashcode, string bearerToken, CancellationToken cancellationToken)
            {
            // Two strings and a token, the same as GetByIdAsync above; only the name passed to the
            // builder makes this a delete lookup rather than a read.
            var ______return = await ((Task<ApiResponse<HttpResponseMessage>>)requestBuilder.BuildRestResultFuncForMethod(nameof(global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.HolidayDto>.DeleteAsync), new Type[] { typeof(string), typeof(string), typeof(CancellationToken) })(Client, new object[] { hashcode, bearerToken, cancellationToken })).ConfigureAwait(false);
                return ______return;
            }

            /// <inheritdoc />
            async Task<ApiResponse<List<global::RenreTra.TransferModels.DTOs.HolidayDto>>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.HolidayDto>.SearchAsync(string bearerToken, int start, int? limit, List<global::RenreTra.TransferModels.Requests.SearchParameter> filter, string orderBy, bool desc, CancellationToken cancellationToken)
            {
            // filter may be an empty list or null; either is placed into the object array as is,
            // and how it is encoded is left to the request function.
            var ______return = await ((Task<ApiResponse<List<global::RenreTra.TransferModels.DTOs.HolidayDto>>>)requestBuilder.BuildRestResultFuncForMethod(nameof(global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.HolidayDto>.SearchAsync), new Type[] { typeof(string), typeof(int), typeof(int?), typeof(List<global::RenreTra.TransferModels.Requests.SearchParameter>), typeof(string), typeof(bool), typeof(CancellationToken) })(Client, new object[] { bearerToken, start, limit, filter, orderBy, desc, cancellationToken })).ConfigureAwait(false);
                return ______return;
            }

            /// <inheritdoc />
            async Task<ApiResponse<global::RenreTra.TransferModels.Responses.PaginatedSearchResponse<global::RenreTra.TransferModels.DTOs.HolidayDto>>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.HolidayDto>.PaginatedSearchAsync(string bearerToken, int start, int? limit, List<global::RenreTra.TransferModels.Requests.SearchParameter> filter, string orderBy, bool desc, CancellationToken cancellationToken)
            {
            // The result type differs from SearchAsync only by the PaginatedSearchResponse wrapper
            // around HolidayDto. That difference must appear both in the cast and in the
            // interface's return type.
            var ______return = await ((Task<ApiResponse<global::RenreTra.TransferModels.Responses.PaginatedSearchResponse<global::RenreTra.TransferModels.DTOs.HolidayDto>>>)requestBuilder.BuildRestResultFuncForMethod(nameof(global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.HolidayDto>.PaginatedSearchAsync), new Type[] { typeof(string), typeof(int), typeof(int?), typeof(List<global::RenreTra.TransferModels.Requests.SearchParameter>), typeof(string), typeof(bool), typeof(CancellationToken) })(Client, new object[] { bearerToken, start, limit, filter, orderBy, desc, cancellationToken })).ConfigureAwait(false);
                return ______return;
            }

        }

        /// <inheritdoc />
        [ExcludeFromCodeCoverage]
        [DebuggerNonUserCode]
        [RenreTra.LocalDataRefitInternalGenerated.Preserve]
        [Obfuscation(Exclude = true)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        private class RenreTraLocalDataInterfacesRefitIInventoryArticleApiClient : global::RenreTra.LocalData.Interfaces.Refit.IInventoryArticleApiClient, global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.InventoryArticleDto>
        {
            /// <summary>
            /// Same role as in the other clients: one builder per instance, used to fetch the
            /// InventoryArticle request functions.
            /// </summary>
            private readonly IRequestBuilder requestBuilder;

            /// <inheritdoc />
            public HttpClient Client { get; }

            /// <inheritdoc />
            public RenreTraLocalDataInterfacesRefitIInventoryArticleApiClient(HttpClient client, IRequestBuilder requestBuilder)
            {
                // The HttpClient passed in is kept by reference; this class neither creates nor
                // disposes it.
                Client = client;
                this.requestBuilder = requestBuilder;
            }

            /// <inheritdoc />
            async Task<ApiResponse<global::RenreTra.TransferModels.DTOs.InventoryArticleDto>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.InventoryArticleDto>.GetByIdAsync(string hashcode, string bearerToken, CancellationToken cancellationToken)
            {
            // The lookup key is the pair of the simple name GetByIdAsync and the three parameter
            // types. The values follow in the same order, so hashcode is element zero and the
            // token element two.
            var ______return = await ((Task<ApiResponse<global::RenreTra.TransferModels.DTOs.InventoryArticleDto>>)requestBuilder.BuildRestResultFuncForMethod(nameof(global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.InventoryArticleDto>.GetByIdAsync), new Type[] { typeof(string), typeof(string), typeof(CancellationToken) })(Client, new object[] { hashcode, bearerToken, cancellationToken })).ConfigureAwait(false);
                return ______return;
            }

            /// <inheritdoc />
            async Task<ApiResponse<global::RenreTra.TransferModels.DTOs.InventoryArticleDto>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.InventoryArticleDto>.CreateAsync(global::RenreTra.TransferModels.DTOs.InventoryArticleDto body, string bearerToken, CancellationToken cancellationToken)
            {
            // The body argument is the InventoryArticleDto instance itself, placed in the object
            // array by reference; the cast expects the same DTO type back.
            var ______return = await ((Task<ApiResponse<global::RenreTra.TransferModels.DTOs.InventoryArticleDto>>)requestBuilder.BuildRestResultFuncForMethod(nameof(global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.InventoryArticleDto>.CreateAsync), new Type[] { typeof(global::RenreTra.TransferModels.DTOs.InventoryArticleDto), typeof(string), typeof(CancellationToken) })(Client, new object[] { body, bearerToken, cancellationToken })).ConfigureAwait(false);
                return ______return;
            }

            /// <inheritdoc />
            async Task<ApiResponse<HttpResponseMessage>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.InventoryArticleDto>.UpdateAsync(global::RenreTra.TransferModels.DTOs.InventoryArticleDto body, string bearerToken, CancellationToken cancellationToken)
            {
            // Passes the body, token and cancellation in declaration order; the result is wrapped
            // as HttpResponseMessage, not as the DTO.
            var ______return = await ((Task<ApiResponse<HttpResponseMessage>>)requestBuilder.BuildRestResultFuncForMethod(nameof(global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.InventoryArticleDto>.UpdateAsync), new Type[] { typeof(global::RenreTra.TransferModels.DTOs.InventoryArticleDto), typeof(string), typeof(CancellationToken) })(Client, new object[] { body, bearerToken, cancellationToken })).ConfigureAwait(false);
                return ______return;
            }

            /// <inheritdoc />
            async Task<ApiResponse<HttpResponseMessage>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.InventoryArticleDto>.PatchAsync(string hashcode, Dictionary<string, object> body, string bearerToken, CancellationToken cancellationToken)
            {
            // Dictionary values are typed object, so whatever runtime values they hold pass
            // through unchanged into the request function.
            var ______return = await ((Task<ApiResponse<HttpResponseMessage>>)requestBuilder.BuildRestResultFuncForMethod(nameof(global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.InventoryArticleDto>.PatchAsync), new Type[] { typeof(string), typeof(Dictionary<string, object>), typeof(string), typeof(CancellationToken) })(Client, new object[] { hashcode, body, bearerToken, cancellationToken })).ConfigureAwait(false);
                return ______return;
            }

            /// <inheritdoc />
            async Task<ApiResponse<HttpResponseMessage>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.InventoryArticleDto>.DeleteAsync(string hashcode, string bearerToken, CancellationToken cancellationToken)
            {
            // Mirrors the delete lookups of the other clients; only the interface's DTO argument
            // and this class's HttpClient differ.
            var ______return = await ((Task<ApiResponse<HttpResponseMessage>>)requestBuilder.BuildRestResultFuncForMethod(nameof(global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.InventoryArticleDto>.DeleteAsync), new Type[] { typeof(string), typeof(string), typeof(CancellationToken) })(Client, new object[] { hashcode, bearerToken, cancellationToken })).ConfigureAwait(false);
                return ______return;
            }

            /// <inheritdoc />
            async Task<ApiResponse<List<global::RenreTra.TransferModels.DTOs.InventoryArticleDto>>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.InventoryArticleDto>.SearchAsync(string bearerToken, int start, int? limit, List<global::RenreTra.TransferModels.Requests.SearchParameter> filter, string orderBy, bool desc, CancellationToken cancellationToken)
            {
            // The boxed start and desc values keep their runtime types int and bool. For example,
            // start 20 and desc true become a boxed 20 and a boxed true at positions one and five.
            var ______return = await ((Task<ApiResponse<List<global::RenreTra.TransferModels.DTOs.InventoryArticleDto>>>)requestBuilder.BuildRestResultFuncForMethod(nameof(global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.InventoryArticleDto>.SearchAsync), new Type[] { typeof(string), typeof(int), typeof(int?), typeof(List<global::RenreTra.TransferModels.Requests.SearchParameter>), typeof(string), typeof(bool), typeof(CancellationToken) })(Client, new object[] { bearerToken, start, limit, filter, orderBy, desc, cancellationToken })).ConfigureAwait(false);
                return ______return;
            }

            /// <inheritdoc />
            async Task<ApiResponse<global::RenreTra.TransferModels.Responses.PaginatedSearchResponse<global::RenreTra.TransferModels.DTOs.InventoryArticleDto>>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.InventoryArticleDto>.PaginatedSearchAsync(string bearerToken, int start, int? limit, List<global::RenreTra.TransferModels.Requests.SearchParameter> filter, string orderBy, bool desc, CancellationToken cancellationToken)
            {
            // The awaited PaginatedSearchResponse<InventoryArticleDto> is returned as is; nothing
            // here reads its contents or status.
            var ______return = await ((Task<ApiResponse<global::RenreTra.TransferModels.Responses.PaginatedSearchResponse<global::RenreTra.TransferModels.DTOs.InventoryArticleDto>>>)requestBuilder.BuildRestResultFuncForMethod(nameof(global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.InventoryArticleDto>.PaginatedSearchAsync), new Type[] { typeof(string), typeof(int), typeof(int?), typeof(List<global::RenreTra.TransferModels.Requests.SearchParameter>), typeof(string), typeof(bool), typeof(CancellationToken) })(Client, new object[] { bearerToken, start, limit, filter, orderBy, desc, cancellationToken })).ConfigureAwait(false);
                return ______return;
            }

        }

        /// <inheritdoc />
        [ExcludeFromCodeCoverage]
        [DebuggerNonUserCode]
        [RenreTra.LocalDataRefitInternalGenerated.Preserve]
        [Obfuscation(Exclude = true)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        private partial class RenreTraLocalDataInterfacesRefitIPaymentsApiClient : global::RenreTra.LocalData.Interfaces.Refit.IPaymentsApiClient, global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.PaymentDto>
        {
            /// <summary>
            /// Builder shared by the Payments client's interface methods; like the other clients'
            /// builders, it is readonly.
            /// </summary>
            private readonly IRequestBuilder requestBuilder;

            /// <inheritdoc />
            public HttpClient Client { get; }
        }
    }
}
