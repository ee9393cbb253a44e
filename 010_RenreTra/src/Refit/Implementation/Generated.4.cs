/*
 * Implements three REST client interfaces, for person users, positions and print servers, by
 * passing each call to Refit's IRequestBuilder. Every method packs its parameters into an object
 * array in declaration order. It then asks the request builder for a request function, matched by
 * method name and a static array of parameter types, and calls that function with the HttpClient.
 * The returned object is cast to the typed task and awaited. Each class keeps an HttpClient and a
 * request builder, both set once in its constructor. The CRUD members repeat per DTO type, and
 * update, patch and delete return the raw HttpResponseMessage inside the ApiResponse.
 */
namespace Refit.Implementation;

static partial class Generated
{
#nullable disable
    /// <inheritdoc />
    partial class RenreTraLocalDataInterfacesRefitIPersonUserApiClient : global::RenreTra.LocalData.Interfaces.Refit.IPersonUserApiClient
    {
        /// <inheritdoc />
        public RenreTraLocalDataInterfacesRefitIPersonUserApiClient(global::System.Net.Http.HttpClient client, global::Refit.IRequestBuilder requestBuilder)
        {
            // Client is passed to every request function this class builds, so the base address
            // and default headers configured on that HttpClient apply to every call made through
            // this instance.
            Client = client;
            // Neither argument is checked for null here; a null builder only surfaces as a
            // NullReferenceException when the first API method runs, not at construction.
            this.requestBuilder = requestBuilder;
        }

        /// <summary>
        /// The name passed to BuildRestResultFuncForMethod and this type array together pick one
        /// interface method, so the entries must follow the parameter order exactly: request,
        /// bearer token, cancellation token. Being static readonly, the array is built once per
        /// class and shared by every instance and call.
        /// </summary>
        static readonly global::System.Type[] ______typeParameters = new global::System.Type[] { typeof(global::RenreTra.TransferModels.Requests.ProoveUserRightsRequest), typeof(global::System.String), typeof(global::System.Threading.CancellationToken) };

