using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using Refit;

#nullable enable
#pragma warning disable
namespace Refit.Implementation
{
    partial class Generated
    {
        private partial class RenreTraLocalDataInterfacesRefitIWorkingTimeModelApiClient : global::RenreTra.LocalData.Interfaces.Refit.IWorkingTimeModelApiClient, global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.WorkingTimeModelDto>
        {
            static readonly global::System.Type[] ______typeParameters = new global::System.Type[] { typeof(string), typeof(string), typeof(global::System.Threading.CancellationToken) };
            static readonly global::System.Type[] ______typeParameters0 = new global::System.Type[] { typeof(global::RenreTra.TransferModels.DTOs.WorkingTimeModelDto), typeof(string), typeof(global::System.Threading.CancellationToken) };
            static readonly global::System.Type[] ______typeParameters1 = new global::System.Type[] { typeof(global::RenreTra.TransferModels.DTOs.WorkingTimeModelDto), typeof(string), typeof(global::System.Threading.CancellationToken) };
            static readonly global::System.Type[] ______typeParameters2 = new global::System.Type[] { typeof(string), typeof(global::System.Collections.Generic.Dictionary<string, object>), typeof(string), typeof(global::System.Threading.CancellationToken) };

            /// <inheritdoc />
            async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.WorkingTimeModelDto>.DeleteAsync(string hashcode, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { hashcode, bearerToken, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("DeleteAsync", ______typeParameters3);
                return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>>)______func(this.Client, ______arguments)).ConfigureAwait(false);
            }
            
            static readonly global::System.Type[] ______typeParameters3 = new global::System.Type[] { typeof(string), typeof(string), typeof(global::System.Threading.CancellationToken) };

            /// <inheritdoc />
            async global::System.Threading.Tasks.Task<ApiResponse<global::System.Collections.Generic.List<global::RenreTra.TransferModels.DTOs.WorkingTimeModelDto>>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.WorkingTimeModelDto>.SearchAsync(string bearerToken, int start, int? limit, global::System.Collections.Generic.List<global::RenreTra.TransferModels.Requests.SearchParameter> filter, string orderBy, bool desc, global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { bearerToken, start, limit, filter, orderBy, desc, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("SearchAsync", ______typeParameters4);
                return await ((global::System.Threading.Tasks.Task<ApiResponse<global::System.Collections.Generic.List<global::RenreTra.TransferModels.DTOs.WorkingTimeModelDto>>>)______func(this.Client, ______arguments)).ConfigureAwait(false);
            }
            
            static readonly global::System.Type[] ______typeParameters4 = new global::System.Type[] { typeof(string), typeof(int), typeof(int?), typeof(global::System.Collections.Generic.List<global::RenreTra.TransferModels.Requests.SearchParameter>), typeof(string), typeof(bool), typeof(global::System.Threading.CancellationToken) };

            /// <inheritdoc />
            async global::System.Threading.Tasks.Task<ApiResponse<global::RenreTra.TransferModels.Responses.PaginatedSearchResponse<global::RenreTra.TransferModels.DTOs.WorkingTimeModelDto>>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.WorkingTimeModelDto>.PaginatedSearchAsync(string bearerToken, int start, int? limit, global::System.Collections.Generic.List<global::RenreTra.TransferModels.Requests.SearchParameter> filter, string orderBy, bool desc, global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { bearerToken, start, limit, filter, orderBy, desc, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("PaginatedSearchAsync", ______typeParameters5);
                return await ((global::System.Threading.Tasks.Task<ApiResponse<global::RenreTra.TransferModels.Responses.PaginatedSearchResponse<global::RenreTra.TransferModels.DTOs.WorkingTimeModelDto>>>)______func(this.Client, ______arguments)).ConfigureAwait(false);
            }
            
            static readonly global::System.Type[] ______typeParameters5 = new global::System.Type[] { typeof(string), typeof(int), typeof(int?), typeof(global::System.Collections.Generic.List<global::RenreTra.TransferModels.Requests.SearchParameter>), typeof(string), typeof(bool), typeof(global::System.Threading.CancellationToken) };
        }
    }
}
#nullable restore
#pragma warning restore
#nullable enable
#pragma warning disable
namespace Refit.Implementation
{
    partial class Generated
    {
        /// <inheritdoc />
        [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::RenreTra.LocalDataRefitInternalGenerated.Preserve]
        [global::System.Reflection.Obfuscation(Exclude=true)]
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        private class RenreTraLocalDataInterfacesRefitIWorkingTimeModelTemplateApiClient : global::RenreTra.LocalData.Interfaces.Refit.IWorkingTimeModelTemplateApiClient, global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.WorkingTimeModelTemplateDto>
        {
            /// <inheritdoc />
            public global::System.Net.Http.HttpClient Client { get; }
            readonly IRequestBuilder requestBuilder;
            
            /// <inheritdoc />
            public RenreTraLocalDataInterfacesRefitIWorkingTimeModelTemplateApiClient(HttpClient client, IRequestBuilder requestBuilder)
            {
                Client = client;
                this.requestBuilder = requestBuilder;
            }
            
            /// <inheritdoc />
            async global::System.Threading.Tasks.Task<ApiResponse<global::RenreTra.TransferModels.DTOs.WorkingTimeModelTemplateDto>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.WorkingTimeModelTemplateDto>.GetByIdAsync(string hashcode, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { hashcode, bearerToken, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("GetByIdAsync", ______typeParameters);
                return await ((global::System.Threading.Tasks.Task<ApiResponse<global::RenreTra.TransferModels.DTOs.WorkingTimeModelTemplateDto>>)______func(this.Client, ______arguments)).ConfigureAwait(false);
            }
            
            static readonly global::System.Type[] ______typeParameters = new global::System.Type[] { typeof(string), typeof(string), typeof(global::System.Threading.CancellationToken) };

            /// <inheritdoc />
            async global::System.Threading.Tasks.Task<ApiResponse<global::RenreTra.TransferModels.DTOs.WorkingTimeModelTemplateDto>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.WorkingTimeModelTemplateDto>.CreateAsync(global::RenreTra.TransferModels.DTOs.WorkingTimeModelTemplateDto body, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { body, bearerToken, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("CreateAsync", ______typeParameters0);
                return await ((global::System.Threading.Tasks.Task<ApiResponse<global::RenreTra.TransferModels.DTOs.WorkingTimeModelTemplateDto>>)______func(this.Client, ______arguments)).ConfigureAwait(false);
            }
            
            static readonly global::System.Type[] ______typeParameters0 = new global::System.Type[] { typeof(global::RenreTra.TransferModels.DTOs.WorkingTimeModelTemplateDto), typeof(string), typeof(global::System.Threading.CancellationToken) };

            /// <inheritdoc />
            async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.WorkingTimeModelTemplateDto>.UpdateAsync(global::RenreTra.TransferModels.DTOs.WorkingTimeModelTemplateDto body, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { body, bearerToken, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("UpdateAsync", ______typeParameters1);
                return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>>)______func(this.Client, ______arguments)).ConfigureAwait(false);
            }
            
            static readonly global::System.Type[] ______typeParameters1 = new global::System.Type[] { typeof(global::RenreTra.TransferModels.DTOs.WorkingTimeModelTemplateDto), typeof(string), typeof(global::System.Threading.CancellationToken) };

            /// <inheritdoc />
            async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.WorkingTimeModelTemplateDto>.PatchAsync(string hashcode, global::System.Collections.Generic.Dictionary<string, object> body, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { hashcode, body, bearerToken, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("PatchAsync", ______typeParameters2);
                return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>>)______func(this.Client, ______arguments)).ConfigureAwait(false);
            }
            
            static readonly global::System.Type[] ______typeParameters2 = new global::System.Type[] { typeof(string), typeof(global::System.Collections.Generic.Dictionary<string, object>), typeof(string), typeof(global::System.Threading.CancellationToken) };

            /// <inheritdoc />
            async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.WorkingTimeModelTemplateDto>.DeleteAsync(string hashcode, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { hashcode, bearerToken, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("DeleteAsync", ______typeParameters3);
                return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>>)______func(this.Client, ______arguments)).ConfigureAwait(false);
            }
            
