/*
 * Provides HTTP client classes for the Refit interfaces that handle accounts, article groups and
 * article location protocols. It also holds parameter-type tables for the time-tracking preset
 * client and the two fields of the article location protocol entry client. Each implemented method
 * takes the same path: it packs its arguments into an object array in declared order, asks the
 * injected IRequestBuilder for the request function stored under the method name and a static
 * parameter-type array, runs that function against the stored HttpClient, and casts the returned
 * task to the exact ApiResponse type before awaiting it. The HttpClient and request builder are
 * set once per instance, while the type arrays are static and shared by all instances of a class.
 */
using Refit;

#pragma warning disable
namespace Refit.Implementation
{
    internal static partial class Generated
    {
        private partial class RenreTraLocalDataInterfacesRefitITimeTrackingPresetApiClient : global::RenreTra.LocalData.Interfaces.Refit.ITimeTrackingPresetApiClient
        {
            /// <summary>
            /// Parameter types for the time-tracking preset client, in declared order: two strings
            /// and a CancellationToken. Refit picks an interface method by its name plus this list,
            /// so the entries must follow the method's parameter order exactly; swapping two
            /// entries would describe a different signature.
            /// </summary>
            static readonly global::System.Type[] ______typeParameters = new global::System.Type[]{
                typeof(global::System.String),
                typeof(global::System.String),
                typeof(global::System.Threading.CancellationToken),
            };

            /// <summary>
            /// Two entries only, a CreateNewTimeTrackingPresetRequest and a string, with no
            /// CancellationToken, so this list can only match a method with exactly those two
            /// parameters in this order.
            /// </summary>
            static readonly global::System.Type[] ______typeParameters0 = new global::System.Type[]{
                typeof(global::RenreTra.TransferModels.Requests.CreateNewTimeTrackingPresetRequest),
                typeof(global::System.String),
            };

            /// <summary>
            /// Same content as ______typeParameters, but held in its own array, so editing one
            /// method's list leaves the others untouched.
            /// </summary>
            static readonly global::System.Type[] ______typeParameters1 = new global::System.Type[]{
                typeof(global::System.String),
                typeof(global::System.String),
                typeof(global::System.Threading.CancellationToken),
            };

            /// <summary>
            /// Identical to ______typeParameters0; when two lists are equal, only the method name
            /// passed with them tells the builder which method is meant.
            /// </summary>
            static readonly global::System.Type[] ______typeParameters2 = new global::System.Type[]{
                typeof(global::RenreTra.TransferModels.Requests.CreateNewTimeTrackingPresetRequest),
                typeof(global::System.String),
            };

            /// <summary>
            /// Another string, string, CancellationToken list, the same shape as the lookups for
            /// the hashcode-based methods of the other clients below.
            /// </summary>
            static readonly global::System.Type[] ______typeParameters3 = new global::System.Type[]{
                typeof(global::System.String),
                typeof(global::System.String),
                typeof(global::System.Threading.CancellationToken),
            };

            /// <summary>
            /// Starts with a TimeTrackingPresetDto, followed by a string and a CancellationToken,
            /// matching a signature that takes the DTO as its first parameter.
            /// </summary>
            static readonly global::System.Type[] ______typeParameters4 = new global::System.Type[]{
                typeof(global::RenreTra.TransferModels.DTOs.TimeTrackingPresetDto),
                typeof(global::System.String),
                typeof(global::System.Threading.CancellationToken),
            };

            /// <summary>
            /// Same three types as ______typeParameters4; as with the Create and Update pairs of
            /// the other clients, the method name is the only thing that tells these two lookups
            /// apart.
            /// </summary>
            static readonly global::System.Type[] ______typeParameters5 = new global::System.Type[]{
                typeof(global::RenreTra.TransferModels.DTOs.TimeTrackingPresetDto),
                typeof(global::System.String),
                typeof(global::System.Threading.CancellationToken),
            };

            /// <summary>
            /// Four entries, string, Dictionary&lt;string, object&gt;, string, CancellationToken,
            /// the same layout as the PatchAsync lists of the other clients.
            /// </summary>
            static readonly global::System.Type[] ______typeParameters6 = new global::System.Type[]{
                typeof(global::System.String),
                typeof(global::System.Collections.Generic.Dictionary<global::System.String, global::System.Object>),
                typeof(global::System.String),
                typeof(global::System.Threading.CancellationToken),
            };

            /// <summary>
            /// Third string, string, CancellationToken list in this class; each method keeps its
            /// own array even when the content repeats.
            /// </summary>
            static readonly global::System.Type[] ______typeParameters7 = new global::System.Type[]{
                typeof(global::System.String),
                typeof(global::System.String),
                typeof(global::System.Threading.CancellationToken),
            };

            /// <summary>
            /// Seven entries in the same order as the SearchAsync lists of the other clients. The
            /// int and the Nullable&lt;int&gt; are distinct types, so swapping them would no longer
            /// match a signature where the nullable one comes second.
            /// </summary>
            static readonly global::System.Type[] ______typeParameters8 = new global::System.Type[]{
                typeof(global::System.String),
                typeof(global::System.Int32),
                typeof(global::System.Nullable<global::System.Int32>),
                typeof(global::System.Collections.Generic.List<global::RenreTra.TransferModels.Requests.SearchParameter>),
                typeof(global::System.String),
                typeof(global::System.Boolean),
                typeof(global::System.Threading.CancellationToken),
            };