        /// <inheritdoc cref="global::RenreTra.LocalData.Interfaces.Refit.IPersonUserApiClient.ProoveUserRightsAsync(global::RenreTra.TransferModels.Requests.ProoveUserRightsRequest, global::System.String, global::System.Threading.CancellationToken)" />
        public async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<bool>> ProoveUserRightsAsync(global::RenreTra.TransferModels.Requests.ProoveUserRightsRequest prooveUserRightsRequest, global::System.String bearerToken, global::System.Threading.CancellationToken cancellationToken)
        {
            // Refit binds arguments to the interface parameters by position, so this array must
            // keep the same order as the type array; reordering it would attach values to the
            // wrong parameters.
            var arguments = new object[] { prooveUserRightsRequest, bearerToken, cancellationToken };
            // The request builder returns a delegate that takes an HttpClient and the argument
            // array and sends the request described by the matching interface method; an unknown
            // name or type list makes this call fail before any request is sent.
            var func = requestBuilder.BuildRestResultFuncForMethod("ProoveUserRightsAsync", ______typeParameters );
            // The delegate's result is typed as object, so it is cast to the exact task type the
            // interface declares; if the declared return type and this cast disagree, an
            // InvalidCastException is thrown here.
            var reqTask = ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<bool>>)func(Client, arguments));
            // ConfigureAwait(false) lets the continuation run without the caller's synchronization
            // context, so a caller that blocks on this task from a UI or legacy ASP.NET context
            // does not deadlock.
            return await reqTask.ConfigureAwait(false);
        }

        /// <summary>
        /// This array has the same entries as the one above; keeping a separate field per method
        /// means each method can be matched independently of the others.
        /// </summary>
        static readonly global::System.Type[] ______typeParameters0 = new global::System.Type[] { typeof(global::RenreTra.TransferModels.Requests.ProoveUserRightsRequest), typeof(global::System.String), typeof(global::System.Threading.CancellationToken) };

        /// <inheritdoc />
        async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<bool>> global::RenreTra.LocalData.Interfaces.Refit.IPersonUserApiClient.ProoveUserRightsAsync(global::RenreTra.TransferModels.Requests.ProoveUserRightsRequest prooveUserRightsRequest, global::System.String bearerToken, global::System.Threading.CancellationToken cancellationToken)
        {
            // This explicit interface implementation is reached when the object is used through
            // IPersonUserApiClient, and the public method above is reached when it is used through
            // the class type; both build the same request.
            var arguments = new object[] { prooveUserRightsRequest, bearerToken, cancellationToken };
            // Uses the same method name as the public overload, so both resolve to the same
            // interface method and send identical requests for identical arguments.
            var func = requestBuilder.BuildRestResultFuncForMethod("ProoveUserRightsAsync", ______typeParameters0 );
            var reqTask = ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<bool>>)func(Client, arguments));
            // An exception thrown by the request function, even one thrown synchronously, is
            // captured in this async method's task and rethrown to whoever awaits it.
            return await reqTask.ConfigureAwait(false);
        }

        /// <summary>
        /// Two String entries come first, for hashcode and bearer token, so only their position
        /// tells them apart.
        /// </summary>
        static readonly global::System.Type[] ______typeParameters1 = new global::System.Type[] { typeof(global::System.String), typeof(global::System.String), typeof(global::System.Threading.CancellationToken) };

        /// <inheritdoc cref="global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient&lt;global::RenreTra.TransferModels.DTOs.PersonUserDto&gt;.GetByIdAsync(global::System.String, global::System.String, global::System.Threading.CancellationToken)" />
        async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.PersonUserDto>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.PersonUserDto>.GetByIdAsync(global::System.String hashcode, global::System.String bearerToken, global::System.Threading.CancellationToken cancellationToken)
        {
            // hashcode must come before bearerToken: both are strings, so swapping them would
            // still match the method but would send the token as the identifier and the identifier
            // as the token.
            var arguments = new object[] { hashcode, bearerToken, cancellationToken };
            var func = requestBuilder.BuildRestResultFuncForMethod("GetByIdAsync", ______typeParameters1 );
            // The result is ApiResponse of PersonUserDto; with an ApiResponse return type Refit
            // reports a non-success status through the response object instead of throwing it from
            // this await.
            var reqTask = ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.PersonUserDto>>)func(Client, arguments));
            return await reqTask.ConfigureAwait(false);
        }

        /// <summary>
        /// The first entry is the DTO type itself, since CreateAsync sends a whole PersonUserDto as
        /// its body.
        /// </summary>
        static readonly global::System.Type[] ______typeParameters2 = new global::System.Type[] { typeof(global::RenreTra.TransferModels.DTOs.PersonUserDto), typeof(global::System.String), typeof(global::System.Threading.CancellationToken) };

        /// <inheritdoc cref="global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient&lt;global::RenreTra.TransferModels.DTOs.PersonUserDto&gt;.CreateAsync(global::RenreTra.TransferModels.DTOs.PersonUserDto, global::System.String, global::System.Threading.CancellationToken)" />
        async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.PersonUserDto>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.PersonUserDto>.CreateAsync(global::RenreTra.TransferModels.DTOs.PersonUserDto body, global::System.String bearerToken, global::System.Threading.CancellationToken cancellationToken)
        {
            // body is passed through unchanged; this method does not validate or copy it before
            // the request function reads it.
            var arguments = new object[] { body, bearerToken, cancellationToken };
            var func = requestBuilder.BuildRestResultFuncForMethod("CreateAsync", ______typeParameters2 );
            // Create is cast to ApiResponse of the DTO, unlike update, patch and delete, because
            // the interface declares that the created entity is read back from the response.
            var reqTask = ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.PersonUserDto>>)func(Client, arguments));
            return await reqTask.ConfigureAwait(false);
        }

        /// <summary>
        /// Update takes the same three parameter types as create; the method name string is what
        /// tells the two lookups apart.
        /// </summary>
        static readonly global::System.Type[] ______typeParameters3 = new global::System.Type[] { typeof(global::RenreTra.TransferModels.DTOs.PersonUserDto), typeof(global::System.String), typeof(global::System.Threading.CancellationToken) };

        /// <inheritdoc cref="global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient&lt;global::RenreTra.TransferModels.DTOs.PersonUserDto&gt;.UpdateAsync(global::RenreTra.TransferModels.DTOs.PersonUserDto, global::System.String, global::System.Threading.CancellationToken)" />
        async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.PersonUserDto>.UpdateAsync(global::RenreTra.TransferModels.DTOs.PersonUserDto body, global::System.String bearerToken, global::System.Threading.CancellationToken cancellationToken)
        {
            // The same DTO type as create is sent here; whether it replaces an existing record is
            // decided by the interface method this name resolves to.
            var arguments = new object[] { body, bearerToken, cancellationToken };
            var func = requestBuilder.BuildRestResultFuncForMethod("UpdateAsync", ______typeParameters3 );
            // Update returns ApiResponse of HttpResponseMessage, so callers inspect the status
            // code and content themselves instead of receiving a deserialized DTO.
            var reqTask = ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>>)func(Client, arguments));
            return await reqTask.ConfigureAwait(false);
        }

        /// <summary>
        /// Dictionary of String and object here is the same type as Dictionary of String and Object
        /// in the method signature, because object is the C# alias for System.Object, so the lookup
        /// matches.
        /// </summary>
        static readonly global::System.Type[] ______typeParameters4 = new global::System.Type[] { typeof(global::System.String), typeof(global::System.Collections.Generic.Dictionary<global::System.String, object>), typeof(global::System.String), typeof(global::System.Threading.CancellationToken) };

        /// <inheritdoc cref="global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient&lt;global::RenreTra.TransferModels.DTOs.PersonUserDto&gt;.PatchAsync(global::System.String, global::System.Collections.Generic.Dictionary&lt;System.String, object&gt;, global::System.String, global::System.Threading.CancellationToken)" />
        async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.PersonUserDto>.PatchAsync(global::System.String hashcode, global::System.Collections.Generic.Dictionary<global::System.String, global::System.Object> body, global::System.String bearerToken, global::System.Threading.CancellationToken cancellationToken)
        {
            // Patch has four arguments: the target hashcode, a dictionary of field names to new
            // values, the bearer token and the cancellation token, in the order the type array
            // lists them.
            var arguments = new object[] { hashcode, body, bearerToken, cancellationToken };
            var func = requestBuilder.BuildRestResultFuncForMethod("PatchAsync", ______typeParameters4 );
            // Like update, the patch result is left as the raw HttpResponseMessage wrapped in
            // ApiResponse.
            var reqTask = ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>>)func(Client, arguments));
            return await reqTask.ConfigureAwait(false);
        }

        /// <summary>
        /// Delete has the same parameter types as GetByIdAsync, so only the method name
        /// distinguishes the two lookups.
        /// </summary>
        static readonly global::System.Type[] ______typeParameters5 = new global::System.Type[] { typeof(global::System.String), typeof(global::System.String), typeof(global::System.Threading.CancellationToken) };

        /// <inheritdoc cref="global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient&lt;global::RenreTra.TransferModels.DTOs.PersonUserDto&gt;.DeleteAsync(global::System.String, global::System.String, global::System.Threading.CancellationToken)" />
        async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.PersonUserDto>.DeleteAsync(global::System.String hashcode, global::System.String bearerToken, global::System.Threading.CancellationToken cancellationToken)
        {
            // As with GetByIdAsync, hashcode and bearerToken are both strings, so their order here
            // is the only thing that keeps the identifier and the token apart.
            var arguments = new object[] { hashcode, bearerToken, cancellationToken };
            var func = requestBuilder.BuildRestResultFuncForMethod("DeleteAsync", ______typeParameters5 );
            // The cast target matches update and patch; a caller checks the wrapped response
            // status to learn whether the delete succeeded.
            var reqTask = ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>>)func(Client, arguments));
            return await reqTask.ConfigureAwait(false);
        }

        /// <summary>
        /// Seven entries: bearer token, Int32 start, Nullable Int32 limit, the list of
        /// SearchParameter filters, the orderBy string, the Boolean desc flag and the cancellation
        /// token.
        /// </summary>
        static readonly global::System.Type[] ______typeParameters6 = new global::System.Type[] { typeof(global::System.String), typeof(global::System.Int32), typeof(global::System.Nullable<global::System.Int32>), typeof(global::System.Collections.Generic.List<global::RenreTra.TransferModels.Requests.SearchParameter>), typeof(global::System.String), typeof(global::System.Boolean), typeof(global::System.Threading.CancellationToken) };

        /// <inheritdoc cref="global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient&lt;global::RenreTra.TransferModels.DTOs.PersonUserDto&gt;.SearchAsync(global::System.String, int, global::System.Nullable&lt;int&gt;, global::System.Collections.Generic.List&lt;global::RenreTra.TransferModels.Requests.SearchParameter&gt;, global::System.String, bool, global::System.Threading.CancellationToken)" />
        async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Collections.Generic.List<global::RenreTra.TransferModels.DTOs.PersonUserDto>>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.PersonUserDto>.SearchAsync(global::System.String bearerToken, global::System.Int32 start, global::System.Nullable<global::System.Int32> limit, global::System.Collections.Generic.List<global::RenreTra.TransferModels.Requests.SearchParameter> filter, global::System.String orderBy, global::System.Boolean desc, global::System.Threading.CancellationToken cancellationToken)
        {
            // Value-type arguments are boxed into the object array. For start 20, limit null and
            // desc true, the array is { bearerToken, 20, null, filter, orderBy, true,
            // cancellationToken }: a null Nullable int boxes to a null reference, not to a boxed
            // zero.
            var arguments = new object[] { bearerToken, start, limit, filter, orderBy, desc, cancellationToken };
            var func = requestBuilder.BuildRestResultFuncForMethod("SearchAsync", ______typeParameters6 );
            // A plain search is cast to ApiResponse of a List of PersonUserDto, with no paging
            // wrapper around the items.
            var reqTask = ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Collections.Generic.List<global::RenreTra.TransferModels.DTOs.PersonUserDto>>>)func(Client, arguments));
            return await reqTask.ConfigureAwait(false);
        }

        /// <summary>
        /// The same seven parameter types as SearchAsync; only the name string and the result type
        /// differ between the two methods.
        /// </summary>
        static readonly global::System.Type[] ______typeParameters7 = new global::System.Type[] { typeof(global::System.String), typeof(global::System.Int32), typeof(global::System.Nullable<global::System.Int32>), typeof(global::System.Collections.Generic.List<global::RenreTra.TransferModels.Requests.SearchParameter>), typeof(global::System.String), typeof(global::System.Boolean), typeof(global::System.Threading.CancellationToken) };

        /// <inheritdoc cref="global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient&lt;global::RenreTra.TransferModels.DTOs.PersonUserDto&gt;.PaginatedSearchAsync(global::System.String, int, global::System.Nullable&lt;int&gt;, global::System.Collections.Generic.List&lt;global::RenreTra.TransferModels.Requests.SearchParameter&gt;, global::System.String, bool, global::System.Threading.CancellationToken)" />
        async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.Responses.PaginatedSearchResponse<global::RenreTra.TransferModels.DTOs.PersonUserDto>>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.PersonUserDto>.PaginatedSearchAsync(global::System.String bearerToken, global::System.Int32 start, global::System.Nullable<global::System.Int32> limit, global::System.Collections.Generic.List<global::RenreTra.TransferModels.Requests.SearchParameter> filter, global::System.String orderBy, global::System.Boolean desc, global::System.Threading.CancellationToken cancellationToken)
        {
            // Arguments are packed in the same order as SearchAsync, so the two methods are called
            // in the same way and only their results differ.
            var arguments = new object[] { bearerToken, start, limit, filter, orderBy, desc, cancellationToken };
            // If this name string resolved to SearchAsync instead, the delegate would return a
            // task of List, and the cast on the next line would throw InvalidCastException,
            // because PaginatedSearchResponse is a different type.
            var func = requestBuilder.BuildRestResultFuncForMethod("PaginatedSearchAsync", ______typeParameters7 );
            // The result is wrapped in PaginatedSearchResponse of PersonUserDto instead of a bare
            // list.
            var reqTask = ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.Responses.PaginatedSearchResponse<global::RenreTra.TransferModels.DTOs.PersonUserDto>>>)func(Client, arguments));
            return await reqTask.ConfigureAwait(false);
        }
    }
