namespace Refit.Implementation {
    using global::System;

    /// <inheritdoc />
    static partial class Generated {
    /// <inheritdoc />
    [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::RenreTra.LocalDataRefitInternalGenerated.Preserve]
    [global::System.Reflection.Obfuscation(Exclude=true)]
    [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
    class RenreTraLocalDataInterfacesRefitIProcessApiClient
        : global::RenreTra.LocalData.Interfaces.Refit.IProcessApiClient
    {
        public global::System.Net.Http.HttpClient Client { get; }

        readonly IRequestBuilder requestBuilder;

        public RenreTraLocalDataInterfacesRefitIProcessApiClient(global::System.Net.Http.HttpClient client, IRequestBuilder requestBuilder)
        {
            Client = client;
            this.requestBuilder = requestBuilder;
        }

        
        /// <inheritdoc />
        public async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.ProcessDto>> CreateNewAsync(global::RenreTra.TransferModels.Requests.CreateNewProcessRequest newProcessRequest, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
        {
            object[] arguments = new object[] { newProcessRequest, bearerToken, cancellationToken };
            var ______func = (global::System.Func<global::System.Net.Http.HttpClient, object[], object>)requestBuilder.BuildRestResultFuncForMethod("CreateNewAsync", ______typeParameters);
            return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.ProcessDto>>)______func(Client, arguments)).ConfigureAwait(false);
        }
        
        /// <inheritdoc />
        public async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Collections.Generic.List<global::RenreTra.TransferModels.DTOs.ProcessDto>>> GetForCustomerAsync(string personHashcode, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
        {
            object[] arguments = new object[] { personHashcode, bearerToken, cancellationToken };
            var ______func = (global::System.Func<global::System.Net.Http.HttpClient, object[], object>)requestBuilder.BuildRestResultFuncForMethod("GetForCustomerAsync", ______typeParameters0);
            return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Collections.Generic.List<global::RenreTra.TransferModels.DTOs.ProcessDto>>>)______func(Client, arguments)).ConfigureAwait(false);
        }
        
        /// <inheritdoc />
        public async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Collections.Generic.List<global::RenreTra.TransferModels.DTOs.ProcessDto>>> GetForArticleSummaryAsync(string articleSummaryHashcode, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
        {
            object[] arguments = new object[] { articleSummaryHashcode, bearerToken, cancellationToken };
            var ______func = (global::System.Func<global::System.Net.Http.HttpClient, object[], object>)requestBuilder.BuildRestResultFuncForMethod("GetForArticleSummaryAsync", ______typeParameters1);
            return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Collections.Generic.List<global::RenreTra.TransferModels.DTOs.ProcessDto>>>)______func(Client, arguments)).ConfigureAwait(false);
        }
        
