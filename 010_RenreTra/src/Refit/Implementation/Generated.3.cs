/*
 * Implements the inventory and person client interfaces as thin adapters over Refit, and also
 * holds parameter-type tables for an image client and the client fields of a person-user client.
 * Each method boxes its arguments into an object array in parameter order. It then asks the shared
 * IRequestBuilder for the request function registered under the method's name and a static array
 * of its parameter types, runs that function against the HttpClient, and awaits the typed task it
 * returns. The HttpClient and request builder are injected once through the constructor and shared
 * by every call on an instance, while the type arrays are static and shared by all instances.
 * ScanAsync and the four person-specific calls appear twice, as a public method and as an explicit
 * interface implementation with its own type array. No method keeps state between calls, so calls
 * need no particular order.
 */
#pragma warning disable
namespace Refit.Implementation
{
    using global::RenreTra.TransferModels.DTOs;
    using global::RenreTra.TransferModels.Requests;
    using global::RenreTra.TransferModels.Responses;
    using Refit;
    using global::RenreTra.TransferModels.Responses.Scan;
    using System.Collections.Generic;

    internal static partial class Generated
    {
        /// <inheritdoc cref="global::RenreTra.LocalData.Interfaces.Refit.IImageApiClient"/>
        private partial class RenreTraLocalDataInterfacesRefitIImageApiClient : global::RenreTra.LocalData.Interfaces.Refit.IImageApiClient, global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ImageDto>
        {
            /// <summary>
            /// Each ______typeParameters array lists, in declaration order, the parameter types of
            /// one client method. Refit uses the method name together with this list to tell
            /// overloads apart, so an array must stay identical to its method's signature. The
            /// first seven arrays all share the (string, string, CancellationToken) shape that the
            /// clients below pair with calls such as GetByIdAsync and DeleteAsync.
            /// </summary>
            static readonly global::System.Type[] ______typeParameters = new global::System.Type[]{ typeof(string), typeof(string), typeof(global::System.Threading.CancellationToken) };
            static readonly global::System.Type[] ______typeParameters0 = new global::System.Type[]{ typeof(string), typeof(string), typeof(global::System.Threading.CancellationToken) };
            static readonly global::System.Type[] ______typeParameters1 = new global::System.Type[]{ typeof(string), typeof(string), typeof(global::System.Threading.CancellationToken) };
            static readonly global::System.Type[] ______typeParameters2 = new global::System.Type[]{ typeof(string), typeof(string), typeof(global::System.Threading.CancellationToken) };
            static readonly global::System.Type[] ______typeParameters3 = new global::System.Type[]{ typeof(string), typeof(string), typeof(global::System.Threading.CancellationToken) };
            static readonly global::System.Type[] ______typeParameters4 = new global::System.Type[]{ typeof(string), typeof(string), typeof(global::System.Threading.CancellationToken) };
            static readonly global::System.Type[] ______typeParameters5 = new global::System.Type[]{ typeof(string), typeof(string), typeof(global::System.Threading.CancellationToken) };
            /// <summary>
            /// This pair puts an ImageDto first, followed by a token string and a cancellation
            /// token. It is the same body-plus-token shape that the inventory and person clients
            /// below use for CreateAsync and UpdateAsync.
            /// </summary>
            static readonly global::System.Type[] ______typeParameters6 = new global::System.Type[]{ typeof(global::RenreTra.TransferModels.DTOs.ImageDto), typeof(string), typeof(global::System.Threading.CancellationToken) };
            static readonly global::System.Type[] ______typeParameters7 = new global::System.Type[]{ typeof(global::RenreTra.TransferModels.DTOs.ImageDto), typeof(string), typeof(global::System.Threading.CancellationToken) };
            /// <summary>
            /// The only four-entry shape in this table: an identifier string, a
            /// Dictionary&lt;string, object&gt; body, a token string and a cancellation token. It
            /// matches the PatchAsync signature used by the clients below.
            /// </summary>
            static readonly global::System.Type[] ______typeParameters8 = new global::System.Type[]{ typeof(string), typeof(global::System.Collections.Generic.Dictionary<string, object>), typeof(string), typeof(global::System.Threading.CancellationToken) };
            static readonly global::System.Type[] ______typeParameters9 = new global::System.Type[]{ typeof(string), typeof(string), typeof(global::System.Threading.CancellationToken) };
            /// <summary>
            /// Seven-entry shape shared by SearchAsync and PaginatedSearchAsync below: a token, a
            /// start offset as int, an optional limit as int?, a list of SearchParameter filters,
            /// an ordering string, a descending flag and the cancellation token. The two arrays are
            /// equal in content but stay separate, so each method owns its own list.
            /// </summary>
            static readonly global::System.Type[] ______typeParameters10 = new global::System.Type[]{ typeof(string), typeof(int), typeof(int?), typeof(global::System.Collections.Generic.List<global::RenreTra.TransferModels.Requests.SearchParameter>), typeof(string), typeof(bool), typeof(global::System.Threading.CancellationToken) };
            static readonly global::System.Type[] ______typeParameters11 = new global::System.Type[]{ typeof(string), typeof(int), typeof(int?), typeof(global::System.Collections.Generic.List<global::RenreTra.TransferModels.Requests.SearchParameter>), typeof(string), typeof(bool), typeof(global::System.Threading.CancellationToken) };
        } // RenreTraLocalDataInterfacesRefitIImageApiClient