#nullable restore
#nullable disable
    /// <inheritdoc />
    [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::RenreTra.LocalDataRefitInternalGenerated.Preserve]
    [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
    [global::System.Reflection.Obfuscation(Exclude=true)]
    class RenreTraLocalDataInterfacesRefitIPositionsApiClient : global::RenreTra.LocalData.Interfaces.Refit.IPositionsApiClient
    {
        /// <inheritdoc />
        public global::System.Net.Http.HttpClient Client { get; }
        /// <summary>
        /// Set only in the constructor and read by every API method in this class to obtain its
        /// request function.
        /// </summary>
        readonly global::Refit.IRequestBuilder requestBuilder;

        /// <inheritdoc />
        public RenreTraLocalDataInterfacesRefitIPositionsApiClient(global::System.Net.Http.HttpClient client, global::Refit.IRequestBuilder requestBuilder)
        {
            // The positions client keeps its HttpClient in the get-only Client property, so the
            // client cannot be swapped after construction.
            Client = client;
            // Every position call goes through this builder; passing a different IRequestBuilder
            // changes how all of this class's requests are built.
            this.requestBuilder = requestBuilder;
        }

        /// <summary>
        /// The first entry is CreateNewPositionRequest, which the method receives as
        /// newProcessRequest; the type, not the parameter name, is what the lookup compares.
        /// </summary>
        static readonly global::System.Type[] ______typeParameters = new global::System.Type[] { typeof(global::RenreTra.TransferModels.Requests.CreateNewPositionRequest), typeof(global::System.String), typeof(global::System.Threading.CancellationToken) };

        /// <inheritdoc cref="global::RenreTra.LocalData.Interfaces.Refit.IPositionsApiClient.CreateNewAsync(global::RenreTra.TransferModels.Requests.CreateNewPositionRequest, global::System.String, global::System.Threading.CancellationToken)" />
        public async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.PositionDto>> CreateNewAsync(global::RenreTra.TransferModels.Requests.CreateNewPositionRequest newProcessRequest, global::System.String bearerToken, global::System.Threading.CancellationToken cancellationToken)
        {
            // The cancellation token travels inside the argument array like any other value; Refit
            // finds it by its type and uses it for the send, so cancelling it ends the awaited
            // task as canceled.
            var arguments = new object[] { newProcessRequest, bearerToken, cancellationToken };
            // The name CreateNewAsync is the specific position endpoint, distinct from the generic
            // CreateAsync below, which takes a PositionDto.
            var func = requestBuilder.BuildRestResultFuncForMethod("CreateNewAsync", ______typeParameters );
            // The created position comes back as ApiResponse of PositionDto, the same result type
            // as the generic CreateAsync, although the request type differs.
            var reqTask = ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.PositionDto>>)func(Client, arguments));
            return await reqTask.ConfigureAwait(false);
        }

        /// <summary>
        /// Same entries as the public CreateNewAsync array; the explicit interface implementation
        /// below uses this copy.
        /// </summary>
        static readonly global::System.Type[] ______typeParameters0 = new global::System.Type[] { typeof(global::RenreTra.TransferModels.Requests.CreateNewPositionRequest), typeof(global::System.String), typeof(global::System.Threading.CancellationToken) };

        /// <inheritdoc />
        async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.PositionDto>> global::RenreTra.LocalData.Interfaces.Refit.IPositionsApiClient.CreateNewAsync(global::RenreTra.TransferModels.Requests.CreateNewPositionRequest newProcessRequest, global::System.String bearerToken, global::System.Threading.CancellationToken cancellationToken)
        {
            // This explicit implementation mirrors the public CreateNewAsync, so calls through
            // IPositionsApiClient and through the class send the same request.
            var arguments = new object[] { newProcessRequest, bearerToken, cancellationToken };
            var func = requestBuilder.BuildRestResultFuncForMethod("CreateNewAsync", ______typeParameters0 );
            var reqTask = ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.PositionDto>>)func(Client, arguments));
            // Awaiting without the captured context applies here as well, so this method is just
            // as safe to block on from a context-bound caller.
            return await reqTask.ConfigureAwait(false);
        }

        /// <summary>
        /// The GetByIdAsync signature for positions is identical to the person-user one; the
        /// interface's type argument, PositionDto, decides the result type, not this array.
        /// </summary>
        static readonly global::System.Type[] ______typeParameters1 = new global::System.Type[] { typeof(global::System.String), typeof(global::System.String), typeof(global::System.Threading.CancellationToken) };

        /// <inheritdoc cref="global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient&lt;global::RenreTra.TransferModels.DTOs.PositionDto&gt;.GetByIdAsync(global::System.String, global::System.String, global::System.Threading.CancellationToken)" />
        async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.PositionDto>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.PositionDto>.GetByIdAsync(global::System.String hashcode, global::System.String bearerToken, global::System.Threading.CancellationToken cancellationToken)
        {
            // A new argument array is allocated on every call, so concurrent calls on one instance
            // do not share argument state.
            var arguments = new object[] { hashcode, bearerToken, cancellationToken };
            var func = requestBuilder.BuildRestResultFuncForMethod("GetByIdAsync", ______typeParameters1 );
            // The result is cast to ApiResponse of PositionDto; when the status is not a success,
            // the content is not populated and the details are in the response's error.
            var reqTask = ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.PositionDto>>)func(Client, arguments));
            return await reqTask.ConfigureAwait(false);
        }

        /// <summary>
        /// The first entry is PositionDto, matching the IGenericCrudApiClient of PositionDto
        /// overload that this explicit implementation satisfies.
        /// </summary>
        static readonly global::System.Type[] ______typeParameters2 = new global::System.Type[] { typeof(global::RenreTra.TransferModels.DTOs.PositionDto), typeof(global::System.String), typeof(global::System.Threading.CancellationToken) };

        /// <inheritdoc cref="global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient&lt;global::RenreTra.TransferModels.DTOs.PositionDto&gt;.CreateAsync(global::RenreTra.TransferModels.DTOs.PositionDto, global::System.String, global::System.Threading.CancellationToken)" />
        async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.PositionDto>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.PositionDto>.CreateAsync(global::RenreTra.TransferModels.DTOs.PositionDto body, global::System.String bearerToken, global::System.Threading.CancellationToken cancellationToken)
        {
            // The whole position DTO is the body.
            var arguments = new object[] { body, bearerToken, cancellationToken };
            var func = requestBuilder.BuildRestResultFuncForMethod("CreateAsync", ______typeParameters2 );
            // Reading the created PositionDto back lets a caller see values filled in by the
            // server.
            var reqTask = ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.PositionDto>>)func(Client, arguments));
            return await reqTask.ConfigureAwait(false);
        }

        /// <summary>
        /// The array matches the create array entry for entry, so a mistyped method name could
        /// silently resolve to the other operation.
        /// </summary>
        static readonly global::System.Type[] ______typeParameters3 = new global::System.Type[] { typeof(global::RenreTra.TransferModels.DTOs.PositionDto), typeof(global::System.String), typeof(global::System.Threading.CancellationToken) };

        /// <inheritdoc cref="global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient&lt;global::RenreTra.TransferModels.DTOs.PositionDto&gt;.UpdateAsync(global::RenreTra.TransferModels.DTOs.PositionDto, global::System.String, global::System.Threading.CancellationToken)" />
        async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.PositionDto>.UpdateAsync(global::RenreTra.TransferModels.DTOs.PositionDto body, global::System.String bearerToken, global::System.Threading.CancellationToken cancellationToken)
        {
            // The update sends the full PositionDto, in contrast to PatchAsync, which sends only
            // selected fields.
            var arguments = new object[] { body, bearerToken, cancellationToken };
            var func = requestBuilder.BuildRestResultFuncForMethod("UpdateAsync", ______typeParameters3 );
            // The wrapped HttpResponseMessage holds the status and headers of the update response,
            // with no deserialized body.
            var reqTask = ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>>)func(Client, arguments));
            return await reqTask.ConfigureAwait(false);
        }

        /// <summary>
        /// The same four-entry patch signature as for person users; object and Object denote the
        /// same type here as well.
        /// </summary>
        static readonly global::System.Type[] ______typeParameters4 = new global::System.Type[] { typeof(global::System.String), typeof(global::System.Collections.Generic.Dictionary<global::System.String, object>), typeof(global::System.String), typeof(global::System.Threading.CancellationToken) };

        /// <inheritdoc cref="global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient&lt;global::RenreTra.TransferModels.DTOs.PositionDto&gt;.PatchAsync(global::System.String, global::System.Collections.Generic.Dictionary&lt;System.String, object&gt;, global::System.String, global::System.Threading.CancellationToken)" />
        async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.PositionDto>.PatchAsync(global::System.String hashcode, global::System.Collections.Generic.Dictionary<global::System.String, global::System.Object> body, global::System.String bearerToken, global::System.Threading.CancellationToken cancellationToken)
        {
            // An empty dictionary is passed on unchanged; this method adds no check for missing
            // keys or null values.
            var arguments = new object[] { hashcode, body, bearerToken, cancellationToken };
            var func = requestBuilder.BuildRestResultFuncForMethod("PatchAsync", ______typeParameters4 );
            // The cast target for patch is the same HttpResponseMessage wrapper as for update and
            // delete.
            var reqTask = ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>>)func(Client, arguments));
            return await reqTask.ConfigureAwait(false);
        }

        /// <summary>
        /// Delete for positions takes two strings and a token, the same as GetByIdAsync, so the
        /// name string decides which operation runs.
        /// </summary>
        static readonly global::System.Type[] ______typeParameters5 = new global::System.Type[] { typeof(global::System.String), typeof(global::System.String), typeof(global::System.Threading.CancellationToken) };

        /// <inheritdoc cref="global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient&lt;global::RenreTra.TransferModels.DTOs.PositionDto&gt;.DeleteAsync(global::System.String, global::System.String, global::System.Threading.CancellationToken)" />
        async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.PositionDto>.DeleteAsync(global::System.String hashcode, global::System.String bearerToken, global::System.Threading.CancellationToken cancellationToken)
        {
            // The order is hashcode, then bearerToken, matching the interface parameter order that
            // the type array encodes.
            var arguments = new object[] { hashcode, bearerToken, cancellationToken };
            var func = requestBuilder.BuildRestResultFuncForMethod("DeleteAsync", ______typeParameters5 );
            // Deleting a position yields only the wrapped HttpResponseMessage, so success must be
            // read from its status.
            var reqTask = ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>>)func(Client, arguments));
            return await reqTask.ConfigureAwait(false);
        }

        /// <summary>
        /// The search signature is shared across every IGenericCrudApiClient closed type shown
        /// here, so this array is the same one the other clients use.
        /// </summary>
        static readonly global::System.Type[] ______typeParameters6 = new global::System.Type[] { typeof(global::System.String), typeof(global::System.Int32), typeof(global::System.Nullable<global::System.Int32>), typeof(global::System.Collections.Generic.List<global::RenreTra.TransferModels.Requests.SearchParameter>), typeof(global::System.String), typeof(global::System.Boolean), typeof(global::System.Threading.CancellationToken) };

        /// <inheritdoc cref="global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient&lt;global::RenreTra.TransferModels.DTOs.PositionDto&gt;.SearchAsync(global::System.String, int, global::System.Nullable&lt;int&gt;, global::System.Collections.Generic.List&lt;global::RenreTra.TransferModels.Requests.SearchParameter&gt;, global::System.String, bool, global::System.Threading.CancellationToken)" />
        async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Collections.Generic.List<global::RenreTra.TransferModels.DTOs.PositionDto>>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.PositionDto>.SearchAsync(global::System.String bearerToken, global::System.Int32 start, global::System.Nullable<global::System.Int32> limit, global::System.Collections.Generic.List<global::RenreTra.TransferModels.Requests.SearchParameter> filter, global::System.String orderBy, global::System.Boolean desc, global::System.Threading.CancellationToken cancellationToken)
        {
            // desc is a bool boxed into the array; false is passed as a boxed false, not left out.
            var arguments = new object[] { bearerToken, start, limit, filter, orderBy, desc, cancellationToken };
            var func = requestBuilder.BuildRestResultFuncForMethod("SearchAsync", ______typeParameters6 );
            // The cast is to a List of PositionDto; an empty result is an empty list inside the
            // ApiResponse when the server returns one.
            var reqTask = ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Collections.Generic.List<global::RenreTra.TransferModels.DTOs.PositionDto>>>)func(Client, arguments));
            return await reqTask.ConfigureAwait(false);
        }

        /// <summary>
        /// The paginated search array repeats the search array; the two stay in step only if both
        /// interface methods keep identical parameter lists.
        /// </summary>
        static readonly global::System.Type[] ______typeParameters7 = new global::System.Type[] { typeof(global::System.String), typeof(global::System.Int32), typeof(global::System.Nullable<global::System.Int32>), typeof(global::System.Collections.Generic.List<global::RenreTra.TransferModels.Requests.SearchParameter>), typeof(global::System.String), typeof(global::System.Boolean), typeof(global::System.Threading.CancellationToken) };

        /// <inheritdoc cref="global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient&lt;global::RenreTra.TransferModels.DTOs.PositionDto&gt;.PaginatedSearchAsync(global::System.String, int, global::System.Nullable&lt;int&gt;, global::System.Collections.Generic.List&lt;global::RenreTra.TransferModels.Requests.SearchParameter&gt;, global::System.String, bool, global::System.Threading.CancellationToken)" />
        async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.Responses.PaginatedSearchResponse<global::RenreTra.TransferModels.DTOs.PositionDto>>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.PositionDto>.PaginatedSearchAsync(global::System.String bearerToken, global::System.Int32 start, global::System.Nullable<global::System.Int32> limit, global::System.Collections.Generic.List<global::RenreTra.TransferModels.Requests.SearchParameter> filter, global::System.String orderBy, global::System.Boolean desc, global::System.Threading.CancellationToken cancellationToken)
        {
            // Paging arguments are forwarded as given; negative start or limit values are not
            // checked here.
            var arguments = new object[] { bearerToken, start, limit, filter, orderBy, desc, cancellationToken };
            var func = requestBuilder.BuildRestResultFuncForMethod("PaginatedSearchAsync", ______typeParameters7 );
            // PaginatedSearchResponse of PositionDto is the cast target, so the interface method
            // this name resolves to must declare exactly that type.
            var reqTask = ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.Responses.PaginatedSearchResponse<global::RenreTra.TransferModels.DTOs.PositionDto>>>)func(Client, arguments));
            return await reqTask.ConfigureAwait(false);
        }
    }
