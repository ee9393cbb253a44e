/*
 * Implements HTTP API client interfaces on top of Refit, turning each interface call into a
 * request sent over a shared HttpClient. Every method follows the same path: it packs its
 * arguments into an object array in parameter order, asks the IRequestBuilder for a request
 * delegate keyed by the method name and a static array of parameter types, invokes that delegate
 * with Client, and casts the returned object to the ApiResponse task the interface declares. Each
 * instance holds the HttpClient and request builder it was constructed with, while the type arrays
 * are static and shared by all instances. Classes that also implement IGenericCrudApiClient<TDto>
 * expose the common lookup, create, update, patch, delete and search calls for one DTO type next
 * to their own specific calls. Warnings stay suppressed from this directive to the matching
 * restore at the end.
 */
#pragma warning disable
namespace Refit.Implementation
{
    using global::System;
    using global::System.Net;
    using global::System.Net.Http;
    using global::System.Text.Json;
    using global::System.Threading;
    using global::System.Threading.Tasks;
    using global::Refit;

    internal static partial class Generated
    {
        /// <inheritdoc />
        private partial class RenreTraLocalDataInterfacesRefitIArticleSummarySyncApiClient : global::RenreTra.LocalData.Interfaces.Refit.IArticleSummarySyncApiClient, global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.Sync.ArticleSummarySyncDto>
        {
            /// <inheritdoc />
            async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.Sync.ArticleSummarySyncDto>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.Sync.ArticleSummarySyncDto>.GetByIdAsync(string hashcode, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
            {
                // Values are matched to the interface method's parameters by position, so this
                // array must follow the signature exactly: hashcode at index 0, bearerToken at 1,
                // cancellationToken at 2. Swapping the two strings would go unnoticed by the type
                // system, since both are strings.
                var ______arguments = new object[] { hashcode, bearerToken, cancellationToken };
                // The method name alone does not select the method; the parameter types in
                // ______typeParameters1 (string, string, CancellationToken) pick out this
                // GetByIdAsync, so a signature change must be mirrored in that array or the
                // builder will not find the method.
                var ______func = requestBuilder.BuildRestResultFuncForMethod("GetByIdAsync", ______typeParameters1 );
                // The delegate returns a plain object, so the cast must name exactly the task type
                // built for this method's return type; a mismatch throws InvalidCastException at
                // run time. ConfigureAwait(false) resumes without the caller's synchronization
                // context.
                return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.Sync.ArticleSummarySyncDto>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            static readonly global::System.Type[] ______typeParameters = new global::System.Type[] { typeof(string), typeof(global::System.Threading.CancellationToken), typeof(global::System.DateTime) };

            static readonly global::System.Type[] ______typeParameters0 = new global::System.Type[] { typeof(string), typeof(global::System.Threading.CancellationToken), typeof(global::System.DateTime) };

            /// <inheritdoc />
            async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.Sync.ArticleSummarySyncDto>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.Sync.ArticleSummarySyncDto>.CreateAsync(global::RenreTra.TransferModels.DTOs.Sync.ArticleSummarySyncDto body, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
            {
                // The DTO goes first because CreateAsync takes the body before the token, unlike
                // the lookup and delete calls where the identifying hashcode leads.
                var ______arguments = new object[] { body, bearerToken, cancellationToken };
                // ______typeParameters2 starts with the DTO type rather than string, which is what
                // matches this call to the CreateAsync declared for ArticleSummarySyncDto.
                var ______func = requestBuilder.BuildRestResultFuncForMethod("CreateAsync", ______typeParameters2 );
                // The created record comes back deserialized as the DTO inside ApiResponse, so the
                // caller can read the status code alongside the content.
                return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.Sync.ArticleSummarySyncDto>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <summary>
            /// Parameter types for GetByIdAsync, static so the array is created once for the class
            /// and reused on every call instead of being allocated per request.
            /// </summary>
            static readonly global::System.Type[] ______typeParameters1 = new global::System.Type[] { typeof(string), typeof(string), typeof(global::System.Threading.CancellationToken) };

            /// <summary>
            /// For CreateAsync: DTO, token, cancellation token, in signature order.
            /// </summary>
            static readonly global::System.Type[] ______typeParameters2 = new global::System.Type[] { typeof(global::RenreTra.TransferModels.DTOs.Sync.ArticleSummarySyncDto), typeof(string), typeof(global::System.Threading.CancellationToken) };

            /// <inheritdoc />
            async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.Sync.ArticleSummarySyncDto>.UpdateAsync(global::RenreTra.TransferModels.DTOs.Sync.ArticleSummarySyncDto body, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { body, bearerToken, cancellationToken };
                // ______typeParameters3 has the same content as the CreateAsync array, so only the
                // method name separates these two lookups.
                var ______func = requestBuilder.BuildRestResultFuncForMethod("UpdateAsync", ______typeParameters3 );
                // Unlike CreateAsync, the result is the raw HttpResponseMessage, so nothing is
                // deserialized and the caller judges success from the status code.
                return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <summary>
            /// For UpdateAsync: the whole DTO, then token and cancellation token.
            /// </summary>
            static readonly global::System.Type[] ______typeParameters3 = new global::System.Type[] { typeof(global::RenreTra.TransferModels.DTOs.Sync.ArticleSummarySyncDto), typeof(string), typeof(global::System.Threading.CancellationToken) };

            /// <summary>
            /// PatchAsync takes four values: the hashcode of the record, a Dictionary&lt;string,
            /// object&gt; carrying the fields to change, the token and the cancellation token.
            /// </summary>
            static readonly global::System.Type[] ______typeParameters4 = new global::System.Type[] { typeof(string), typeof(global::System.Collections.Generic.Dictionary<string, object>), typeof(string), typeof(global::System.Threading.CancellationToken) };

            /// <inheritdoc />
            async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.Sync.ArticleSummarySyncDto>.PatchAsync(string hashcode, global::System.Collections.Generic.Dictionary<string, object> body, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
            {
                // A patch of one property passes a dictionary with a single entry; the full DTO is
                // not part of this call.
                var ______arguments = new object[] { hashcode, body, bearerToken, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("PatchAsync", ______typeParameters4 );
                // Returns the raw response, as UpdateAsync and DeleteAsync do.
                return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <summary>
            /// DeleteAsync parameter types; the same shape as the GetByIdAsync array, yet each
            /// method points at its own array.
            /// </summary>
            static readonly global::System.Type[] ______typeParameters5 = new global::System.Type[] { typeof(string), typeof(string), typeof(global::System.Threading.CancellationToken) };

            /// <inheritdoc />
            async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.Sync.ArticleSummarySyncDto>.DeleteAsync(string hashcode, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
            {
                // The record is identified only by hashcode; no body is passed.
                var ______arguments = new object[] { hashcode, bearerToken, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("DeleteAsync", ______typeParameters5 );
                return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <summary>
            /// Seven entries for SearchAsync; limit is int? so a missing limit stays distinct from
            /// a limit of 0.
            /// </summary>
            static readonly global::System.Type[] ______typeParameters6 = new global::System.Type[] { typeof(string), typeof(int), typeof(int?), typeof(global::System.Collections.Generic.List<global::RenreTra.TransferModels.Requests.SearchParameter>), typeof(string), typeof(bool), typeof(global::System.Threading.CancellationToken) };

            /// <inheritdoc />
            async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Collections.Generic.List<global::RenreTra.TransferModels.DTOs.Sync.ArticleSummarySyncDto>>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.Sync.ArticleSummarySyncDto>.SearchAsync(string bearerToken, int start, int? limit, global::System.Collections.Generic.List<global::RenreTra.TransferModels.Requests.SearchParameter> filter, string orderBy, bool desc, global::System.Threading.CancellationToken cancellationToken)
            {
                // Value-type arguments are boxed here: for start = 20, limit = null and desc =
                // false the array holds { bearerToken, 20, null, filter, orderBy, false,
                // cancellationToken }, since a null int? boxes to a null reference.
                var ______arguments = new object[] { bearerToken, start, limit, filter, orderBy, desc, cancellationToken };
                // SearchAsync and PaginatedSearchAsync have identical parameter types, so the name
                // passed here is all that keeps the two lookups apart.
                var ______func = requestBuilder.BuildRestResultFuncForMethod("SearchAsync", ______typeParameters6 );
                // A plain list of DTOs comes back, without the paging wrapper the paginated
                // variant returns.
                return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Collections.Generic.List<global::RenreTra.TransferModels.DTOs.Sync.ArticleSummarySyncDto>>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <summary>
            /// Same seven types as SearchAsync, kept in a separate array for PaginatedSearchAsync.
            /// </summary>
            static readonly global::System.Type[] ______typeParameters7 = new global::System.Type[] { typeof(string), typeof(int), typeof(int?), typeof(global::System.Collections.Generic.List<global::RenreTra.TransferModels.Requests.SearchParameter>), typeof(string), typeof(bool), typeof(global::System.Threading.CancellationToken) };

            /// <inheritdoc />
            async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.Responses.PaginatedSearchResponse<global::RenreTra.TransferModels.DTOs.Sync.ArticleSummarySyncDto>>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.Sync.ArticleSummarySyncDto>.PaginatedSearchAsync(string bearerToken, int start, int? limit, global::System.Collections.Generic.List<global::RenreTra.TransferModels.Requests.SearchParameter> filter, string orderBy, bool desc, global::System.Threading.CancellationToken cancellationToken)
            {
                // Takes the same arguments as SearchAsync; the paging information lives in the
                // result type, not in extra parameters.
                var ______arguments = new object[] { bearerToken, start, limit, filter, orderBy, desc, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("PaginatedSearchAsync", ______typeParameters7 );
                // The page of DTOs arrives inside PaginatedSearchResponse<T>, itself inside
                // ApiResponse, so two layers must be unwrapped to reach the items.
                return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.Responses.PaginatedSearchResponse<global::RenreTra.TransferModels.DTOs.Sync.ArticleSummarySyncDto>>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// These attributes keep the class out of code coverage figures, mark it as non-user code
        /// for the debugger and hide it from editor completion lists.
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::RenreTra.LocalDataRefitInternalGenerated.Preserve]
        [global::System.Reflection.Obfuscation(Exclude=true)]
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        private class RenreTraLocalDataInterfacesRefitIAuthApiClient : global::RenreTra.LocalData.Interfaces.Refit.IAuthApiClient
        {
            /// <summary>
            /// The HttpClient handed to every request delegate; this class only stores it and never
            /// disposes it, so its lifetime belongs to whoever supplied it.
            /// </summary>
            public HttpClient Client { get; }
            /// <summary>
            /// Produces the per-method request delegates from the way each interface method is
            /// declared.
            /// </summary>
            readonly IRequestBuilder requestBuilder;
            /// <summary>
            /// Neither argument is checked for null; a null builder would only surface as a
            /// NullReferenceException at the first call.
            /// </summary>
            public RenreTraLocalDataInterfacesRefitIAuthApiClient(HttpClient client, IRequestBuilder requestBuilder)
            {
                Client = client;
                this.requestBuilder = requestBuilder;
            }

            /// <summary>
            /// The auth calls exist twice: as these public members and as explicit implementations
            /// further down. Calls made through an IAuthApiClient reference go to the explicit
            /// ones, because an explicit implementation takes precedence for interface dispatch.
            /// </summary>
            public async Task<ApiResponse<global::RenreTra.TransferModels.Responses.LoginResponse>> LoginAsync(global::RenreTra.TransferModels.Requests.LoginRequest loginRequest)
            {
                // Login sends only the request object; with no CancellationToken parameter the
                // caller cannot cancel it through this method.
                var ______arguments = new object[] { loginRequest };
                // Resolved by name plus ______typeParameters, whose single entry is LoginRequest.
                var ______func = requestBuilder.BuildRestResultFuncForMethod("LoginAsync", ______typeParameters );
                // Because the result is wrapped in ApiResponse, a rejected login is reported
                // through the wrapper's status and error rather than thrown.
                return await ((Task<ApiResponse<global::RenreTra.TransferModels.Responses.LoginResponse>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            static readonly global::System.Type[] ______typeParameters = new global::System.Type[] { typeof(global::RenreTra.TransferModels.Requests.LoginRequest) };

            /// <summary>
            /// Public form of logout, reachable only through the concrete class type; the interface
            /// route uses the explicit member below.
            /// </summary>
            public async Task<ApiResponse<HttpResponseMessage>> LogoutAsync(string bearerToken)
            {
                // The token is the only argument; where it lands in the request is set by the
                // interface declaration, not here.
                var ______arguments = new object[] { bearerToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("LogoutAsync", ______typeParameters0 );
                // Raw response, so the outcome of the logout is read from the status code.
                return await ((Task<ApiResponse<HttpResponseMessage>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <summary>
            /// Single string entry for the public LogoutAsync.
            /// </summary>
            static readonly global::System.Type[] ______typeParameters0 = new global::System.Type[] { typeof(string) };

            /// <summary>
            /// Public token check; it takes the same single string as LogoutAsync, so only the
            /// method name distinguishes their lookups.
            /// </summary>
            public async Task<ApiResponse<HttpResponseMessage>> CheckTokenAsync(string bearerToken)
            {
                var ______arguments = new object[] { bearerToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("CheckTokenAsync", ______typeParameters1 );
                // Only the raw response is returned; no body is deserialized into a value.
                return await ((Task<ApiResponse<HttpResponseMessage>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <summary>
            /// Separate array for CheckTokenAsync, same content as the LogoutAsync one.
            /// </summary>
            static readonly global::System.Type[] ______typeParameters1 = new global::System.Type[] { typeof(string) };

            /// <summary>
            /// Explicit interface form of LoginAsync, the one callers holding an IAuthApiClient
            /// reach. It resolves the same method name as the public version but through
            /// ______typeParameters2.
            /// </summary>
            async Task<ApiResponse<global::RenreTra.TransferModels.Responses.LoginResponse>> global::RenreTra.LocalData.Interfaces.Refit.IAuthApiClient.LoginAsync(global::RenreTra.TransferModels.Requests.LoginRequest loginRequest)
            {
                var ______arguments = new object[] { loginRequest };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("LoginAsync", ______typeParameters2 );
                // Same cast and ConfigureAwait(false) pattern as the public version; both forms
                // return identical task types.
                return await ((Task<ApiResponse<global::RenreTra.TransferModels.Responses.LoginResponse>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <summary>
            /// LoginRequest only, matching the explicit LoginAsync.
            /// </summary>
            static readonly global::System.Type[] ______typeParameters2 = new global::System.Type[] { typeof(global::RenreTra.TransferModels.Requests.LoginRequest) };

            /// <summary>
            /// Explicit logout, reached through the interface.
            /// </summary>
            async Task<ApiResponse<HttpResponseMessage>> global::RenreTra.LocalData.Interfaces.Refit.IAuthApiClient.LogoutAsync(string bearerToken)
            {
                var ______arguments = new object[] { bearerToken };
                // Resolved with ______typeParameters3, a single string like every other auth token
                // call.
                var ______func = requestBuilder.BuildRestResultFuncForMethod("LogoutAsync", ______typeParameters3 );
                return await ((Task<ApiResponse<HttpResponseMessage>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <summary>
            /// For the explicit LogoutAsync.
            /// </summary>
            static readonly global::System.Type[] ______typeParameters3 = new global::System.Type[] { typeof(string) };

            /// <summary>
            /// Explicit token check used through the interface; it shares its single-string shape
            /// with logout, so only the name passed to the builder selects the right method.
            /// </summary>
            async Task<ApiResponse<HttpResponseMessage>> global::RenreTra.LocalData.Interfaces.Refit.IAuthApiClient.CheckTokenAsync(string bearerToken)
            {
                var ______arguments = new object[] { bearerToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("CheckTokenAsync", ______typeParameters4 );
                return await ((Task<ApiResponse<HttpResponseMessage>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <summary>
            /// For the explicit CheckTokenAsync.
            /// </summary>
            static readonly global::System.Type[] ______typeParameters4 = new global::System.Type[] { typeof(string) };
        }

        /// <summary>
        /// Same attribute set as on the auth client.
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::RenreTra.LocalDataRefitInternalGenerated.Preserve]
        [global::System.Reflection.Obfuscation(Exclude=true)]
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        private class RenreTraLocalDataInterfacesRefitIBreakTimeTrackingApiClient : global::RenreTra.LocalData.Interfaces.Refit.IBreakTimeTrackingApiClient, global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.BreakTimeTrackingDto>
        {
            /// <inheritdoc />
            public HttpClient Client { get; }
            readonly IRequestBuilder requestBuilder;
            /// <summary>
            /// Stores the client and builder that every call below depends on; neither is checked
            /// for null.
            /// </summary>
            public RenreTraLocalDataInterfacesRefitIBreakTimeTrackingApiClient(HttpClient client, IRequestBuilder requestBuilder)
            {
                Client = client;
                this.requestBuilder = requestBuilder;
            }

            /// <inheritdoc />
            public async Task<ApiResponse<global::System.Collections.Generic.List<global::RenreTra.TransferModels.DTOs.BreakTimeTrackingDto>>> GetPersonDayBreakTimeTrackingsAsync(global::RenreTra.TransferModels.Requests.PersonDayTimeTrackingsRequest personDayTimeTrackingsRequest, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
            {
                // The request object is passed whole as the first value, followed by the token and
                // the cancellation token.
                var ______arguments = new object[] { personDayTimeTrackingsRequest, bearerToken, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("GetPersonDayBreakTimeTrackingsAsync", ______typeParameters );
                // A list of BreakTimeTrackingDto wrapped in ApiResponse.
                return await ((Task<ApiResponse<global::System.Collections.Generic.List<global::RenreTra.TransferModels.DTOs.BreakTimeTrackingDto>>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <summary>
            /// For the public day call: request type, token, cancellation token.
            /// </summary>
            static readonly global::System.Type[] ______typeParameters = new global::System.Type[] { typeof(global::RenreTra.TransferModels.Requests.PersonDayTimeTrackingsRequest), typeof(string), typeof(global::System.Threading.CancellationToken) };

            /// <inheritdoc />
            public async Task<ApiResponse<global::System.Collections.Generic.List<global::RenreTra.TransferModels.DTOs.BreakTimeTrackingDto>>> GetPersonTimeSpanBreakTimeTrackingsAsync(global::RenreTra.TransferModels.Requests.PersonTimeSpanTimeTrackingsRequest personTimeSpanTimeTrackingsRequest, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
            {
                // Same layout as the day call, but with the time-span request type first.
                var ______arguments = new object[] { personTimeSpanTimeTrackingsRequest, bearerToken, cancellationToken };
                // The name and ______typeParameters0 together select this method; its first type
                // is the time-span request rather than the day request.
                var ______func = requestBuilder.BuildRestResultFuncForMethod("GetPersonTimeSpanBreakTimeTrackingsAsync", ______typeParameters0 );
                return await ((Task<ApiResponse<global::System.Collections.Generic.List<global::RenreTra.TransferModels.DTOs.BreakTimeTrackingDto>>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            static readonly global::System.Type[] ______typeParameters0 = new global::System.Type[] { typeof(global::RenreTra.TransferModels.Requests.PersonTimeSpanTimeTrackingsRequest), typeof(string), typeof(global::System.Threading.CancellationToken) };

            /// <summary>
            /// Explicit implementation of the day call for IBreakTimeTrackingApiClient; interface
            /// callers reach this one rather than the public method above, though both resolve the
            /// same name with identical types.
            /// </summary>
            async Task<ApiResponse<global::System.Collections.Generic.List<global::RenreTra.TransferModels.DTOs.BreakTimeTrackingDto>>> global::RenreTra.LocalData.Interfaces.Refit.IBreakTimeTrackingApiClient.GetPersonDayBreakTimeTrackingsAsync(global::RenreTra.TransferModels.Requests.PersonDayTimeTrackingsRequest personDayTimeTrackingsRequest, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { personDayTimeTrackingsRequest, bearerToken, cancellationToken };
                // Uses ______typeParameters1, which holds the same three types as the public
                // version's array.
                var ______func = requestBuilder.BuildRestResultFuncForMethod("GetPersonDayBreakTimeTrackingsAsync", ______typeParameters1 );
                return await ((Task<ApiResponse<global::System.Collections.Generic.List<global::RenreTra.TransferModels.DTOs.BreakTimeTrackingDto>>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <summary>
            /// For the explicit day call.
            /// </summary>
            static readonly global::System.Type[] ______typeParameters1 = new global::System.Type[] { typeof(global::RenreTra.TransferModels.Requests.PersonDayTimeTrackingsRequest), typeof(string), typeof(global::System.Threading.CancellationToken) };

            /// <summary>
            /// Explicit time-span call, used when the object is held as
            /// IBreakTimeTrackingApiClient.
            /// </summary>
            async Task<ApiResponse<global::System.Collections.Generic.List<global::RenreTra.TransferModels.DTOs.BreakTimeTrackingDto>>> global::RenreTra.LocalData.Interfaces.Refit.IBreakTimeTrackingApiClient.GetPersonTimeSpanBreakTimeTrackingsAsync(global::RenreTra.TransferModels.Requests.PersonTimeSpanTimeTrackingsRequest personTimeSpanTimeTrackingsRequest, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { personTimeSpanTimeTrackingsRequest, bearerToken, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("GetPersonTimeSpanBreakTimeTrackingsAsync", ______typeParameters2 );
                return await ((Task<ApiResponse<global::System.Collections.Generic.List<global::RenreTra.TransferModels.DTOs.BreakTimeTrackingDto>>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <summary>
            /// For the explicit time-span call.
            /// </summary>
            static readonly global::System.Type[] ______typeParameters2 = new global::System.Type[] { typeof(global::RenreTra.TransferModels.Requests.PersonTimeSpanTimeTrackingsRequest), typeof(string), typeof(global::System.Threading.CancellationToken) };

            /// <inheritdoc />
            async Task<ApiResponse<global::RenreTra.TransferModels.DTOs.BreakTimeTrackingDto>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.BreakTimeTrackingDto>.GetByIdAsync(string hashcode, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
            {
                // Generic lookup by hashcode for break-time records; the arguments and resolution
                // mirror the article summary client, with BreakTimeTrackingDto as the result.
                var ______arguments = new object[] { hashcode, bearerToken, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("GetByIdAsync", ______typeParameters3 );
                return await ((Task<ApiResponse<global::RenreTra.TransferModels.DTOs.BreakTimeTrackingDto>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <summary>
            /// For GetByIdAsync on break-time records: hashcode, token, cancellation token.
            /// </summary>
            static readonly global::System.Type[] ______typeParameters3 = new global::System.Type[] { typeof(string), typeof(string), typeof(global::System.Threading.CancellationToken) };

            /// <inheritdoc />
            async Task<ApiResponse<global::RenreTra.TransferModels.DTOs.BreakTimeTrackingDto>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.BreakTimeTrackingDto>.CreateAsync(global::RenreTra.TransferModels.DTOs.BreakTimeTrackingDto body, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
            {
                // The BreakTimeTrackingDto to create goes first.
                var ______arguments = new object[] { body, bearerToken, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("CreateAsync", ______typeParameters4 );
                return await ((Task<ApiResponse<global::RenreTra.TransferModels.DTOs.BreakTimeTrackingDto>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <summary>
            /// For CreateAsync: DTO, token, cancellation token.
            /// </summary>
            static readonly global::System.Type[] ______typeParameters4 = new global::System.Type[] { typeof(global::RenreTra.TransferModels.DTOs.BreakTimeTrackingDto), typeof(string), typeof(global::System.Threading.CancellationToken) };

            /// <inheritdoc />
            async Task<ApiResponse<HttpResponseMessage>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.BreakTimeTrackingDto>.UpdateAsync(global::RenreTra.TransferModels.DTOs.BreakTimeTrackingDto body, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
            {
                // The whole DTO is passed here, while PatchAsync below passes a dictionary of
                // fields.
                var ______arguments = new object[] { body, bearerToken, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("UpdateAsync", ______typeParameters5 );
                // Raw response; success is judged from the status code.
                return await ((Task<ApiResponse<HttpResponseMessage>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            static readonly global::System.Type[] ______typeParameters5 = new global::System.Type[] { typeof(global::RenreTra.TransferModels.DTOs.BreakTimeTrackingDto), typeof(string), typeof(global::System.Threading.CancellationToken) };

            /// <inheritdoc />
            async Task<ApiResponse<HttpResponseMessage>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.BreakTimeTrackingDto>.PatchAsync(string hashcode, global::System.Collections.Generic.Dictionary<string, object> body, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
            {
                // Four arguments in signature order: hashcode, field dictionary, token,
                // cancellation token.
                var ______arguments = new object[] { hashcode, body, bearerToken, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("PatchAsync", ______typeParameters6 );
                return await ((Task<ApiResponse<HttpResponseMessage>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <summary>
            /// For PatchAsync; the dictionary type must stay Dictionary&lt;string, object&gt; to
            /// match the interface.
            /// </summary>
            static readonly global::System.Type[] ______typeParameters6 = new global::System.Type[] { typeof(string), typeof(global::System.Collections.Generic.Dictionary<string, object>), typeof(string), typeof(global::System.Threading.CancellationToken) };

            /// <inheritdoc />
            async Task<ApiResponse<HttpResponseMessage>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.BreakTimeTrackingDto>.DeleteAsync(string hashcode, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
            {
                // Delete by hashcode with no body.
                var ______arguments = new object[] { hashcode, bearerToken, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("DeleteAsync", ______typeParameters7 );
                return await ((Task<ApiResponse<HttpResponseMessage>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <summary>
            /// For DeleteAsync: hashcode, token, cancellation token.
            /// </summary>
            static readonly global::System.Type[] ______typeParameters7 = new global::System.Type[] { typeof(string), typeof(string), typeof(global::System.Threading.CancellationToken) };

            /// <inheritdoc />
            async Task<ApiResponse<global::System.Collections.Generic.List<global::RenreTra.TransferModels.DTOs.BreakTimeTrackingDto>>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.BreakTimeTrackingDto>.SearchAsync(string bearerToken, int start, int? limit, global::System.Collections.Generic.List<global::RenreTra.TransferModels.Requests.SearchParameter> filter, string orderBy, bool desc, global::System.Threading.CancellationToken cancellationToken)
            {
                // Same boxing as the article summary search: a null limit is stored as a null
                // reference, start and desc as boxed values.
                var ______arguments = new object[] { bearerToken, start, limit, filter, orderBy, desc, cancellationToken };
                // Only the method name separates this lookup from the paginated one, since
                // ______typeParameters8 and ______typeParameters9 hold the same types.
                var ______func = requestBuilder.BuildRestResultFuncForMethod("SearchAsync", ______typeParameters8 );
                return await ((Task<ApiResponse<global::System.Collections.Generic.List<global::RenreTra.TransferModels.DTOs.BreakTimeTrackingDto>>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <summary>
            /// For SearchAsync on break-time records.
            /// </summary>
            static readonly global::System.Type[] ______typeParameters8 = new global::System.Type[] { typeof(string), typeof(int), typeof(int?), typeof(global::System.Collections.Generic.List<global::RenreTra.TransferModels.Requests.SearchParameter>), typeof(string), typeof(bool), typeof(global::System.Threading.CancellationToken) };

            /// <inheritdoc />
            async Task<ApiResponse<global::RenreTra.TransferModels.Responses.PaginatedSearchResponse<global::RenreTra.TransferModels.DTOs.BreakTimeTrackingDto>>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.BreakTimeTrackingDto>.PaginatedSearchAsync(string bearerToken, int start, int? limit, global::System.Collections.Generic.List<global::RenreTra.TransferModels.Requests.SearchParameter> filter, string orderBy, bool desc, global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { bearerToken, start, limit, filter, orderBy, desc, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("PaginatedSearchAsync", ______typeParameters9 );
                // The page of break-time records arrives inside PaginatedSearchResponse<T> within
                // ApiResponse.
                return await ((Task<ApiResponse<global::RenreTra.TransferModels.Responses.PaginatedSearchResponse<global::RenreTra.TransferModels.DTOs.BreakTimeTrackingDto>>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <summary>
            /// For PaginatedSearchAsync on break-time records.
            /// </summary>
            static readonly global::System.Type[] ______typeParameters9 = new global::System.Type[] { typeof(string), typeof(int), typeof(int?), typeof(global::System.Collections.Generic.List<global::RenreTra.TransferModels.Requests.SearchParameter>), typeof(string), typeof(bool), typeof(global::System.Threading.CancellationToken) };
        }

        [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::RenreTra.LocalDataRefitInternalGenerated.Preserve]
        [global::System.Reflection.Obfuscation(Exclude=true)]
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        private partial class RenreTraLocalDataInterfacesRefitIClientApiClient : global::RenreTra.LocalData.Interfaces.Refit.IClientApiClient, global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ClientDto>
        {
            /// <inheritdoc />
            public HttpClient Client { get; }
            readonly IRequestBuilder requestBuilder;
            /// <summary>
            /// Stores the shared client and request builder used by every call of this class.
            /// </summary>
            public RenreTraLocalDataInterfacesRefitIClientApiClient(HttpClient client, IRequestBuilder requestBuilder)
            {
                Client = client;
                this.requestBuilder = requestBuilder;
            }

            /// <inheritdoc />
            public async Task<ApiResponse<global::RenreTra.TransferModels.DTOs.ClientDto>> GetCurrentClientAsync(string bearerToken, global::System.Threading.CancellationToken cancellationToken)
            {
                // No identifier is sent with this call; the arguments are just the token and the
                // cancellation token.
                var ______arguments = new object[] { bearerToken, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("GetCurrentClientAsync", ______typeParameters );
                // The client record comes back as a ClientDto inside ApiResponse.
                return await ((Task<ApiResponse<global::RenreTra.TransferModels.DTOs.ClientDto>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }
        }
    }
}
#pragma warning restore
