#pragma warning disable
namespace Refit.Implementation
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.Diagnostics.CodeAnalysis;
    using global::System.Linq;
    using global::System.Net;
    using global::System.Net.Http;
    using global::System.Net.Http.Headers;
    using global::System.Reflection;
    using global::System.Runtime.CompilerServices;
    using global::System.Text;
    using global::System.Text.Json;
    using global::System.Threading;
    using global::System.Threading.Tasks;
    using global::Refit;

    internal static partial class Generated
    {
        partial class RenreTraLocalDataInterfacesRefitIClientApiClient : global::RenreTra.LocalData.Interfaces.Refit.IClientApiClient
        {
            /// <inheritdoc />
            async Task<ApiResponse<global::RenreTra.TransferModels.DTOs.ClientDto>> global::RenreTra.LocalData.Interfaces.Refit.IClientApiClient.GetCurrentClientAsync(string bearerToken, CancellationToken cancellationToken)
            {
                // Refit binds arguments by position, so this array must list the parameters in the
                // same order as the interface method. Here the order is token first, then the
                // cancellation token.
                var arguments = new object[] { bearerToken, cancellationToken};
                // The builder returns a function taking (HttpClient, object[]) and returning an
                // object. That object is cast to the interface's return task, and a mismatched
                // type would throw InvalidCastException at run time. ConfigureAwait(false) keeps
                // the continuation off any captured synchronization context.
                return await ((Task<ApiResponse<global::RenreTra.TransferModels.DTOs.ClientDto>>)requestBuilder.BuildRestResultFuncForMethod("GetCurrentClientAsync", new Type[] { typeof(String), typeof(CancellationToken) })(Client, arguments)).ConfigureAwait(false);
            }


            private static readonly Type[] ______typeParameters = new Type[] { typeof(String), typeof(CancellationToken) };

            private static readonly Type[] ______typeParameters0 = new Type[] { typeof(String), typeof(CancellationToken) };

            private static readonly Type[] ______typeParameters1 = new Type[] { typeof(String), typeof(String), typeof(CancellationToken) };

            private static readonly Type[] ______typeParameters2 = new Type[] { typeof(global::RenreTra.TransferModels.DTOs.ClientDto), typeof(String), typeof(CancellationToken) };

            private static readonly Type[] ______typeParameters3 = new Type[] { typeof(global::RenreTra.TransferModels.DTOs.ClientDto), typeof(String), typeof(CancellationToken) };

            private static readonly Type[] ______typeParameters4 = new Type[] { typeof(String), typeof(Dictionary<string, object>), typeof(String), typeof(CancellationToken) };

            private static readonly Type[] ______typeParameters5 = new Type[] { typeof(String), typeof(String), typeof(CancellationToken) };

            private static readonly Type[] ______typeParameters6 = new Type[] { typeof(String), typeof(int), typeof(int?), typeof(List<global::RenreTra.TransferModels.Requests.SearchParameter>), typeof(String), typeof(bool), typeof(CancellationToken) };

            private static readonly Type[] ______typeParameters7 = new Type[] { typeof(String), typeof(int), typeof(int?), typeof(List<global::RenreTra.TransferModels.Requests.SearchParameter>), typeof(String), typeof(bool), typeof(CancellationToken) };

            /// <inheritdoc />
            async Task<ApiResponse<global::RenreTra.TransferModels.DTOs.ClientDto>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ClientDto>.GetByIdAsync(string hashcode, string bearerToken, CancellationToken cancellationToken)
            {
                // For GetByIdAsync("abc", token, ct) the array holds exactly those three values,
                // matching the three-entry type list passed to the builder below.
                var arguments = new object[] { hashcode, bearerToken, cancellationToken};
                // The name "GetByIdAsync" plus the Type list selects the ClientDto closure of the
                // generic interface's method. The list must match the parameter types exactly, in
                // order, or the lookup cannot find the method.
                return await ((Task<ApiResponse<global::RenreTra.TransferModels.DTOs.ClientDto>>)requestBuilder.BuildRestResultFuncForMethod("GetByIdAsync", new Type[] { typeof(String), typeof(String), typeof(CancellationToken) })(Client, arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async Task<ApiResponse<global::RenreTra.TransferModels.DTOs.ClientDto>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ClientDto>.CreateAsync(global::RenreTra.TransferModels.DTOs.ClientDto body, string bearerToken, CancellationToken cancellationToken)
            {
                // The ClientDto body comes first, so the array position of the body matches the
                // first Type entry used for the lookup.
                var arguments = new object[] { body, bearerToken, cancellationToken};
                // The awaited ApiResponse carries the status and, when the call succeeds, the
                // created ClientDto. With ApiResponse results, Refit reports failed statuses
                // through the response object rather than by throwing.
                return await ((Task<ApiResponse<global::RenreTra.TransferModels.DTOs.ClientDto>>)requestBuilder.BuildRestResultFuncForMethod("CreateAsync", new Type[] { typeof(global::RenreTra.TransferModels.DTOs.ClientDto), typeof(String), typeof(CancellationToken) })(Client, arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async Task<ApiResponse<HttpResponseMessage>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ClientDto>.UpdateAsync(global::RenreTra.TransferModels.DTOs.ClientDto body, string bearerToken, CancellationToken cancellationToken)
            {
                // Same shape as CreateAsync: body, token, cancellation token. Only the expected
                // result type differs.
                var arguments = new object[] { body, bearerToken, cancellationToken};
                // The result is typed as ApiResponse<HttpResponseMessage>, so callers get the raw
                // response message rather than a deserialized DTO. The cast must name that exact
                // type.
                return await ((Task<ApiResponse<HttpResponseMessage>>)requestBuilder.BuildRestResultFuncForMethod("UpdateAsync", new Type[] { typeof(global::RenreTra.TransferModels.DTOs.ClientDto), typeof(String), typeof(CancellationToken) })(Client, arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async Task<ApiResponse<HttpResponseMessage>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ClientDto>.PatchAsync(string hashcode, Dictionary<string, object> body, string bearerToken, CancellationToken cancellationToken)
            {
                // Four values go in: record key, the partial field map, token and cancellation
                // token. The dictionary is passed by reference exactly as the caller built it.
                var arguments = new object[] { hashcode, body, bearerToken, cancellationToken};
                // The four-entry Type list, including Dictionary<string, object>, is what
                // distinguishes PatchAsync's signature for the lookup. Changing the dictionary's
                // generic arguments in the interface would require the same change here.
                return await ((Task<ApiResponse<HttpResponseMessage>>)requestBuilder.BuildRestResultFuncForMethod("PatchAsync", new Type[] { typeof(String), typeof(Dictionary<string, object>), typeof(String), typeof(CancellationToken) })(Client, arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async Task<ApiResponse<HttpResponseMessage>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ClientDto>.DeleteAsync(string hashcode, string bearerToken, CancellationToken cancellationToken)
            {
                // DeleteAsync has the same parameter layout as GetByIdAsync. The builder tells the
                // two apart only by the method name string.
                var arguments = new object[] { hashcode, bearerToken, cancellationToken};
                // Like UpdateAsync and PatchAsync, the outcome is returned as an ApiResponse
                // wrapping the HttpResponseMessage.
                return await ((Task<ApiResponse<HttpResponseMessage>>)requestBuilder.BuildRestResultFuncForMethod("DeleteAsync", new Type[] { typeof(String), typeof(String), typeof(CancellationToken) })(Client, arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async Task<ApiResponse<List<global::RenreTra.TransferModels.DTOs.ClientDto>>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ClientDto>.SearchAsync(string bearerToken, int start, int? limit, List<global::RenreTra.TransferModels.Requests.SearchParameter> filter, string orderBy, bool desc, CancellationToken cancellationToken)
            {
                // Value-type arguments are boxed here. For example, start = 0, limit = null and
                // desc = false become a boxed 0, a plain null reference and a boxed false, in that
                // order between the token and the filter list.
                var arguments = new object[] { bearerToken, start, limit, filter, orderBy, desc, cancellationToken};
                // The seven-entry Type list includes int? for limit. Its nullability matters,
                // because typeof(int) there would describe a different signature.
                return await ((Task<ApiResponse<List<global::RenreTra.TransferModels.DTOs.ClientDto>>>)requestBuilder.BuildRestResultFuncForMethod("SearchAsync", new Type[] { typeof(String), typeof(int), typeof(int?), typeof(List<global::RenreTra.TransferModels.Requests.SearchParameter>), typeof(String), typeof(bool), typeof(CancellationToken) })(Client, arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async Task<ApiResponse<global::RenreTra.TransferModels.Responses.PaginatedSearchResponse<global::RenreTra.TransferModels.DTOs.ClientDto>>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ClientDto>.PaginatedSearchAsync(string bearerToken, int start, int? limit, List<global::RenreTra.TransferModels.Requests.SearchParameter> filter, string orderBy, bool desc, CancellationToken cancellationToken)
            {
                // Same argument order as SearchAsync. The two methods differ only in name and in
                // the shape of the response they expect.
                var arguments = new object[] { bearerToken, start, limit, filter, orderBy, desc, cancellationToken};
                // The expected result is a PaginatedSearchResponse of ClientDto rather than a bare
                // list, and the cast below must name that exact generic type.
                return await ((Task<ApiResponse<global::RenreTra.TransferModels.Responses.PaginatedSearchResponse<global::RenreTra.TransferModels.DTOs.ClientDto>>>)requestBuilder.BuildRestResultFuncForMethod("PaginatedSearchAsync", new Type[] { typeof(String), typeof(int), typeof(int?), typeof(List<global::RenreTra.TransferModels.Requests.SearchParameter>), typeof(String), typeof(bool), typeof(CancellationToken) })(Client, arguments)).ConfigureAwait(false);
            }
        }
        

        /// <summary>
        /// These attributes keep the class out of code-coverage reports, make the debugger step
        /// over it, and hide it from editor completion. The Preserve attribute is applied to the
        /// class as well.
        /// </summary>
        [ExcludeFromCodeCoverage]
        [DebuggerNonUserCode]
        [global::RenreTra.LocalDataRefitInternalGenerated.Preserve]
        
        
        
        [Obfuscation(Exclude=true)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        class RenreTraLocalDataInterfacesRefitICrewApiClient : global::RenreTra.LocalData.Interfaces.Refit.ICrewApiClient
        {
            /// <inheritdoc />
            public HttpClient Client { get; }
            /// <summary>
            /// Readonly reference to the builder that turns a method name and Type list into a
            /// request function. It is set once in the constructor and shared by every call on the
            /// instance.
            /// </summary>
            readonly IRequestBuilder requestBuilder;

            /// <inheritdoc />
            public RenreTraLocalDataInterfacesRefitICrewApiClient(HttpClient client, IRequestBuilder requestBuilder)
            {
                // The HttpClient is stored as given and passed to every request function. Its
                // lifetime and configuration belong to whoever constructed this object.
                Client = client;
                // No null check is made here, so a null builder only surfaces later, as a
                // NullReferenceException on the first call.
                this.requestBuilder = requestBuilder;
            }

            /// <inheritdoc />
            public async Task<ApiResponse<List<global::RenreTra.TransferModels.DTOs.CrewDto>>> GetAllForArticleAsync(string summaryHashcode, string bearerToken, CancellationToken cancellationToken)
            {
                // Public entry point when the caller holds the concrete class type. It builds the
                // same three-value array as the explicit implementation below.
                var arguments = new object[] { summaryHashcode, bearerToken, cancellationToken};
                // The result is a list of CrewDto inside an ApiResponse, looked up under the name
                // "GetAllForArticleAsync" with the (String, String, CancellationToken) signature.
                return await ((Task<ApiResponse<List<global::RenreTra.TransferModels.DTOs.CrewDto>>>)requestBuilder.BuildRestResultFuncForMethod("GetAllForArticleAsync", new Type[] { typeof(String), typeof(String), typeof(CancellationToken) })(Client, arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async Task<ApiResponse<List<global::RenreTra.TransferModels.DTOs.CrewDto>>> global::RenreTra.LocalData.Interfaces.Refit.ICrewApiClient.GetAllForArticleAsync(string summaryHashcode, string bearerToken, CancellationToken cancellationToken)
            {
                // When called through an ICrewApiClient reference, C# dispatches to this explicit
                // implementation rather than the public method above, so both must stay in step.
                var arguments = new object[] { summaryHashcode, bearerToken, cancellationToken};
                // Both versions request the same function from the builder and behave identically.
                // A change to one of them must be copied to the other.
                return await ((Task<ApiResponse<List<global::RenreTra.TransferModels.DTOs.CrewDto>>>)requestBuilder.BuildRestResultFuncForMethod("GetAllForArticleAsync", new Type[] { typeof(String), typeof(String), typeof(CancellationToken) })(Client, arguments)).ConfigureAwait(false);
            }

            private static readonly Type[] ______typeParameters = new Type[] { typeof(String), typeof(String), typeof(CancellationToken) };

            private static readonly Type[] ______typeParameters0 = new Type[] { typeof(String), typeof(String), typeof(CancellationToken) };

            private static readonly Type[] ______typeParameters1 = new Type[] { typeof(String), typeof(String), typeof(CancellationToken) };

            private static readonly Type[] ______typeParameters2 = new Type[] { typeof(global::RenreTra.TransferModels.DTOs.CrewDto), typeof(String), typeof(CancellationToken) };

            private static readonly Type[] ______typeParameters3 = new Type[] { typeof(global::RenreTra.TransferModels.DTOs.CrewDto), typeof(String), typeof(CancellationToken) };

            private static readonly Type[] ______typeParameters4 = new Type[] { typeof(String), typeof(Dictionary<string, object>), typeof(String), typeof(CancellationToken) };

            private static readonly Type[] ______typeParameters5 = new Type[] { typeof(String), typeof(String), typeof(CancellationToken) };

            private static readonly Type[] ______typeParameters6 = new Type[] { typeof(String), typeof(int), typeof(int?), typeof(List<global::RenreTra.TransferModels.Requests.SearchParameter>), typeof(String), typeof(bool), typeof(CancellationToken) };

            private static readonly Type[] ______typeParameters7 = new Type[] { typeof(String), typeof(int), typeof(int?), typeof(List<global::RenreTra.TransferModels.Requests.SearchParameter>), typeof(String), typeof(bool), typeof(CancellationToken) };

            /// <inheritdoc />
            async Task<ApiResponse<global::RenreTra.TransferModels.DTOs.CrewDto>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.CrewDto>.GetByIdAsync(string hashcode, string bearerToken, CancellationToken cancellationToken)
            {
                // Each method on the crew client mirrors the matching client method. Only the DTO
                // type in the casts and Type lists changes, to CrewDto.
                var arguments = new object[] { hashcode, bearerToken, cancellationToken};
                // The lookup resolves against the CrewDto closure of the generic CRUD interface,
                // so the name alone would be ambiguous without the Type list.
                return await ((Task<ApiResponse<global::RenreTra.TransferModels.DTOs.CrewDto>>)requestBuilder.BuildRestResultFuncForMethod("GetByIdAsync", new Type[] { typeof(String), typeof(String), typeof(CancellationToken) })(Client, arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async Task<ApiResponse<global::RenreTra.TransferModels.DTOs.CrewDto>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.CrewDto>.CreateAsync(global::RenreTra.TransferModels.DTOs.CrewDto body, string bearerToken, CancellationToken cancellationToken)
            {
                // The CrewDto body is the first positional argument, as in the other CreateAsync
                // implementations.
                var arguments = new object[] { body, bearerToken, cancellationToken};
                // A successful call yields the created CrewDto inside the ApiResponse. The cast
                // names ApiResponse<CrewDto>, matching the explicit interface signature.
                return await ((Task<ApiResponse<global::RenreTra.TransferModels.DTOs.CrewDto>>)requestBuilder.BuildRestResultFuncForMethod("CreateAsync", new Type[] { typeof(global::RenreTra.TransferModels.DTOs.CrewDto), typeof(String), typeof(CancellationToken) })(Client, arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async Task<ApiResponse<HttpResponseMessage>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.CrewDto>.UpdateAsync(global::RenreTra.TransferModels.DTOs.CrewDto body, string bearerToken, CancellationToken cancellationToken)
            {
                // Update passes the whole CrewDto, in contrast to PatchAsync, which sends a key
                // and a partial field map.
                var arguments = new object[] { body, bearerToken, cancellationToken};
                // As with the other update operations, the caller receives the HttpResponseMessage
                // wrapped in an ApiResponse.
                return await ((Task<ApiResponse<HttpResponseMessage>>)requestBuilder.BuildRestResultFuncForMethod("UpdateAsync", new Type[] { typeof(global::RenreTra.TransferModels.DTOs.CrewDto), typeof(String), typeof(CancellationToken) })(Client, arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async Task<ApiResponse<HttpResponseMessage>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.CrewDto>.PatchAsync(string hashcode, Dictionary<string, object> body, string bearerToken, CancellationToken cancellationToken)
            {
                // The key identifies the crew record and the dictionary holds only the fields to
                // change. Both are forwarded unchanged.
                var arguments = new object[] { hashcode, body, bearerToken, cancellationToken};
                // The Dictionary<string, object> entry in the Type list must stay identical to the
                // interface parameter for the lookup to succeed.
                return await ((Task<ApiResponse<HttpResponseMessage>>)requestBuilder.BuildRestResultFuncForMethod("PatchAsync", new Type[] { typeof(String), typeof(Dictionary<string, object>), typeof(String), typeof(CancellationToken) })(Client, arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async Task<ApiResponse<HttpResponseMessage>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.CrewDto>.DeleteAsync(string hashcode, string bearerToken, CancellationToken cancellationToken)
            {
                // Key, token and cancellation token, the same layout as GetByIdAsync. Passing a
                // cancelled token lets Refit abort the request.
                var arguments = new object[] { hashcode, bearerToken, cancellationToken};
                // The name string "DeleteAsync" is the only thing separating this lookup from
                // GetByIdAsync's identical Type list.
                return await ((Task<ApiResponse<HttpResponseMessage>>)requestBuilder.BuildRestResultFuncForMethod("DeleteAsync", new Type[] { typeof(String), typeof(String), typeof(CancellationToken) })(Client, arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async Task<ApiResponse<List<global::RenreTra.TransferModels.DTOs.CrewDto>>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.CrewDto>.SearchAsync(string bearerToken, int start, int? limit, List<global::RenreTra.TransferModels.Requests.SearchParameter> filter, string orderBy, bool desc, CancellationToken cancellationToken)
            {
                // Boxing happens here too. If desc = true and limit = 25, the array holds a boxed
                // true and a boxed int 25 at positions five and two, counting from zero.
                var arguments = new object[] { bearerToken, start, limit, filter, orderBy, desc, cancellationToken};
                // The result is a plain List<CrewDto>, so any paging information is not carried in
                // this response type.
                return await ((Task<ApiResponse<List<global::RenreTra.TransferModels.DTOs.CrewDto>>>)requestBuilder.BuildRestResultFuncForMethod("SearchAsync", new Type[] { typeof(String), typeof(int), typeof(int?), typeof(List<global::RenreTra.TransferModels.Requests.SearchParameter>), typeof(String), typeof(bool), typeof(CancellationToken) })(Client, arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async Task<ApiResponse<global::RenreTra.TransferModels.Responses.PaginatedSearchResponse<global::RenreTra.TransferModels.DTOs.CrewDto>>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.CrewDto>.PaginatedSearchAsync(string bearerToken, int start, int? limit, List<global::RenreTra.TransferModels.Requests.SearchParameter> filter, string orderBy, bool desc, CancellationToken cancellationToken)
            {
                // Same seven arguments as SearchAsync, in the same order. Reordering them would
                // bind values to the wrong request parameters.
                var arguments = new object[] { bearerToken, start, limit, filter, orderBy, desc, cancellationToken};
                // The cast names PaginatedSearchResponse<CrewDto>. It must match the interface
                // exactly, because the builder's task is cast, not converted.
                return await ((Task<ApiResponse<global::RenreTra.TransferModels.Responses.PaginatedSearchResponse<global::RenreTra.TransferModels.DTOs.CrewDto>>>)requestBuilder.BuildRestResultFuncForMethod("PaginatedSearchAsync", new Type[] { typeof(String), typeof(int), typeof(int?), typeof(List<global::RenreTra.TransferModels.Requests.SearchParameter>), typeof(String), typeof(bool), typeof(CancellationToken) })(Client, arguments)).ConfigureAwait(false);
            }
        }
        

        [ExcludeFromCodeCoverage]
        [DebuggerNonUserCode]
        [global::RenreTra.LocalDataRefitInternalGenerated.Preserve]
        
        
        
        [Obfuscation(Exclude=true)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        partial class RenreTraLocalDataInterfacesRefitIDocumentApiClient : global::RenreTra.LocalData.Interfaces.Refit.IDocumentApiClient
        {
            /// <inheritdoc />
            public HttpClient Client { get; }
            /// <summary>
            /// As in the crew client, this builder is shared by every method on the instance and is
            /// never replaced after construction.
            /// </summary>
            readonly IRequestBuilder requestBuilder;

            /// <inheritdoc />
            public RenreTraLocalDataInterfacesRefitIDocumentApiClient(HttpClient client, IRequestBuilder requestBuilder)
            {
                // The document client keeps its HttpClient the same way as the crew client and
                // sends all of its calls through it.
                Client = client;
                // After this assignment the instance is ready. Any method may be called first,
                // because no further setup step exists.
                this.requestBuilder = requestBuilder;
            }

            /// <inheritdoc />
            public async Task<ApiResponse<byte[]>> GetFileAsync(string hashcode, string bearerToken, CancellationToken cancellationToken)
            {
                // Public variant for callers holding the concrete type. The key comes first, then
                // the token and cancellation token.
                var arguments = new object[] { hashcode, bearerToken, cancellationToken};
                // The expected content type is byte[], so the ApiResponse carries the response
                // body as raw bytes rather than a DTO.
                return await ((Task<ApiResponse<byte[]>>)requestBuilder.BuildRestResultFuncForMethod("GetFileAsync", new Type[] { typeof(String), typeof(String), typeof(CancellationToken) })(Client, arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            public async Task<ApiResponse<List<global::RenreTra.TransferModels.DTOs.DocumentDto>>> GetByOwnerHashcodeAsync(string hashcode, string bearerToken, CancellationToken cancellationToken)
            {
                // Same three-value layout as GetFileAsync. Only the method name and the result
                // type differ.
                var arguments = new object[] { hashcode, bearerToken, cancellationToken};
                // This call expects a list of DocumentDto inside the ApiResponse, looked up by the
                // name "GetByOwnerHashcodeAsync".
                return await ((Task<ApiResponse<List<global::RenreTra.TransferModels.DTOs.DocumentDto>>>)requestBuilder.BuildRestResultFuncForMethod("GetByOwnerHashcodeAsync", new Type[] { typeof(String), typeof(String), typeof(CancellationToken) })(Client, arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async Task<ApiResponse<byte[]>> global::RenreTra.LocalData.Interfaces.Refit.IDocumentApiClient.GetFileAsync(string hashcode, string bearerToken, CancellationToken cancellationToken)
            {
                // Interface calls land here instead of on the public GetFileAsync above. Both must
                // request the same function for the two paths to agree.
                var arguments = new object[] { hashcode, bearerToken, cancellationToken};
                // This mirrors the public GetFileAsync line for line. The cast to
                // Task<ApiResponse<byte[]>> must match the interface return type.
                return await ((Task<ApiResponse<byte[]>>)requestBuilder.BuildRestResultFuncForMethod("GetFileAsync", new Type[] { typeof(String), typeof(String), typeof(CancellationToken) })(Client, arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async Task<ApiResponse<List<global::RenreTra.TransferModels.DTOs.DocumentDto>>> global::RenreTra.LocalData.Interfaces.Refit.IDocumentApiClient.GetByOwnerHashcodeAsync(string hashcode, string bearerToken, CancellationToken cancellationToken)
            {
                // Explicit twin of the public GetByOwnerHashcodeAsync, which is reached when the
                // caller holds an IDocumentApiClient reference.
                var arguments = new object[] { hashcode, bearerToken, cancellationToken};
                // The request function is identical to the public version, so both paths produce
                // the same request for the same arguments.
                return await ((Task<ApiResponse<List<global::RenreTra.TransferModels.DTOs.DocumentDto>>>)requestBuilder.BuildRestResultFuncForMethod("GetByOwnerHashcodeAsync", new Type[] { typeof(String), typeof(String), typeof(CancellationToken) })(Client, arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async Task<ApiResponse<global::RenreTra.TransferModels.DTOs.DocumentDto>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.DocumentDto>.GetByIdAsync(string hashcode, string bearerToken, CancellationToken cancellationToken)
            {
                // The generic CRUD methods follow for DocumentDto, with the same argument layouts
                // as for the client and crew types.
                var arguments = new object[] { hashcode, bearerToken, cancellationToken};
                // The lookup uses the DocumentDto closure of the generic interface, keyed by
                // "GetByIdAsync" and two strings plus a cancellation token.
                return await ((Task<ApiResponse<global::RenreTra.TransferModels.DTOs.DocumentDto>>)requestBuilder.BuildRestResultFuncForMethod("GetByIdAsync", new Type[] { typeof(String), typeof(String), typeof(CancellationToken) })(Client, arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async Task<ApiResponse<global::RenreTra.TransferModels.DTOs.DocumentDto>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.DocumentDto>.CreateAsync(global::RenreTra.TransferModels.DTOs.DocumentDto body, string bearerToken, CancellationToken cancellationToken)
            {
                // The DocumentDto body goes first, as the Type list below expects.
                var arguments = new object[] { body, bearerToken, cancellationToken};
                // The awaited response carries the created DocumentDto when the call succeeds.
                return await ((Task<ApiResponse<global::RenreTra.TransferModels.DTOs.DocumentDto>>)requestBuilder.BuildRestResultFuncForMethod("CreateAsync", new Type[] { typeof(global::RenreTra.TransferModels.DTOs.DocumentDto), typeof(String), typeof(CancellationToken) })(Client, arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async Task<ApiResponse<HttpResponseMessage>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.DocumentDto>.UpdateAsync(global::RenreTra.TransferModels.DTOs.DocumentDto body, string bearerToken, CancellationToken cancellationToken)
            {
                // Whole-record update: the full DocumentDto, the token and the cancellation token.
                var arguments = new object[] { body, bearerToken, cancellationToken};
                // The outcome comes back as an ApiResponse wrapping the raw HttpResponseMessage,
                // as for the other entity types.
                return await ((Task<ApiResponse<HttpResponseMessage>>)requestBuilder.BuildRestResultFuncForMethod("UpdateAsync", new Type[] { typeof(global::RenreTra.TransferModels.DTOs.DocumentDto), typeof(String), typeof(CancellationToken) })(Client, arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async Task<ApiResponse<HttpResponseMessage>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.DocumentDto>.PatchAsync(string hashcode, Dictionary<string, object> body, string bearerToken, CancellationToken cancellationToken)
            {
                // The key and partial field map identify the document and the fields to change.
                // They are forwarded without inspection.
                var arguments = new object[] { hashcode, body, bearerToken, cancellationToken};
                // The four-entry Type list must match the interface's PatchAsync parameters
                // exactly, including Dictionary<string, object>.
                return await ((Task<ApiResponse<HttpResponseMessage>>)requestBuilder.BuildRestResultFuncForMethod("PatchAsync", new Type[] { typeof(String), typeof(Dictionary<string, object>), typeof(String), typeof(CancellationToken) })(Client, arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async Task<ApiResponse<HttpResponseMessage>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.DocumentDto>.DeleteAsync(string hashcode, string bearerToken, CancellationToken cancellationToken)
            {
                // The delete call uses the same positional layout as the other DeleteAsync
                // implementations.
                var arguments = new object[] { hashcode, bearerToken, cancellationToken};
                // The method name string is what separates this lookup from GetByIdAsync, since
                // both use the same three parameter types.
                return await ((Task<ApiResponse<HttpResponseMessage>>)requestBuilder.BuildRestResultFuncForMethod("DeleteAsync", new Type[] { typeof(String), typeof(String), typeof(CancellationToken) })(Client, arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async Task<ApiResponse<List<global::RenreTra.TransferModels.DTOs.DocumentDto>>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.DocumentDto>.SearchAsync(string bearerToken, int start, int? limit, List<global::RenreTra.TransferModels.Requests.SearchParameter> filter, string orderBy, bool desc, CancellationToken cancellationToken)
            {
                // The int? limit is boxed as null when absent, so the array always has seven
                // entries whatever the caller passes.
                var arguments = new object[] { bearerToken, start, limit, filter, orderBy, desc, cancellationToken};
                // The result is an unpaged List<DocumentDto> wrapped in an ApiResponse.
                return await ((Task<ApiResponse<List<global::RenreTra.TransferModels.DTOs.DocumentDto>>>)requestBuilder.BuildRestResultFuncForMethod("SearchAsync", new Type[] { typeof(String), typeof(int), typeof(int?), typeof(List<global::RenreTra.TransferModels.Requests.SearchParameter>), typeof(String), typeof(bool), typeof(CancellationToken) })(Client, arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async Task<ApiResponse<global::RenreTra.TransferModels.Responses.PaginatedSearchResponse<global::RenreTra.TransferModels.DTOs.DocumentDto>>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.DocumentDto>.PaginatedSearchAsync(string bearerToken, int start, int? limit, List<global::RenreTra.TransferModels.Requests.SearchParameter> filter, string orderBy, bool desc, CancellationToken cancellationToken)
            {
                // These are the same arguments as SearchAsync, in the same positions the Type list
                // below declares.
                var arguments = new object[] { bearerToken, start, limit, filter, orderBy, desc, cancellationToken};
                // The final cast names PaginatedSearchResponse<DocumentDto>. A mismatch with the
                // interface return type would throw InvalidCastException when awaited.
                return await ((Task<ApiResponse<global::RenreTra.TransferModels.Responses.PaginatedSearchResponse<global::RenreTra.TransferModels.DTOs.DocumentDto>>>)requestBuilder.BuildRestResultFuncForMethod("PaginatedSearchAsync", new Type[] { typeof(String), typeof(int), typeof(int?), typeof(List<global::RenreTra.TransferModels.Requests.SearchParameter>), typeof(String), typeof(bool), typeof(CancellationToken) })(Client, arguments)).ConfigureAwait(false);
            }
        }
    }
}