#nullable restore
#nullable disable
    /// <inheritdoc />
    [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::RenreTra.LocalDataRefitInternalGenerated.Preserve]
    [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
    [global::System.Reflection.Obfuscation(Exclude=true)]
    partial class RenreTraLocalDataInterfacesRefitIPrintApiClient : global::RenreTra.LocalData.Interfaces.Refit.IPrintApiClient
    {
        /// <inheritdoc />
        public global::System.Net.Http.HttpClient Client { get; }
        /// <summary>
        /// The print client keeps its request builder in this readonly field, set once by the
        /// constructor.
        /// </summary>
        readonly global::Refit.IRequestBuilder requestBuilder;

        /// <inheritdoc />
        public RenreTraLocalDataInterfacesRefitIPrintApiClient(global::System.Net.Http.HttpClient client, global::Refit.IRequestBuilder requestBuilder)
        {
            // As in the other clients, the HttpClient given here is used for every print and
            // print-server request.
            Client = client;
            // Storing the builder is the only setup the print client performs; no request is built
            // until a method is called.
            this.requestBuilder = requestBuilder;
        }

        /// <inheritdoc cref="global::RenreTra.LocalData.Interfaces.Refit.IPrintApiClient.EnqueuePrintAsync(global::RenreTra.TransferModels.Requests.PrintQueueRequest, global::System.String, global::System.Threading.CancellationToken)" />
        public async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.String>> EnqueuePrintAsync(global::RenreTra.TransferModels.Requests.PrintQueueRequest printQueueRequest, global::System.String bearerToken, global::System.Threading.CancellationToken cancellationToken)
        {
            // The print request, bearer token and cancellation token are packed in the order of
            // the interface method, which the type array passed below must list as
            // PrintQueueRequest, String, CancellationToken.
            var arguments = new object[] { printQueueRequest, bearerToken, cancellationToken };
            // The type array named here must describe EnqueuePrintAsync's parameters for the
            // lookup to succeed.
            var func = requestBuilder.BuildRestResultFuncForMethod("EnqueuePrintAsync", ______typeParameters );
            // Enqueueing returns ApiResponse of String, so the response content is read as a
            // string, not as a DTO.
            var reqTask = ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.String>>)func(Client, arguments));
            // Faults from sending or reading the response surface when this await completes, not
            // when the method is called.
            return await reqTask.ConfigureAwait(false);
        }

        /// <inheritdoc />
        async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.String>> global::RenreTra.LocalData.Interfaces.Refit.IPrintApiClient.EnqueuePrintAsync(global::RenreTra.TransferModels.Requests.PrintQueueRequest printQueueRequest, global::System.String bearerToken, global::System.Threading.CancellationToken cancellationToken)
        {
            // The explicit IPrintApiClient implementation packs the same three arguments as the
            // public EnqueuePrintAsync.
            var arguments = new object[] { printQueueRequest, bearerToken, cancellationToken };
            // It uses the second EnqueuePrintAsync type array, which must hold the same entries as
            // the first so that both resolve to one method.
            var func = requestBuilder.BuildRestResultFuncForMethod("EnqueuePrintAsync", ______typeParameters0 );
            var reqTask = ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.String>>)func(Client, arguments));
            // Both EnqueuePrintAsync entry points return the same ApiResponse of String.
            return await reqTask.ConfigureAwait(false);
        }

        /// <inheritdoc cref="global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient&lt;global::RenreTra.TransferModels.DTOs.PrintServerDto&gt;.GetByIdAsync(global::System.String, global::System.String, global::System.Threading.CancellationToken)" />
        async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.PrintServerDto>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.PrintServerDto>.GetByIdAsync(global::System.String hashcode, global::System.String bearerToken, global::System.Threading.CancellationToken cancellationToken)
        {
            // The print-server lookup by id passes hashcode before bearerToken, the same order as
            // the other clients.
            var arguments = new object[] { hashcode, bearerToken, cancellationToken };
            var func = requestBuilder.BuildRestResultFuncForMethod("GetByIdAsync", ______typeParameters1 );
            // The cast target is ApiResponse of PrintServerDto, following the type argument of the
            // IGenericCrudApiClient being implemented.
            var reqTask = ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.PrintServerDto>>)func(Client, arguments));
            return await reqTask.ConfigureAwait(false);
        }

        /// <inheritdoc cref="global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient&lt;global::RenreTra.TransferModels.DTOs.PrintServerDto&gt;.CreateAsync(global::RenreTra.TransferModels.DTOs.PrintServerDto, global::System.String, global::System.Threading.CancellationToken)" />
        async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.PrintServerDto>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.PrintServerDto>.CreateAsync(global::RenreTra.TransferModels.DTOs.PrintServerDto body, global::System.String bearerToken, global::System.Threading.CancellationToken cancellationToken)
        {
            // Creating a print server sends a whole PrintServerDto as the first argument.
            var arguments = new object[] { body, bearerToken, cancellationToken };
            var func = requestBuilder.BuildRestResultFuncForMethod("CreateAsync", ______typeParameters2 );
            // The created PrintServerDto is read back inside the ApiResponse.
            var reqTask = ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.PrintServerDto>>)func(Client, arguments));
            return await reqTask.ConfigureAwait(false);
        }

        /// <inheritdoc cref="global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient&lt;global::RenreTra.TransferModels.DTOs.PrintServerDto&gt;.UpdateAsync(global::RenreTra.TransferModels.DTOs.PrintServerDto, global::System.String, global::System.Threading.CancellationToken)" />
        async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.PrintServerDto>.UpdateAsync(global::RenreTra.TransferModels.DTOs.PrintServerDto body, global::System.String bearerToken, global::System.Threading.CancellationToken cancellationToken)
        {
            // Update sends the full PrintServerDto, so every field is sent, not just changed ones.
            var arguments = new object[] { body, bearerToken, cancellationToken };
            var func = requestBuilder.BuildRestResultFuncForMethod("UpdateAsync", ______typeParameters3 );
            // Only the raw HttpResponseMessage is returned for the update.
            var reqTask = ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>>)func(Client, arguments));
            return await reqTask.ConfigureAwait(false);
        }

        /// <inheritdoc cref="global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient&lt;global::RenreTra.TransferModels.DTOs.PrintServerDto&gt;.PatchAsync(global::System.String, global::System.Collections.Generic.Dictionary&lt;System.String, object&gt;, global::System.String, global::System.Threading.CancellationToken)" />
        async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.PrintServerDto>.PatchAsync(global::System.String hashcode, global::System.Collections.Generic.Dictionary<global::System.String, global::System.Object> body, global::System.String bearerToken, global::System.Threading.CancellationToken cancellationToken)
        {
            // Patch for print servers takes the hashcode, the dictionary of field names to new
            // values, the token and the cancellation token, in that order.
            var arguments = new object[] { hashcode, body, bearerToken, cancellationToken };
            var func = requestBuilder.BuildRestResultFuncForMethod("PatchAsync", ______typeParameters4 );
            // The wrapped response gives the status of the patch.
            var reqTask = ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>>)func(Client, arguments));
            return await reqTask.ConfigureAwait(false);
        }

        /// <inheritdoc cref="global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient&lt;global::RenreTra.TransferModels.DTOs.PrintServerDto&gt;.DeleteAsync(global::System.String, global::System.String, global::System.Threading.CancellationToken)" />
        async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.PrintServerDto>.DeleteAsync(global::System.String hashcode, global::System.String bearerToken, global::System.Threading.CancellationToken cancellationToken)
        {
            // Delete uses the string-string-token layout, so the hashcode and token order must be
            // kept.
            var arguments = new object[] { hashcode, bearerToken, cancellationToken };
            var func = requestBuilder.BuildRestResultFuncForMethod("DeleteAsync", ______typeParameters5 );
            // A caller checks the wrapped response to see whether the print server was removed.
            var reqTask = ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>>)func(Client, arguments));
            return await reqTask.ConfigureAwait(false);
        }

        /// <inheritdoc cref="global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient&lt;global::RenreTra.TransferModels.DTOs.PrintServerDto&gt;.SearchAsync(global::System.String, int, global::System.Nullable&lt;int&gt;, global::System.Collections.Generic.List&lt;global::RenreTra.TransferModels.Requests.SearchParameter&gt;, global::System.String, bool, global::System.Threading.CancellationToken)" />
        async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Collections.Generic.List<global::RenreTra.TransferModels.DTOs.PrintServerDto>>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.PrintServerDto>.SearchAsync(global::System.String bearerToken, global::System.Int32 start, global::System.Nullable<global::System.Int32> limit, global::System.Collections.Generic.List<global::RenreTra.TransferModels.Requests.SearchParameter> filter, global::System.String orderBy, global::System.Boolean desc, global::System.Threading.CancellationToken cancellationToken)
        {
            // Search arguments are forwarded in the same order as the type array for search.
            var arguments = new object[] { bearerToken, start, limit, filter, orderBy, desc, cancellationToken };
            var func = requestBuilder.BuildRestResultFuncForMethod("SearchAsync", ______typeParameters6 );
            // Print-server search results arrive as a List of PrintServerDto.
            var reqTask = ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Collections.Generic.List<global::RenreTra.TransferModels.DTOs.PrintServerDto>>>)func(Client, arguments));
            return await reqTask.ConfigureAwait(false);
        }

        /// <inheritdoc cref="global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient&lt;global::RenreTra.TransferModels.DTOs.PrintServerDto&gt;.PaginatedSearchAsync(global::System.String, int, global::System.Nullable&lt;int&gt;, global::System.Collections.Generic.List&lt;global::RenreTra.TransferModels.Requests.SearchParameter&gt;, global::System.String, bool, global::System.Threading.CancellationToken)" />
        async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.Responses.PaginatedSearchResponse<global::RenreTra.TransferModels.DTOs.PrintServerDto>>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.PrintServerDto>.PaginatedSearchAsync(global::System.String bearerToken, global::System.Int32 start, global::System.Nullable<global::System.Int32> limit, global::System.Collections.Generic.List<global::RenreTra.TransferModels.Requests.SearchParameter> filter, global::System.String orderBy, global::System.Boolean desc, global::System.Threading.CancellationToken cancellationToken)
        {
            // Paginated search packs the same seven arguments as plain search; only the method
            // name below selects the paged variant.
            var arguments = new object[] { bearerToken, start, limit, filter, orderBy, desc, cancellationToken };
            var func = requestBuilder.BuildRestResultFuncForMethod("PaginatedSearchAsync", ______typeParameters7 );
            // The paged print-server result is cast to PaginatedSearchResponse of PrintServerDto,
            // which must match the interface declaration exactly.
            var reqTask = ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.Responses.PaginatedSearchResponse<global::RenreTra.TransferModels.DTOs.PrintServerDto>>>)func(Client, arguments));
            // As with every method here, awaiting without the captured context keeps the
            // continuation off the caller's synchronization context.
            return await reqTask.ConfigureAwait(false);
        }
    }
#nullable restore
}