            static readonly global::System.Type[] ______typeParameters3 = new global::System.Type[] { typeof(string), typeof(string), typeof(global::System.Threading.CancellationToken) };

            /// <inheritdoc />
            async global::System.Threading.Tasks.Task<ApiResponse<global::System.Collections.Generic.List<global::RenreTra.TransferModels.DTOs.WorkingTimeModelTemplateDto>>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.WorkingTimeModelTemplateDto>.SearchAsync(string bearerToken, int start, int? limit, global::System.Collections.Generic.List<global::RenreTra.TransferModels.Requests.SearchParameter> filter, string orderBy, bool desc, global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { bearerToken, start, limit, filter, orderBy, desc, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("SearchAsync", ______typeParameters4);
                return await ((global::System.Threading.Tasks.Task<ApiResponse<global::System.Collections.Generic.List<global::RenreTra.TransferModels.DTOs.WorkingTimeModelTemplateDto>>>)______func(this.Client, ______arguments)).ConfigureAwait(false);
            }
            
            static readonly global::System.Type[] ______typeParameters4 = new global::System.Type[] { typeof(string), typeof(int), typeof(int?), typeof(global::System.Collections.Generic.List<global::RenreTra.TransferModels.Requests.SearchParameter>), typeof(string), typeof(bool), typeof(global::System.Threading.CancellationToken) };

            /// <inheritdoc />
            async global::System.Threading.Tasks.Task<ApiResponse<global::RenreTra.TransferModels.Responses.PaginatedSearchResponse<global::RenreTra.TransferModels.DTOs.WorkingTimeModelTemplateDto>>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.WorkingTimeModelTemplateDto>.PaginatedSearchAsync(string bearerToken, int start, int? limit, global::System.Collections.Generic.List<global::RenreTra.TransferModels.Requests.SearchParameter> filter, string orderBy, bool desc, global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { bearerToken, start, limit, filter, orderBy, desc, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("PaginatedSearchAsync", ______typeParameters5);
                return await ((global::System.Threading.Tasks.Task<ApiResponse<global::RenreTra.TransferModels.Responses.PaginatedSearchResponse<global::RenreTra.TransferModels.DTOs.WorkingTimeModelTemplateDto>>>)______func(this.Client, ______arguments)).ConfigureAwait(false);
            }
            
            static readonly global::System.Type[] ______typeParameters5 = new global::System.Type[] { typeof(string), typeof(int), typeof(int?), typeof(global::System.Collections.Generic.List<global::RenreTra.TransferModels.Requests.SearchParameter>), typeof(string), typeof(bool), typeof(global::System.Threading.CancellationToken) };
        }
    }
}
#nullable restore
#pragma warning restore
