using global::System;
using global::System.Collections.Generic;
using global::System.Linq;
using global::System.Net.Http;
using global::System.Text;
using global::System.Text.Json;
using global::System.Text.Json.Serialization;
using global::System.Threading.Tasks;
using global::Refit;

#pragma warning disable

namespace Refit.Implementation {
    static partial class Generated {
        
        /// <summary>
        /// The implementation for <see cref="global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient{ProcessProjectDeliveryDayTemplateDto}" />
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::RenreTra.LocalDataRefitInternalGenerated.Preserve]
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        [global::System.Reflection.Obfuscation(Exclude=true)]

        partial class RenreTraLocalDataInterfacesRefitIProcessProjectDeliveryDayTemplateApiClient : global::RenreTra.LocalData.Interfaces.Refit.IProcessProjectDeliveryDayTemplateApiClient, global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ProcessProjectDeliveryDayTemplateDto>
        {
            /// <summary>
            /// Every request on this instance goes through this one builder, which is set once in
            /// the constructor and never replaced.
            /// </summary>
            private readonly IRequestBuilder requestBuilder;

            /// <inheritdoc />
            public HttpClient Client { get; }
            

            /// <summary>
            /// Neither argument is checked for null. A null builder fails with
            /// NullReferenceException on the first call, not at construction.
            /// </summary>
            public RenreTraLocalDataInterfacesRefitIProcessProjectDeliveryDayTemplateApiClient(HttpClient client, IRequestBuilder requestBuilder)
            {
                Client = client;
                this.requestBuilder = requestBuilder;
            }
            
            /// <summary>
            /// The result is wrapped in ApiResponse, so a non-success status comes back inside the
            /// response object rather than being thrown. Callers must check it before using the
            /// content.
            /// </summary>
            async Task<ApiResponse<global::RenreTra.TransferModels.DTOs.ProcessProjectDeliveryDayTemplateDto>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ProcessProjectDeliveryDayTemplateDto>.GetByIdAsync(string hashcode,string bearerToken,  global::System.Threading.CancellationToken cancellationToken)
            {
                // Positions in this array must follow the order of the type array: hashcode at 0,
                // bearer token at 1, cancellation token at 2. Swapping the two strings still
                // compiles and still matches the types, but each value is then sent where the
                // other was meant.
                var ______arguments = new object[] { hashcode,bearerToken,cancellationToken };

            
                // The method name and the type array together pick the interface method whose
                // Refit attributes describe the request. The array must list the parameter types
                // in declaration order, here string, string, CancellationToken. If it does not
                // match the signature, no method is found for this call.
                var ______func = requestBuilder.BuildRestResultFuncForMethod(nameof(global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ProcessProjectDeliveryDayTemplateDto>.GetByIdAsync), ______typeParameters );
                // The built function returns object, so this cast must name exactly the
                // interface's return type. A different type argument in ApiResponse throws
                // InvalidCastException here instead of failing at compile time.
                return await (global::System.Threading.Tasks.Task<ApiResponse<global::RenreTra.TransferModels.DTOs.ProcessProjectDeliveryDayTemplateDto>>)______func(Client, ______arguments).ConfigureAwait(false);
            }
            
            async Task<ApiResponse<global::RenreTra.TransferModels.DTOs.ProcessProjectDeliveryDayTemplateDto>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ProcessProjectDeliveryDayTemplateDto>.CreateAsync(global::RenreTra.TransferModels.DTOs.ProcessProjectDeliveryDayTemplateDto body,string bearerToken,  global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { body,bearerToken,cancellationToken };

            
                var ______func = requestBuilder.BuildRestResultFuncForMethod(nameof(global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ProcessProjectDeliveryDayTemplateDto>.CreateAsync), ______typeParameters0 );
                // ConfigureAwait(false) lets the continuation run on any thread. A caller that
                // blocks on this task from a single-threaded context then does not deadlock on
                // this await.
                return await (global::System.Threading.Tasks.Task<ApiResponse<global::RenreTra.TransferModels.DTOs.ProcessProjectDeliveryDayTemplateDto>>)______func(Client, ______arguments).ConfigureAwait(false);
            }
            