            /// <summary>
            /// Identical to ______typeParameters8, mirroring the SearchAsync and
            /// PaginatedSearchAsync pairs below, which share a parameter list and differ only in
            /// name and return type.
            /// </summary>
            static readonly global::System.Type[] ______typeParameters9 = new global::System.Type[]{
                typeof(global::System.String),
                typeof(global::System.Int32),
                typeof(global::System.Nullable<global::System.Int32>),
                typeof(global::System.Collections.Generic.List<global::RenreTra.TransferModels.Requests.SearchParameter>),
                typeof(global::System.String),
                typeof(global::System.Boolean),
                typeof(global::System.Threading.CancellationToken),
            };
        }
    }

    internal static partial class Generated
    {
        /// <inheritdoc />
        [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverageAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [RenreTra.LocalDataRefitInternalGenerated.Preserve]
        [global::System.Reflection.Obfuscation(Exclude=true)] 
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        private class RenreTraLocalDataInterfacesRefitIAccountApiClient : global::RenreTra.LocalData.Interfaces.Refit.IAccountApiClient
        {
            /// <inheritdoc />
            public global::System.Net.Http.HttpClient Client { get; }
            /// <summary>
            /// Turns a method name plus parameter types into a delegate that builds and sends the
            /// request. It is readonly, so the instance given to the constructor is the one every
            /// call uses.
            /// </summary>
            readonly IRequestBuilder requestBuilder;

            /// <summary>
            /// Both dependencies are stored as given. If requestBuilder is null, nothing fails
            /// here; the first method call throws a NullReferenceException when it calls
            /// BuildRestResultFuncForMethod.
            /// </summary>
            public RenreTraLocalDataInterfacesRefitIAccountApiClient(global::System.Net.Http.HttpClient client, IRequestBuilder requestBuilder)
            {
                // Client is a getter-only property, so callers can read the HttpClient but cannot
                // replace it after construction; every request of this instance goes through it.
                Client = client;
                this.requestBuilder = requestBuilder;
            }

            /// <summary>
            /// Lookup key for GetByIdAsync: hashcode, bearerToken, cancellationToken. The array
            /// without a suffix belongs to the first method, and the numbered arrays after it are
            /// offset by one: ______typeParameters0 goes with CreateAsync, 1 with UpdateAsync, and
            /// so on up to 5 for PaginatedSearchAsync.
            /// </summary>
            static readonly global::System.Type[] ______typeParameters = new global::System.Type[]{
                typeof(global::System.String),
                typeof(global::System.String),
                typeof(global::System.Threading.CancellationToken),
            };

            /// <summary>
            /// Explicit implementation of IGenericCrudApiClient&lt;AccountDto&gt;, so this method
            /// can be reached only through a reference of that interface type, not through a
            /// variable of this class.
            /// </summary>
            async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.AccountDto>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.AccountDto>.GetByIdAsync(
                global::System.String hashcode,
                global::System.String bearerToken,
                global::System.Threading.CancellationToken cancellationToken
            )
            {
                // The order must match both the interface parameters and ______typeParameters,
                // because Refit binds these values to the request by position. The
                // CancellationToken travels in the same array as the other values.
                var ____arguments = new object[]{hashcode, bearerToken, cancellationToken};
                // The builder is asked on every call. It resolves the interface method named
                // GetByIdAsync whose parameter list equals ______typeParameters and returns a
                // delegate taking the HttpClient and the argument array.
                var ____func = requestBuilder.BuildRestResultFuncForMethod(
                    "GetByIdAsync",
                    ______typeParameters
                );
                // The delegate is typed to return object, so the cast must name the exact
                // Task<ApiResponse<AccountDto>> the request produces; any other type throws
                // InvalidCastException. ConfigureAwait(false) lets the rest of the method resume
                // on any thread instead of the caller's synchronization context.
                var ____result = await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.AccountDto>>)____func(Client, ____arguments)).ConfigureAwait(false);
                // With ApiResponse as the return type, Refit reports a non-success status through
                // the response object instead of throwing, so callers have to check it before
                // using the content.
                return ____result;
            }

            /// <summary>
            /// Lookup key for CreateAsync: the AccountDto body first, then bearerToken and
            /// cancellationToken.
            /// </summary>
            static readonly global::System.Type[] ______typeParameters0 = new global::System.Type[]{
                typeof(global::RenreTra.TransferModels.DTOs.AccountDto),
                typeof(global::System.String),
                typeof(global::System.Threading.CancellationToken),
            };

