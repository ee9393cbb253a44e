/*
 * Sends the CRUD and search operations of the IGenericCrudApiClient interfaces for delivery-day
 * templates, process-project types, salutations and shipping through Refit's request builder. Each
 * method does the same thing. It packs its parameters into an object array in declaration order,
 * asks requestBuilder for the function matching the method name and a parameter-type array, calls
 * that function with the HttpClient, and casts the returned object to the expected Task of
 * ApiResponse. The only state an instance holds is that HttpClient and the IRequestBuilder given
 * to the constructor, and none of the methods depends on another having run first. The type arrays
 * are static and read-only, so each class builds its lookup keys once instead of on every call.
 * Nullable annotations are disabled for the whole file, so the reference parameters carry no null
 * contract.
 */
#nullable disable
namespace Refit.Implementation
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Net.Http;
    using global::System.Threading;
    using global::System.Threading.Tasks;
    using global::RenreTra.LocalData.Interfaces.Refit;
    using global::RenreTra.TransferModels.DTOs;
    using global::RenreTra.TransferModels.Requests;
    using global::RenreTra.TransferModels.Responses;

    internal static partial class Generated
    {
        private partial class RenreTraLocalDataInterfacesRefitIProcessProjectDeliveryDayTemplateApiClient : IProcessProjectDeliveryDayTemplateApiClient, IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ProcessProjectDeliveryDayTemplateDto>
        {
            /// <inheritdoc />
            async Task<ApiResponse<List<global::RenreTra.TransferModels.DTOs.ProcessProjectDeliveryDayTemplateDto>>> IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ProcessProjectDeliveryDayTemplateDto>.SearchAsync(string bearerToken, int start, int? limit, List<global::RenreTra.TransferModels.Requests.SearchParameter> filter, string orderBy, bool desc, CancellationToken cancellationToken)
            {
                // The function from the builder reads these arguments by position against
                // ______typeParameters4, so this array and that type list must stay in the same
                // order. The int, the bool and the CancellationToken are boxed into the array, and
                // a null limit stays a null element. Example: start 40, limit null, desc true
                // gives { bearerToken, 40, null, filter, orderBy, true, cancellationToken }.
                var arguments = new object[] { bearerToken, start, limit, filter, orderBy, desc, cancellationToken };
                // The method name and ______typeParameters4 together pick the interface method
                // whose Refit attributes describe the request, and the null third argument means
                // the method has no generic type arguments. The returned function is invoked at
                // once with Client and the arguments. Its object result is cast to the concrete
                // Task type; a task of any other type would throw InvalidCastException before
                // anything is awaited. ConfigureAwait(false) lets the continuation run on any
                // thread instead of returning to the caller's synchronization context.
                return await ((Task<ApiResponse<List<global::RenreTra.TransferModels.DTOs.ProcessProjectDeliveryDayTemplateDto>>>)requestBuilder.BuildRestResultFuncForMethod("SearchAsync", ______typeParameters4, null)(Client, arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async Task<ApiResponse<global::RenreTra.TransferModels.Responses.PaginatedSearchResponse<global::RenreTra.TransferModels.DTOs.ProcessProjectDeliveryDayTemplateDto>>> IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ProcessProjectDeliveryDayTemplateDto>.PaginatedSearchAsync(string bearerToken, int start, int? limit, List<global::RenreTra.TransferModels.Requests.SearchParameter> filter, string orderBy, bool desc, CancellationToken cancellationToken)
            {
                // Packed exactly as in SearchAsync. If this interface method's parameters change,
                // this array and ______typeParameters5 have to change with them, in the same
                // order.
                var arguments = new object[] { bearerToken, start, limit, filter, orderBy, desc, cancellationToken };
                // Only the result type differs from SearchAsync: the body is read as a
                // PaginatedSearchResponse of the DTO rather than a bare list, and the builder is
                // asked for the PaginatedSearchAsync entry.
                return await ((Task<ApiResponse<global::RenreTra.TransferModels.Responses.PaginatedSearchResponse<global::RenreTra.TransferModels.DTOs.ProcessProjectDeliveryDayTemplateDto>>>)requestBuilder.BuildRestResultFuncForMethod("PaginatedSearchAsync", ______typeParameters5, null)(Client, arguments)).ConfigureAwait(false);
            }

            /// <summary>
            /// Lookup key of the shape (string, string, CancellationToken), the shape GetByIdAsync
            /// takes. Being static readonly, one array per class is shared by every call.
            /// </summary>
            private static readonly global::System.Type[] ______typeParameters = new global::System.Type[] { typeof(string), typeof(string), typeof(CancellationToken) };
            /// <summary>
            /// Body-first shape (DTO, string, CancellationToken), matching the parameters of
            /// CreateAsync.
            /// </summary>
            private static readonly global::System.Type[] ______typeParameters0 = new global::System.Type[] { typeof(global::RenreTra.TransferModels.DTOs.ProcessProjectDeliveryDayTemplateDto), typeof(string), typeof(CancellationToken) };
            /// <summary>
            /// Same contents as ______typeParameters0, matching UpdateAsync. Each method keeps its
            /// own array, so editing one key leaves the other unchanged.
            /// </summary>
            private static readonly global::System.Type[] ______typeParameters1 = new global::System.Type[] { typeof(global::RenreTra.TransferModels.DTOs.ProcessProjectDeliveryDayTemplateDto), typeof(string), typeof(CancellationToken) };
            /// <summary>
            /// PatchAsync shape: an id string, a Dictionary&lt;string, object&gt; body, the bearer
            /// token and the cancellation token.
            /// </summary>
            private static readonly global::System.Type[] ______typeParameters2 = new global::System.Type[] { typeof(string), typeof(Dictionary<string, object>), typeof(string), typeof(CancellationToken) };
            /// <summary>
            /// Same contents as ______typeParameters, matching the (id, token, cancellation)
            /// parameters of DeleteAsync.
            /// </summary>
            private static readonly global::System.Type[] ______typeParameters3 = new global::System.Type[] { typeof(string), typeof(string), typeof(CancellationToken) };
            /// <summary>
            /// Seven types for SearchAsync. Index 2 is int?, so a null limit is a valid argument.
            /// The order must match the arguments array built in SearchAsync.
            /// </summary>
            private static readonly global::System.Type[] ______typeParameters4 = new global::System.Type[] { typeof(string), typeof(int), typeof(int?), typeof(List<global::RenreTra.TransferModels.Requests.SearchParameter>), typeof(string), typeof(bool), typeof(CancellationToken) };
            /// <summary>
            /// Same seven types as ______typeParameters4. The method name, not this list, is what
            /// tells the two search lookups apart.
            /// </summary>
            private static readonly global::System.Type[] ______typeParameters5 = new global::System.Type[] { typeof(string), typeof(int), typeof(int?), typeof(List<global::RenreTra.TransferModels.Requests.SearchParameter>), typeof(string), typeof(bool), typeof(CancellationToken) };
        }

        /// <summary>
        /// Keeps the class out of code-coverage figures, makes the debugger step over it as
        /// non-user code, and hides it from editor completion lists.
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::RenreTra.LocalDataRefitInternalGenerated.Preserve]
        [global::System.Reflection.Obfuscation(Exclude=true)]
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        private class RenreTraLocalDataInterfacesRefitIProcessProjectTypeApiClient : IProcessProjectTypeApiClient, IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ProcessProjectTypeDto>
        {
            /// <summary>
            /// Turns an interface method name and its parameter types into a function that sends
            /// the request. It is readonly, so the instance keeps the same builder for its whole
            /// life.
            /// </summary>
            readonly IRequestBuilder requestBuilder;
            /// <inheritdoc />
            public HttpClient Client { get; }

            /// <summary>
            /// Stores both dependencies without null checks. A null requestBuilder surfaces as a
            /// NullReferenceException on the first method call, not here.
            /// </summary>
            public RenreTraLocalDataInterfacesRefitIProcessProjectTypeApiClient(HttpClient client, IRequestBuilder requestBuilder)
            {
                // Every request of this instance goes through this HttpClient, so its base
                // address, default headers and handlers apply to all seven operations.
                Client = client;
                // The this. qualifier is required because the parameter has the same name as the
                // field. Without it the parameter would be assigned to itself and the field would
                // stay null.
                this.requestBuilder = requestBuilder;
            }

            /// <inheritdoc />
            async Task<ApiResponse<global::RenreTra.TransferModels.DTOs.ProcessProjectTypeDto>> IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ProcessProjectTypeDto>.GetByIdAsync(string hashcode, string bearerToken, CancellationToken cancellationToken)
            {
                // The order hashcode, bearerToken, cancellationToken matches ______typeParameters.
                // The CancellationToken travels inside the array like any other argument, not as a
                // separate argument to the function.
                var arguments = new object[] { hashcode, bearerToken, cancellationToken };
                // Resolves GetByIdAsync by name and ______typeParameters, then awaits the request.
                // The ApiResponse carries the ProcessProjectTypeDto together with the HTTP status,
                // so callers inspect the response instead of relying on an exception for a
                // non-success status.
                return await ((Task<ApiResponse<global::RenreTra.TransferModels.DTOs.ProcessProjectTypeDto>>)requestBuilder.BuildRestResultFuncForMethod("GetByIdAsync", ______typeParameters, null)(Client, arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async Task<ApiResponse<global::RenreTra.TransferModels.DTOs.ProcessProjectTypeDto>> IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ProcessProjectTypeDto>.CreateAsync(global::RenreTra.TransferModels.DTOs.ProcessProjectTypeDto body, string bearerToken, CancellationToken cancellationToken)
            {
                // The DTO comes first here, so the body sits at index 0, matching
                // ______typeParameters0.
                var arguments = new object[] { body, bearerToken, cancellationToken };
                // CreateAsync gets the DTO type back in its ApiResponse. UpdateAsync, PatchAsync
                // and DeleteAsync only return an HttpResponseMessage.
                return await ((Task<ApiResponse<global::RenreTra.TransferModels.DTOs.ProcessProjectTypeDto>>)requestBuilder.BuildRestResultFuncForMethod("CreateAsync", ______typeParameters0, null)(Client, arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async Task<ApiResponse<HttpResponseMessage>> IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ProcessProjectTypeDto>.UpdateAsync(global::RenreTra.TransferModels.DTOs.ProcessProjectTypeDto body, string bearerToken, CancellationToken cancellationToken)
            {
                // Same argument layout as CreateAsync. Only the method name and
                // ______typeParameters1 select a different interface method.
                var arguments = new object[] { body, bearerToken, cancellationToken };
                // The cast names HttpResponseMessage through its full System.Net.Http name, while
                // the signature uses the short name; both denote the same type, so the cast
                // matches the declared return type.
                return await ((Task<ApiResponse<global::System.Net.Http.HttpResponseMessage>>)requestBuilder.BuildRestResultFuncForMethod("UpdateAsync", ______typeParameters1, null)(Client, arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async Task<ApiResponse<HttpResponseMessage>> IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ProcessProjectTypeDto>.PatchAsync(string hashcode, Dictionary<string, object> body, string bearerToken, CancellationToken cancellationToken)
            {
                // Four elements in the order of ______typeParameters2: the id, the dictionary
                // body, the token and the cancellation token.
                var arguments = new object[] { hashcode, body, bearerToken, cancellationToken };
                // The name together with ______typeParameters2, including its Dictionary<string,
                // object> entry, selects the PatchAsync method of the interface.
                return await ((Task<ApiResponse<global::System.Net.Http.HttpResponseMessage>>)requestBuilder.BuildRestResultFuncForMethod("PatchAsync", ______typeParameters2, null)(Client, arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async Task<ApiResponse<HttpResponseMessage>> IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ProcessProjectTypeDto>.DeleteAsync(string hashcode, string bearerToken, CancellationToken cancellationToken)
            {
                // Same three-element layout as GetByIdAsync: id, token, cancellation token.
                var arguments = new object[] { hashcode, bearerToken, cancellationToken };
                // ______typeParameters3 has the same contents as ______typeParameters, so only the
                // name DeleteAsync keeps these two lookups apart.
                return await ((Task<ApiResponse<HttpResponseMessage>>)requestBuilder.BuildRestResultFuncForMethod("DeleteAsync", ______typeParameters3, null)(Client, arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async Task<ApiResponse<List<global::RenreTra.TransferModels.DTOs.ProcessProjectTypeDto>>> IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ProcessProjectTypeDto>.SearchAsync(string bearerToken, int start, int? limit, List<global::RenreTra.TransferModels.Requests.SearchParameter> filter, string orderBy, bool desc, CancellationToken cancellationToken)
            {
                // Example: start 0, limit 25, desc false gives { bearerToken, 0, 25, filter,
                // orderBy, false, cancellationToken }. With limit null, index 2 holds null, which
                // the int? slot in ______typeParameters4 allows.
                var arguments = new object[] { bearerToken, start, limit, filter, orderBy, desc, cancellationToken };
                // The response body arrives as a List of ProcessProjectTypeDto wrapped in the
                // ApiResponse.
                return await ((Task<ApiResponse<List<global::RenreTra.TransferModels.DTOs.ProcessProjectTypeDto>>>)requestBuilder.BuildRestResultFuncForMethod("SearchAsync", ______typeParameters4, null)(Client, arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async Task<ApiResponse<global::RenreTra.TransferModels.Responses.PaginatedSearchResponse<global::RenreTra.TransferModels.DTOs.ProcessProjectTypeDto>>> IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ProcessProjectTypeDto>.PaginatedSearchAsync(string bearerToken, int start, int? limit, List<global::RenreTra.TransferModels.Requests.SearchParameter> filter, string orderBy, bool desc, CancellationToken cancellationToken)
            {
                // Same seven-element packing as SearchAsync. The order is checked against
                // ______typeParameters5 by position.
                var arguments = new object[] { bearerToken, start, limit, filter, orderBy, desc, cancellationToken };
                // Differs from SearchAsync only in its lookup name and in the
                // PaginatedSearchResponse of ProcessProjectTypeDto that the task is cast to.
                return await ((Task<ApiResponse<global::RenreTra.TransferModels.Responses.PaginatedSearchResponse<global::RenreTra.TransferModels.DTOs.ProcessProjectTypeDto>>>)requestBuilder.BuildRestResultFuncForMethod("PaginatedSearchAsync", ______typeParameters5, null)(Client, arguments)).ConfigureAwait(false);
            }

            /// <summary>
            /// These are the same seven lookup arrays as in the delivery-day template client,
            /// except that ProcessProjectTypeDto fills the body slots.
            /// </summary>
            private static readonly global::System.Type[] ______typeParameters = new global::System.Type[] { typeof(string), typeof(string), typeof(CancellationToken) };
            /// <summary>
            /// The body slot names ProcessProjectTypeDto, the same type as the
            /// IGenericCrudApiClient type argument of this class.
            /// </summary>
            private static readonly global::System.Type[] ______typeParameters0 = new global::System.Type[] { typeof(global::RenreTra.TransferModels.DTOs.ProcessProjectTypeDto), typeof(string), typeof(CancellationToken) };
            private static readonly global::System.Type[] ______typeParameters1 = new global::System.Type[] { typeof(global::RenreTra.TransferModels.DTOs.ProcessProjectTypeDto), typeof(string), typeof(CancellationToken) };
            /// <summary>
            /// The patch body is a Dictionary&lt;string, object&gt; for every DTO type, so this
            /// array is identical across the clients.
            /// </summary>
            private static readonly global::System.Type[] ______typeParameters2 = new global::System.Type[] { typeof(string), typeof(Dictionary<string, object>), typeof(string), typeof(CancellationToken) };
            private static readonly global::System.Type[] ______typeParameters3 = new global::System.Type[] { typeof(string), typeof(string), typeof(CancellationToken) };
            /// <summary>
            /// SearchAsync and PaginatedSearchAsync share this shape; index 2 is int? so the limit
            /// may be null.
            /// </summary>
            private static readonly global::System.Type[] ______typeParameters4 = new global::System.Type[] { typeof(string), typeof(int), typeof(int?), typeof(List<global::RenreTra.TransferModels.Requests.SearchParameter>), typeof(string), typeof(bool), typeof(CancellationToken) };
            private static readonly global::System.Type[] ______typeParameters5 = new global::System.Type[] { typeof(string), typeof(int), typeof(int?), typeof(List<global::RenreTra.TransferModels.Requests.SearchParameter>), typeof(string), typeof(bool), typeof(CancellationToken) };
        }

        [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::RenreTra.LocalDataRefitInternalGenerated.Preserve]
        [global::System.Reflection.Obfuscation(Exclude=true)]
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        private class RenreTraLocalDataInterfacesRefitISalutationApiClient : ISalutationApiClient, IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.SalutationDto>
        {
            /// <summary>
            /// Same role as in the process-project type client: it maps each method name and type
            /// array to a request function.
            /// </summary>
            readonly IRequestBuilder requestBuilder;
            /// <inheritdoc />
            public HttpClient Client { get; }

            /// <summary>
            /// Built the same way as the other clients. Both dependencies are stored as given, and
            /// no request is sent until a method runs.
            /// </summary>
            public RenreTraLocalDataInterfacesRefitISalutationApiClient(HttpClient client, IRequestBuilder requestBuilder)
            {
                // Shared by all seven salutation operations.
                Client = client;
                // The this. qualifier is required here for the same reason as in the other
                // clients: the parameter shadows the field.
                this.requestBuilder = requestBuilder;
            }

            /// <inheritdoc />
            async Task<ApiResponse<global::RenreTra.TransferModels.DTOs.SalutationDto>> IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.SalutationDto>.GetByIdAsync(string hashcode, string bearerToken, CancellationToken cancellationToken)
            {
                // Positional layout (hashcode, bearerToken, cancellationToken), checked against
                // ______typeParameters.
                var arguments = new object[] { hashcode, bearerToken, cancellationToken };
                // The awaited result is the SalutationDto wrapped in an ApiResponse together with
                // the status of the call.
                return await ((Task<ApiResponse<global::RenreTra.TransferModels.DTOs.SalutationDto>>)requestBuilder.BuildRestResultFuncForMethod("GetByIdAsync", ______typeParameters, null)(Client, arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async Task<ApiResponse<global::RenreTra.TransferModels.DTOs.SalutationDto>> IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.SalutationDto>.CreateAsync(global::RenreTra.TransferModels.DTOs.SalutationDto body, string bearerToken, CancellationToken cancellationToken)
            {
                // The SalutationDto body goes at index 0, matching ______typeParameters0.
                var arguments = new object[] { body, bearerToken, cancellationToken };
                // Unlike the update, patch and delete calls, the created SalutationDto comes back
                // typed in the ApiResponse.
                return await ((Task<ApiResponse<global::RenreTra.TransferModels.DTOs.SalutationDto>>)requestBuilder.BuildRestResultFuncForMethod("CreateAsync", ______typeParameters0, null)(Client, arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async Task<ApiResponse<HttpResponseMessage>> IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.SalutationDto>.UpdateAsync(global::RenreTra.TransferModels.DTOs.SalutationDto body, string bearerToken, CancellationToken cancellationToken)
            {
                // Same layout as CreateAsync. The different name and ______typeParameters1 select
                // the update method instead.
                var arguments = new object[] { body, bearerToken, cancellationToken };
                // Only the raw HttpResponseMessage is returned, so no SalutationDto is read back
                // from the body.
                return await ((Task<ApiResponse<global::System.Net.Http.HttpResponseMessage>>)requestBuilder.BuildRestResultFuncForMethod("UpdateAsync", ______typeParameters1, null)(Client, arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async Task<ApiResponse<HttpResponseMessage>> IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.SalutationDto>.PatchAsync(string hashcode, Dictionary<string, object> body, string bearerToken, CancellationToken cancellationToken)
            {
                // The id comes before the dictionary body here, which reverses the body-first
                // order of create and update.
                var arguments = new object[] { hashcode, body, bearerToken, cancellationToken };
                // The lookup uses ______typeParameters2, whose second entry is the
                // Dictionary<string, object> type.
                return await ((Task<ApiResponse<global::System.Net.Http.HttpResponseMessage>>)requestBuilder.BuildRestResultFuncForMethod("PatchAsync", ______typeParameters2, null)(Client, arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async Task<ApiResponse<HttpResponseMessage>> IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.SalutationDto>.DeleteAsync(string hashcode, string bearerToken, CancellationToken cancellationToken)
            {
                // Three elements, the same shape as GetByIdAsync.
                var arguments = new object[] { hashcode, bearerToken, cancellationToken };
                // The name DeleteAsync separates this lookup from GetByIdAsync, because their type
                // arrays have equal contents.
                return await ((Task<ApiResponse<HttpResponseMessage>>)requestBuilder.BuildRestResultFuncForMethod("DeleteAsync", ______typeParameters3, null)(Client, arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async Task<ApiResponse<List<global::RenreTra.TransferModels.DTOs.SalutationDto>>> IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.SalutationDto>.SearchAsync(string bearerToken, int start, int? limit, List<global::RenreTra.TransferModels.Requests.SearchParameter> filter, string orderBy, bool desc, CancellationToken cancellationToken)
            {
                // Boxed values: start, desc and cancellationToken. A null limit stays null in the
                // array.
                var arguments = new object[] { bearerToken, start, limit, filter, orderBy, desc, cancellationToken };
                // The ApiResponse wraps a List of SalutationDto.
                return await ((Task<ApiResponse<List<global::RenreTra.TransferModels.DTOs.SalutationDto>>>)requestBuilder.BuildRestResultFuncForMethod("SearchAsync", ______typeParameters4, null)(Client, arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async Task<ApiResponse<global::RenreTra.TransferModels.Responses.PaginatedSearchResponse<global::RenreTra.TransferModels.DTOs.SalutationDto>>> IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.SalutationDto>.PaginatedSearchAsync(string bearerToken, int start, int? limit, List<global::RenreTra.TransferModels.Requests.SearchParameter> filter, string orderBy, bool desc, CancellationToken cancellationToken)
            {
                // Same packing as SearchAsync, in the order of ______typeParameters5.
                var arguments = new object[] { bearerToken, start, limit, filter, orderBy, desc, cancellationToken };
                // Reads the body as a PaginatedSearchResponse of SalutationDto.
                return await ((Task<ApiResponse<global::RenreTra.TransferModels.Responses.PaginatedSearchResponse<global::RenreTra.TransferModels.DTOs.SalutationDto>>>)requestBuilder.BuildRestResultFuncForMethod("PaginatedSearchAsync", ______typeParameters5, null)(Client, arguments)).ConfigureAwait(false);
            }

            private static readonly global::System.Type[] ______typeParameters = new global::System.Type[] { typeof(string), typeof(string), typeof(CancellationToken) };
            /// <summary>
            /// SalutationDto fills the body slot here and in ______typeParameters1, so creating and
            /// updating a salutation take a salutation body.
            /// </summary>
            private static readonly global::System.Type[] ______typeParameters0 = new global::System.Type[] { typeof(global::RenreTra.TransferModels.DTOs.SalutationDto), typeof(string), typeof(CancellationToken) };
            private static readonly global::System.Type[] ______typeParameters1 = new global::System.Type[] { typeof(global::RenreTra.TransferModels.DTOs.SalutationDto), typeof(string), typeof(CancellationToken) };
            private static readonly global::System.Type[] ______typeParameters2 = new global::System.Type[] { typeof(string), typeof(Dictionary<string, object>), typeof(string), typeof(CancellationToken) };
            private static readonly global::System.Type[] ______typeParameters3 = new global::System.Type[] { typeof(string), typeof(string), typeof(CancellationToken) };
            private static readonly global::System.Type[] ______typeParameters4 = new global::System.Type[] { typeof(string), typeof(int), typeof(int?), typeof(List<global::RenreTra.TransferModels.Requests.SearchParameter>), typeof(string), typeof(bool), typeof(CancellationToken) };
            private static readonly global::System.Type[] ______typeParameters5 = new global::System.Type[] { typeof(string), typeof(int), typeof(int?), typeof(List<global::RenreTra.TransferModels.Requests.SearchParameter>), typeof(string), typeof(bool), typeof(CancellationToken) };
        }

        [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::RenreTra.LocalDataRefitInternalGenerated.Preserve]
        [global::System.Reflection.Obfuscation(Exclude=true)]
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        private partial class RenreTraLocalDataInterfacesRefitIShippingApiClient : IShippingApiClient, IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ShippingDto>
        {
            /// <summary>
            /// Holds the builder that resolves the shipping operations. It is readonly once the
            /// constructor has run.
            /// </summary>
            readonly IRequestBuilder requestBuilder;
            /// <inheritdoc />
            public HttpClient Client { get; }

            /// <summary>
            /// Same construction as the other clients. A null requestBuilder only fails when the
            /// first method is called.
            /// </summary>
            public RenreTraLocalDataInterfacesRefitIShippingApiClient(HttpClient client, IRequestBuilder requestBuilder)
            {
                // All shipping requests go through this client.
                Client = client;
                // The this. qualifier keeps the field from being shadowed by the parameter.
                this.requestBuilder = requestBuilder;
            }

            /// <inheritdoc />
            async Task<ApiResponse<global::RenreTra.TransferModels.DTOs.ShippingDto>> IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ShippingDto>.GetByIdAsync(string hashcode, string bearerToken, CancellationToken cancellationToken)
            {
                // Positional layout (hashcode, bearerToken, cancellationToken), looked up with
                // ______typeParameters.
                var arguments = new object[] { hashcode, bearerToken, cancellationToken };
                // The result is a ShippingDto wrapped in an ApiResponse.
                return await ((Task<ApiResponse<global::RenreTra.TransferModels.DTOs.ShippingDto>>)requestBuilder.BuildRestResultFuncForMethod("GetByIdAsync", ______typeParameters, null)(Client, arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async Task<ApiResponse<global::RenreTra.TransferModels.DTOs.ShippingDto>> IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ShippingDto>.CreateAsync(global::RenreTra.TransferModels.DTOs.ShippingDto body, string bearerToken, CancellationToken cancellationToken)
            {
                // The ShippingDto body is first, matching the body-first shape of
                // ______typeParameters0.
                var arguments = new object[] { body, bearerToken, cancellationToken };
                // Returns the created ShippingDto typed inside the ApiResponse.
                return await ((Task<ApiResponse<global::RenreTra.TransferModels.DTOs.ShippingDto>>)requestBuilder.BuildRestResultFuncForMethod("CreateAsync", ______typeParameters0, null)(Client, arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async Task<ApiResponse<HttpResponseMessage>> IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ShippingDto>.UpdateAsync(global::RenreTra.TransferModels.DTOs.ShippingDto body, string bearerToken, CancellationToken cancellationToken)
            {
                // Same layout as CreateAsync. The name and ______typeParameters1 select the update
                // method.
                var arguments = new object[] { body, bearerToken, cancellationToken };
                // Returns only the HttpResponseMessage, with no DTO read from the body.
                return await ((Task<ApiResponse<global::System.Net.Http.HttpResponseMessage>>)requestBuilder.BuildRestResultFuncForMethod("UpdateAsync", ______typeParameters1, null)(Client, arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async Task<ApiResponse<HttpResponseMessage>> IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ShippingDto>.PatchAsync(string hashcode, Dictionary<string, object> body, string bearerToken, CancellationToken cancellationToken)
            {
                // The id, then the dictionary body, token and cancellation token, as in
                // ______typeParameters2.
                var arguments = new object[] { hashcode, body, bearerToken, cancellationToken };
                // The result is cast to an ApiResponse of HttpResponseMessage, like UpdateAsync
                // and DeleteAsync.
                return await ((Task<ApiResponse<global::System.Net.Http.HttpResponseMessage>>)requestBuilder.BuildRestResultFuncForMethod("PatchAsync", ______typeParameters2, null)(Client, arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async Task<ApiResponse<HttpResponseMessage>> IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ShippingDto>.DeleteAsync(string hashcode, string bearerToken, CancellationToken cancellationToken)
            {
                // Same three-element shape as GetByIdAsync.
                var arguments = new object[] { hashcode, bearerToken, cancellationToken };
                // Kept apart from GetByIdAsync only by its name, since ______typeParameters3 has
                // the same contents as ______typeParameters.
                return await ((Task<ApiResponse<HttpResponseMessage>>)requestBuilder.BuildRestResultFuncForMethod("DeleteAsync", ______typeParameters3, null)(Client, arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async Task<ApiResponse<List<global::RenreTra.TransferModels.DTOs.ShippingDto>>> IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ShippingDto>.SearchAsync(string bearerToken, int start, int? limit, List<global::RenreTra.TransferModels.Requests.SearchParameter> filter, string orderBy, bool desc, CancellationToken cancellationToken)
            {
                // Example: start 10, limit null, desc true gives { bearerToken, 10, null, filter,
                // orderBy, true, cancellationToken }.
                var arguments = new object[] { bearerToken, start, limit, filter, orderBy, desc, cancellationToken };
                // The body is read as a List of ShippingDto.
                return await ((Task<ApiResponse<List<global::RenreTra.TransferModels.DTOs.ShippingDto>>>)requestBuilder.BuildRestResultFuncForMethod("SearchAsync", ______typeParameters4, null)(Client, arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async Task<ApiResponse<global::RenreTra.TransferModels.Responses.PaginatedSearchResponse<global::RenreTra.TransferModels.DTOs.ShippingDto>>> IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ShippingDto>.PaginatedSearchAsync(string bearerToken, int start, int? limit, List<global::RenreTra.TransferModels.Requests.SearchParameter> filter, string orderBy, bool desc, CancellationToken cancellationToken)
            {
                // Packed the same way as SearchAsync, in the order of ______typeParameters5.
                var arguments = new object[] { bearerToken, start, limit, filter, orderBy, desc, cancellationToken };
                // None of these methods keeps local state beyond its own arguments array, so
                // concurrent calls share only Client and requestBuilder.
                return await ((Task<ApiResponse<global::RenreTra.TransferModels.Responses.PaginatedSearchResponse<global::RenreTra.TransferModels.DTOs.ShippingDto>>>)requestBuilder.BuildRestResultFuncForMethod("PaginatedSearchAsync", ______typeParameters5, null)(Client, arguments)).ConfigureAwait(false);
            }
        }
    }
}
#pragma warning restore
#nullable restore