            /// <summary>
            /// Update, Patch and Delete hand back the response message itself inside ApiResponse
            /// rather than a DTO. ApiResponse is disposable and the caller owns it, so the caller
            /// should dispose it when done.
            /// </summary>
            async Task<ApiResponse<global::System.Net.Http.HttpResponseMessage>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ProcessProjectDeliveryDayTemplateDto>.UpdateAsync(global::RenreTra.TransferModels.DTOs.ProcessProjectDeliveryDayTemplateDto body,string bearerToken,  global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { body,bearerToken,cancellationToken };

            
                var ______func = requestBuilder.BuildRestResultFuncForMethod(nameof(global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ProcessProjectDeliveryDayTemplateDto>.UpdateAsync), ______typeParameters1 );
                return await (global::System.Threading.Tasks.Task<ApiResponse<global::System.Net.Http.HttpResponseMessage>>)______func(Client, ______arguments).ConfigureAwait(false);
            }
            
            /// <summary>
            /// The patch body is a dictionary rather than the DTO, so a caller can send any subset
            /// of fields. The argument array keeps hashcode ahead of the body to match
            /// ______typeParameters2.
            /// </summary>
            async Task<ApiResponse<global::System.Net.Http.HttpResponseMessage>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ProcessProjectDeliveryDayTemplateDto>.PatchAsync(string hashcode,global::System.Collections.Generic.Dictionary<string, object> body,string bearerToken,  global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { hashcode,body,bearerToken,cancellationToken };

            
                var ______func = requestBuilder.BuildRestResultFuncForMethod(nameof(global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ProcessProjectDeliveryDayTemplateDto>.PatchAsync), ______typeParameters2 );
                return await (global::System.Threading.Tasks.Task<ApiResponse<global::System.Net.Http.HttpResponseMessage>>)______func(Client, ______arguments).ConfigureAwait(false);
            }
            
            async Task<ApiResponse<global::System.Net.Http.HttpResponseMessage>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ProcessProjectDeliveryDayTemplateDto>.DeleteAsync(string hashcode,string bearerToken,  global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { hashcode,bearerToken,cancellationToken };

            
                var ______func = requestBuilder.BuildRestResultFuncForMethod(nameof(global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ProcessProjectDeliveryDayTemplateDto>.DeleteAsync), ______typeParameters3 );
                return await (global::System.Threading.Tasks.Task<ApiResponse<global::System.Net.Http.HttpResponseMessage>>)______func(Client, ______arguments).ConfigureAwait(false);
            }
         }
        