            /// <summary>
            /// Returns ApiResponse&lt;AccountDto&gt;, so Refit deserializes the reply body into an
            /// AccountDto. UpdateAsync, below, returns the raw HttpResponseMessage instead.
            /// </summary>
            async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.AccountDto>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.AccountDto>.CreateAsync(
                global::RenreTra.TransferModels.DTOs.AccountDto body,
                global::System.String bearerToken,
                global::System.Threading.CancellationToken cancellationToken
            )
            {
                // The body takes slot 0 to line up with the first entry of ______typeParameters0.
                var ____arguments = new object[]{body, bearerToken, cancellationToken};
                // The method name string is part of the key. Create and Update share the same type
                // list, so passing the wrong name here would send this call through the other
                // method's definition.
                var ____func = requestBuilder.BuildRestResultFuncForMethod(
                    "CreateAsync",
                    ______typeParameters0
                );
                // The cast names AccountDto as the content type, matching the declared return type
                // of this method.
                var ____result = await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.AccountDto>>)____func(Client, ____arguments)).ConfigureAwait(false);
                return ____result;
            }

            /// <summary>
            /// Same three types as ______typeParameters0. The two lookups differ only in the name
            /// string, so "CreateAsync" and "UpdateAsync" must stay paired with their own methods.
            /// </summary>
            static readonly global::System.Type[] ______typeParameters1 = new global::System.Type[]{
                typeof(global::RenreTra.TransferModels.DTOs.AccountDto),
                typeof(global::System.String),
                typeof(global::System.Threading.CancellationToken),
            };

            /// <summary>
            /// Wraps an HttpResponseMessage instead of a DTO, so the caller receives the status and
            /// headers of the reply with no typed body.
            /// </summary>
            async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.AccountDto>.UpdateAsync(
                global::RenreTra.TransferModels.DTOs.AccountDto body,
                global::System.String bearerToken,
                global::System.Threading.CancellationToken cancellationToken
            )
            {
                // Same slot order as CreateAsync, body first.
                var ____arguments = new object[]{body, bearerToken, cancellationToken};
                var ____func = requestBuilder.BuildRestResultFuncForMethod(
                    "UpdateAsync",
                    ______typeParameters1
                );
                // The cast uses HttpResponseMessage as the content type, unlike CreateAsync, which
                // uses the DTO.
                var ____result = await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>>)____func(Client, ____arguments)).ConfigureAwait(false);
                return ____result;
            }

            /// <summary>
            /// Lookup key for PatchAsync: hashcode, the Dictionary&lt;string, object&gt; body,
            /// bearerToken and cancellationToken, four entries in that order.
            /// </summary>
            static readonly global::System.Type[] ______typeParameters2 = new global::System.Type[]{
                typeof(global::System.String),
                typeof(global::System.Collections.Generic.Dictionary<global::System.String, global::System.Object>),
                typeof(global::System.String),
                typeof(global::System.Threading.CancellationToken),
            };

            /// <summary>
            /// The body is a Dictionary&lt;string, object&gt; rather than a full AccountDto, so it
            /// carries whatever name/value pairs the caller supplies.
            /// </summary>
            async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.AccountDto>.PatchAsync(
                global::System.String hashcode,
                global::System.Collections.Generic.Dictionary<global::System.String, global::System.Object> body,
                global::System.String bearerToken,
                global::System.Threading.CancellationToken cancellationToken
            )
            {
                // Four values in the order of ______typeParameters2. The dictionary is placed in
                // the array as is; this method does not read or copy its entries.
                var ____arguments = new object[]{hashcode, body, bearerToken, cancellationToken};
                var ____func = requestBuilder.BuildRestResultFuncForMethod(
                    "PatchAsync",
                    ______typeParameters2
                );
                // As with UpdateAsync and DeleteAsync, the reply comes back as
                // ApiResponse<HttpResponseMessage>.
                var ____result = await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>>)____func(Client, ____arguments)).ConfigureAwait(false);
                return ____result;
            }

            /// <summary>
            /// Same string, string, CancellationToken list as GetByIdAsync. DeleteAsync is told
            /// apart only by its name.
            /// </summary>
            static readonly global::System.Type[] ______typeParameters3 = new global::System.Type[]{
                typeof(global::System.String),
                typeof(global::System.String),
                typeof(global::System.Threading.CancellationToken),
            };

            /// <summary>
            /// Takes the same inputs as GetByIdAsync but yields
            /// ApiResponse&lt;HttpResponseMessage&gt;, so no AccountDto is read back.
            /// </summary>
            async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.AccountDto>.DeleteAsync(
                global::System.String hashcode,
                global::System.String bearerToken,
                global::System.Threading.CancellationToken cancellationToken
            )
            {
                // hashcode stays in slot 0, matching the first entry of ______typeParameters3.
                var ____arguments = new object[]{hashcode, bearerToken, cancellationToken};
                var ____func = requestBuilder.BuildRestResultFuncForMethod(
                    "DeleteAsync",
                    ______typeParameters3
                );
                // The cast must agree with the HttpResponseMessage return type declared above.
                var ____result = await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>>)____func(Client, ____arguments)).ConfigureAwait(false);
                return ____result;
            }

            /// <summary>
            /// Lookup key for SearchAsync: string, int, Nullable&lt;int&gt;,
            /// List&lt;SearchParameter&gt;, string, bool and CancellationToken, seven entries in
            /// parameter order.
            /// </summary>
            static readonly global::System.Type[] ______typeParameters4 = new global::System.Type[]{
                typeof(global::System.String),
                typeof(global::System.Int32),
                typeof(global::System.Nullable<global::System.Int32>),
                typeof(global::System.Collections.Generic.List<global::RenreTra.TransferModels.Requests.SearchParameter>),
                typeof(global::System.String),
                typeof(global::System.Boolean),
                typeof(global::System.Threading.CancellationToken),
            };

            /// <summary>
            /// Returns the matches as a plain List&lt;AccountDto&gt;. Apart from the name, that
            /// return type is the only difference in signature from PaginatedSearchAsync below.
            /// </summary>
            async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Collections.Generic.List<global::RenreTra.TransferModels.DTOs.AccountDto>>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.AccountDto>.SearchAsync(
                global::System.String bearerToken,
                global::System.Int32 start,
                global::System.Nullable<global::System.Int32> limit,
                global::System.Collections.Generic.List<global::RenreTra.TransferModels.Requests.SearchParameter> filter,
                global::System.String orderBy,
                global::System.Boolean desc,
                global::System.Threading.CancellationToken cancellationToken
            )
            {
                // Value types are boxed into the array. With start 20, limit null and desc false,
                // the array holds {bearerToken, 20, null, filter, orderBy, false,
                // cancellationToken}, because a null int? boxes to a null reference and that slot
                // carries no number.
                var ____arguments = new object[]{bearerToken, start, limit, filter, orderBy, desc, cancellationToken};
                // Resolved by the name "SearchAsync" together with the seven-entry list
                // ______typeParameters4.
                var ____func = requestBuilder.BuildRestResultFuncForMethod(
                    "SearchAsync",
                    ______typeParameters4
                );
                // The cast names List<AccountDto> as the content type.
                var ____result = await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Collections.Generic.List<global::RenreTra.TransferModels.DTOs.AccountDto>>>)____func(Client, ____arguments)).ConfigureAwait(false);
                return ____result;
            }

            /// <summary>
            /// Same seven types as ______typeParameters4; PaginatedSearchAsync is told apart by its
            /// name only.
            /// </summary>
            static readonly global::System.Type[] ______typeParameters5 = new global::System.Type[]{
                typeof(global::System.String),
                typeof(global::System.Int32),
                typeof(global::System.Nullable<global::System.Int32>),
                typeof(global::System.Collections.Generic.List<global::RenreTra.TransferModels.Requests.SearchParameter>),
                typeof(global::System.String),
                typeof(global::System.Boolean),
                typeof(global::System.Threading.CancellationToken),
            };

            /// <summary>
            /// Same parameters as SearchAsync, but the result is wrapped in
            /// PaginatedSearchResponse&lt;AccountDto&gt; instead of a bare list.
            /// </summary>
            async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.Responses.PaginatedSearchResponse<global::RenreTra.TransferModels.DTOs.AccountDto>>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.AccountDto>.PaginatedSearchAsync(
                global::System.String bearerToken,
                global::System.Int32 start,
                global::System.Nullable<global::System.Int32> limit,
                global::System.Collections.Generic.List<global::RenreTra.TransferModels.Requests.SearchParameter> filter,
                global::System.String orderBy,
                global::System.Boolean desc,
                global::System.Threading.CancellationToken cancellationToken
            )
            {
                // Built exactly like SearchAsync's array, so a caller can switch between the two
                // methods without reordering anything.
                var ____arguments = new object[]{bearerToken, start, limit, filter, orderBy, desc, cancellationToken};
                var ____func = requestBuilder.BuildRestResultFuncForMethod(
                    "PaginatedSearchAsync",
                    ______typeParameters5
                );
                // The cast must name PaginatedSearchResponse<AccountDto>; using the List type from
                // SearchAsync here would throw InvalidCastException.
                var ____result = await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.Responses.PaginatedSearchResponse<global::RenreTra.TransferModels.DTOs.AccountDto>>>)____func(Client, ____arguments)).ConfigureAwait(false);
                return ____result;
            }
        }
    }

    internal static partial class Generated
    {
        /// <inheritdoc />
        [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverageAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [RenreTra.LocalDataRefitInternalGenerated.Preserve]
        [global::System.Reflection.Obfuscation(Exclude=true)] 
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        private class RenreTraLocalDataInterfacesRefitIArticleGroupApiClient : global::RenreTra.LocalData.Interfaces.Refit.IArticleGroupApiClient
        {
            /// <inheritdoc />
            public global::System.Net.Http.HttpClient Client { get; }
            /// <summary>
            /// Request builder for the article group client. It is readonly and shared by all seven
            /// methods of this instance.
            /// </summary>
            readonly IRequestBuilder requestBuilder;

            /// <summary>
            /// Same constructor shape as the account client: an HttpClient and an IRequestBuilder,
            /// stored unchanged for every later call.
            /// </summary>
            public RenreTraLocalDataInterfacesRefitIArticleGroupApiClient(global::System.Net.Http.HttpClient client, IRequestBuilder requestBuilder)
            {
                // Every request of this instance is sent through this HttpClient, so its settings
                // apply to all seven methods.
                Client = client;
                this.requestBuilder = requestBuilder;
            }

            /// <summary>
            /// Lookup key for GetByIdAsync of the article group client. It is a separate static
            /// array from the account client's because each nested class holds its own static
            /// fields.
            /// </summary>
            static readonly global::System.Type[] ______typeParameters = new global::System.Type[]{
                typeof(global::System.String),
                typeof(global::System.String),
                typeof(global::System.Threading.CancellationToken),
            };

            /// <summary>
            /// Explicit implementation of IGenericCrudApiClient&lt;ArticleGroupDto&gt;; it is
            /// reached only through that interface.
            /// </summary>
            async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.ArticleGroupDto>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ArticleGroupDto>.GetByIdAsync(
                global::System.String hashcode,
                global::System.String bearerToken,
                global::System.Threading.CancellationToken cancellationToken
            )
            {
                // hashcode, bearerToken and cancellationToken in declared order, matching
                // ______typeParameters.
                var ____arguments = new object[]{hashcode, bearerToken, cancellationToken};
                // Each call asks the builder again with the same name and array, so the lookup
                // inputs are fixed for the lifetime of the class.
                var ____func = requestBuilder.BuildRestResultFuncForMethod(
                    "GetByIdAsync",
                    ______typeParameters
                );
                // Casts to Task<ApiResponse<ArticleGroupDto>> before awaiting;
                // ConfigureAwait(false) avoids resuming on the caller's context.
                var ____result = await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.ArticleGroupDto>>)____func(Client, ____arguments)).ConfigureAwait(false);
                return ____result;
            }

            /// <summary>
            /// Lookup key for CreateAsync: an ArticleGroupDto, then a string and a
            /// CancellationToken.
            /// </summary>
            static readonly global::System.Type[] ______typeParameters0 = new global::System.Type[]{
                typeof(global::RenreTra.TransferModels.DTOs.ArticleGroupDto),
                typeof(global::System.String),
                typeof(global::System.Threading.CancellationToken),
            };

            /// <summary>
            /// Returns the created entity as ApiResponse&lt;ArticleGroupDto&gt;, with the reply
            /// body deserialized into the DTO type.
            /// </summary>
            async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.ArticleGroupDto>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ArticleGroupDto>.CreateAsync(
                global::RenreTra.TransferModels.DTOs.ArticleGroupDto body,
                global::System.String bearerToken,
                global::System.Threading.CancellationToken cancellationToken
            )
            {
                // Body first, so slot 0 lines up with the ArticleGroupDto entry of
                // ______typeParameters0.
                var ____arguments = new object[]{body, bearerToken, cancellationToken};
                var ____func = requestBuilder.BuildRestResultFuncForMethod(
                    "CreateAsync",
                    ______typeParameters0
                );
                // The cast to the DTO response type must match the declared return type of
                // CreateAsync.
                var ____result = await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.ArticleGroupDto>>)____func(Client, ____arguments)).ConfigureAwait(false);
                return ____result;
            }

            /// <summary>
            /// Equal to ______typeParameters0 in content; only the "UpdateAsync" name string
            /// separates the two lookups.
            /// </summary>
            static readonly global::System.Type[] ______typeParameters1 = new global::System.Type[]{
                typeof(global::RenreTra.TransferModels.DTOs.ArticleGroupDto),
                typeof(global::System.String),
                typeof(global::System.Threading.CancellationToken),
            };

            /// <summary>
            /// Returns ApiResponse&lt;HttpResponseMessage&gt;, so the caller gets the raw reply
            /// rather than an ArticleGroupDto.
            /// </summary>
            async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ArticleGroupDto>.UpdateAsync(
                global::RenreTra.TransferModels.DTOs.ArticleGroupDto body,
                global::System.String bearerToken,
                global::System.Threading.CancellationToken cancellationToken
            )
            {
                // Same slot order as CreateAsync, body first.
                var ____arguments = new object[]{body, bearerToken, cancellationToken};
                var ____func = requestBuilder.BuildRestResultFuncForMethod(
                    "UpdateAsync",
                    ______typeParameters1
                );
                // Awaited with ConfigureAwait(false), like every other call in this class.
                var ____result = await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>>)____func(Client, ____arguments)).ConfigureAwait(false);
                return ____result;
            }

            /// <summary>
            /// Four entries for PatchAsync, with the Dictionary&lt;string, object&gt; body second,
            /// after hashcode.
            /// </summary>
            static readonly global::System.Type[] ______typeParameters2 = new global::System.Type[]{
                typeof(global::System.String),
                typeof(global::System.Collections.Generic.Dictionary<global::System.String, global::System.Object>),
                typeof(global::System.String),
                typeof(global::System.Threading.CancellationToken),
            };

            /// <summary>
            /// Sends a name/value dictionary instead of a full ArticleGroupDto, together with the
            /// hashcode that comes first.
            /// </summary>
            async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ArticleGroupDto>.PatchAsync(
                global::System.String hashcode,
                global::System.Collections.Generic.Dictionary<global::System.String, global::System.Object> body,
                global::System.String bearerToken,
                global::System.Threading.CancellationToken cancellationToken
            )
            {
                // Order hashcode, body, bearerToken, cancellationToken; moving body to slot 0
                // would no longer match ______typeParameters2.
                var ____arguments = new object[]{hashcode, body, bearerToken, cancellationToken};
                var ____func = requestBuilder.BuildRestResultFuncForMethod(
                    "PatchAsync",
                    ______typeParameters2
                );
                // The reply is an HttpResponseMessage wrapped in ApiResponse, so a non-success
                // status shows up in the response rather than as an exception.
                var ____result = await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>>)____func(Client, ____arguments)).ConfigureAwait(false);
                return ____result;
            }

            /// <summary>
            /// Same list as ______typeParameters, used for DeleteAsync. For example, a call to
            /// DeleteAsync resolves "DeleteAsync" with this array (index 3) and never the
            /// suffix-less one.
            /// </summary>
            static readonly global::System.Type[] ______typeParameters3 = new global::System.Type[]{
                typeof(global::System.String),
                typeof(global::System.String),
                typeof(global::System.Threading.CancellationToken),
            };

            /// <summary>
            /// Same inputs as GetByIdAsync; the result carries no ArticleGroupDto.
            /// </summary>
            async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ArticleGroupDto>.DeleteAsync(
                global::System.String hashcode,
                global::System.String bearerToken,
                global::System.Threading.CancellationToken cancellationToken
            )
            {
                // hashcode goes in slot 0, bearerToken in slot 1 and the token last.
                var ____arguments = new object[]{hashcode, bearerToken, cancellationToken};
                var ____func = requestBuilder.BuildRestResultFuncForMethod(
                    "DeleteAsync",
                    ______typeParameters3
                );
                // The cast must stay on HttpResponseMessage to agree with the declared return
                // type.
                var ____result = await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>>)____func(Client, ____arguments)).ConfigureAwait(false);
                return ____result;
            }

            /// <summary>
            /// Seven-entry key for SearchAsync; int and Nullable&lt;int&gt; sit in slots 1 and 2
            /// respectively.
            /// </summary>
            static readonly global::System.Type[] ______typeParameters4 = new global::System.Type[]{
                typeof(global::System.String),
                typeof(global::System.Int32),
                typeof(global::System.Nullable<global::System.Int32>),
                typeof(global::System.Collections.Generic.List<global::RenreTra.TransferModels.Requests.SearchParameter>),
                typeof(global::System.String),
                typeof(global::System.Boolean),
                typeof(global::System.Threading.CancellationToken),
            };

            /// <summary>
            /// Returns a plain List&lt;ArticleGroupDto&gt;, without the pagination wrapper that
            /// PaginatedSearchAsync adds.
            /// </summary>
            async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Collections.Generic.List<global::RenreTra.TransferModels.DTOs.ArticleGroupDto>>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ArticleGroupDto>.SearchAsync(
                global::System.String bearerToken,
                global::System.Int32 start,
                global::System.Nullable<global::System.Int32> limit,
                global::System.Collections.Generic.List<global::RenreTra.TransferModels.Requests.SearchParameter> filter,
                global::System.String orderBy,
                global::System.Boolean desc,
                global::System.Threading.CancellationToken cancellationToken
            )
            {
                // start is boxed as an int. limit keeps its value if set, so limit 50 becomes a
                // boxed 50, while a null limit becomes a null slot.
                var ____arguments = new object[]{bearerToken, start, limit, filter, orderBy, desc, cancellationToken};
                var ____func = requestBuilder.BuildRestResultFuncForMethod(
                    "SearchAsync",
                    ______typeParameters4
                );
                // The cast names List<ArticleGroupDto> as the content type.
                var ____result = await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Collections.Generic.List<global::RenreTra.TransferModels.DTOs.ArticleGroupDto>>>)____func(Client, ____arguments)).ConfigureAwait(false);
                return ____result;
            }

            /// <summary>
            /// Identical to ______typeParameters4; only the method name separates the paginated
            /// lookup.
            /// </summary>
            static readonly global::System.Type[] ______typeParameters5 = new global::System.Type[]{
                typeof(global::System.String),
                typeof(global::System.Int32),
                typeof(global::System.Nullable<global::System.Int32>),
                typeof(global::System.Collections.Generic.List<global::RenreTra.TransferModels.Requests.SearchParameter>),
                typeof(global::System.String),
                typeof(global::System.Boolean),
                typeof(global::System.Threading.CancellationToken),
            };

            /// <summary>
            /// Returns PaginatedSearchResponse&lt;ArticleGroupDto&gt; for the same seven inputs as
            /// SearchAsync.
            /// </summary>
            async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.Responses.PaginatedSearchResponse<global::RenreTra.TransferModels.DTOs.ArticleGroupDto>>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ArticleGroupDto>.PaginatedSearchAsync(
                global::System.String bearerToken,
                global::System.Int32 start,
                global::System.Nullable<global::System.Int32> limit,
                global::System.Collections.Generic.List<global::RenreTra.TransferModels.Requests.SearchParameter> filter,
                global::System.String orderBy,
                global::System.Boolean desc,
                global::System.Threading.CancellationToken cancellationToken
            )
            {
                // Same slot order as SearchAsync.
                var ____arguments = new object[]{bearerToken, start, limit, filter, orderBy, desc, cancellationToken};
                var ____func = requestBuilder.BuildRestResultFuncForMethod(
                    "PaginatedSearchAsync",
                    ______typeParameters5
                );
                // The cast must use the paginated wrapper type; the list type from SearchAsync
                // would fail here.
                var ____result = await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.Responses.PaginatedSearchResponse<global::RenreTra.TransferModels.DTOs.ArticleGroupDto>>>)____func(Client, ____arguments)).ConfigureAwait(false);
                return ____result;
            }
        }
    }

    internal static partial class Generated
    {
        /// <inheritdoc />
        [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverageAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [RenreTra.LocalDataRefitInternalGenerated.Preserve]
        [global::System.Reflection.Obfuscation(Exclude=true)] 
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        private class RenreTraLocalDataInterfacesRefitIArticleLocationProtocolApiClient : global::RenreTra.LocalData.Interfaces.Refit.IArticleLocationProtocolApiClient
        {
            /// <inheritdoc />
            public global::System.Net.Http.HttpClient Client { get; }
            /// <summary>
            /// Request builder for the article location protocol client, fixed at construction.
            /// </summary>
            readonly IRequestBuilder requestBuilder;

            /// <summary>
            /// Stores the HttpClient and the IRequestBuilder as given; no request is made until a
            /// method is called.
            /// </summary>
            public RenreTraLocalDataInterfacesRefitIArticleLocationProtocolApiClient(global::System.Net.Http.HttpClient client, IRequestBuilder requestBuilder)
            {
                // Exposed through the Client property so callers can read which HttpClient this
                // instance sends through.
                Client = client;
                this.requestBuilder = requestBuilder;
            }

            /// <summary>
            /// Lookup key for GetByIdAsync on
            /// IGenericCrudApiClient&lt;ArticleLocationProtocolDto&gt;: string, string,
            /// CancellationToken.
            /// </summary>
            static readonly global::System.Type[] ______typeParameters = new global::System.Type[]{
                typeof(global::System.String),
                typeof(global::System.String),
                typeof(global::System.Threading.CancellationToken),
            };

            /// <summary>
            /// Explicit interface implementation returning
            /// ApiResponse&lt;ArticleLocationProtocolDto&gt;.
            /// </summary>
            async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.ArticleLocationProtocolDto>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ArticleLocationProtocolDto>.GetByIdAsync(
                global::System.String hashcode,
                global::System.String bearerToken,
                global::System.Threading.CancellationToken cancellationToken
            )
            {
                // Values in declared order so that positional binding lines up with
                // ______typeParameters.
                var ____arguments = new object[]{hashcode, bearerToken, cancellationToken};
                var ____func = requestBuilder.BuildRestResultFuncForMethod(
                    "GetByIdAsync",
                    ______typeParameters
                );
                // Awaits the delegate's task after casting it to the DTO response type.
                var ____result = await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.ArticleLocationProtocolDto>>)____func(Client, ____arguments)).ConfigureAwait(false);
                return ____result;
            }

            /// <summary>
            /// Lookup key for CreateAsync, starting with the ArticleLocationProtocolDto body.
            /// </summary>
            static readonly global::System.Type[] ______typeParameters0 = new global::System.Type[]{
                typeof(global::RenreTra.TransferModels.DTOs.ArticleLocationProtocolDto),
                typeof(global::System.String),
                typeof(global::System.Threading.CancellationToken),
            };

            /// <summary>
            /// Posts the DTO and gets the reply back deserialized as an ArticleLocationProtocolDto.
            /// </summary>
            async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.ArticleLocationProtocolDto>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ArticleLocationProtocolDto>.CreateAsync(
                global::RenreTra.TransferModels.DTOs.ArticleLocationProtocolDto body,
                global::System.String bearerToken,
                global::System.Threading.CancellationToken cancellationToken
            )
            {
                // The body goes in slot 0, ahead of the bearer token.
                var ____arguments = new object[]{body, bearerToken, cancellationToken};
                var ____func = requestBuilder.BuildRestResultFuncForMethod(
                    "CreateAsync",
                    ______typeParameters0
                );
                // The cast uses ArticleLocationProtocolDto as the content type, as declared.
                var ____result = await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.ArticleLocationProtocolDto>>)____func(Client, ____arguments)).ConfigureAwait(false);
                return ____result;
            }

            /// <summary>
            /// Same three types as ______typeParameters0, kept as its own array for UpdateAsync.
            /// </summary>
            static readonly global::System.Type[] ______typeParameters1 = new global::System.Type[]{
                typeof(global::RenreTra.TransferModels.DTOs.ArticleLocationProtocolDto),
                typeof(global::System.String),
                typeof(global::System.Threading.CancellationToken),
            };

            /// <summary>
            /// Returns ApiResponse&lt;HttpResponseMessage&gt;, giving the caller the raw reply.
            /// </summary>
            async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ArticleLocationProtocolDto>.UpdateAsync(
                global::RenreTra.TransferModels.DTOs.ArticleLocationProtocolDto body,
                global::System.String bearerToken,
                global::System.Threading.CancellationToken cancellationToken
            )
            {
                // Same order as CreateAsync.
                var ____arguments = new object[]{body, bearerToken, cancellationToken};
                var ____func = requestBuilder.BuildRestResultFuncForMethod(
                    "UpdateAsync",
                    ______typeParameters1
                );
                // Cast to the HttpResponseMessage variant before awaiting.
                var ____result = await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>>)____func(Client, ____arguments)).ConfigureAwait(false);
                return ____result;
            }

            /// <summary>
            /// Four-entry PatchAsync key, with the dictionary type in second place.
            /// </summary>
            static readonly global::System.Type[] ______typeParameters2 = new global::System.Type[]{
                typeof(global::System.String),
                typeof(global::System.Collections.Generic.Dictionary<global::System.String, global::System.Object>),
                typeof(global::System.String),
                typeof(global::System.Threading.CancellationToken),
            };

            /// <summary>
            /// Sends a Dictionary&lt;string, object&gt; body addressed by hashcode; the
            /// dictionary's contents are passed through untouched.
            /// </summary>
            async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ArticleLocationProtocolDto>.PatchAsync(
                global::System.String hashcode,
                global::System.Collections.Generic.Dictionary<global::System.String, global::System.Object> body,
                global::System.String bearerToken,
                global::System.Threading.CancellationToken cancellationToken
            )
            {
                // Slot order hashcode, body, bearerToken, cancellationToken.
                var ____arguments = new object[]{hashcode, body, bearerToken, cancellationToken};
                var ____func = requestBuilder.BuildRestResultFuncForMethod(
                    "PatchAsync",
                    ______typeParameters2
                );
                // The result wraps HttpResponseMessage, like UpdateAsync and DeleteAsync.
                var ____result = await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>>)____func(Client, ____arguments)).ConfigureAwait(false);
                return ____result;
            }

            /// <summary>
            /// DeleteAsync key, identical in content to GetByIdAsync's.
            /// </summary>
            static readonly global::System.Type[] ______typeParameters3 = new global::System.Type[]{
                typeof(global::System.String),
                typeof(global::System.String),
                typeof(global::System.Threading.CancellationToken),
            };

            /// <summary>
            /// Same inputs as GetByIdAsync, but the reply carries no DTO.
            /// </summary>
            async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ArticleLocationProtocolDto>.DeleteAsync(
                global::System.String hashcode,
                global::System.String bearerToken,
                global::System.Threading.CancellationToken cancellationToken
            )
            {
                // Three values in declared order.
                var ____arguments = new object[]{hashcode, bearerToken, cancellationToken};
                var ____func = requestBuilder.BuildRestResultFuncForMethod(
                    "DeleteAsync",
                    ______typeParameters3
                );
                // The cast must stay on HttpResponseMessage.
                var ____result = await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>>)____func(Client, ____arguments)).ConfigureAwait(false);
                return ____result;
            }

            /// <summary>
            /// Seven-entry SearchAsync key for this client.
            /// </summary>
            static readonly global::System.Type[] ______typeParameters4 = new global::System.Type[]{
                typeof(global::System.String),
                typeof(global::System.Int32),
                typeof(global::System.Nullable<global::System.Int32>),
                typeof(global::System.Collections.Generic.List<global::RenreTra.TransferModels.Requests.SearchParameter>),
                typeof(global::System.String),
                typeof(global::System.Boolean),
                typeof(global::System.Threading.CancellationToken),
            };

            /// <summary>
            /// Returns a plain List&lt;ArticleLocationProtocolDto&gt;.
            /// </summary>
            async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Collections.Generic.List<global::RenreTra.TransferModels.DTOs.ArticleLocationProtocolDto>>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ArticleLocationProtocolDto>.SearchAsync(
                global::System.String bearerToken,
                global::System.Int32 start,
                global::System.Nullable<global::System.Int32> limit,
                global::System.Collections.Generic.List<global::RenreTra.TransferModels.Requests.SearchParameter> filter,
                global::System.String orderBy,
                global::System.Boolean desc,
                global::System.Threading.CancellationToken cancellationToken
            )
            {
                // Boxes start, limit and desc into the array. A null limit occupies its slot as a
                // null reference.
                var ____arguments = new object[]{bearerToken, start, limit, filter, orderBy, desc, cancellationToken};
                var ____func = requestBuilder.BuildRestResultFuncForMethod(
                    "SearchAsync",
                    ______typeParameters4
                );
                // The cast names the list type declared for SearchAsync.
                var ____result = await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Collections.Generic.List<global::RenreTra.TransferModels.DTOs.ArticleLocationProtocolDto>>>)____func(Client, ____arguments)).ConfigureAwait(false);
                return ____result;
            }

            /// <summary>
            /// Same list as ______typeParameters4, paired with the "PaginatedSearchAsync" name.
            /// </summary>
            static readonly global::System.Type[] ______typeParameters5 = new global::System.Type[]{
                typeof(global::System.String),
                typeof(global::System.Int32),
                typeof(global::System.Nullable<global::System.Int32>),
                typeof(global::System.Collections.Generic.List<global::RenreTra.TransferModels.Requests.SearchParameter>),
                typeof(global::System.String),
                typeof(global::System.Boolean),
                typeof(global::System.Threading.CancellationToken),
            };

            /// <summary>
            /// Same inputs as SearchAsync, returning a
            /// PaginatedSearchResponse&lt;ArticleLocationProtocolDto&gt; wrapper.
            /// </summary>
            async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.Responses.PaginatedSearchResponse<global::RenreTra.TransferModels.DTOs.ArticleLocationProtocolDto>>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ArticleLocationProtocolDto>.PaginatedSearchAsync(
                global::System.String bearerToken,
                global::System.Int32 start,
                global::System.Nullable<global::System.Int32> limit,
                global::System.Collections.Generic.List<global::RenreTra.TransferModels.Requests.SearchParameter> filter,
                global::System.String orderBy,
                global::System.Boolean desc,
                global::System.Threading.CancellationToken cancellationToken
            )
            {
                // Same order as SearchAsync's array, so both searches accept identical arguments.
                var ____arguments = new object[]{bearerToken, start, limit, filter, orderBy, desc, cancellationToken};
                var ____func = requestBuilder.BuildRestResultFuncForMethod(
                    "PaginatedSearchAsync",
                    ______typeParameters5
                );
                // The cast must use the paginated wrapper type to match the declared return.
                var ____result = await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.Responses.PaginatedSearchResponse<global::RenreTra.TransferModels.DTOs.ArticleLocationProtocolDto>>>)____func(Client, ____arguments)).ConfigureAwait(false);
                return ____result;
            }
        }
    }

    internal static partial class Generated
    {
        /// <inheritdoc />
        [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverageAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [RenreTra.LocalDataRefitInternalGenerated.Preserve]
        [global::System.Reflection.Obfuscation(Exclude=true)] 
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        private partial class RenreTraLocalDataInterfacesRefitIArticleLocationProtocolEntryApiClient : global::RenreTra.LocalData.Interfaces.Refit.IArticleLocationProtocolEntryApiClient
        {
            /// <inheritdoc />
            public global::System.Net.Http.HttpClient Client { get; }
            /// <summary>
            /// Request builder for the article location protocol entry client. Like the other
            /// clients' builders it is readonly, so it can be set only at construction.
            /// </summary>
            readonly IRequestBuilder requestBuilder;
        }
    }
}
