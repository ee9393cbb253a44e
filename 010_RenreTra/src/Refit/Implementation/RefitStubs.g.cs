namespace Refit.Implementation
{
    internal static partial class Generated
    {
        partial class RenreTraLocalDataInterfacesRefitIBookEntryApiClient : global::RenreTra.LocalData.Interfaces.Refit.IBookEntryApiClient {
            
            /// <inheritdoc />
            [RenreTra.LocalDataRefitInternalGenerated.Preserve]
            async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.BookEntryDto>.PatchAsync(global::System.String hashcode, global::System.Collections.Generic.Dictionary<string, object> body, global::System.String bearerToken, global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { hashcode, body, bearerToken, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("PatchAsync", ______typeParameters2);
                return await (global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>>)______func(Client, ______arguments).ConfigureAwait(false);
            }
            /// <inheritdoc />
            [RenreTra.LocalDataRefitInternalGenerated.Preserve]
            async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.BookEntryDto>.DeleteAsync(global::System.String hashcode, global::System.String bearerToken, global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { hashcode, bearerToken, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("DeleteAsync", ______typeParameters3);
                return await (global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>>)______func(Client, ______arguments).ConfigureAwait(false);
            }
            /// <inheritdoc />
            [RenreTra.LocalDataRefitInternalGenerated.Preserve]
            async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Collections.Generic.List<global::RenreTra.TransferModels.DTOs.BookEntryDto>>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.BookEntryDto>.SearchAsync(global::System.String bearerToken, global::System.Int32 start, global::System.Nullable<int> limit, global::System.Collections.Generic.List<global::RenreTra.TransferModels.Requests.SearchParameter> filter, global::System.String orderBy, global::System.Boolean desc, global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { bearerToken, start, limit, filter, orderBy, desc, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("SearchAsync", ______typeParameters4);
                return await (global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Collections.Generic.List<global::RenreTra.TransferModels.DTOs.BookEntryDto>>>)______func(Client, ______arguments).ConfigureAwait(false);
            }
            /// <inheritdoc />
            [RenreTra.LocalDataRefitInternalGenerated.Preserve]
            async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.Responses.PaginatedSearchResponse<global::RenreTra.TransferModels.DTOs.BookEntryDto>>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.BookEntryDto>.PaginatedSearchAsync(global::System.String bearerToken, global::System.Int32 start, global::System.Nullable<int> limit, global::System.Collections.Generic.List<global::RenreTra.TransferModels.Requests.SearchParameter> filter, global::System.String orderBy, global::System.Boolean desc, global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { bearerToken, start, limit, filter, orderBy, desc, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("PaginatedSearchAsync", ______typeParameters5);
                return await (global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.Responses.PaginatedSearchResponse<global::RenreTra.TransferModels.DTOs.BookEntryDto>>>)______func(Client, ______arguments).ConfigureAwait(false);
            }
            static readonly global::System.Type[] ______typeParameters = new global::System.Type[] { typeof(global::System.String), typeof(global::System.String), typeof(global::System.Threading.CancellationToken) };
            static readonly global::System.Type[] ______typeParameters0 = new global::System.Type[] { typeof(global::RenreTra.TransferModels.DTOs.BookEntryDto), typeof(global::System.String), typeof(global::System.Threading.CancellationToken) };
            static readonly global::System.Type[] ______typeParameters1 = new global::System.Type[] { typeof(global::RenreTra.TransferModels.DTOs.BookEntryDto), typeof(global::System.String), typeof(global::System.Threading.CancellationToken) };
            static readonly global::System.Type[] ______typeParameters2 = new global::System.Type[] { typeof(global::System.String), typeof(global::System.Collections.Generic.Dictionary<string, object>), typeof(global::System.String), typeof(global::System.Threading.CancellationToken) };
            static readonly global::System.Type[] ______typeParameters3 = new global::System.Type[] { typeof(global::System.String), typeof(global::System.String), typeof(global::System.Threading.CancellationToken) };
            static readonly global::System.Type[] ______typeParameters4 = new global::System.Type[] { typeof(global::System.String), typeof(global::System.Int32), typeof(global::System.Nullable<int>), typeof(global::System.Collections.Generic.List<global::RenreTra.TransferModels.Requests.SearchParameter>), typeof(global::System.String), typeof(global::System.Boolean), typeof(global::System.Threading.CancellationToken) };
            static readonly global::System.Type[] ______typeParameters5 = new global::System.Type[] { typeof(global::System.String), typeof(global::System.Int32), typeof(global::System.Nullable<int>), typeof(global::System.Collections.Generic.List<global::RenreTra.TransferModels.Requests.SearchParameter>), typeof(global::System.String), typeof(global::System.Boolean), typeof(global::System.Threading.CancellationToken) };
        }
    }
}
#nullable disable
#pragma warning disable
namespace Refit.Implementation
{
    internal static partial class Generated
    {
        [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        [global::System.Diagnostics.DebuggerNonUserCode]
        [RenreTra.LocalDataRefitInternalGenerated.Preserve]
        [global::System.Reflection.Obfuscation(Exclude=true)]
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        class RenreTraLocalDataInterfacesRefitIContractApiClient : global::RenreTra.LocalData.Interfaces.Refit.IContractApiClient
        {
            
            public RenreTraLocalDataInterfacesRefitIContractApiClient(global::System.Net.Http.HttpClient client, global::Refit.IRequestBuilder requestBuilder)
            {
                Client = client;
                this.requestBuilder = requestBuilder;
            }
            
            public global::System.Net.Http.HttpClient Client { get; }
            readonly global::Refit.IRequestBuilder requestBuilder;
            
            /// <inheritdoc />
            [RenreTra.LocalDataRefitInternalGenerated.Preserve]
            async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.ContractDto>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ContractDto>.GetByIdAsync(global::System.String hashcode, global::System.String bearerToken, global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { hashcode, bearerToken, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("GetByIdAsync", ______typeParameters);
                return await (global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.ContractDto>>)______func(Client, ______arguments).ConfigureAwait(false);
            }
            /// <inheritdoc />
            [RenreTra.LocalDataRefitInternalGenerated.Preserve]
            async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.ContractDto>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ContractDto>.CreateAsync(global::RenreTra.TransferModels.DTOs.ContractDto body, global::System.String bearerToken, global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { body, bearerToken, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("CreateAsync", ______typeParameters0);
                return await (global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.ContractDto>>)______func(Client, ______arguments).ConfigureAwait(false);
            }
            /// <inheritdoc />
            [RenreTra.LocalDataRefitInternalGenerated.Preserve]
            async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ContractDto>.UpdateAsync(global::RenreTra.TransferModels.DTOs.ContractDto body, global::System.String bearerToken, global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { body, bearerToken, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("UpdateAsync", ______typeParameters1);
                return await (global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>>)______func(Client, ______arguments).ConfigureAwait(false);
            }
            /// <inheritdoc />
            [RenreTra.LocalDataRefitInternalGenerated.Preserve]
            async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ContractDto>.PatchAsync(global::System.String hashcode, global::System.Collections.Generic.Dictionary<string, object> body, global::System.String bearerToken, global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { hashcode, body, bearerToken, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("PatchAsync", ______typeParameters2);
                return await (global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>>)______func(Client, ______arguments).ConfigureAwait(false);
            }
            /// <inheritdoc />
            [RenreTra.LocalDataRefitInternalGenerated.Preserve]
            async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ContractDto>.DeleteAsync(global::System.String hashcode, global::System.String bearerToken, global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { hashcode, bearerToken, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("DeleteAsync", ______typeParameters3);
                return await (global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>>)______func(Client, ______arguments).ConfigureAwait(false);
            }
            /// <inheritdoc />
            [RenreTra.LocalDataRefitInternalGenerated.Preserve]
            async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Collections.Generic.List<global::RenreTra.TransferModels.DTOs.ContractDto>>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ContractDto>.SearchAsync(global::System.String bearerToken, global::System.Int32 start, global::System.Nullable<int> limit, global::System.Collections.Generic.List<global::RenreTra.TransferModels.Requests.SearchParameter> filter, global::System.String orderBy, global::System.Boolean desc, global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { bearerToken, start, limit, filter, orderBy, desc, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("SearchAsync", ______typeParameters4);
                return await (global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Collections.Generic.List<global::RenreTra.TransferModels.DTOs.ContractDto>>>)______func(Client, ______arguments).ConfigureAwait(false);
            }
            /// <inheritdoc />
            [RenreTra.LocalDataRefitInternalGenerated.Preserve]
            async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.Responses.PaginatedSearchResponse<global::RenreTra.TransferModels.DTOs.ContractDto>>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ContractDto>.PaginatedSearchAsync(global::System.String bearerToken, global::System.Int32 start, global::System.Nullable<int> limit, global::System.Collections.Generic.List<global::RenreTra.TransferModels.Requests.SearchParameter> filter, global::System.String orderBy, global::System.Boolean desc, global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { bearerToken, start, limit, filter, orderBy, desc, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("PaginatedSearchAsync", ______typeParameters5);
                return await (global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.Responses.PaginatedSearchResponse<global::RenreTra.TransferModels.DTOs.ContractDto>>>)______func(Client, ______arguments).ConfigureAwait(false);
            }
            static readonly global::System.Type[] ______typeParameters = new global::System.Type[] { typeof(global::System.String), typeof(global::System.String), typeof(global::System.Threading.CancellationToken) };
            static readonly global::System.Type[] ______typeParameters0 = new global::System.Type[] { typeof(global::RenreTra.TransferModels.DTOs.ContractDto), typeof(global::System.String), typeof(global::System.Threading.CancellationToken) };
            static readonly global::System.Type[] ______typeParameters1 = new global::System.Type[] { typeof(global::RenreTra.TransferModels.DTOs.ContractDto), typeof(global::System.String), typeof(global::System.Threading.CancellationToken) };
            static readonly global::System.Type[] ______typeParameters2 = new global::System.Type[] { typeof(global::System.String), typeof(global::System.Collections.Generic.Dictionary<string, object>), typeof(global::System.String), typeof(global::System.Threading.CancellationToken) };
            static readonly global::System.Type[] ______typeParameters3 = new global::System.Type[] { typeof(global::System.String), typeof(global::System.String), typeof(global::System.Threading.CancellationToken) };
            static readonly global::System.Type[] ______typeParameters4 = new global::System.Type[] { typeof(global::System.String), typeof(global::System.Int32), typeof(global::System.Nullable<int>), typeof(global::System.Collections.Generic.List<global::RenreTra.TransferModels.Requests.SearchParameter>), typeof(global::System.String), typeof(global::System.Boolean), typeof(global::System.Threading.CancellationToken) };
            static readonly global::System.Type[] ______typeParameters5 = new global::System.Type[] { typeof(global::System.String), typeof(global::System.Int32), typeof(global::System.Nullable<int>), typeof(global::System.Collections.Generic.List<global::RenreTra.TransferModels.Requests.SearchParameter>), typeof(global::System.String), typeof(global::System.Boolean), typeof(global::System.Threading.CancellationToken) };
        }
    }
}
#nullable disable
#pragma warning disable
namespace Refit.Implementation
{
    internal static partial class Generated
    {
        [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        [global::System.Diagnostics.DebuggerNonUserCode]
        [RenreTra.LocalDataRefitInternalGenerated.Preserve]
        [global::System.Reflection.Obfuscation(Exclude=true)]
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        class RenreTraLocalDataInterfacesRefitICostCenterApiClient : global::RenreTra.LocalData.Interfaces.Refit.ICostCenterApiClient
        {
            
            public RenreTraLocalDataInterfacesRefitICostCenterApiClient(System.Net.Http.HttpClient client, global::Refit.IRequestBuilder requestBuilder)
            {
                Client = client;
                this.requestBuilder = requestBuilder;
            }
            
            public global::System.Net.Http.HttpClient Client { get; }
            readonly global::Refit.IRequestBuilder requestBuilder;
            
            /// <inheritdoc />
            [RenreTra.LocalDataRefitInternalGenerated.Preserve]
            async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.CostCenterDto>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.CostCenterDto>.GetByIdAsync(global::System.String hashcode, global::System.String bearerToken, global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { hashcode, bearerToken, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("GetByIdAsync", ______typeParameters);
                return await (global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.CostCenterDto>>)______func(Client, ______arguments).ConfigureAwait(false);
            }
            /// <inheritdoc />
            [RenreTra.LocalDataRefitInternalGenerated.Preserve]
            async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.CostCenterDto>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.CostCenterDto>.CreateAsync(global::RenreTra.TransferModels.DTOs.CostCenterDto body, global::System.String bearerToken, global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { body, bearerToken, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("CreateAsync", ______typeParameters0);
                return await (global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.CostCenterDto>>)______func(Client, ______arguments).ConfigureAwait(false);
            }
            /// <inheritdoc />
            [RenreTra.LocalDataRefitInternalGenerated.Preserve]
            async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.CostCenterDto>.UpdateAsync(global::RenreTra.TransferModels.DTOs.CostCenterDto body, global::System.String bearerToken, global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { body, bearerToken, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("UpdateAsync", ______typeParameters1);
                return await (global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>>)______func(Client, ______arguments).ConfigureAwait(false);
            }
            /// <inheritdoc />
            [RenreTra.LocalDataRefitInternalGenerated.Preserve]
            async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.CostCenterDto>.PatchAsync(global::System.String hashcode, global::System.Collections.Generic.Dictionary<string, object> body, global::System.String bearerToken, global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { hashcode, body, bearerToken, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("PatchAsync", ______typeParameters2);
                return await (global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>>)______func(Client, ______arguments).ConfigureAwait(false);
            }
            /// <inheritdoc />
            [RenreTra.LocalDataRefitInternalGenerated.Preserve]
            async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.CostCenterDto>.DeleteAsync(global::System.String hashcode, global::System.String bearerToken, global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { hashcode, bearerToken, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("DeleteAsync", ______typeParameters3);
                return await (global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>>)______func(Client, ______arguments).ConfigureAwait(false);
            }
            /// <inheritdoc />
            [RenreTra.LocalDataRefitInternalGenerated.Preserve]
            async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Collections.Generic.List<global::RenreTra.TransferModels.DTOs.CostCenterDto>>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.CostCenterDto>.SearchAsync(global::System.String bearerToken, global::System.Int32 start, global::System.Nullable<int> limit, global::System.Collections.Generic.List<global::RenreTra.TransferModels.Requests.SearchParameter> filter, global::System.String orderBy, global::System.Boolean desc, global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { bearerToken, start, limit, filter, orderBy, desc, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("SearchAsync", ______typeParameters4);
                return await (global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Collections.Generic.List<global::RenreTra.TransferModels.DTOs.CostCenterDto>>>)______func(Client, ______arguments).ConfigureAwait(false);
            }
            /// <inheritdoc />
            [RenreTra.LocalDataRefitInternalGenerated.Preserve]
            async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.Responses.PaginatedSearchResponse<global::RenreTra.TransferModels.DTOs.CostCenterDto>>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.CostCenterDto>.PaginatedSearchAsync(global::System.String bearerToken, global::System.Int32 start, global::System.Nullable<int> limit, global::System.Collections.Generic.List<global::RenreTra.TransferModels.Requests.SearchParameter> filter, global::System.String orderBy, global::System.Boolean desc, global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { bearerToken, start, limit, filter, orderBy, desc, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("PaginatedSearchAsync", ______typeParameters5);
                return await (global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.Responses.PaginatedSearchResponse<global::RenreTra.TransferModels.DTOs.CostCenterDto>>>)______func(Client, ______arguments).ConfigureAwait(false);
            }
            static readonly global::System.Type[] ______typeParameters = new global::System.Type[] { typeof(global::System.String), typeof(global::System.String), typeof(global::System.Threading.CancellationToken) };
            static readonly global::System.Type[] ______typeParameters0 = new global::System.Type[] { typeof(global::RenreTra.TransferModels.DTOs.CostCenterDto), typeof(global::System.String), typeof(global::System.Threading.CancellationToken) };
            static readonly global::System.Type[] ______typeParameters1 = new global::System.Type[] { typeof(global::RenreTra.TransferModels.DTOs.CostCenterDto), typeof(global::System.String), typeof(global::System.Threading.CancellationToken) };
            static readonly global::System.Type[] ______typeParameters2 = new global::System.Type[] { typeof(global::System.String), typeof(global::System.Collections.Generic.Dictionary<string, object>), typeof(global::System.String), typeof(global::System.Threading.CancellationToken) };
            static readonly global::System.Type[] ______typeParameters3 = new global::System.Type[] { typeof(global::System.String), typeof(global::System.String), typeof(global::System.Threading.CancellationToken) };
            static readonly global::System.Type[] ______typeParameters4 = new global::System.Type[] { typeof(global::System.String), typeof(global::System.Int32), typeof(global::System.Nullable<int>), typeof(global::System.Collections.Generic.List<global::RenreTra.TransferModels.Requests.SearchParameter>), typeof(global::System.String), typeof(global::System.Boolean), typeof(global::System.Threading.CancellationToken) };
            static readonly global::System.Type[] ______typeParameters5 = new global::System.Type[] { typeof(global::System.String), typeof(global::System.Int32), typeof(global::System.Nullable<int>), typeof(global::System.Collections.Generic.List<global::RenreTra.TransferModels.Requests.SearchParameter>), typeof(global::System.String), typeof(global::System.Boolean), typeof(global::System.Threading.CancellationToken) };
        }
    }
}
#nullable disable
#pragma warning disable
namespace Refit.Implementation
{
    internal static partial class Generated
    {
        [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        [global::System.Diagnostics.DebuggerNonUserCode]
        [RenreTra.LocalDataRefitInternalGenerated.Preserve]
        [global::System.Reflection.Obfuscation(Exclude=true)]
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        partial class RenreTraLocalDataInterfacesRefitIDriverLicenceApiClient : global::RenreTra.LocalData.Interfaces.Refit.IDriverLicenceApiClient
        {
            
            public RenreTraLocalDataInterfacesRefitIDriverLicenceApiClient(global::System.Net.Http.HttpClient client, global::Refit.IRequestBuilder requestBuilder)
            {
                Client = client;
                this.requestBuilder = requestBuilder;
            }
            
            public global::System.Net.Http.HttpClient Client { get; }
            readonly global::Refit.IRequestBuilder requestBuilder;
            
            /// <inheritdoc />
            [RenreTra.LocalDataRefitInternalGenerated.Preserve]
            async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.DriverLicenceDto>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.DriverLicenceDto>.GetByIdAsync(global::System.String hashcode, global::System.String bearerToken, global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { hashcode, bearerToken, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("GetByIdAsync", ______typeParameters);
                return await (global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.DriverLicenceDto>>)______func(Client, ______arguments).ConfigureAwait(false);
            }
            /// <inheritdoc />
            [RenreTra.LocalDataRefitInternalGenerated.Preserve]
            async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.DriverLicenceDto>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.DriverLicenceDto>.CreateAsync(global::RenreTra.TransferModels.DTOs.DriverLicenceDto body, global::System.String bearerToken, global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { body, bearerToken, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("CreateAsync", ______typeParameters0);
                return await (global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.DriverLicenceDto>>)______func(Client, ______arguments).ConfigureAwait(false);
            }
            /// <inheritdoc />
            [RenreTra.LocalDataRefitInternalGenerated.Preserve]
            async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.DriverLicenceDto>.UpdateAsync(global::RenreTra.TransferModels.DTOs.DriverLicenceDto body, global::System.String bearerToken, global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { body, bearerToken, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("UpdateAsync", ______typeParameters1);
                return await (global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>>)______func(Client, ______arguments).ConfigureAwait(false);
            }
            /// <inheritdoc />
            [RenreTra.LocalDataRefitInternalGenerated.Preserve]
            async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.DriverLicenceDto>.PatchAsync(global::System.String hashcode, global::System.Collections.Generic.Dictionary<string, object> body, global::System.String bearerToken, global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { hashcode, body, bearerToken, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("PatchAsync", ______typeParameters2);
                return await (global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>>)______func(Client, ______arguments).ConfigureAwait(false);
            }
            /// <inheritdoc />
            [RenreTra.LocalDataRefitInternalGenerated.Preserve]
            async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.DriverLicenceDto>.DeleteAsync(global::System.String hashcode, global::System.String bearerToken, global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { hashcode, bearerToken, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("DeleteAsync", ______typeParameters3);
                return await (global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>>)______func(Client, ______arguments).ConfigureAwait(false);
            }
            /// <inheritdoc />
            [RenreTra.LocalDataRefitInternalGenerated.Preserve]
            async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Collections.Generic.List<global::RenreTra.TransferModels.DTOs.DriverLicenceDto>>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.DriverLicenceDto>.SearchAsync(global::System.String bearerToken, global::System.Int32 start, global::System.Nullable<int> limit, global::System.Collections.Generic.List<global::RenreTra.TransferModels.Requests.SearchParameter> filter, global::System.String orderBy, global::System.Boolean desc, global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { bearerToken, start, limit, filter, orderBy, desc, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("SearchAsync", ______typeParameters4);
                return await (global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Collections.Generic.List<global::RenreTra.TransferModels.DTOs.DriverLicenceDto>>>)______func(Client, ______arguments).ConfigureAwait(false);
            }
        }
    }
}
