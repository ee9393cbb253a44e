using Refit;
#pragma warning disable
#nullable enable
#nullable disable warnings
namespace Refit.Implementation;

internal static partial class Generated
{
/// <inheritdoc />
private partial class RenreTraLocalDataInterfacesRefitIProcessProjectApiClient : global::RenreTra.LocalData.Interfaces.Refit.IProcessProjectApiClient, global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ProcessProjectDto>
{
    /// <inheritdoc />
    async global::System.Threading.Tasks.Task<Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ProcessProjectDto>.PatchAsync(string hashcode, global::System.Collections.Generic.Dictionary<string, object> body, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
    {
        var ______arguments = new object[] { hashcode, body, bearerToken, cancellationToken };
        var ______func = requestBuilder.BuildRestResultFuncForMethod("PatchAsync", ______typeParameters6);
        return await ((global::System.Threading.Tasks.Task<Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>>)______func(Client, ______arguments)).ConfigureAwait(false);
    }

    static readonly global::System.Type[] ______typeParameters = new global::System.Type[] { typeof(string), typeof(global::System.Threading.CancellationToken) };

    static readonly global::System.Type[] ______typeParameters0 = new global::System.Type[] { typeof(string), typeof(string), typeof(global::System.Threading.CancellationToken) };

    static readonly global::System.Type[] ______typeParameters1 = new global::System.Type[] { typeof(string), typeof(global::System.Threading.CancellationToken) };

    static readonly global::System.Type[] ______typeParameters2 = new global::System.Type[] { typeof(string), typeof(string), typeof(global::System.Threading.CancellationToken) };

    static readonly global::System.Type[] ______typeParameters3 = new global::System.Type[] { typeof(string), typeof(string), typeof(global::System.Threading.CancellationToken) };

    static readonly global::System.Type[] ______typeParameters4 = new global::System.Type[] { typeof(global::RenreTra.TransferModels.DTOs.ProcessProjectDto), typeof(string), typeof(global::System.Threading.CancellationToken) };

    static readonly global::System.Type[] ______typeParameters5 = new global::System.Type[] { typeof(global::RenreTra.TransferModels.DTOs.ProcessProjectDto), typeof(string), typeof(global::System.Threading.CancellationToken) };

    static readonly global::System.Type[] ______typeParameters6 = new global::System.Type[] { typeof(string), typeof(global::System.Collections.Generic.Dictionary<string, object>), typeof(string), typeof(global::System.Threading.CancellationToken) };

    /// <inheritdoc />
    async global::System.Threading.Tasks.Task<Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ProcessProjectDto>.DeleteAsync(string hashcode, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
    {
        var ______arguments = new object[] { hashcode, bearerToken, cancellationToken };
        var ______func = requestBuilder.BuildRestResultFuncForMethod("DeleteAsync", ______typeParameters7);
        return await ((global::System.Threading.Tasks.Task<Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>>)______func(Client, ______arguments)).ConfigureAwait(false);
    }

    static readonly global::System.Type[] ______typeParameters7 = new global::System.Type[] { typeof(string), typeof(string), typeof(global::System.Threading.CancellationToken) };

    /// <inheritdoc />
    async global::System.Threading.Tasks.Task<Refit.ApiResponse<global::System.Collections.Generic.List<global::RenreTra.TransferModels.DTOs.ProcessProjectDto>>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ProcessProjectDto>.SearchAsync(string bearerToken, int start, int? limit, global::System.Collections.Generic.List<global::RenreTra.TransferModels.Requests.SearchParameter> filter, string orderBy, bool desc, global::System.Threading.CancellationToken cancellationToken)
    {
        var ______arguments = new object[] { bearerToken, start, limit, filter, orderBy, desc, cancellationToken };
        var ______func = requestBuilder.BuildRestResultFuncForMethod("SearchAsync", ______typeParameters8);
        return await ((global::System.Threading.Tasks.Task<Refit.ApiResponse<global::System.Collections.Generic.List<global::RenreTra.TransferModels.DTOs.ProcessProjectDto>>>)______func(Client, ______arguments)).ConfigureAwait(false);
    }

    static readonly global::System.Type[] ______typeParameters8 = new global::System.Type[] { typeof(string), typeof(int), typeof(int?), typeof(global::System.Collections.Generic.List<global::RenreTra.TransferModels.Requests.SearchParameter>), typeof(string), typeof(bool), typeof(global::System.Threading.CancellationToken) };

    /// <inheritdoc />
    async global::System.Threading.Tasks.Task<Refit.ApiResponse<global::RenreTra.TransferModels.Responses.PaginatedSearchResponse<global::RenreTra.TransferModels.DTOs.ProcessProjectDto>>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ProcessProjectDto>.PaginatedSearchAsync(string bearerToken, int start, int? limit, global::System.Collections.Generic.List<global::RenreTra.TransferModels.Requests.SearchParameter> filter, string orderBy, bool desc, global::System.Threading.CancellationToken cancellationToken)
    {
        var ______arguments = new object[] { bearerToken, start, limit, filter, orderBy, desc, cancellationToken };
        var ______func = requestBuilder.BuildRestResultFuncForMethod("PaginatedSearchAsync", ______typeParameters9);
        return await ((global::System.Threading.Tasks.Task<Refit.ApiResponse<global::RenreTra.TransferModels.Responses.PaginatedSearchResponse<global::RenreTra.TransferModels.DTOs.ProcessProjectDto>>>)______func(Client, ______arguments)).ConfigureAwait(false);
    }

    static readonly global::System.Type[] ______typeParameters9 = new global::System.Type[] { typeof(string), typeof(int), typeof(int?), typeof(global::System.Collections.Generic.List<global::RenreTra.TransferModels.Requests.SearchParameter>), typeof(string), typeof(bool), typeof(global::System.Threading.CancellationToken) };
}
/// <inheritdoc />
[global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
[global::System.Diagnostics.DebuggerNonUserCode]
[global::RenreTra.LocalDataRefitInternalGenerated.Preserve]
[global::System.Reflection.Obfuscation(Exclude=true)]
[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
private class RenreTraLocalDataInterfacesRefitIScanningApiClient : global::RenreTra.LocalData.Interfaces.Refit.IScanningApiClient
{
    /// <inheritdoc />
    public global::System.Net.Http.HttpClient Client { get; }
    readonly IRequestBuilder requestBuilder;

    /// <inheritdoc />
    public RenreTraLocalDataInterfacesRefitIScanningApiClient(global::System.Net.Http.HttpClient client, IRequestBuilder requestBuilder)
    {
        Client = client;
        this.requestBuilder = requestBuilder;
    }

    /// <inheritdoc />
    public async global::System.Threading.Tasks.Task<Refit.ApiResponse<global::RenreTra.TransferModels.Responses.Scan.ScanResponse>> ScanAsync(global::RenreTra.TransferModels.Requests.ScanRequest scanRequest, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
    {
        var ______arguments = new object[] { scanRequest, bearerToken, cancellationToken };
        var ______func = requestBuilder.BuildRestResultFuncForMethod("ScanAsync", ______typeParameters);
        return await ((global::System.Threading.Tasks.Task<Refit.ApiResponse<global::RenreTra.TransferModels.Responses.Scan.ScanResponse>>)______func(Client, ______arguments)).ConfigureAwait(false);
    }

    static readonly global::System.Type[] ______typeParameters = new global::System.Type[] { typeof(global::RenreTra.TransferModels.Requests.ScanRequest), typeof(string), typeof(global::System.Threading.CancellationToken) };

    /// <inheritdoc />
    public async global::System.Threading.Tasks.Task<Refit.ApiResponse<global::RenreTra.TransferModels.Responses.Scan.ArticleInstanceScanResponse>> ScanArticleInstanceAsync(global::RenreTra.TransferModels.Requests.ScanRequest scanRequest, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
    {
        var ______arguments = new object[] { scanRequest, bearerToken, cancellationToken };
        var ______func = requestBuilder.BuildRestResultFuncForMethod("ScanArticleInstanceAsync", ______typeParameters0);
        return await ((global::System.Threading.Tasks.Task<Refit.ApiResponse<global::RenreTra.TransferModels.Responses.Scan.ArticleInstanceScanResponse>>)______func(Client, ______arguments)).ConfigureAwait(false);
    }

    static readonly global::System.Type[] ______typeParameters0 = new global::System.Type[] { typeof(global::RenreTra.TransferModels.Requests.ScanRequest), typeof(string), typeof(global::System.Threading.CancellationToken) };

    /// <inheritdoc />
    public async global::System.Threading.Tasks.Task<Refit.ApiResponse<global::RenreTra.TransferModels.Responses.Scan.MassArticleScanResponse>> ScanMassArticleAsync(global::RenreTra.TransferModels.Requests.ScanRequest scanRequest, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
    {
        var ______arguments = new object[] { scanRequest, bearerToken, cancellationToken };
        var ______func = requestBuilder.BuildRestResultFuncForMethod("ScanMassArticleAsync", ______typeParameters1);
        return await ((global::System.Threading.Tasks.Task<Refit.ApiResponse<global::RenreTra.TransferModels.Responses.Scan.MassArticleScanResponse>>)______func(Client, ______arguments)).ConfigureAwait(false);
    }

    static readonly global::System.Type[] ______typeParameters1 = new global::System.Type[] { typeof(global::RenreTra.TransferModels.Requests.ScanRequest), typeof(string), typeof(global::System.Threading.CancellationToken) };

    /// <inheritdoc />
    public async global::System.Threading.Tasks.Task<Refit.ApiResponse<global::RenreTra.TransferModels.Responses.Scan.MassArticleScanResponse>> ScanNoManagementArticleAsync(global::RenreTra.TransferModels.Requests.ScanRequest scanRequest, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
    {
        var ______arguments = new object[] { scanRequest, bearerToken, cancellationToken };
        var ______func = requestBuilder.BuildRestResultFuncForMethod("ScanNoManagementArticleAsync", ______typeParameters2);
        return await ((global::System.Threading.Tasks.Task<Refit.ApiResponse<global::RenreTra.TransferModels.Responses.Scan.MassArticleScanResponse>>)______func(Client, ______arguments)).ConfigureAwait(false);
    }

    static readonly global::System.Type[] ______typeParameters2 = new global::System.Type[] { typeof(global::RenreTra.TransferModels.Requests.ScanRequest), typeof(string), typeof(global::System.Threading.CancellationToken) };

    /// <inheritdoc />
    public async global::System.Threading.Tasks.Task<Refit.ApiResponse<global::RenreTra.TransferModels.Responses.Scan.ArticleInstanceScanResponse>> ScanArticleAsync(global::RenreTra.TransferModels.Requests.ScanRequest scanRequest, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
    {
        var ______arguments = new object[] { scanRequest, bearerToken, cancellationToken };
        var ______func = requestBuilder.BuildRestResultFuncForMethod("ScanArticleAsync", ______typeParameters3);
        return await ((global::System.Threading.Tasks.Task<Refit.ApiResponse<global::RenreTra.TransferModels.Responses.Scan.ArticleInstanceScanResponse>>)______func(Client, ______arguments)).ConfigureAwait(false);
    }

    static readonly global::System.Type[] ______typeParameters3 = new global::System.Type[] { typeof(global::RenreTra.TransferModels.Requests.ScanRequest), typeof(string), typeof(global::System.Threading.CancellationToken) };

    /// <inheritdoc />
    public async global::System.Threading.Tasks.Task<Refit.ApiResponse<global::RenreTra.TransferModels.Responses.Scan.ScanResponse<global::RenreTra.TransferModels.DTOs.ProcessDto>>> ScanProcessAsync(global::RenreTra.TransferModels.Requests.ScanRequest scanRequest, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
    {
        var ______arguments = new object[] { scanRequest, bearerToken, cancellationToken };
        var ______func = requestBuilder.BuildRestResultFuncForMethod("ScanProcessAsync", ______typeParameters4);
        return await ((global::System.Threading.Tasks.Task<Refit.ApiResponse<global::RenreTra.TransferModels.Responses.Scan.ScanResponse<global::RenreTra.TransferModels.DTOs.ProcessDto>>>)______func(Client, ______arguments)).ConfigureAwait(false);
    }

    static readonly global::System.Type[] ______typeParameters4 = new global::System.Type[] { typeof(global::RenreTra.TransferModels.Requests.ScanRequest), typeof(string), typeof(global::System.Threading.CancellationToken) };

    /// <inheritdoc />
    async global::System.Threading.Tasks.Task<Refit.ApiResponse<global::RenreTra.TransferModels.Responses.Scan.ScanResponse>> global::RenreTra.LocalData.Interfaces.Refit.IScanningApiClient.ScanAsync(global::RenreTra.TransferModels.Requests.ScanRequest scanRequest, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
    {
        var ______arguments = new object[] { scanRequest, bearerToken, cancellationToken };
        var ______func = requestBuilder.BuildRestResultFuncForMethod("ScanAsync", ______typeParameters5);
        return await ((global::System.Threading.Tasks.Task<Refit.ApiResponse<global::RenreTra.TransferModels.Responses.Scan.ScanResponse>>)______func(Client, ______arguments)).ConfigureAwait(false);
    }

    static readonly global::System.Type[] ______typeParameters5 = new global::System.Type[] { typeof(global::RenreTra.TransferModels.Requests.ScanRequest), typeof(string), typeof(global::System.Threading.CancellationToken) };

    /// <inheritdoc />
    async global::System.Threading.Tasks.Task<Refit.ApiResponse<global::RenreTra.TransferModels.Responses.Scan.ArticleInstanceScanResponse>> global::RenreTra.LocalData.Interfaces.Refit.IScanningApiClient.ScanArticleInstanceAsync(global::RenreTra.TransferModels.Requests.ScanRequest scanRequest, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
    {
        var ______arguments = new object[] { scanRequest, bearerToken, cancellationToken };
        var ______func = requestBuilder.BuildRestResultFuncForMethod("ScanArticleInstanceAsync", ______typeParameters6);
        return await ((global::System.Threading.Tasks.Task<Refit.ApiResponse<global::RenreTra.TransferModels.Responses.Scan.ArticleInstanceScanResponse>>)______func(Client, ______arguments)).ConfigureAwait(false);
    }

    static readonly global::System.Type[] ______typeParameters6 = new global::System.Type[] { typeof(global::RenreTra.TransferModels.Requests.ScanRequest), typeof(string), typeof(global::System.Threading.CancellationToken) };

    /// <inheritdoc />
    async global::System.Threading.Tasks.Task<Refit.ApiResponse<global::RenreTra.TransferModels.Responses.Scan.MassArticleScanResponse>> global::RenreTra.LocalData.Interfaces.Refit.IScanningApiClient.ScanMassArticleAsync(global::RenreTra.TransferModels.Requests.ScanRequest scanRequest, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
    {
        var ______arguments = new object[] { scanRequest, bearerToken, cancellationToken };
        var ______func = requestBuilder.BuildRestResultFuncForMethod("ScanMassArticleAsync", ______typeParameters7);
        return await ((global::System.Threading.Tasks.Task<Refit.ApiResponse<global::RenreTra.TransferModels.Responses.Scan.MassArticleScanResponse>>)______func(Client, ______arguments)).ConfigureAwait(false);
    }

    static readonly global::System.Type[] ______typeParameters7 = new global::System.Type[] { typeof(global::RenreTra.TransferModels.Requests.ScanRequest), typeof(string), typeof(global::System.Threading.CancellationToken) };

    /// <inheritdoc />
    async global::System.Threading.Tasks.Task<Refit.ApiResponse<global::RenreTra.TransferModels.Responses.Scan.MassArticleScanResponse>> global::RenreTra.LocalData.Interfaces.Refit.IScanningApiClient.ScanNoManagementArticleAsync(global::RenreTra.TransferModels.Requests.ScanRequest scanRequest, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
    {
        var ______arguments = new object[] { scanRequest, bearerToken, cancellationToken };
        var ______func = requestBuilder.BuildRestResultFuncForMethod("ScanNoManagementArticleAsync", ______typeParameters8);
        return await ((global::System.Threading.Tasks.Task<Refit.ApiResponse<global::RenreTra.TransferModels.Responses.Scan.MassArticleScanResponse>>)______func(Client, ______arguments)).ConfigureAwait(false);
    }

    static readonly global::System.Type[] ______typeParameters8 = new global::System.Type[] { typeof(global::RenreTra.TransferModels.Requests.ScanRequest), typeof(string), typeof(global::System.Threading.CancellationToken) };

    /// <inheritdoc />
    async global::System.Threading.Tasks.Task<Refit.ApiResponse<global::RenreTra.TransferModels.Responses.Scan.ArticleInstanceScanResponse>> global::RenreTra.LocalData.Interfaces.Refit.IScanningApiClient.ScanArticleAsync(global::RenreTra.TransferModels.Requests.ScanRequest scanRequest, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
    {
        var ______arguments = new object[] { scanRequest, bearerToken, cancellationToken };
        var ______func = requestBuilder.BuildRestResultFuncForMethod("ScanArticleAsync", ______typeParameters9);
        return await ((global::System.Threading.Tasks.Task<Refit.ApiResponse<global::RenreTra.TransferModels.Responses.Scan.ArticleInstanceScanResponse>>)______func(Client, ______arguments)).ConfigureAwait(false);
    }

    static readonly global::System.Type[] ______typeParameters9 = new global::System.Type[] { typeof(global::RenreTra.TransferModels.Requests.ScanRequest), typeof(string), typeof(global::System.Threading.CancellationToken) };

    /// <inheritdoc />
    async global::System.Threading.Tasks.Task<Refit.ApiResponse<global::RenreTra.TransferModels.Responses.Scan.ScanResponse<global::RenreTra.TransferModels.DTOs.ProcessDto>>> global::RenreTra.LocalData.Interfaces.Refit.IScanningApiClient.ScanProcessAsync(global::RenreTra.TransferModels.Requests.ScanRequest scanRequest, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
    {
        var ______arguments = new object[] { scanRequest, bearerToken, cancellationToken };
        var ______func = requestBuilder.BuildRestResultFuncForMethod("ScanProcessAsync", ______typeParameters10);
        return await ((global::System.Threading.Tasks.Task<Refit.ApiResponse<global::RenreTra.TransferModels.Responses.Scan.ScanResponse<global::RenreTra.TransferModels.DTOs.ProcessDto>>>)______func(Client, ______arguments)).ConfigureAwait(false);
    }

    static readonly global::System.Type[] ______typeParameters10 = new global::System.Type[] { typeof(global::RenreTra.TransferModels.Requests.ScanRequest), typeof(string), typeof(global::System.Threading.CancellationToken) };
}
/// <inheritdoc />
[global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
[global::System.Diagnostics.DebuggerNonUserCode]
[global::RenreTra.LocalDataRefitInternalGenerated.Preserve]
[global::System.Reflection.Obfuscation(Exclude=true)]
[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
private class RenreTraLocalDataInterfacesRefitISyncApiClient : global::RenreTra.LocalData.Interfaces.Refit.ISyncApiClient
{
    /// <inheritdoc />
    public global::System.Net.Http.HttpClient Client { get; }
    readonly IRequestBuilder requestBuilder;

    /// <inheritdoc />
    public RenreTraLocalDataInterfacesRefitISyncApiClient(global::System.Net.Http.HttpClient client, IRequestBuilder requestBuilder)
    {
        Client = client;
        this.requestBuilder = requestBuilder;
    }

    /// <inheritdoc />
    public async global::System.Threading.Tasks.Task<Refit.ApiResponse<global::RenreTra.TransferModels.Responses.SyncLogStatusResponse>> GetLockStatusForEntityAsync(string hashcode, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
    {
        var ______arguments = new object[] { hashcode, bearerToken, cancellationToken };
        var ______func = requestBuilder.BuildRestResultFuncForMethod("GetLockStatusForEntityAsync", ______typeParameters);
        return await ((global::System.Threading.Tasks.Task<Refit.ApiResponse<global::RenreTra.TransferModels.Responses.SyncLogStatusResponse>>)______func(Client, ______arguments)).ConfigureAwait(false);
    }

    static readonly global::System.Type[] ______typeParameters = new global::System.Type[] { typeof(string), typeof(string), typeof(global::System.Threading.CancellationToken) };

    /// <inheritdoc />
    public async global::System.Threading.Tasks.Task<Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>> LockObjectAsync(string bearerToken, global::System.Threading.CancellationToken cancellationToken)
    {
        var ______arguments = new object[] { bearerToken, cancellationToken };
        var ______func = requestBuilder.BuildRestResultFuncForMethod("LockObjectAsync", ______typeParameters0);
        return await ((global::System.Threading.Tasks.Task<Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>>)______func(Client, ______arguments)).ConfigureAwait(false);
    }

    static readonly global::System.Type[] ______typeParameters0 = new global::System.Type[] { typeof(string), typeof(global::System.Threading.CancellationToken) };

    /// <inheritdoc />
    async global::System.Threading.Tasks.Task<Refit.ApiResponse<global::RenreTra.TransferModels.Responses.SyncLogStatusResponse>> global::RenreTra.LocalData.Interfaces.Refit.ISyncApiClient.GetLockStatusForEntityAsync(string hashcode, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
    {
        var ______arguments = new object[] { hashcode, bearerToken, cancellationToken };
        var ______func = requestBuilder.BuildRestResultFuncForMethod("GetLockStatusForEntityAsync", ______typeParameters1);
        return await ((global::System.Threading.Tasks.Task<Refit.ApiResponse<global::RenreTra.TransferModels.Responses.SyncLogStatusResponse>>)______func(Client, ______arguments)).ConfigureAwait(false);
    }

    static readonly global::System.Type[] ______typeParameters1 = new global::System.Type[] { typeof(string), typeof(string), typeof(global::System.Threading.CancellationToken) };

    /// <inheritdoc />
    async global::System.Threading.Tasks.Task<Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>> global::RenreTra.LocalData.Interfaces.Refit.ISyncApiClient.LockObjectAsync(string bearerToken, global::System.Threading.CancellationToken cancellationToken)
    {
        var ______arguments = new object[] { bearerToken, cancellationToken };
        var ______func = requestBuilder.BuildRestResultFuncForMethod("LockObjectAsync", ______typeParameters2);
        return await ((global::System.Threading.Tasks.Task<Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>>)______func(Client, ______arguments)).ConfigureAwait(false);
    }

    static readonly global::System.Type[] ______typeParameters2 = new global::System.Type[] { typeof(string), typeof(global::System.Threading.CancellationToken) };
}
/// <inheritdoc />
[global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
[global::System.Diagnostics.DebuggerNonUserCode]
[global::RenreTra.LocalDataRefitInternalGenerated.Preserve]
[global::System.Reflection.Obfuscation(Exclude=true)]
[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
private partial class RenreTraLocalDataInterfacesRefitITimeTrackingApiClient : global::RenreTra.LocalData.Interfaces.Refit.ITimeTrackingApiClient, global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.TimeTrackingDto>
{
    /// <inheritdoc />
    public global::System.Net.Http.HttpClient Client { get; }
    readonly IRequestBuilder requestBuilder;

    /// <inheritdoc />
    public RenreTraLocalDataInterfacesRefitITimeTrackingApiClient(global::System.Net.Http.HttpClient client, IRequestBuilder requestBuilder)
    {
        Client = client;
        this.requestBuilder = requestBuilder;
    }

    /// <inheritdoc />
    public async global::System.Threading.Tasks.Task<Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>> StopTimeTrackingAsync(string bearerToken, global::System.Threading.CancellationToken cancellationToken)
    {
        var ______arguments = new object[] { bearerToken, cancellationToken };
        var ______func = requestBuilder.BuildRestResultFuncForMethod("StopTimeTrackingAsync", ______typeParameters5);
        return await ((global::System.Threading.Tasks.Task<Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>>)______func(Client, ______arguments)).ConfigureAwait(false);
    }

    /// <inheritdoc />
    public async global::System.Threading.Tasks.Task<Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.TimeTrackingReportDto>> GetTimeTrackingReportAsync(global::RenreTra.TransferModels.Requests.TimeTrackingReportRequest trackingReportRequest, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
    {
        var ______arguments = new object[] { trackingReportRequest, bearerToken, cancellationToken };
        var ______func = requestBuilder.BuildRestResultFuncForMethod("GetTimeTrackingReportAsync", ______typeParameters);
        return await ((global::System.Threading.Tasks.Task<Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.TimeTrackingReportDto>>)______func(Client, ______arguments)).ConfigureAwait(false);
    }

    /// <inheritdoc />
    public async global::System.Threading.Tasks.Task<Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.TimeTrackingReportListDto>> GetTimeTrackingReportsAsync(global::RenreTra.TransferModels.Requests.TimeTrackingReportListRequest trackingReportsRequest, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
    {
        var ______arguments = new object[] { trackingReportsRequest, bearerToken, cancellationToken };
        var ______func = requestBuilder.BuildRestResultFuncForMethod("GetTimeTrackingReportsAsync", ______typeParameters0);
        return await ((global::System.Threading.Tasks.Task<Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.TimeTrackingReportListDto>>)______func(Client, ______arguments)).ConfigureAwait(false);
    }

    /// <inheritdoc />
    public async global::System.Threading.Tasks.Task<Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.TimeTrackingReportMonthlyDto>> GetTimeTrackingReportMonthlyAsync(global::RenreTra.TransferModels.Requests.TimeTrackingReportMonthlyRequest trackingReportMontlyRequest, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
    {
        var ______arguments = new object[] { trackingReportMontlyRequest, bearerToken, cancellationToken };
        var ______func = requestBuilder.BuildRestResultFuncForMethod("GetTimeTrackingReportMonthlyAsync", ______typeParameters1);
        return await ((global::System.Threading.Tasks.Task<Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.TimeTrackingReportMonthlyDto>>)______func(Client, ______arguments)).ConfigureAwait(false);
    }

    /// <inheritdoc />
    public async global::System.Threading.Tasks.Task<Refit.ApiResponse<global::System.Collections.Generic.List<global::RenreTra.TransferModels.DTOs.TimeTrackingDto>>> GetPersonDayTimeTrackingsAsync(global::RenreTra.TransferModels.Requests.PersonDayTimeTrackingsRequest personDayTimeTrackingsRequest, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
    {
        var ______arguments = new object[] { personDayTimeTrackingsRequest, bearerToken, cancellationToken };
        var ______func = requestBuilder.BuildRestResultFuncForMethod("GetPersonDayTimeTrackingsAsync", ______typeParameters2);
        return await ((global::System.Threading.Tasks.Task<Refit.ApiResponse<global::System.Collections.Generic.List<global::RenreTra.TransferModels.DTOs.TimeTrackingDto>>>)______func(Client, ______arguments)).ConfigureAwait(false);
    }

    /// <inheritdoc />
    public async global::System.Threading.Tasks.Task<Refit.ApiResponse<global::System.Collections.Generic.List<global::RenreTra.TransferModels.DTOs.TimeTrackingDto>>> GetPersonTimeTrackingsAsync(string crewHashcode, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
    {
        var ______arguments = new object[] { crewHashcode, bearerToken, cancellationToken };
        var ______func = requestBuilder.BuildRestResultFuncForMethod("GetPersonTimeTrackingsAsync", ______typeParameters3);
        return await ((global::System.Threading.Tasks.Task<Refit.ApiResponse<global::System.Collections.Generic.List<global::RenreTra.TransferModels.DTOs.TimeTrackingDto>>>)______func(Client, ______arguments)).ConfigureAwait(false);
    }

    /// <inheritdoc />
    public async global::System.Threading.Tasks.Task<Refit.ApiResponse<global::System.Collections.Generic.List<global::RenreTra.TransferModels.DTOs.TimeTrackingDto>>> GetPersonTimeSpanTimeTrackingsAsync(global::RenreTra.TransferModels.Requests.PersonTimeSpanTimeTrackingsRequest personTimeSpanTimeTrackingsRequest, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
    {
        var ______arguments = new object[] { personTimeSpanTimeTrackingsRequest, bearerToken, cancellationToken };
        var ______func = requestBuilder.BuildRestResultFuncForMethod("GetPersonTimeSpanTimeTrackingsAsync", ______typeParameters4);
        return await ((global::System.Threading.Tasks.Task<Refit.ApiResponse<global::System.Collections.Generic.List<global::RenreTra.TransferModels.DTOs.TimeTrackingDto>>>)______func(Client, ______arguments)).ConfigureAwait(false);
    }
}
}
