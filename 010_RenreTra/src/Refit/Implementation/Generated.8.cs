/*
 * Implements REST client interfaces for the PaymentDto, PersonGroupDto, PositionArticleDto and
 * ProcessBillingCustomerDto types by handing every call to Refit. Each class receives an
 * HttpClient and a Refit IRequestBuilder in its constructor and keeps both for its lifetime. Every
 * method shown works the same way. It packs its parameters into an object array and asks the
 * request builder for a request function, keyed by the interface method name and a static Type
 * array. It then invokes that function with the HttpClient and the arguments, and awaits the
 * resulting task. The method signature, the Type array and the argument array must line up
 * position by position, because the builder matches on that pairing.
 */
namespace Refit.Implementation
{
    internal static partial class Generated
    {
        partial class RenreTraLocalDataInterfacesRefitIPaymentsApiClient : global::RenreTra.LocalData.Interfaces.Refit.IPaymentsApiClient, global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.PaymentDto>
        {
        	/// <summary>
        	/// Takes the HttpClient that carries every request and the Refit request builder that
        	/// turns interface method descriptions into callable request functions. Neither
        	/// argument is checked for null, so a null builder would only surface as a
        	/// NullReferenceException on the first method call.
        	/// </summary>
        	public RenreTraLocalDataInterfacesRefitIPaymentsApiClient(global::System.Net.Http.HttpClient client, global::Refit.IRequestBuilder requestBuilder)
        	{
        		// Client is the same instance handed to every request function this object
        		// invokes. Default headers or other settings the caller put on it therefore apply
        		// to all seven methods below.
        		Client = client;
        		// Stored before any method can run, because every call below reads this field to
        		// fetch its request function.
        		this.requestBuilder = requestBuilder;
        	}
        	/// <summary>
        	/// This is an explicit implementation of the generic interface. It is reachable only
        	/// through an IGenericCrudApiClient&lt;PaymentDto&gt; reference, not through the class
        	/// type itself. The result is Refit's ApiResponse wrapper around a PaymentDto rather
        	/// than the bare DTO.
        	/// </summary>
        	async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.PaymentDto>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.PaymentDto>.GetByIdAsync(string hashcode, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
            {
                // Argument order must match ______typeParameters: hashcode at index 0, bearerToken
                // at 1, cancellationToken at 2. Swapping the two strings would still compile but
                // would send each value in the other's place.
                var ______arguments = new object[] { hashcode, bearerToken, cancellationToken };
                // Read this inside out. The builder returns an object that is cast to
                // Func<HttpClient, object[], object>. That func is invoked with Client and the
                // arguments, and its object result is cast to this method's Task type. If the func
                // produced any other type, the cast would throw InvalidCastException.
                // ConfigureAwait(false) lets the continuation run without returning to the
                // caller's synchronization context.
                return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.PaymentDto>>)((global::System.Func<global::System.Net.Http.HttpClient, object[], object>)requestBuilder.BuildRestResultFuncForMethod("GetByIdAsync", ______typeParameters))(Client, ______arguments)).ConfigureAwait(false);
        	}
        	/// <summary>
        	/// Sends a PaymentDto and gets a PaymentDto back inside the ApiResponse. UpdateAsync,
        	/// by contrast, returns the raw HttpResponseMessage.
        	/// </summary>
        	async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.PaymentDto>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.PaymentDto>.CreateAsync(global::RenreTra.TransferModels.DTOs.PaymentDto body, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
            {
                // The DTO sits at index 0, matching typeof(PaymentDto) at index 0 of
                // ______typeParameters0. A null body is simply stored as a null element.
                var ______arguments = new object[] { body, bearerToken, cancellationToken };
                // ______typeParameters0 and ______typeParameters1 hold identical types. The name
                // string "CreateAsync" is therefore what separates this lookup from the one in
                // UpdateAsync.
                return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.PaymentDto>>)((global::System.Func<global::System.Net.Http.HttpClient, object[], object>)requestBuilder.BuildRestResultFuncForMethod("CreateAsync", ______typeParameters0))(Client, ______arguments)).ConfigureAwait(false);
        	}
        	/// <summary>
        	/// Same inputs as CreateAsync, but the response is typed as HttpResponseMessage.
        	/// Callers read the status and content themselves instead of receiving a deserialized
        	/// DTO.
        	/// </summary>
        	async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.PaymentDto>.UpdateAsync(global::RenreTra.TransferModels.DTOs.PaymentDto body, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
            {
                // A new array is created on every call and never stored, so concurrent calls on
                // one client cannot see each other's argument values.
                var ______arguments = new object[] { body, bearerToken, cancellationToken };
                return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>>)((global::System.Func<global::System.Net.Http.HttpClient, object[], object>)requestBuilder.BuildRestResultFuncForMethod("UpdateAsync", ______typeParameters1))(Client, ______arguments)).ConfigureAwait(false);
        	}
        	/// <summary>
        	/// Takes an identifier plus a Dictionary&lt;string, object&gt; instead of a full DTO,
        	/// so the body carries only the keys the caller supplies. A dictionary with two entries
        	/// still yields a four-element arguments array, with the whole dictionary in slot 1.
        	/// </summary>
        	async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.PaymentDto>.PatchAsync(string hashcode, global::System.Collections.Generic.Dictionary<string, object> body, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { hashcode, body, bearerToken, cancellationToken };
                // ______typeParameters2 is the only four-entry type array in the class. Its
                // Dictionary<string, object> entry at index 1 must stay in step with the
                // dictionary parameter here.
                return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>>)((global::System.Func<global::System.Net.Http.HttpClient, object[], object>)requestBuilder.BuildRestResultFuncForMethod("PatchAsync", ______typeParameters2))(Client, ______arguments)).ConfigureAwait(false);
        	}
        	/// <summary>
        	/// Takes the same parameter types as GetByIdAsync but returns the HttpResponseMessage
        	/// wrapper. The name "DeleteAsync" passed below is what selects the right method
        	/// description from the builder.
        	/// </summary>
        	async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.PaymentDto>.DeleteAsync(string hashcode, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { hashcode, bearerToken, cancellationToken };
                // ______typeParameters3 repeats the string, string, CancellationToken list of
                // ______typeParameters. Either array describes the same signature, and only the
                // name differs between the two lookups.
                return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>>)((global::System.Func<global::System.Net.Http.HttpClient, object[], object>)requestBuilder.BuildRestResultFuncForMethod("DeleteAsync", ______typeParameters3))(Client, ______arguments)).ConfigureAwait(false);
        	}
        	/// <summary>
        	/// Search with paging inputs: start is a plain int, limit is nullable, filter is a list
        	/// of SearchParameter, orderBy is a string and desc is a flag. Results come back as a
        	/// List&lt;PaymentDto&gt; inside the ApiResponse.
        	/// </summary>
        	async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Collections.Generic.List<global::RenreTra.TransferModels.DTOs.PaymentDto>>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.PaymentDto>.SearchAsync(string bearerToken, int start, int? limit, global::System.Collections.Generic.List<global::RenreTra.TransferModels.Requests.SearchParameter> filter, string orderBy, bool desc, global::System.Threading.CancellationToken cancellationToken)
            {
                // Value types are boxed into the object array. With start 20 and limit null, index
                // 1 holds a boxed 20 and index 2 holds a null reference, because boxing a null
                // int? yields null. The int? entry at index 2 of ______typeParameters4 still
                // states that slot's type.
                var ______arguments = new object[] { bearerToken, start, limit, filter, orderBy, desc, cancellationToken };
                return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Collections.Generic.List<global::RenreTra.TransferModels.DTOs.PaymentDto>>>)((global::System.Func<global::System.Net.Http.HttpClient, object[], object>)requestBuilder.BuildRestResultFuncForMethod("SearchAsync", ______typeParameters4))(Client, ______arguments)).ConfigureAwait(false);
        	}
            /// <summary>
            /// Same seven parameters as SearchAsync in the same order. The payload, however, is a
            /// PaginatedSearchResponse&lt;PaymentDto&gt; instead of a bare list.
            /// </summary>
            async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.Responses.PaginatedSearchResponse<global::RenreTra.TransferModels.DTOs.PaymentDto>>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.PaymentDto>.PaginatedSearchAsync(string bearerToken, int start, int? limit, global::System.Collections.Generic.List<global::RenreTra.TransferModels.Requests.SearchParameter> filter, string orderBy, bool desc, global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { bearerToken, start, limit, filter, orderBy, desc, cancellationToken };
                // ______typeParameters5 duplicates ______typeParameters4, so only the method name
                // string tells the two search lookups apart.
                return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.Responses.PaginatedSearchResponse<global::RenreTra.TransferModels.DTOs.PaymentDto>>>)((global::System.Func<global::System.Net.Http.HttpClient, object[], object>)requestBuilder.BuildRestResultFuncForMethod("PaginatedSearchAsync", ______typeParameters5))(Client, ______arguments)).ConfigureAwait(false);
        	}
            /// <summary>
            /// These arrays are static readonly, so each one is built once per class and shared by
            /// every instance and every call. Each lists one method's parameter types in
            /// declaration order and is passed to BuildRestResultFuncForMethod together with that
            /// method's name.
            /// </summary>
            static readonly global::System.Type[] ______typeParameters = new global::System.Type[] { typeof(string), typeof(string), typeof(global::System.Threading.CancellationToken) };
            /// <summary>
            /// Used by CreateAsync. The PaymentDto entry comes first because the body is the first
            /// parameter.
            /// </summary>
            static readonly global::System.Type[] ______typeParameters0 = new global::System.Type[] { typeof(global::RenreTra.TransferModels.DTOs.PaymentDto), typeof(string), typeof(global::System.Threading.CancellationToken) };
            static readonly global::System.Type[] ______typeParameters1 = new global::System.Type[] { typeof(global::RenreTra.TransferModels.DTOs.PaymentDto), typeof(string), typeof(global::System.Threading.CancellationToken) };
            /// <summary>
            /// Four entries for PatchAsync: hashcode, the patch dictionary, bearerToken and the
            /// cancellation token.
            /// </summary>
            static readonly global::System.Type[] ______typeParameters2 = new global::System.Type[] { typeof(string), typeof(global::System.Collections.Generic.Dictionary<string, object>), typeof(string), typeof(global::System.Threading.CancellationToken) };
            static readonly global::System.Type[] ______typeParameters3 = new global::System.Type[] { typeof(string), typeof(string), typeof(global::System.Threading.CancellationToken) };
            /// <summary>
            /// Seven entries that mirror the seven-element arguments array of SearchAsync one to
            /// one.
            /// </summary>
            static readonly global::System.Type[] ______typeParameters4 = new global::System.Type[] { typeof(string), typeof(int), typeof(int?), typeof(global::System.Collections.Generic.List<global::RenreTra.TransferModels.Requests.SearchParameter>), typeof(string), typeof(bool), typeof(global::System.Threading.CancellationToken) };
            static readonly global::System.Type[] ______typeParameters5 = new global::System.Type[] { typeof(string), typeof(int), typeof(int?), typeof(global::System.Collections.Generic.List<global::RenreTra.TransferModels.Requests.SearchParameter>), typeof(string), typeof(bool), typeof(global::System.Threading.CancellationToken) };
        }
        /// <summary>
        /// ExcludeFromCodeCoverage keeps this class out of coverage figures, and
        /// DebuggerNonUserCode makes the debugger step over it. EditorBrowsable(Never) hides it
        /// from IntelliSense completion lists.
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::RenreTra.LocalDataRefitInternalGenerated.Preserve]
        [global::System.Reflection.Obfuscation(Exclude=true)]
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        class RenreTraLocalDataInterfacesRefitIPersonGroupApiClient : global::RenreTra.LocalData.Interfaces.Refit.IPersonGroupApiClient, global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.PersonGroupDto>
        {
            /// <summary>
            /// Set only in the constructor and read by each interface method to obtain its request
            /// function.
            /// </summary>
            readonly global::Refit.IRequestBuilder requestBuilder;
        	/// <summary>
        	/// Get-only. It keeps the HttpClient passed in, which is the first argument to every
        	/// request function.
        	/// </summary>
        	public global::System.Net.Http.HttpClient Client { get; }
        	/// <summary>
        	/// Same contract as the Payment client: both dependencies are stored as given and used
        	/// only when a method runs.
        	/// </summary>
        	public RenreTraLocalDataInterfacesRefitIPersonGroupApiClient(global::System.Net.Http.HttpClient client, global::Refit.IRequestBuilder requestBuilder)
        	{
        		Client = client;
        		this.requestBuilder = requestBuilder;
        	}
        	/// <summary>
        	/// Returns ApiResponse&lt;PersonGroupDto&gt; for the single record identified by
        	/// hashcode.
        	/// </summary>
        	async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.PersonGroupDto>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.PersonGroupDto>.GetByIdAsync(string hashcode, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
            {
                // Three elements in the order hashcode, bearerToken, cancellationToken. They match
                // the string, string, CancellationToken entries of ______typeParameters.
                var ______arguments = new object[] { hashcode, bearerToken, cancellationToken };
                // The request function is fetched from the builder on each call. The lookup key is
                // the pair "GetByIdAsync" and ______typeParameters.
                return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.PersonGroupDto>>)((global::System.Func<global::System.Net.Http.HttpClient, object[], object>)requestBuilder.BuildRestResultFuncForMethod("GetByIdAsync", ______typeParameters))(Client, ______arguments)).ConfigureAwait(false);
        	}
        	async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.PersonGroupDto>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.PersonGroupDto>.CreateAsync(global::RenreTra.TransferModels.DTOs.PersonGroupDto body, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { body, bearerToken, cancellationToken };
                return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.PersonGroupDto>>)((global::System.Func<global::System.Net.Http.HttpClient, object[], object>)requestBuilder.BuildRestResultFuncForMethod("CreateAsync", ______typeParameters0))(Client, ______arguments)).ConfigureAwait(false);
        	}
        	/// <summary>
        	/// Takes a whole PersonGroupDto as the body. For a change to selected fields,
        	/// PatchAsync takes a dictionary instead.
        	/// </summary>
        	async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.PersonGroupDto>.UpdateAsync(global::RenreTra.TransferModels.DTOs.PersonGroupDto body, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { body, bearerToken, cancellationToken };
                return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>>)((global::System.Func<global::System.Net.Http.HttpClient, object[], object>)requestBuilder.BuildRestResultFuncForMethod("UpdateAsync", ______typeParameters1))(Client, ______arguments)).ConfigureAwait(false);
        	}
        	async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.PersonGroupDto>.PatchAsync(string hashcode, global::System.Collections.Generic.Dictionary<string, object> body, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
            {
                // Keep hashcode first and the dictionary second. Reordering these elements would
                // break the match with ______typeParameters2, whose string entry precedes the
                // dictionary entry.
                var ______arguments = new object[] { hashcode, body, bearerToken, cancellationToken };
                return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>>)((global::System.Func<global::System.Net.Http.HttpClient, object[], object>)requestBuilder.BuildRestResultFuncForMethod("PatchAsync", ______typeParameters2))(Client, ______arguments)).ConfigureAwait(false);
        	}
        	async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.PersonGroupDto>.DeleteAsync(string hashcode, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
            {
                // The cancellation token travels as the last array element, like any other
                // argument. Its CancellationToken entry in ______typeParameters3 completes the
                // DeleteAsync signature the builder matches.
                var ______arguments = new object[] { hashcode, bearerToken, cancellationToken };
                return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>>)((global::System.Func<global::System.Net.Http.HttpClient, object[], object>)requestBuilder.BuildRestResultFuncForMethod("DeleteAsync", ______typeParameters3))(Client, ______arguments)).ConfigureAwait(false);
        	}
        	async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Collections.Generic.List<global::RenreTra.TransferModels.DTOs.PersonGroupDto>>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.PersonGroupDto>.SearchAsync(string bearerToken, int start, int? limit, global::System.Collections.Generic.List<global::RenreTra.TransferModels.Requests.SearchParameter> filter, string orderBy, bool desc, global::System.Threading.CancellationToken cancellationToken)
            {
                // desc is boxed like the other value types. With desc false, index 5 holds a boxed
                // false, not a missing value.
                var ______arguments = new object[] { bearerToken, start, limit, filter, orderBy, desc, cancellationToken };
                return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Collections.Generic.List<global::RenreTra.TransferModels.DTOs.PersonGroupDto>>>)((global::System.Func<global::System.Net.Http.HttpClient, object[], object>)requestBuilder.BuildRestResultFuncForMethod("SearchAsync", ______typeParameters4))(Client, ______arguments)).ConfigureAwait(false);
        	}
            /// <summary>
            /// Unlike SearchAsync, the result here wraps the DTOs in
            /// PaginatedSearchResponse&lt;PersonGroupDto&gt; rather than returning a plain list.
            /// </summary>
            async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.Responses.PaginatedSearchResponse<global::RenreTra.TransferModels.DTOs.PersonGroupDto>>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.PersonGroupDto>.PaginatedSearchAsync(string bearerToken, int start, int? limit, global::System.Collections.Generic.List<global::RenreTra.TransferModels.Requests.SearchParameter> filter, string orderBy, bool desc, global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { bearerToken, start, limit, filter, orderBy, desc, cancellationToken };
                return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.Responses.PaginatedSearchResponse<global::RenreTra.TransferModels.DTOs.PersonGroupDto>>>)((global::System.Func<global::System.Net.Http.HttpClient, object[], object>)requestBuilder.BuildRestResultFuncForMethod("PaginatedSearchAsync", ______typeParameters5))(Client, ______arguments)).ConfigureAwait(false);
        	}
            /// <summary>
            /// These type arrays repeat the Payment client's arrays with PersonGroupDto
            /// substituted. Any change to a method signature above must be mirrored in its array
            /// here.
            /// </summary>
            static readonly global::System.Type[] ______typeParameters = new global::System.Type[] { typeof(string), typeof(string), typeof(global::System.Threading.CancellationToken) };
            static readonly global::System.Type[] ______typeParameters0 = new global::System.Type[] { typeof(global::RenreTra.TransferModels.DTOs.PersonGroupDto), typeof(string), typeof(global::System.Threading.CancellationToken) };
            static readonly global::System.Type[] ______typeParameters1 = new global::System.Type[] { typeof(global::RenreTra.TransferModels.DTOs.PersonGroupDto), typeof(string), typeof(global::System.Threading.CancellationToken) };
            static readonly global::System.Type[] ______typeParameters2 = new global::System.Type[] { typeof(string), typeof(global::System.Collections.Generic.Dictionary<string, object>), typeof(string), typeof(global::System.Threading.CancellationToken) };
            static readonly global::System.Type[] ______typeParameters3 = new global::System.Type[] { typeof(string), typeof(string), typeof(global::System.Threading.CancellationToken) };
            /// <summary>
            /// Seven entries for SearchAsync, with int and int? kept as distinct types so start and
            /// limit stay distinguishable.
            /// </summary>
            static readonly global::System.Type[] ______typeParameters4 = new global::System.Type[] { typeof(string), typeof(int), typeof(int?), typeof(global::System.Collections.Generic.List<global::RenreTra.TransferModels.Requests.SearchParameter>), typeof(string), typeof(bool), typeof(global::System.Threading.CancellationToken) };
            static readonly global::System.Type[] ______typeParameters5 = new global::System.Type[] { typeof(string), typeof(int), typeof(int?), typeof(global::System.Collections.Generic.List<global::RenreTra.TransferModels.Requests.SearchParameter>), typeof(string), typeof(bool), typeof(global::System.Threading.CancellationToken) };
        }
        /// <summary>
        /// Carries the same attribute set as the class above. This class is not declared partial,
        /// so all of its members appear in this body.
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::RenreTra.LocalDataRefitInternalGenerated.Preserve]
        [global::System.Reflection.Obfuscation(Exclude=true)]
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        class RenreTraLocalDataInterfacesRefitIPositionArticleApiClient : global::RenreTra.LocalData.Interfaces.Refit.IPositionArticleApiClient, global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.PositionArticleDto>
        {
            /// <summary>
            /// Readonly, so a client instance cannot be pointed at a different request builder
            /// after construction.
            /// </summary>
            readonly global::Refit.IRequestBuilder requestBuilder;
        	public global::System.Net.Http.HttpClient Client { get; }
        	/// <summary>
        	/// Stores the HttpClient and request builder without validation. They are used only
        	/// when one of the methods below runs.
        	/// </summary>
        	public RenreTraLocalDataInterfacesRefitIPositionArticleApiClient(global::System.Net.Http.HttpClient client, global::Refit.IRequestBuilder requestBuilder)
        	{
        		Client = client;
        		this.requestBuilder = requestBuilder;
        	}
        	/// <summary>
        	/// Fetches one PositionArticleDto by hashcode, wrapped in Refit's ApiResponse.
        	/// </summary>
        	async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.PositionArticleDto>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.PositionArticleDto>.GetByIdAsync(string hashcode, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { hashcode, bearerToken, cancellationToken };
                // The outer cast target, Task<ApiResponse<PositionArticleDto>>, must equal this
                // method's declared return type, or the call fails with InvalidCastException.
                return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.PositionArticleDto>>)((global::System.Func<global::System.Net.Http.HttpClient, object[], object>)requestBuilder.BuildRestResultFuncForMethod("GetByIdAsync", ______typeParameters))(Client, ______arguments)).ConfigureAwait(false);
        	}
        	/// <summary>
        	/// Sends a PositionArticleDto body and receives the resulting PositionArticleDto back.
        	/// </summary>
        	async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.PositionArticleDto>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.PositionArticleDto>.CreateAsync(global::RenreTra.TransferModels.DTOs.PositionArticleDto body, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { body, bearerToken, cancellationToken };
                return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.PositionArticleDto>>)((global::System.Func<global::System.Net.Http.HttpClient, object[], object>)requestBuilder.BuildRestResultFuncForMethod("CreateAsync", ______typeParameters0))(Client, ______arguments)).ConfigureAwait(false);
        	}
        	/// <summary>
        	/// The result is ApiResponse&lt;HttpResponseMessage&gt;, leaving any reading of the
        	/// response body to the caller.
        	/// </summary>
        	async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.PositionArticleDto>.UpdateAsync(global::RenreTra.TransferModels.DTOs.PositionArticleDto body, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { body, bearerToken, cancellationToken };
                return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>>)((global::System.Func<global::System.Net.Http.HttpClient, object[], object>)requestBuilder.BuildRestResultFuncForMethod("UpdateAsync", ______typeParameters1))(Client, ______arguments)).ConfigureAwait(false);
        	}
        	/// <summary>
        	/// The body is a Dictionary&lt;string, object&gt;, so values of mixed types can be sent
        	/// in one patch. Each value is held as object inside the dictionary.
        	/// </summary>
        	async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.PositionArticleDto>.PatchAsync(string hashcode, global::System.Collections.Generic.Dictionary<string, object> body, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { hashcode, body, bearerToken, cancellationToken };
                return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>>)((global::System.Func<global::System.Net.Http.HttpClient, object[], object>)requestBuilder.BuildRestResultFuncForMethod("PatchAsync", ______typeParameters2))(Client, ______arguments)).ConfigureAwait(false);
        	}
        	async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.PositionArticleDto>.DeleteAsync(string hashcode, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { hashcode, bearerToken, cancellationToken };
                // Uses ______typeParameters3 under the name "DeleteAsync". The identical
                // ______typeParameters array stays bound to "GetByIdAsync".
                return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>>)((global::System.Func<global::System.Net.Http.HttpClient, object[], object>)requestBuilder.BuildRestResultFuncForMethod("DeleteAsync", ______typeParameters3))(Client, ______arguments)).ConfigureAwait(false);
        	}
        	/// <summary>
        	/// Returns the matching PositionArticleDto records as a list inside the ApiResponse.
        	/// </summary>
        	async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Collections.Generic.List<global::RenreTra.TransferModels.DTOs.PositionArticleDto>>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.PositionArticleDto>.SearchAsync(string bearerToken, int start, int? limit, global::System.Collections.Generic.List<global::RenreTra.TransferModels.Requests.SearchParameter> filter, string orderBy, bool desc, global::System.Threading.CancellationToken cancellationToken)
            {
                // With start 0 and limit 50 the array is {bearerToken, 0, 50, filter, orderBy,
                // desc, cancellationToken}. The 50 is boxed as an int even though limit is
                // declared int?, because boxing a non-null int? boxes the underlying int.
                var ______arguments = new object[] { bearerToken, start, limit, filter, orderBy, desc, cancellationToken };
                return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Collections.Generic.List<global::RenreTra.TransferModels.DTOs.PositionArticleDto>>>)((global::System.Func<global::System.Net.Http.HttpClient, object[], object>)requestBuilder.BuildRestResultFuncForMethod("SearchAsync", ______typeParameters4))(Client, ______arguments)).ConfigureAwait(false);
        	}
            /// <summary>
            /// Takes the same inputs as SearchAsync, but the paging result comes back inside
            /// PaginatedSearchResponse&lt;PositionArticleDto&gt;.
            /// </summary>
            async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.Responses.PaginatedSearchResponse<global::RenreTra.TransferModels.DTOs.PositionArticleDto>>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.PositionArticleDto>.PaginatedSearchAsync(string bearerToken, int start, int? limit, global::System.Collections.Generic.List<global::RenreTra.TransferModels.Requests.SearchParameter> filter, string orderBy, bool desc, global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { bearerToken, start, limit, filter, orderBy, desc, cancellationToken };
                return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.Responses.PaginatedSearchResponse<global::RenreTra.TransferModels.DTOs.PositionArticleDto>>>)((global::System.Func<global::System.Net.Http.HttpClient, object[], object>)requestBuilder.BuildRestResultFuncForMethod("PaginatedSearchAsync", ______typeParameters5))(Client, ______arguments)).ConfigureAwait(false);
        	}
            /// <summary>
            /// Per-method parameter type lists for this class, each built once at type
            /// initialization and shared by all instances.
            /// </summary>
            static readonly global::System.Type[] ______typeParameters = new global::System.Type[] { typeof(string), typeof(string), typeof(global::System.Threading.CancellationToken) };
            static readonly global::System.Type[] ______typeParameters0 = new global::System.Type[] { typeof(global::RenreTra.TransferModels.DTOs.PositionArticleDto), typeof(string), typeof(global::System.Threading.CancellationToken) };
            static readonly global::System.Type[] ______typeParameters1 = new global::System.Type[] { typeof(global::RenreTra.TransferModels.DTOs.PositionArticleDto), typeof(string), typeof(global::System.Threading.CancellationToken) };
            static readonly global::System.Type[] ______typeParameters2 = new global::System.Type[] { typeof(string), typeof(global::System.Collections.Generic.Dictionary<string, object>), typeof(string), typeof(global::System.Threading.CancellationToken) };
            static readonly global::System.Type[] ______typeParameters3 = new global::System.Type[] { typeof(string), typeof(string), typeof(global::System.Threading.CancellationToken) };
            /// <summary>
            /// This array and ______typeParameters5 are identical. The "SearchAsync" and
            /// "PaginatedSearchAsync" name strings are what keep the two lookups distinct.
            /// </summary>
            static readonly global::System.Type[] ______typeParameters4 = new global::System.Type[] { typeof(string), typeof(int), typeof(int?), typeof(global::System.Collections.Generic.List<global::RenreTra.TransferModels.Requests.SearchParameter>), typeof(string), typeof(bool), typeof(global::System.Threading.CancellationToken) };
            static readonly global::System.Type[] ______typeParameters5 = new global::System.Type[] { typeof(string), typeof(int), typeof(int?), typeof(global::System.Collections.Generic.List<global::RenreTra.TransferModels.Requests.SearchParameter>), typeof(string), typeof(bool), typeof(global::System.Threading.CancellationToken) };
        }
        [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::RenreTra.LocalDataRefitInternalGenerated.Preserve]
        [global::System.Reflection.Obfuscation(Exclude=true)]
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        partial class RenreTraLocalDataInterfacesRefitIProcessBillingCustomerApiClient : global::RenreTra.LocalData.Interfaces.Refit.IProcessBillingCustomerApiClient, global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ProcessBillingCustomerDto>
        {
            /// <summary>
            /// Readonly and assigned once in the constructor. The methods below read it to obtain
            /// their request functions.
            /// </summary>
            readonly global::Refit.IRequestBuilder requestBuilder;
        	/// <summary>
        	/// Exposes the HttpClient given at construction, which is passed to each request
        	/// function.
        	/// </summary>
        	public global::System.Net.Http.HttpClient Client { get; }
        	/// <summary>
        	/// Accepts the HttpClient and request builder and stores them as given. No request is
        	/// made until a method is called.
        	/// </summary>
        	public RenreTraLocalDataInterfacesRefitIProcessBillingCustomerApiClient(global::System.Net.Http.HttpClient client, global::Refit.IRequestBuilder requestBuilder)
        	{
        		Client = client;
        		this.requestBuilder = requestBuilder;
        	}
        	/// <summary>
        	/// Looks up one ProcessBillingCustomerDto by hashcode and returns it wrapped in
        	/// ApiResponse.
        	/// </summary>
        	async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.ProcessBillingCustomerDto>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ProcessBillingCustomerDto>.GetByIdAsync(string hashcode, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
            {
                // hashcode, bearerToken and cancellationToken fill indices 0 to 2, the order that
                // GetByIdAsync's type list expects.
                var ______arguments = new object[] { hashcode, bearerToken, cancellationToken };
                return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.ProcessBillingCustomerDto>>)((global::System.Func<global::System.Net.Http.HttpClient, object[], object>)requestBuilder.BuildRestResultFuncForMethod("GetByIdAsync", ______typeParameters))(Client, ______arguments)).ConfigureAwait(false);
        	}
        	/// <summary>
        	/// Posts a ProcessBillingCustomerDto and receives a ProcessBillingCustomerDto in the
        	/// ApiResponse.
        	/// </summary>
        	async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.ProcessBillingCustomerDto>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ProcessBillingCustomerDto>.CreateAsync(global::RenreTra.TransferModels.DTOs.ProcessBillingCustomerDto body, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { body, bearerToken, cancellationToken };
                // The name "CreateAsync" and ______typeParameters0 together select the create
                // method description from the builder.
                return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.ProcessBillingCustomerDto>>)((global::System.Func<global::System.Net.Http.HttpClient, object[], object>)requestBuilder.BuildRestResultFuncForMethod("CreateAsync", ______typeParameters0))(Client, ______arguments)).ConfigureAwait(false);
        	}
        	/// <summary>
        	/// Same parameters as CreateAsync, but the result is typed as the raw
        	/// HttpResponseMessage rather than a DTO.
        	/// </summary>
        	async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ProcessBillingCustomerDto>.UpdateAsync(global::RenreTra.TransferModels.DTOs.ProcessBillingCustomerDto body, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { body, bearerToken, cancellationToken };
                // Awaiting with ConfigureAwait(false) resumes without the caller's synchronization
                // context. The ApiResponse is then returned unchanged to the caller.
                return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>>)((global::System.Func<global::System.Net.Http.HttpClient, object[], object>)requestBuilder.BuildRestResultFuncForMethod("UpdateAsync", ______typeParameters1))(Client, ______arguments)).ConfigureAwait(false);
        	}
        }
	}
}