        /// <inheritdoc cref="global::RenreTra.LocalData.Interfaces.Refit.IInventoryApiClient"/>
        [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverageAttribute]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::RenreTra.LocalDataRefitInternalGenerated.PreserveAttribute]
        [global::System.Reflection.ObfuscationAttribute(Exclude=true)]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        private class RenreTraLocalDataInterfacesRefitIInventoryApiClient : global::RenreTra.LocalData.Interfaces.Refit.IInventoryApiClient, global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.InventoryDto>
        {
            /// <inheritdoc />
            public global::System.Net.Http.HttpClient Client { get; }
            /// <summary>
            /// Resolves interface methods into request functions. It is readonly, so it is fixed at
            /// construction and consulted again on every call, because no method here keeps the
            /// function it gets back.
            /// </summary>
            readonly global::Refit.IRequestBuilder requestBuilder;

            /// <summary>
            /// Both dependencies are stored exactly as given, with no null check. A null request
            /// builder therefore shows up only on the first method call, as a
            /// NullReferenceException when BuildRestResultFuncForMethod is invoked on it.
            /// </summary>
            public RenreTraLocalDataInterfacesRefitIInventoryApiClient(global::System.Net.Http.HttpClient client, global::Refit.IRequestBuilder requestBuilder)
            {
                Client = client;
                this.requestBuilder = requestBuilder;
            }

            /// <summary>
            /// The public ScanAsync uses this array and its explicit IInventoryApiClient version
            /// uses ______typeParameters0; both hold InventoryScanRequest, a token string and a
            /// CancellationToken. Arrays 1 to 7 follow the
            /// IGenericCrudApiClient&lt;InventoryDto&gt; methods below in the order they are
            /// declared, from GetByIdAsync to PaginatedSearchAsync.
            /// </summary>
            static readonly global::System.Type[] ______typeParameters = new global::System.Type[]{ typeof(global::RenreTra.TransferModels.Requests.InventoryScanRequest), typeof(string), typeof(global::System.Threading.CancellationToken) };
            static readonly global::System.Type[] ______typeParameters0 = new global::System.Type[]{ typeof(global::RenreTra.TransferModels.Requests.InventoryScanRequest), typeof(string), typeof(global::System.Threading.CancellationToken) };
            static readonly global::System.Type[] ______typeParameters1 = new global::System.Type[]{ typeof(string), typeof(string), typeof(global::System.Threading.CancellationToken) };
            static readonly global::System.Type[] ______typeParameters2 = new global::System.Type[]{ typeof(global::RenreTra.TransferModels.DTOs.InventoryDto), typeof(string), typeof(global::System.Threading.CancellationToken) };
            static readonly global::System.Type[] ______typeParameters3 = new global::System.Type[]{ typeof(global::RenreTra.TransferModels.DTOs.InventoryDto), typeof(string), typeof(global::System.Threading.CancellationToken) };
            static readonly global::System.Type[] ______typeParameters4 = new global::System.Type[]{ typeof(string), typeof(global::System.Collections.Generic.Dictionary<string, object>), typeof(string), typeof(global::System.Threading.CancellationToken) };
            static readonly global::System.Type[] ______typeParameters5 = new global::System.Type[]{ typeof(string), typeof(string), typeof(global::System.Threading.CancellationToken) };
            static readonly global::System.Type[] ______typeParameters6 = new global::System.Type[]{ typeof(string), typeof(int), typeof(int?), typeof(global::System.Collections.Generic.List<global::RenreTra.TransferModels.Requests.SearchParameter>), typeof(string), typeof(bool), typeof(global::System.Threading.CancellationToken) };
            static readonly global::System.Type[] ______typeParameters7 = new global::System.Type[]{ typeof(string), typeof(int), typeof(int?), typeof(global::System.Collections.Generic.List<global::RenreTra.TransferModels.Requests.SearchParameter>), typeof(string), typeof(bool), typeof(global::System.Threading.CancellationToken) };
            /// <inheritdoc />
            public async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Collections.Generic.List<global::RenreTra.TransferModels.Responses.Scan.InventoryScanResponse>>> ScanAsync(global::RenreTra.TransferModels.Requests.InventoryScanRequest scanRequest, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
            {
                // Calls made through IInventoryApiClient bind to the explicit implementation
                // below, so this public ScanAsync is reached only through the class type itself;
                // both build the same request. Values are boxed in parameter order, and that order
                // must match ______typeParameters because Refit maps each value to the interface
                // parameter at the same position.
                var ______arguments = new object[] { scanRequest, bearerToken, cancellationToken };
                // The builder returns a delegate. Given an HttpClient and the argument array, it
                // builds the HTTP request from the interface method's attributes, sends it, and
                // produces the awaited result typed as object.
                var ______func = requestBuilder.BuildRestResultFuncForMethod("ScanAsync", ______typeParameters);
                // The delegate's object result is cast to the exact Task type of this method's
                // return, so a delegate yielding another task type would throw
                // InvalidCastException here. ConfigureAwait(false) lets the continuation run
                // without the caller's synchronization context, which avoids deadlocks when a
                // caller blocks on the task.
                return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Collections.Generic.List<global::RenreTra.TransferModels.Responses.Scan.InventoryScanResponse>>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <summary>
            /// Explicit IInventoryApiClient.ScanAsync is the target of calls made through the
            /// interface. It differs from the public method only in using ______typeParameters0,
            /// which holds the same three types, so the lookup resolves to the same interface
            /// method.
            /// </summary>
            async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Collections.Generic.List<global::RenreTra.TransferModels.Responses.Scan.InventoryScanResponse>>> global::RenreTra.LocalData.Interfaces.Refit.IInventoryApiClient.ScanAsync(global::RenreTra.TransferModels.Requests.InventoryScanRequest scanRequest, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { scanRequest, bearerToken, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("ScanAsync", ______typeParameters0);
                return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Collections.Generic.List<global::RenreTra.TransferModels.Responses.Scan.InventoryScanResponse>>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <summary>
            /// Fetches one InventoryDto by its hashcode. Refit recognises the CancellationToken
            /// slot and hands that token to the send, rather than putting it into the request.
            /// </summary>
            async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.InventoryDto>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.InventoryDto>.GetByIdAsync(string hashcode, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { hashcode, bearerToken, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("GetByIdAsync", ______typeParameters1);
                // The InventoryDto arrives inside ApiResponse, so the caller reads it from the
                // response's Content rather than receiving it as the direct result of the task.
                return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.InventoryDto>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <summary>
            /// CreateAsync sends an InventoryDto body and expects the created record back as an
            /// InventoryDto. UpdateAsync, PatchAsync and DeleteAsync below differ here, because
            /// they yield an HttpResponseMessage instead of a DTO.
            /// </summary>
            async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.InventoryDto>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.InventoryDto>.CreateAsync(global::RenreTra.TransferModels.DTOs.InventoryDto body, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { body, bearerToken, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("CreateAsync", ______typeParameters2);
                return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.InventoryDto>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <summary>
            /// UpdateAsync returns ApiResponse&lt;HttpResponseMessage&gt;, so no response body is
            /// mapped into an InventoryDto. A caller that wants the stored record must read the
            /// message content itself or fetch it again with GetByIdAsync.
            /// </summary>
            async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.InventoryDto>.UpdateAsync(global::RenreTra.TransferModels.DTOs.InventoryDto body, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { body, bearerToken, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("UpdateAsync", ______typeParameters3);
                return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <summary>
            /// PatchAsync is the only four-argument CRUD call. The hashcode picks the record and
            /// the Dictionary&lt;string, object&gt; carries just the fields being changed, so
            /// callers can send a partial set of values instead of a whole InventoryDto.
            /// </summary>
            async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.InventoryDto>.PatchAsync(string hashcode, global::System.Collections.Generic.Dictionary<string, object> body, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
            {
                // The argument array has four entries here, matching the four types in
                // ______typeParameters4. Adding a parameter to the interface method means updating
                // both arrays at the same position.
                var ______arguments = new object[] { hashcode, body, bearerToken, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("PatchAsync", ______typeParameters4);
                return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <summary>
            /// DeleteAsync has the same (hashcode, token, cancellation) shape as GetByIdAsync, so
            /// the name passed to the builder is what tells them apart. The string literal must
            /// match the interface method name exactly.
            /// </summary>
            async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.InventoryDto>.DeleteAsync(string hashcode, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { hashcode, bearerToken, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("DeleteAsync", ______typeParameters5);
                return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <summary>
            /// SearchAsync returns the matching InventoryDto records as a plain list. Because start
            /// is an int and limit is an int?, a missing limit is boxed as null in the argument
            /// array, not as zero.
            /// </summary>
            async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Collections.Generic.List<global::RenreTra.TransferModels.DTOs.InventoryDto>>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.InventoryDto>.SearchAsync(string bearerToken, int start, int? limit, global::System.Collections.Generic.List<global::RenreTra.TransferModels.Requests.SearchParameter> filter, string orderBy, bool desc, global::System.Threading.CancellationToken cancellationToken)
            {
                // For start 20 with limit, filter and orderBy all null and desc false, the array
                // is { token, 20, null, null, null, false, cancellationToken }. Its seven slots
                // line up with the seven types in ______typeParameters6, and how the null slots
                // become request parts is decided by Refit.
                var ______arguments = new object[] { bearerToken, start, limit, filter, orderBy, desc, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("SearchAsync", ______typeParameters6);
                return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Collections.Generic.List<global::RenreTra.TransferModels.DTOs.InventoryDto>>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <summary>
            /// PaginatedSearchAsync takes exactly the arguments of SearchAsync but expects a
            /// PaginatedSearchResponse&lt;InventoryDto&gt; wrapper instead of a bare list. The two
            /// differ only in name, type array and the cast applied to the delegate's task.
            /// </summary>
            async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.Responses.PaginatedSearchResponse<global::RenreTra.TransferModels.DTOs.InventoryDto>>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.InventoryDto>.PaginatedSearchAsync(string bearerToken, int start, int? limit, global::System.Collections.Generic.List<global::RenreTra.TransferModels.Requests.SearchParameter> filter, string orderBy, bool desc, global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { bearerToken, start, limit, filter, orderBy, desc, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("PaginatedSearchAsync", ______typeParameters7);
                return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.Responses.PaginatedSearchResponse<global::RenreTra.TransferModels.DTOs.InventoryDto>>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }
        } // RenreTraLocalDataInterfacesRefitIInventoryApiClient

        /// <inheritdoc cref="global::RenreTra.LocalData.Interfaces.Refit.IPersonApiClient"/>
        [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverageAttribute]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::RenreTra.LocalDataRefitInternalGenerated.PreserveAttribute]
        [global::System.Reflection.ObfuscationAttribute(Exclude=true)]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        private class RenreTraLocalDataInterfacesRefitIPersonApiClient : global::RenreTra.LocalData.Interfaces.Refit.IPersonApiClient, global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.PersonDto>
        {
            /// <inheritdoc />
            public global::System.Net.Http.HttpClient Client { get; }
            /// <summary>
            /// Read on every person call to resolve the method by name and type list. Being
            /// readonly, it cannot be swapped after construction, so one instance always talks
            /// through the same builder.
            /// </summary>
            readonly global::Refit.IRequestBuilder requestBuilder;

            /// <summary>
            /// Stores the HttpClient that every person request is sent through. Because one
            /// instance serves all calls, its base address and default request headers apply to
            /// each of them alike.
            /// </summary>
            public RenreTraLocalDataInterfacesRefitIPersonApiClient(global::System.Net.Http.HttpClient client, global::Refit.IRequestBuilder requestBuilder)
            {
                Client = client;
                this.requestBuilder = requestBuilder;
            }

            /// <summary>
            /// The unsuffixed array and arrays 0 to 2 belong to the four public methods, 3 to 6 to
            /// their explicit IPersonApiClient twins, and 7 to 13 to the
            /// IGenericCrudApiClient&lt;PersonDto&gt; methods. Each group follows the order in
            /// which the methods are declared below.
            /// </summary>
            static readonly global::System.Type[] ______typeParameters = new global::System.Type[]{ typeof(global::RenreTra.TransferModels.Requests.CreateContactRequest), typeof(string), typeof(global::System.Threading.CancellationToken) };
            static readonly global::System.Type[] ______typeParameters0 = new global::System.Type[]{ typeof(global::RenreTra.TransferModels.Requests.CreateCompanyAddressRequest), typeof(string), typeof(global::System.Threading.CancellationToken) };
            static readonly global::System.Type[] ______typeParameters1 = new global::System.Type[]{ typeof(string), typeof(string), typeof(global::System.Threading.CancellationToken) };
            /// <summary>
            /// This is the only two-parameter shape, belonging to GetBelvidorOthersPersonsAsync, which
            /// takes just a token and a cancellation token.
            /// </summary>
            static readonly global::System.Type[] ______typeParameters2 = new global::System.Type[]{ typeof(string), typeof(global::System.Threading.CancellationToken) };
            /// <summary>
            /// Same content as the unsuffixed array above, kept apart so that the explicit
            /// IPersonApiClient.CreateContactAsync owns its own list.
            /// </summary>
            static readonly global::System.Type[] ______typeParameters3 = new global::System.Type[]{ typeof(global::RenreTra.TransferModels.Requests.CreateContactRequest), typeof(string), typeof(global::System.Threading.CancellationToken) };
            static readonly global::System.Type[] ______typeParameters4 = new global::System.Type[]{ typeof(global::RenreTra.TransferModels.Requests.CreateCompanyAddressRequest), typeof(string), typeof(global::System.Threading.CancellationToken) };
            static readonly global::System.Type[] ______typeParameters5 = new global::System.Type[]{ typeof(string), typeof(string), typeof(global::System.Threading.CancellationToken) };
            /// <summary>
            /// Two-entry shape for the explicit IPersonApiClient.GetBelvidorOthersPersonsAsync,
            /// equal in content to ______typeParameters2 used by the public method.
            /// </summary>
            static readonly global::System.Type[] ______typeParameters6 = new global::System.Type[]{ typeof(string), typeof(global::System.Threading.CancellationToken) };
            static readonly global::System.Type[] ______typeParameters7 = new global::System.Type[]{ typeof(string), typeof(string), typeof(global::System.Threading.CancellationToken) };
            /// <summary>
            /// CreateAsync and UpdateAsync share this PersonDto-first shape, with identical content
            /// in this array and the next, so only the method name passed to the builder selects
            /// between them.
            /// </summary>
            static readonly global::System.Type[] ______typeParameters8 = new global::System.Type[]{ typeof(global::RenreTra.TransferModels.DTOs.PersonDto), typeof(string), typeof(global::System.Threading.CancellationToken) };
            static readonly global::System.Type[] ______typeParameters9 = new global::System.Type[]{ typeof(global::RenreTra.TransferModels.DTOs.PersonDto), typeof(string), typeof(global::System.Threading.CancellationToken) };
            /// <summary>
            /// PatchAsync's shape for persons is an identifier, a field dictionary, a token and a
            /// cancellation token, the same as the inventory client's patch.
            /// </summary>
            static readonly global::System.Type[] ______typeParameters10 = new global::System.Type[]{ typeof(string), typeof(global::System.Collections.Generic.Dictionary<string, object>), typeof(string), typeof(global::System.Threading.CancellationToken) };
            static readonly global::System.Type[] ______typeParameters11 = new global::System.Type[]{ typeof(string), typeof(string), typeof(global::System.Threading.CancellationToken) };
            /// <summary>
            /// SearchAsync and PaginatedSearchAsync share this seven-entry shape. A change to the
            /// filter or paging parameters in the interface must be mirrored in both arrays.
            /// </summary>
            static readonly global::System.Type[] ______typeParameters12 = new global::System.Type[]{ typeof(string), typeof(int), typeof(int?), typeof(global::System.Collections.Generic.List<global::RenreTra.TransferModels.Requests.SearchParameter>), typeof(string), typeof(bool), typeof(global::System.Threading.CancellationToken) };
            static readonly global::System.Type[] ______typeParameters13 = new global::System.Type[]{ typeof(string), typeof(int), typeof(int?), typeof(global::System.Collections.Generic.List<global::RenreTra.TransferModels.Requests.SearchParameter>), typeof(string), typeof(bool), typeof(global::System.Threading.CancellationToken) };
            /// <inheritdoc />
            public async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.PersonDto>> CreateContactAsync(global::RenreTra.TransferModels.Requests.CreateContactRequest contactRequest, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
            {
                // CreateContactAsync sends a CreateContactRequest and expects the resulting
                // PersonDto back. That request type differs from the PersonDto body the generic
                // CreateAsync sends, although both return a PersonDto.
                var ______arguments = new object[] { contactRequest, bearerToken, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("CreateContactAsync", ______typeParameters);
                return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.PersonDto>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            public async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.PersonDto>> CreateCompanyAddressAsync(global::RenreTra.TransferModels.Requests.CreateCompanyAddressRequest companyAddressRequest, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
            {
                // Follows the same flow as CreateContactAsync, with a CreateCompanyAddressRequest
                // in the first slot. The result is still an ApiResponse<PersonDto>.
                var ______arguments = new object[] { companyAddressRequest, bearerToken, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("CreateCompanyAddressAsync", ______typeParameters0);
                return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.PersonDto>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            public async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<string>> GetCustomerNumberAsync(string personType, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
            {
                // GetCustomerNumberAsync returns ApiResponse<string>, so the response comes back
                // as a string with no DTO in between. personType takes the first slot and is typed
                // as a plain string, so any value passes through unchecked.
                var ______arguments = new object[] { personType, bearerToken, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("GetCustomerNumberAsync", ______typeParameters1);
                return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<string>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            public async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Collections.Generic.List<global::RenreTra.TransferModels.DTOs.PersonDto>>> GetBelvidorOthersPersonsAsync(string bearerToken, global::System.Threading.CancellationToken cancellationToken)
            {
                // Only two arguments are passed here, so the array has two slots. The type list
                // must likewise have exactly two entries for Refit to find this method.
                var ______arguments = new object[] { bearerToken, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("GetBelvidorOthersPersonsAsync", ______typeParameters2);
                return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Collections.Generic.List<global::RenreTra.TransferModels.DTOs.PersonDto>>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <summary>
            /// Explicit IPersonApiClient.CreateContactAsync, reached by interface-typed callers. It
            /// uses ______typeParameters3, whose types equal those of the public version.
            /// </summary>
            async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.PersonDto>> global::RenreTra.LocalData.Interfaces.Refit.IPersonApiClient.CreateContactAsync(global::RenreTra.TransferModels.Requests.CreateContactRequest contactRequest, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { contactRequest, bearerToken, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("CreateContactAsync", ______typeParameters3);
                return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.PersonDto>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <summary>
            /// Explicit counterpart of CreateCompanyAddressAsync, paired with
            /// ______typeParameters4.
            /// </summary>
            async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.PersonDto>> global::RenreTra.LocalData.Interfaces.Refit.IPersonApiClient.CreateCompanyAddressAsync(global::RenreTra.TransferModels.Requests.CreateCompanyAddressRequest companyAddressRequest, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { companyAddressRequest, bearerToken, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("CreateCompanyAddressAsync", ______typeParameters4);
                return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.PersonDto>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <summary>
            /// Explicit counterpart of GetCustomerNumberAsync, paired with ______typeParameters5.
            /// Its string result is unwrapped the same way.
            /// </summary>
            async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<string>> global::RenreTra.LocalData.Interfaces.Refit.IPersonApiClient.GetCustomerNumberAsync(string personType, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { personType, bearerToken, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("GetCustomerNumberAsync", ______typeParameters5);
                return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<string>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <summary>
            /// Explicit counterpart of GetBelvidorOthersPersonsAsync, paired with the two-entry
            /// ______typeParameters6. It returns the persons as a list wrapped in ApiResponse.
            /// </summary>
            async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Collections.Generic.List<global::RenreTra.TransferModels.DTOs.PersonDto>>> global::RenreTra.LocalData.Interfaces.Refit.IPersonApiClient.GetBelvidorOthersPersonsAsync(string bearerToken, global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { bearerToken, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("GetBelvidorOthersPersonsAsync", ______typeParameters6);
                return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Collections.Generic.List<global::RenreTra.TransferModels.DTOs.PersonDto>>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <summary>
            /// Fetches one PersonDto by hashcode. It shares its name and shape with the inventory
            /// client's GetByIdAsync, but each class resolves against its own interface through its
            /// own request builder.
            /// </summary>
            async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.PersonDto>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.PersonDto>.GetByIdAsync(string hashcode, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { hashcode, bearerToken, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("GetByIdAsync", ______typeParameters7);
                return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.PersonDto>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <summary>
            /// Sends a whole PersonDto and expects the created PersonDto back, as in the inventory
            /// client.
            /// </summary>
            async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.PersonDto>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.PersonDto>.CreateAsync(global::RenreTra.TransferModels.DTOs.PersonDto body, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { body, bearerToken, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("CreateAsync", ______typeParameters8);
                return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.PersonDto>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <summary>
            /// Returns the raw HttpResponseMessage rather than an updated PersonDto, so status and
            /// body must be read from the message.
            /// </summary>
            async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.PersonDto>.UpdateAsync(global::RenreTra.TransferModels.DTOs.PersonDto body, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { body, bearerToken, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("UpdateAsync", ______typeParameters9);
                return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <summary>
            /// The hashcode selects the person and the dictionary holds only the fields to change.
            /// The four-entry array must match ______typeParameters10 slot for slot.
            /// </summary>
            async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.PersonDto>.PatchAsync(string hashcode, global::System.Collections.Generic.Dictionary<string, object> body, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { hashcode, body, bearerToken, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("PatchAsync", ______typeParameters10);
                return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <summary>
            /// Deletes by hashcode and yields the raw HttpResponseMessage. Its shape equals
            /// GetByIdAsync's, so only the method name separates the two lookups.
            /// </summary>
            async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.PersonDto>.DeleteAsync(string hashcode, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { hashcode, bearerToken, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("DeleteAsync", ______typeParameters11);
                return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <summary>
            /// Returns the matching PersonDto records as a plain list, with the same seven
            /// arguments as the paginated search below.
            /// </summary>
            async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Collections.Generic.List<global::RenreTra.TransferModels.DTOs.PersonDto>>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.PersonDto>.SearchAsync(string bearerToken, int start, int? limit, global::System.Collections.Generic.List<global::RenreTra.TransferModels.Requests.SearchParameter> filter, string orderBy, bool desc, global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { bearerToken, start, limit, filter, orderBy, desc, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("SearchAsync", ______typeParameters12);
                return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Collections.Generic.List<global::RenreTra.TransferModels.DTOs.PersonDto>>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }

            /// <summary>
            /// Same arguments as SearchAsync but cast to a PaginatedSearchResponse&lt;PersonDto&gt;
            /// task. Swapping the two type arrays would still resolve, because their contents are
            /// equal, so the method name is what guarantees the right wrapper.
            /// </summary>
            async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.Responses.PaginatedSearchResponse<global::RenreTra.TransferModels.DTOs.PersonDto>>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.PersonDto>.PaginatedSearchAsync(string bearerToken, int start, int? limit, global::System.Collections.Generic.List<global::RenreTra.TransferModels.Requests.SearchParameter> filter, string orderBy, bool desc, global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { bearerToken, start, limit, filter, orderBy, desc, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("PaginatedSearchAsync", ______typeParameters13);
                return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.Responses.PaginatedSearchResponse<global::RenreTra.TransferModels.DTOs.PersonDto>>>)______func(Client, ______arguments)).ConfigureAwait(false);
            }
        } // RenreTraLocalDataInterfacesRefitIPersonApiClient

        /// <inheritdoc cref="global::RenreTra.LocalData.Interfaces.Refit.IPersonUserApiClient"/>
        [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverageAttribute]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::RenreTra.LocalDataRefitInternalGenerated.PreserveAttribute]
        [global::System.Reflection.ObfuscationAttribute(Exclude=true)]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        private partial class RenreTraLocalDataInterfacesRefitIPersonUserApiClient : global::RenreTra.LocalData.Interfaces.Refit.IPersonUserApiClient, global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.PersonUserDto>
        {
            /// <inheritdoc />
            public global::System.Net.Http.HttpClient Client { get; }
            /// <summary>
            /// Readonly request builder for the person-user client, which can be assigned only
            /// during construction, like the builder fields of the two classes above.
            /// </summary>
            readonly global::Refit.IRequestBuilder requestBuilder;
        } // RenreTraLocalDataInterfacesRefitIPersonUserApiClient
    } // Generated
} // Refit.Implementation
#pragma warning restore