        /// <inheritdoc />
        public async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.ProcessDto>> CreateFastDeliveryNoteAsync(global::RenreTra.TransferModels.Requests.FastDeliveryNoteRequest request, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
        {
            object[] arguments = new object[] { request, bearerToken, cancellationToken };
            var ______func = (global::System.Func<global::System.Net.Http.HttpClient, object[], object>)requestBuilder.BuildRestResultFuncForMethod("CreateFastDeliveryNoteAsync", ______typeParameters2);
            return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.ProcessDto>>)______func(Client, arguments)).ConfigureAwait(false);
        }
        
        /// <inheritdoc />
        public async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.ProcessDto>> ConvertAsync(global::RenreTra.TransferModels.Requests.ConvertProcessRequest request, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
        {
            object[] arguments = new object[] { request, bearerToken, cancellationToken };
            var ______func = (global::System.Func<global::System.Net.Http.HttpClient, object[], object>)requestBuilder.BuildRestResultFuncForMethod("ConvertAsync", ______typeParameters3);
            return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.ProcessDto>>)______func(Client, arguments)).ConfigureAwait(false);
        }
        
        /// <inheritdoc />
        public async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<string>> GetIdentifierAsync(string processType, string processVariation, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
        {
            object[] arguments = new object[] { processType, processVariation, bearerToken, cancellationToken };
            var ______func = (global::System.Func<global::System.Net.Http.HttpClient, object[], object>)requestBuilder.BuildRestResultFuncForMethod("GetIdentifierAsync", ______typeParameters4);
            return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<string>>)______func(Client, arguments)).ConfigureAwait(false);
        }
        
        /// <inheritdoc />
        public async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Collections.Generic.List<global::RenreTra.TransferModels.DTOs.ProcessDto>>> BulkConvertToInvoiceAsync(string bearerToken, global::System.Threading.CancellationToken cancellationToken)
        {
            object[] arguments = new object[] { bearerToken, cancellationToken };
            var ______func = (global::System.Func<global::System.Net.Http.HttpClient, object[], object>)requestBuilder.BuildRestResultFuncForMethod("BulkConvertToInvoiceAsync", ______typeParameters5);
            return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Collections.Generic.List<global::RenreTra.TransferModels.DTOs.ProcessDto>>>)______func(Client, arguments)).ConfigureAwait(false);
        }
        
        /// <inheritdoc />
        async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.ProcessDto>> global::RenreTra.LocalData.Interfaces.Refit.IProcessApiClient.CreateNewAsync(global::RenreTra.TransferModels.Requests.CreateNewProcessRequest newProcessRequest, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
        {
            object[] arguments = [newProcessRequest, bearerToken, cancellationToken,];
            var ______func = (global::System.Func<global::System.Net.Http.HttpClient, object[], object>)requestBuilder.BuildRestResultFuncForMethod("CreateNewAsync", ______typeParameters6, null);
            return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.ProcessDto>>)______func(Client, arguments)).ConfigureAwait(false);
        }

        /// <inheritdoc />
        async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Collections.Generic.List<global::RenreTra.TransferModels.DTOs.ProcessDto>>> global::RenreTra.LocalData.Interfaces.Refit.IProcessApiClient.GetForCustomerAsync(string personHashcode, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
        {
            object[] arguments = [personHashcode, bearerToken, cancellationToken,];
            var ______func = (global::System.Func<global::System.Net.Http.HttpClient, object[], object>)requestBuilder.BuildRestResultFuncForMethod("GetForCustomerAsync", ______typeParameters7, null);
            return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Collections.Generic.List<global::RenreTra.TransferModels.DTOs.ProcessDto>>>)______func(Client, arguments)).ConfigureAwait(false);
        }

        /// <inheritdoc />
        async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Collections.Generic.List<global::RenreTra.TransferModels.DTOs.ProcessDto>>> global::RenreTra.LocalData.Interfaces.Refit.IProcessApiClient.GetForArticleSummaryAsync(string articleSummaryHashcode, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
        {
            object[] arguments = [articleSummaryHashcode, bearerToken, cancellationToken,];
            var ______func = (global::System.Func<global::System.Net.Http.HttpClient, object[], object>)requestBuilder.BuildRestResultFuncForMethod("GetForArticleSummaryAsync", ______typeParameters8, null);
            return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Collections.Generic.List<global::RenreTra.TransferModels.DTOs.ProcessDto>>>)______func(Client, arguments)).ConfigureAwait(false);
        }

        /// <inheritdoc />
        async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.ProcessDto>> global::RenreTra.LocalData.Interfaces.Refit.IProcessApiClient.CreateFastDeliveryNoteAsync(global::RenreTra.TransferModels.Requests.FastDeliveryNoteRequest request, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
        {
            object[] arguments = [request, bearerToken, cancellationToken,];
            var ______func = (global::System.Func<global::System.Net.Http.HttpClient, object[], object>)requestBuilder.BuildRestResultFuncForMethod("CreateFastDeliveryNoteAsync", ______typeParameters9, null);
            return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.ProcessDto>>)______func(Client, arguments)).ConfigureAwait(false);
        }

        /// <inheritdoc />
        async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.ProcessDto>> global::RenreTra.LocalData.Interfaces.Refit.IProcessApiClient.ConvertAsync(global::RenreTra.TransferModels.Requests.ConvertProcessRequest request, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
        {
            object[] arguments = [request, bearerToken, cancellationToken,];
            var ______func = (global::System.Func<global::System.Net.Http.HttpClient, object[], object>)requestBuilder.BuildRestResultFuncForMethod("ConvertAsync", ______typeParameters10, null);
            return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.ProcessDto>>)______func(Client, arguments)).ConfigureAwait(false);
        }

        /// <inheritdoc />
        async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<string>> global::RenreTra.LocalData.Interfaces.Refit.IProcessApiClient.GetIdentifierAsync(string processType, string processVariation, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
        {
            object[] arguments = [processType, processVariation, bearerToken, cancellationToken,];
            var ______func = (global::System.Func<global::System.Net.Http.HttpClient, object[], object>)requestBuilder.BuildRestResultFuncForMethod("GetIdentifierAsync", ______typeParameters11, null);
            return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<string>>)______func(Client, arguments)).ConfigureAwait(false);
        }

        /// <inheritdoc />
        async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Collections.Generic.List<global::RenreTra.TransferModels.DTOs.ProcessDto>>> global::RenreTra.LocalData.Interfaces.Refit.IProcessApiClient.BulkConvertToInvoiceAsync(string bearerToken, global::System.Threading.CancellationToken cancellationToken)
        {
            object[] arguments = [bearerToken, cancellationToken,];
            var ______func = (global::System.Func<global::System.Net.Http.HttpClient, object[], object>)requestBuilder.BuildRestResultFuncForMethod("BulkConvertToInvoiceAsync", ______typeParameters12, null);
            return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Collections.Generic.List<global::RenreTra.TransferModels.DTOs.ProcessDto>>>)______func(Client, arguments)).ConfigureAwait(false);
        }

        /// <inheritdoc />
        async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.ProcessDto>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ProcessDto>.GetByIdAsync(string hashcode, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
        {
            object[] arguments = [hashcode, bearerToken, cancellationToken,];
            var ______func = (global::System.Func<global::System.Net.Http.HttpClient, object[], object>)requestBuilder.BuildRestResultFuncForMethod("GetByIdAsync", ______typeParameters13, null);
            return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.ProcessDto>>)______func(Client, arguments)).ConfigureAwait(false);
        }

        /// <inheritdoc />
        async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.ProcessDto>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ProcessDto>.CreateAsync(global::RenreTra.TransferModels.DTOs.ProcessDto body, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
        {
            object[] arguments = [body, bearerToken, cancellationToken,];
            var ______func = (global::System.Func<global::System.Net.Http.HttpClient, object[], object>)requestBuilder.BuildRestResultFuncForMethod("CreateAsync", ______typeParameters14, null);
            return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.ProcessDto>>)______func(Client, arguments)).ConfigureAwait(false);
        }

        /// <inheritdoc />
        async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ProcessDto>.UpdateAsync(global::RenreTra.TransferModels.DTOs.ProcessDto body, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
        {
            object[] arguments = [body, bearerToken, cancellationToken,];
            var ______func = (global::System.Func<global::System.Net.Http.HttpClient, object[], object>)requestBuilder.BuildRestResultFuncForMethod("UpdateAsync", ______typeParameters15, null);
            return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>>)______func(Client, arguments)).ConfigureAwait(false);
        }

        /// <inheritdoc />
        async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ProcessDto>.PatchAsync(string hashcode, global::System.Collections.Generic.Dictionary<string, object> body, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
        {
            object[] arguments = [hashcode, body, bearerToken, cancellationToken,];
            var ______func = (global::System.Func<global::System.Net.Http.HttpClient, object[], object>)requestBuilder.BuildRestResultFuncForMethod("PatchAsync", ______typeParameters16, null);
            return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>>)______func(Client, arguments)).ConfigureAwait(false);
        }

        /// <inheritdoc />
        async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ProcessDto>.DeleteAsync(string hashcode, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
        {
            object[] arguments = [hashcode, bearerToken, cancellationToken,];
            var ______func = (global::System.Func<global::System.Net.Http.HttpClient, object[], object>)requestBuilder.BuildRestResultFuncForMethod("DeleteAsync", ______typeParameters17, null);
            return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>>)______func(Client, arguments)).ConfigureAwait(false);
        }

        /// <inheritdoc />
        async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Collections.Generic.List<global::RenreTra.TransferModels.DTOs.ProcessDto>>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ProcessDto>.SearchAsync(string bearerToken, int start, int? limit, global::System.Collections.Generic.List<global::RenreTra.TransferModels.Requests.SearchParameter>? filter, string orderBy, bool desc, global::System.Threading.CancellationToken cancellationToken)
        {
            object[] arguments = [bearerToken, start, limit, filter, orderBy, desc, cancellationToken,];
            var ______func = (global::System.Func<global::System.Net.Http.HttpClient, object[], object>)requestBuilder.BuildRestResultFuncForMethod("SearchAsync", ______typeParameters18, null);
            return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Collections.Generic.List<global::RenreTra.TransferModels.DTOs.ProcessDto>>>)______func(Client, arguments)).ConfigureAwait(false);
        }

        /// <inheritdoc />
        async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.Responses.PaginatedSearchResponse<global::RenreTra.TransferModels.DTOs.ProcessDto>>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ProcessDto>.PaginatedSearchAsync(string bearerToken, int start, int? limit, global::System.Collections.Generic.List<global::RenreTra.TransferModels.Requests.SearchParameter>? filter, string orderBy, bool desc, global::System.Threading.CancellationToken cancellationToken)
        {
            object[] arguments = [bearerToken, start, limit, filter, orderBy, desc, cancellationToken,];
            var ______func = (global::System.Func<global::System.Net.Http.HttpClient, object[], object>)requestBuilder.BuildRestResultFuncForMethod("PaginatedSearchAsync", ______typeParameters19, null);
            return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.Responses.PaginatedSearchResponse<global::RenreTra.TransferModels.DTOs.ProcessDto>>>)______func(Client, arguments)).ConfigureAwait(false);
        }

        static readonly global::System.Type[] ______typeParameters = new global::System.Type[] { typeof(global::RenreTra.TransferModels.Requests.CreateNewProcessRequest), typeof(string), typeof(global::System.Threading.CancellationToken) };
        static readonly global::System.Type[] ______typeParameters0 = new global::System.Type[] { typeof(string), typeof(string), typeof(global::System.Threading.CancellationToken) };
        static readonly global::System.Type[] ______typeParameters1 = new global::System.Type[] { typeof(string), typeof(string), typeof(global::System.Threading.CancellationToken) };
        static readonly global::System.Type[] ______typeParameters2 = new global::System.Type[] { typeof(global::RenreTra.TransferModels.Requests.FastDeliveryNoteRequest), typeof(string), typeof(global::System.Threading.CancellationToken) };
        static readonly global::System.Type[] ______typeParameters3 = new global::System.Type[] { typeof(global::RenreTra.TransferModels.Requests.ConvertProcessRequest), typeof(string), typeof(global::System.Threading.CancellationToken) };
        static readonly global::System.Type[] ______typeParameters4 = new global::System.Type[] { typeof(string), typeof(string), typeof(string), typeof(global::System.Threading.CancellationToken) };
        static readonly global::System.Type[] ______typeParameters5 = new global::System.Type[] { typeof(string), typeof(global::System.Threading.CancellationToken) };
        static readonly global::System.Type[] ______typeParameters6 = new global::System.Type[] { typeof(global::RenreTra.TransferModels.Requests.CreateNewProcessRequest), typeof(string), typeof(global::System.Threading.CancellationToken) };
        static readonly global::System.Type[] ______typeParameters7 = new global::System.Type[] { typeof(string), typeof(string), typeof(global::System.Threading.CancellationToken) };
        static readonly global::System.Type[] ______typeParameters8 = new global::System.Type[] { typeof(string), typeof(string), typeof(global::System.Threading.CancellationToken) };
        static readonly global::System.Type[] ______typeParameters9 = new global::System.Type[] { typeof(global::RenreTra.TransferModels.Requests.FastDeliveryNoteRequest), typeof(string), typeof(global::System.Threading.CancellationToken) };
        static readonly global::System.Type[] ______typeParameters10 = new global::System.Type[] { typeof(global::RenreTra.TransferModels.Requests.ConvertProcessRequest), typeof(string), typeof(global::System.Threading.CancellationToken) };
        static readonly global::System.Type[] ______typeParameters11 = new global::System.Type[] { typeof(string), typeof(string), typeof(string), typeof(global::System.Threading.CancellationToken) };
        static readonly global::System.Type[] ______typeParameters12 = new global::System.Type[] { typeof(string), typeof(global::System.Threading.CancellationToken) };
        static readonly global::System.Type[] ______typeParameters13 = new global::System.Type[] { typeof(string), typeof(string), typeof(global::System.Threading.CancellationToken) };
        static readonly global::System.Type[] ______typeParameters14 = new global::System.Type[] { typeof(global::RenreTra.TransferModels.DTOs.ProcessDto), typeof(string), typeof(global::System.Threading.CancellationToken) };
        static readonly global::System.Type[] ______typeParameters15 = new global::System.Type[] { typeof(global::RenreTra.TransferModels.DTOs.ProcessDto), typeof(string), typeof(global::System.Threading.CancellationToken) };
        static readonly global::System.Type[] ______typeParameters16 = new global::System.Type[] { typeof(string), typeof(global::System.Collections.Generic.Dictionary<string, object>), typeof(string), typeof(global::System.Threading.CancellationToken) };
        static readonly global::System.Type[] ______typeParameters17 = new global::System.Type[] { typeof(string), typeof(string), typeof(global::System.Threading.CancellationToken) };
        static readonly global::System.Type[] ______typeParameters18 = new global::System.Type[] { typeof(string), typeof(int), typeof(int?), typeof(global::System.Collections.Generic.List<global::RenreTra.TransferModels.Requests.SearchParameter>), typeof(string), typeof(bool), typeof(global::System.Threading.CancellationToken) };
        static readonly global::System.Type[] ______typeParameters19 = new global::System.Type[] { typeof(string), typeof(int), typeof(int?), typeof(global::System.Collections.Generic.List<global::RenreTra.TransferModels.Requests.SearchParameter>), typeof(string), typeof(bool), typeof(global::System.Threading.CancellationToken) };
    };

    /// <inheritdoc />
    [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::RenreTra.LocalDataRefitInternalGenerated.Preserve]
    [global::System.Reflection.Obfuscation(Exclude=true)]
    [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
    partial class RenreTraLocalDataInterfacesRefitIProcessProjectApiClient
        : global::RenreTra.LocalData.Interfaces.Refit.IProcessProjectApiClient
    {
        public global::System.Net.Http.HttpClient Client { get; }

        readonly IRequestBuilder requestBuilder;

        public RenreTraLocalDataInterfacesRefitIProcessProjectApiClient(global::System.Net.Http.HttpClient client, IRequestBuilder requestBuilder)
        {
            Client = client;
            this.requestBuilder = requestBuilder;
        }

        
        /// <inheritdoc />
        public async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<string>> GetNumberAsync(string bearerToken, global::System.Threading.CancellationToken cancellationToken)
        {
            object[] arguments = new object[] { bearerToken, cancellationToken };
            var ______func = (global::System.Func<global::System.Net.Http.HttpClient, object[], object>)requestBuilder.BuildRestResultFuncForMethod("GetNumberAsync", ______typeParameters);
            return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<string>>)______func(Client, arguments)).ConfigureAwait(false);
        }
        
        /// <inheritdoc />
        public async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.ProcessDto>> CreateConfirmationAsync(string processProjectHashcode, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
        {
            object[] arguments = new object[] { processProjectHashcode, bearerToken, cancellationToken };
            var ______func = (global::System.Func<global::System.Net.Http.HttpClient, object[], object>)requestBuilder.BuildRestResultFuncForMethod("CreateConfirmationAsync", ______typeParameters0);
            return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.ProcessDto>>)______func(Client, arguments)).ConfigureAwait(false);
        }
        
        /// <inheritdoc />
        async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<string>> global::RenreTra.LocalData.Interfaces.Refit.IProcessProjectApiClient.GetNumberAsync(string bearerToken, global::System.Threading.CancellationToken cancellationToken)
        {
            object[] arguments = [bearerToken, cancellationToken,];
            var ______func = (global::System.Func<global::System.Net.Http.HttpClient, object[], object>)requestBuilder.BuildRestResultFuncForMethod("GetNumberAsync", ______typeParameters1, null);
            return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<string>>)______func(Client, arguments)).ConfigureAwait(false);
        }

        /// <inheritdoc />
        async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.ProcessDto>> global::RenreTra.LocalData.Interfaces.Refit.IProcessProjectApiClient.CreateConfirmationAsync(string processProjectHashcode, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
        {
            object[] arguments = [processProjectHashcode, bearerToken, cancellationToken,];
            var ______func = (global::System.Func<global::System.Net.Http.HttpClient, object[], object>)requestBuilder.BuildRestResultFuncForMethod("CreateConfirmationAsync", ______typeParameters2, null);
            return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.ProcessDto>>)______func(Client, arguments)).ConfigureAwait(false);
        }

        /// <inheritdoc />
        async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.ProcessProjectDto>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ProcessProjectDto>.GetByIdAsync(string hashcode, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
        {
            object[] arguments = [hashcode, bearerToken, cancellationToken,];
            var ______func = (global::System.Func<global::System.Net.Http.HttpClient, object[], object>)requestBuilder.BuildRestResultFuncForMethod("GetByIdAsync", ______typeParameters3, null);
            return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.ProcessProjectDto>>)______func(Client, arguments)).ConfigureAwait(false);
        }

        /// <inheritdoc />
        async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.ProcessProjectDto>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ProcessProjectDto>.CreateAsync(global::RenreTra.TransferModels.DTOs.ProcessProjectDto body, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
        {
            object[] arguments = [body, bearerToken, cancellationToken,];
            var ______func = (global::System.Func<global::System.Net.Http.HttpClient, object[], object>)requestBuilder.BuildRestResultFuncForMethod("CreateAsync", ______typeParameters4, null);
            return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.ProcessProjectDto>>)______func(Client, arguments)).ConfigureAwait(false);
        }

        /// <inheritdoc />
        async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.ProcessProjectDto>.UpdateAsync(global::RenreTra.TransferModels.DTOs.ProcessProjectDto body, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
        {
            object[] arguments = [body, bearerToken, cancellationToken,];
            var ______func = (global::System.Func<global::System.Net.Http.HttpClient, object[], object>)requestBuilder.BuildRestResultFuncForMethod("UpdateAsync", ______typeParameters5, null);
            return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>>)______func(Client, arguments)).ConfigureAwait(false);
        }
    };

    partial class RenreTraLocalDataInterfacesRefitIPrintApiClient
        : global::RenreTra.LocalData.Interfaces.Refit.IPrintApiClient
    {        
        static readonly global::System.Type[] ______typeParameters = new global::System.Type[] { typeof(global::RenreTra.TransferModels.Requests.PrintQueueRequest), typeof(string), typeof(global::System.Threading.CancellationToken) };        
        static readonly global::System.Type[] ______typeParameters0 = new global::System.Type[] { typeof(global::RenreTra.TransferModels.Requests.PrintQueueRequest), typeof(string), typeof(global::System.Threading.CancellationToken) };        
        static readonly global::System.Type[] ______typeParameters1 = new global::System.Type[] { typeof(string), typeof(string), typeof(global::System.Threading.CancellationToken) };        
        static readonly global::System.Type[] ______typeParameters2 = new global::System.Type[] { typeof(global::RenreTra.TransferModels.DTOs.PrintServerDto), typeof(string), typeof(global::System.Threading.CancellationToken) };        
        static readonly global::System.Type[] ______typeParameters3 = new global::System.Type[] { typeof(global::RenreTra.TransferModels.DTOs.PrintServerDto), typeof(string), typeof(global::System.Threading.CancellationToken) };        
        static readonly global::System.Type[] ______typeParameters4 = new global::System.Type[] { typeof(string), typeof(global::System.Collections.Generic.Dictionary<string, object>), typeof(string), typeof(global::System.Threading.CancellationToken) };        
        static readonly global::System.Type[] ______typeParameters5 = new global::System.Type[] { typeof(string), typeof(string), typeof(global::System.Threading.CancellationToken) };        
        static readonly global::System.Type[] ______typeParameters6 = new global::System.Type[] { typeof(string), typeof(int), typeof(int?), typeof(global::System.Collections.Generic.List<global::RenreTra.TransferModels.Requests.SearchParameter>), typeof(string), typeof(bool), typeof(global::System.Threading.CancellationToken) };        
        static readonly global::System.Type[] ______typeParameters7 = new global::System.Type[] { typeof(string), typeof(int), typeof(int?), typeof(global::System.Collections.Generic.List<global::RenreTra.TransferModels.Requests.SearchParameter>), typeof(string), typeof(bool), typeof(global::System.Threading.CancellationToken) };
    };
    }
}