        /// <summary>
        /// The implementation for <see cref="global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient{ProcessPersonCopyDto}" />
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::RenreTra.LocalDataRefitInternalGenerated.Preserve]
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        [global::System.Reflection.Obfuscation(Exclude=true)]

        class RenreTraLocalDataInterfacesRefitIProcessPersonCopyApiClient : global::RenreTra.LocalData.Interfaces.Refit.IProcessPersonCopyApiClient, global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ProcessPersonCopyDto>
        {
            private readonly IRequestBuilder requestBuilder;

            /// <inheritdoc />
            public HttpClient Client { get; }
            

            public RenreTraLocalDataInterfacesRefitIProcessPersonCopyApiClient(HttpClient client, IRequestBuilder requestBuilder)
            {
                Client = client;
                this.requestBuilder = requestBuilder;
            }
            
            /// <summary>
            /// Static readonly means the array is built once per class and shared by every
            /// instance. Its elements are still writable, so nothing may change them, or every
            /// later lookup on this class would use the altered list.
            /// </summary>
            static readonly global::System.Type[] ______typeParameters = new [] { typeof(string),typeof(string),typeof(global::System.Threading.CancellationToken) };
            
            async Task<ApiResponse<global::RenreTra.TransferModels.DTOs.ProcessPersonCopyDto>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ProcessPersonCopyDto>.GetByIdAsync(string hashcode,string bearerToken,  global::System.Threading.CancellationToken cancellationToken)
            {
                // The CancellationToken travels in the argument array like any other value. Refit
                // uses a parameter of that type to cancel the send rather than writing it into the
                // request.
                var ______arguments = new object[] { hashcode,bearerToken,cancellationToken };

            
                var ______func = requestBuilder.BuildRestResultFuncForMethod(nameof(global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ProcessPersonCopyDto>.GetByIdAsync), ______typeParameters );
                return await (global::System.Threading.Tasks.Task<ApiResponse<global::RenreTra.TransferModels.DTOs.ProcessPersonCopyDto>>)______func(Client, ______arguments).ConfigureAwait(false);
            }
            
            static readonly global::System.Type[] ______typeParameters0 = new [] { typeof(global::RenreTra.TransferModels.DTOs.ProcessPersonCopyDto),typeof(string),typeof(global::System.Threading.CancellationToken) };
            
            async Task<ApiResponse<global::RenreTra.TransferModels.DTOs.ProcessPersonCopyDto>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ProcessPersonCopyDto>.CreateAsync(global::RenreTra.TransferModels.DTOs.ProcessPersonCopyDto body,string bearerToken,  global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { body,bearerToken,cancellationToken };

            
                var ______func = requestBuilder.BuildRestResultFuncForMethod(nameof(global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ProcessPersonCopyDto>.CreateAsync), ______typeParameters0 );
                return await (global::System.Threading.Tasks.Task<ApiResponse<global::RenreTra.TransferModels.DTOs.ProcessPersonCopyDto>>)______func(Client, ______arguments).ConfigureAwait(false);
            }
            
            /// <summary>
            /// This holds the same type list as ______typeParameters0. CreateAsync and UpdateAsync
            /// are told apart only by the method name passed with it, so the array alone cannot
            /// select a method.
            /// </summary>
            static readonly global::System.Type[] ______typeParameters1 = new [] { typeof(global::RenreTra.TransferModels.DTOs.ProcessPersonCopyDto),typeof(string),typeof(global::System.Threading.CancellationToken) };
            
            async Task<ApiResponse<global::System.Net.Http.HttpResponseMessage>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ProcessPersonCopyDto>.UpdateAsync(global::RenreTra.TransferModels.DTOs.ProcessPersonCopyDto body,string bearerToken,  global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { body,bearerToken,cancellationToken };

            
                var ______func = requestBuilder.BuildRestResultFuncForMethod(nameof(global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ProcessPersonCopyDto>.UpdateAsync), ______typeParameters1 );
                return await (global::System.Threading.Tasks.Task<ApiResponse<global::System.Net.Http.HttpResponseMessage>>)______func(Client, ______arguments).ConfigureAwait(false);
            }
            
            static readonly global::System.Type[] ______typeParameters2 = new [] { typeof(string),typeof(global::System.Collections.Generic.Dictionary<string, object>),typeof(string),typeof(global::System.Threading.CancellationToken) };
            
            async Task<ApiResponse<global::System.Net.Http.HttpResponseMessage>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ProcessPersonCopyDto>.PatchAsync(string hashcode,global::System.Collections.Generic.Dictionary<string, object> body,string bearerToken,  global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { hashcode,body,bearerToken,cancellationToken };

            
                var ______func = requestBuilder.BuildRestResultFuncForMethod(nameof(global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ProcessPersonCopyDto>.PatchAsync), ______typeParameters2 );
                return await (global::System.Threading.Tasks.Task<ApiResponse<global::System.Net.Http.HttpResponseMessage>>)______func(Client, ______arguments).ConfigureAwait(false);
            }
            
            /// <summary>
            /// This is identical to ______typeParameters. GetByIdAsync and DeleteAsync share the
            /// shape and are separated by name at lookup.
            /// </summary>
            static readonly global::System.Type[] ______typeParameters3 = new [] { typeof(string),typeof(string),typeof(global::System.Threading.CancellationToken) };
            
            async Task<ApiResponse<global::System.Net.Http.HttpResponseMessage>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ProcessPersonCopyDto>.DeleteAsync(string hashcode,string bearerToken,  global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { hashcode,bearerToken,cancellationToken };

            
                var ______func = requestBuilder.BuildRestResultFuncForMethod(nameof(global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ProcessPersonCopyDto>.DeleteAsync), ______typeParameters3 );
                return await (global::System.Threading.Tasks.Task<ApiResponse<global::System.Net.Http.HttpResponseMessage>>)______func(Client, ______arguments).ConfigureAwait(false);
            }
            
            /// <summary>
            /// There are seven entries for seven parameters, in order: bearer token, start, limit,
            /// filter, orderBy, desc, cancellation token. The entry typeof(int?) must stay nullable
            /// to match the limit parameter; typeof(int) would not match.
            /// </summary>
            static readonly global::System.Type[] ______typeParameters4 = new [] { typeof(string),typeof(int),typeof(int?),typeof(global::System.Collections.Generic.List<global::RenreTra.TransferModels.Requests.SearchParameter>),typeof(string),typeof(bool),typeof(global::System.Threading.CancellationToken) };
            
            async Task<ApiResponse<global::System.Collections.Generic.List<global::RenreTra.TransferModels.DTOs.ProcessPersonCopyDto>>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ProcessPersonCopyDto>.SearchAsync(string bearerToken,int start,int? limit,global::System.Collections.Generic.List<global::RenreTra.TransferModels.Requests.SearchParameter> filter,string orderBy,bool desc,  global::System.Threading.CancellationToken cancellationToken)
            {
                // Here start and desc are boxed into the object array. A null limit becomes a null
                // element. A limit of 25 becomes a boxed int 25, not a boxed int?.
                var ______arguments = new object[] { bearerToken,start,limit,filter,orderBy,desc,cancellationToken };

            
                var ______func = requestBuilder.BuildRestResultFuncForMethod(nameof(global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ProcessPersonCopyDto>.SearchAsync), ______typeParameters4 );
                return await (global::System.Threading.Tasks.Task<ApiResponse<global::System.Collections.Generic.List<global::RenreTra.TransferModels.DTOs.ProcessPersonCopyDto>>>)______func(Client, ______arguments).ConfigureAwait(false);
            }
            
            /// <summary>
            /// This is the same list as ______typeParameters4. SearchAsync and PaginatedSearchAsync
            /// differ only in name and return type, so each lookup must pass its own nameof.
            /// </summary>
            static readonly global::System.Type[] ______typeParameters5 = new [] { typeof(string),typeof(int),typeof(int?),typeof(global::System.Collections.Generic.List<global::RenreTra.TransferModels.Requests.SearchParameter>),typeof(string),typeof(bool),typeof(global::System.Threading.CancellationToken) };
            
            /// <summary>
            /// This returns PaginatedSearchResponse instead of a bare list. The cast below must
            /// carry that wrapper type, or it throws at run time.
            /// </summary>
            async Task<ApiResponse<global::RenreTra.TransferModels.Responses.PaginatedSearchResponse<global::RenreTra.TransferModels.DTOs.ProcessPersonCopyDto>>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ProcessPersonCopyDto>.PaginatedSearchAsync(string bearerToken,int start,int? limit,global::System.Collections.Generic.List<global::RenreTra.TransferModels.Requests.SearchParameter> filter,string orderBy,bool desc,  global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { bearerToken,start,limit,filter,orderBy,desc,cancellationToken };

            
                var ______func = requestBuilder.BuildRestResultFuncForMethod(nameof(global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ProcessPersonCopyDto>.PaginatedSearchAsync), ______typeParameters5 );
                return await (global::System.Threading.Tasks.Task<ApiResponse<global::RenreTra.TransferModels.Responses.PaginatedSearchResponse<global::RenreTra.TransferModels.DTOs.ProcessPersonCopyDto>>>)______func(Client, ______arguments).ConfigureAwait(false);
            }
         }
        
        /// <summary>
        /// The implementation for <see cref="global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient{ProcessPaymentDto}" />
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::RenreTra.LocalDataRefitInternalGenerated.Preserve]
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        [global::System.Reflection.Obfuscation(Exclude=true)]

        class RenreTraLocalDataInterfacesRefitIProcessPaymentApiClient : global::RenreTra.LocalData.Interfaces.Refit.IProcessPaymentApiClient, global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ProcessPaymentDto>
        {
            private readonly IRequestBuilder requestBuilder;

            /// <inheritdoc />
            public HttpClient Client { get; }
            

            public RenreTraLocalDataInterfacesRefitIProcessPaymentApiClient(HttpClient client, IRequestBuilder requestBuilder)
            {
                Client = client;
                this.requestBuilder = requestBuilder;
            }
            
            static readonly global::System.Type[] ______typeParameters = new [] { typeof(string),typeof(string),typeof(global::System.Threading.CancellationToken) };
            
            async Task<ApiResponse<global::RenreTra.TransferModels.DTOs.ProcessPaymentDto>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ProcessPaymentDto>.GetByIdAsync(string hashcode,string bearerToken,  global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { hashcode,bearerToken,cancellationToken };

            
                var ______func = requestBuilder.BuildRestResultFuncForMethod(nameof(global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ProcessPaymentDto>.GetByIdAsync), ______typeParameters );
                return await (global::System.Threading.Tasks.Task<ApiResponse<global::RenreTra.TransferModels.DTOs.ProcessPaymentDto>>)______func(Client, ______arguments).ConfigureAwait(false);
            }
            
            /// <summary>
            /// The DTO type leads this list because body is the first parameter of CreateAsync.
            /// </summary>
            static readonly global::System.Type[] ______typeParameters0 = new [] { typeof(global::RenreTra.TransferModels.DTOs.ProcessPaymentDto),typeof(string),typeof(global::System.Threading.CancellationToken) };
            
            async Task<ApiResponse<global::RenreTra.TransferModels.DTOs.ProcessPaymentDto>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ProcessPaymentDto>.CreateAsync(global::RenreTra.TransferModels.DTOs.ProcessPaymentDto body,string bearerToken,  global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { body,bearerToken,cancellationToken };

            
                var ______func = requestBuilder.BuildRestResultFuncForMethod(nameof(global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ProcessPaymentDto>.CreateAsync), ______typeParameters0 );
                return await (global::System.Threading.Tasks.Task<ApiResponse<global::RenreTra.TransferModels.DTOs.ProcessPaymentDto>>)______func(Client, ______arguments).ConfigureAwait(false);
            }
            
            static readonly global::System.Type[] ______typeParameters1 = new [] { typeof(global::RenreTra.TransferModels.DTOs.ProcessPaymentDto),typeof(string),typeof(global::System.Threading.CancellationToken) };
            
            async Task<ApiResponse<global::System.Net.Http.HttpResponseMessage>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ProcessPaymentDto>.UpdateAsync(global::RenreTra.TransferModels.DTOs.ProcessPaymentDto body,string bearerToken,  global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { body,bearerToken,cancellationToken };

            
                var ______func = requestBuilder.BuildRestResultFuncForMethod(nameof(global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ProcessPaymentDto>.UpdateAsync), ______typeParameters1 );
                return await (global::System.Threading.Tasks.Task<ApiResponse<global::System.Net.Http.HttpResponseMessage>>)______func(Client, ______arguments).ConfigureAwait(false);
            }
            
            static readonly global::System.Type[] ______typeParameters2 = new [] { typeof(string),typeof(global::System.Collections.Generic.Dictionary<string, object>),typeof(string),typeof(global::System.Threading.CancellationToken) };
            
            async Task<ApiResponse<global::System.Net.Http.HttpResponseMessage>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ProcessPaymentDto>.PatchAsync(string hashcode,global::System.Collections.Generic.Dictionary<string, object> body,string bearerToken,  global::System.Threading.CancellationToken cancellationToken)
            {
                // The four entries match the four types in ______typeParameters2: hashcode, body,
                // bearer token, cancellation token.
                var ______arguments = new object[] { hashcode,body,bearerToken,cancellationToken };

            
                var ______func = requestBuilder.BuildRestResultFuncForMethod(nameof(global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ProcessPaymentDto>.PatchAsync), ______typeParameters2 );
                return await (global::System.Threading.Tasks.Task<ApiResponse<global::System.Net.Http.HttpResponseMessage>>)______func(Client, ______arguments).ConfigureAwait(false);
            }
            
            static readonly global::System.Type[] ______typeParameters3 = new [] { typeof(string),typeof(string),typeof(global::System.Threading.CancellationToken) };
            
            async Task<ApiResponse<global::System.Net.Http.HttpResponseMessage>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ProcessPaymentDto>.DeleteAsync(string hashcode,string bearerToken,  global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { hashcode,bearerToken,cancellationToken };

            
                var ______func = requestBuilder.BuildRestResultFuncForMethod(nameof(global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ProcessPaymentDto>.DeleteAsync), ______typeParameters3 );
                return await (global::System.Threading.Tasks.Task<ApiResponse<global::System.Net.Http.HttpResponseMessage>>)______func(Client, ______arguments).ConfigureAwait(false);
            }
            
            static readonly global::System.Type[] ______typeParameters4 = new [] { typeof(string),typeof(int),typeof(int?),typeof(global::System.Collections.Generic.List<global::RenreTra.TransferModels.Requests.SearchParameter>),typeof(string),typeof(bool),typeof(global::System.Threading.CancellationToken) };
            
            async Task<ApiResponse<global::System.Collections.Generic.List<global::RenreTra.TransferModels.DTOs.ProcessPaymentDto>>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ProcessPaymentDto>.SearchAsync(string bearerToken,int start,int? limit,global::System.Collections.Generic.List<global::RenreTra.TransferModels.Requests.SearchParameter> filter,string orderBy,bool desc,  global::System.Threading.CancellationToken cancellationToken)
            {
                // The bearer token comes first here, unlike GetByIdAsync, where hashcode precedes
                // it. An argument list copied between methods without reordering breaks the
                // position mapping.
                var ______arguments = new object[] { bearerToken,start,limit,filter,orderBy,desc,cancellationToken };

            
                var ______func = requestBuilder.BuildRestResultFuncForMethod(nameof(global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ProcessPaymentDto>.SearchAsync), ______typeParameters4 );
                return await (global::System.Threading.Tasks.Task<ApiResponse<global::System.Collections.Generic.List<global::RenreTra.TransferModels.DTOs.ProcessPaymentDto>>>)______func(Client, ______arguments).ConfigureAwait(false);
            }
            
            static readonly global::System.Type[] ______typeParameters5 = new [] { typeof(string),typeof(int),typeof(int?),typeof(global::System.Collections.Generic.List<global::RenreTra.TransferModels.Requests.SearchParameter>),typeof(string),typeof(bool),typeof(global::System.Threading.CancellationToken) };
            
            async Task<ApiResponse<global::RenreTra.TransferModels.Responses.PaginatedSearchResponse<global::RenreTra.TransferModels.DTOs.ProcessPaymentDto>>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ProcessPaymentDto>.PaginatedSearchAsync(string bearerToken,int start,int? limit,global::System.Collections.Generic.List<global::RenreTra.TransferModels.Requests.SearchParameter> filter,string orderBy,bool desc,  global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { bearerToken,start,limit,filter,orderBy,desc,cancellationToken };

            
                var ______func = requestBuilder.BuildRestResultFuncForMethod(nameof(global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ProcessPaymentDto>.PaginatedSearchAsync), ______typeParameters5 );
                return await (global::System.Threading.Tasks.Task<ApiResponse<global::RenreTra.TransferModels.Responses.PaginatedSearchResponse<global::RenreTra.TransferModels.DTOs.ProcessPaymentDto>>>)______func(Client, ______arguments).ConfigureAwait(false);
            }
         }
        
        partial class RenreTraLocalDataInterfacesRefitIProcessBillingCustomerApiClient : global::RenreTra.LocalData.Interfaces.Refit.IProcessBillingCustomerApiClient, global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ProcessBillingCustomerDto>
        {
            static readonly global::System.Type[] ______typeParameters = new [] { typeof(string),typeof(string),typeof(global::System.Threading.CancellationToken) };
            
            static readonly global::System.Type[] ______typeParameters0 = new [] { typeof(global::RenreTra.TransferModels.DTOs.ProcessBillingCustomerDto),typeof(string),typeof(global::System.Threading.CancellationToken) };
            
            static readonly global::System.Type[] ______typeParameters1 = new [] { typeof(global::RenreTra.TransferModels.DTOs.ProcessBillingCustomerDto),typeof(string),typeof(global::System.Threading.CancellationToken) };
            
            static readonly global::System.Type[] ______typeParameters2 = new [] { typeof(string),typeof(global::System.Collections.Generic.Dictionary<string, object>),typeof(string),typeof(global::System.Threading.CancellationToken) };
            
            async Task<ApiResponse<global::System.Net.Http.HttpResponseMessage>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ProcessBillingCustomerDto>.PatchAsync(string hashcode,global::System.Collections.Generic.Dictionary<string, object> body,string bearerToken,  global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { hashcode,body,bearerToken,cancellationToken };

            
                var ______func = requestBuilder.BuildRestResultFuncForMethod(nameof(global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ProcessBillingCustomerDto>.PatchAsync), ______typeParameters2 );
                return await (global::System.Threading.Tasks.Task<ApiResponse<global::System.Net.Http.HttpResponseMessage>>)______func(Client, ______arguments).ConfigureAwait(false);
            }
            
            static readonly global::System.Type[] ______typeParameters3 = new [] { typeof(string),typeof(string),typeof(global::System.Threading.CancellationToken) };
            
            async Task<ApiResponse<global::System.Net.Http.HttpResponseMessage>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ProcessBillingCustomerDto>.DeleteAsync(string hashcode,string bearerToken,  global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { hashcode,bearerToken,cancellationToken };

            
                var ______func = requestBuilder.BuildRestResultFuncForMethod(nameof(global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ProcessBillingCustomerDto>.DeleteAsync), ______typeParameters3 );
                return await (global::System.Threading.Tasks.Task<ApiResponse<global::System.Net.Http.HttpResponseMessage>>)______func(Client, ______arguments).ConfigureAwait(false);
            }
            
            static readonly global::System.Type[] ______typeParameters4 = new [] { typeof(string),typeof(int),typeof(int?),typeof(global::System.Collections.Generic.List<global::RenreTra.TransferModels.Requests.SearchParameter>),typeof(string),typeof(bool),typeof(global::System.Threading.CancellationToken) };
            
            async Task<ApiResponse<global::System.Collections.Generic.List<global::RenreTra.TransferModels.DTOs.ProcessBillingCustomerDto>>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ProcessBillingCustomerDto>.SearchAsync(string bearerToken,int start,int? limit,global::System.Collections.Generic.List<global::RenreTra.TransferModels.Requests.SearchParameter> filter,string orderBy,bool desc,  global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { bearerToken,start,limit,filter,orderBy,desc,cancellationToken };

            
                var ______func = requestBuilder.BuildRestResultFuncForMethod(nameof(global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ProcessBillingCustomerDto>.SearchAsync), ______typeParameters4 );
                return await (global::System.Threading.Tasks.Task<ApiResponse<global::System.Collections.Generic.List<global::RenreTra.TransferModels.DTOs.ProcessBillingCustomerDto>>>)______func(Client, ______arguments).ConfigureAwait(false);
            }
            
            static readonly global::System.Type[] ______typeParameters5 = new [] { typeof(string),typeof(int),typeof(int?),typeof(global::System.Collections.Generic.List<global::RenreTra.TransferModels.Requests.SearchParameter>),typeof(string),typeof(bool),typeof(global::System.Threading.CancellationToken) };
            
            async Task<ApiResponse<global::RenreTra.TransferModels.Responses.PaginatedSearchResponse<global::RenreTra.TransferModels.DTOs.ProcessBillingCustomerDto>>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ProcessBillingCustomerDto>.PaginatedSearchAsync(string bearerToken,int start,int? limit,global::System.Collections.Generic.List<global::RenreTra.TransferModels.Requests.SearchParameter> filter,string orderBy,bool desc,  global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { bearerToken,start,limit,filter,orderBy,desc,cancellationToken };

            
                var ______func = requestBuilder.BuildRestResultFuncForMethod(nameof(global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ProcessBillingCustomerDto>.PaginatedSearchAsync), ______typeParameters5 );
                return await (global::System.Threading.Tasks.Task<ApiResponse<global::RenreTra.TransferModels.Responses.PaginatedSearchResponse<global::RenreTra.TransferModels.DTOs.ProcessBillingCustomerDto>>>)______func(Client, ______arguments).ConfigureAwait(false);
            }
         }
    }
}
#pragma warning restore
