using System;
using Refit;

namespace Refit.Implementation
{
    internal static partial class Generated
    {
        [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::RenreTra.LocalDataRefitInternalGenerated.Preserve]
        [global::System.Reflection.Obfuscation(Exclude=true)]
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        private class RenreTraLocalDataInterfacesRefitISkillApiClient : global::RenreTra.LocalData.Interfaces.Refit.ISkillApiClient
        {
            private readonly global::Refit.IRequestBuilder requestBuilder;

            public global::System.Net.Http.HttpClient Client { get; }

            public RenreTraLocalDataInterfacesRefitISkillApiClient(global::System.Net.Http.HttpClient client, global::Refit.IRequestBuilder requestBuilder)
            {
                Client = client;
                this.requestBuilder = requestBuilder;
            }

            static readonly global::System.Type[] ______typeParameters = new global::System.Type[] { typeof(string), typeof(string), typeof(global::System.Threading.CancellationToken) };

            /// <inheritdoc/>
            async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.SkillDto>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.SkillDto>.GetByIdAsync(string hashcode, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { hashcode, bearerToken, cancellationToken };
                return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.SkillDto>>)requestBuilder.BuildRestResultFuncForMethod("GetByIdAsync", ______typeParameters)(Client, ______arguments)).ConfigureAwait(false);
            }

            static readonly global::System.Type[] ______typeParameters0 = new global::System.Type[] { typeof(global::RenreTra.TransferModels.DTOs.SkillDto), typeof(string), typeof(global::System.Threading.CancellationToken) };

            /// <inheritdoc/>
            async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.SkillDto>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.SkillDto>.CreateAsync(global::RenreTra.TransferModels.DTOs.SkillDto body, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { body, bearerToken, cancellationToken };
                return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.SkillDto>>)requestBuilder.BuildRestResultFuncForMethod("CreateAsync", ______typeParameters0)(Client, ______arguments)).ConfigureAwait(false);
            }

            static readonly global::System.Type[] ______typeParameters1 = new global::System.Type[] { typeof(global::RenreTra.TransferModels.DTOs.SkillDto), typeof(string), typeof(global::System.Threading.CancellationToken) };

            /// <inheritdoc/>
            async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.SkillDto>.UpdateAsync(global::RenreTra.TransferModels.DTOs.SkillDto body, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { body, bearerToken, cancellationToken };
                return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>>)requestBuilder.BuildRestResultFuncForMethod("UpdateAsync", ______typeParameters1)(Client, ______arguments)).ConfigureAwait(false);
            }

            static readonly global::System.Type[] ______typeParameters2 = new global::System.Type[] { typeof(string), typeof(global::System.Collections.Generic.Dictionary<string, object>), typeof(string), typeof(global::System.Threading.CancellationToken) };

            /// <inheritdoc/>
            async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.SkillDto>.PatchAsync(string hashcode, global::System.Collections.Generic.Dictionary<string, object> body, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { hashcode, body, bearerToken, cancellationToken };
                return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>>)requestBuilder.BuildRestResultFuncForMethod("PatchAsync", ______typeParameters2)(Client, ______arguments)).ConfigureAwait(false);
            }

            static readonly global::System.Type[] ______typeParameters3 = new global::System.Type[] { typeof(string), typeof(string), typeof(global::System.Threading.CancellationToken) };

            /// <inheritdoc/>
            async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.SkillDto>.DeleteAsync(string hashcode, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { hashcode, bearerToken, cancellationToken };
                return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>>)requestBuilder.BuildRestResultFuncForMethod("DeleteAsync", ______typeParameters3)(Client, ______arguments)).ConfigureAwait(false);
            }

            static readonly global::System.Type[] ______typeParameters4 = new global::System.Type[] { typeof(string), typeof(int), typeof(int?), typeof(global::System.Collections.Generic.List<global::RenreTra.TransferModels.Requests.SearchParameter>), typeof(string), typeof(bool), typeof(global::System.Threading.CancellationToken) };

            /// <inheritdoc/>
            async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Collections.Generic.List<global::RenreTra.TransferModels.DTOs.SkillDto>>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.SkillDto>.SearchAsync(string bearerToken, int start, int? limit, global::System.Collections.Generic.List<global::RenreTra.TransferModels.Requests.SearchParameter> filter, string orderBy, bool desc, global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { bearerToken, start, limit, filter, orderBy, desc, cancellationToken };
                return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Collections.Generic.List<global::RenreTra.TransferModels.DTOs.SkillDto>>>)requestBuilder.BuildRestResultFuncForMethod("SearchAsync", ______typeParameters4)(Client, ______arguments)).ConfigureAwait(false);
            }

            static readonly global::System.Type[] ______typeParameters5 = new global::System.Type[] { typeof(string), typeof(int), typeof(int?), typeof(global::System.Collections.Generic.List<global::RenreTra.TransferModels.Requests.SearchParameter>), typeof(string), typeof(bool), typeof(global::System.Threading.CancellationToken) };

            /// <inheritdoc/>
            async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.Responses.PaginatedSearchResponse<global::RenreTra.TransferModels.DTOs.SkillDto>>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.SkillDto>.PaginatedSearchAsync(string bearerToken, int start, int? limit, global::System.Collections.Generic.List<global::RenreTra.TransferModels.Requests.SearchParameter> filter, string orderBy, bool desc, global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { bearerToken, start, limit, filter, orderBy, desc, cancellationToken };
                return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.Responses.PaginatedSearchResponse<global::RenreTra.TransferModels.DTOs.SkillDto>>>)requestBuilder.BuildRestResultFuncForMethod("PaginatedSearchAsync", ______typeParameters5)(Client, ______arguments)).ConfigureAwait(false);
            }
        }

        private partial class RenreTraLocalDataInterfacesRefitIShippingApiClient
        {
            static readonly global::System.Type[] ______typeParameters = new global::System.Type[] { typeof(string), typeof(string), typeof(global::System.Threading.CancellationToken) };

            static readonly global::System.Type[] ______typeParameters0 = new global::System.Type[] { typeof(global::RenreTra.TransferModels.DTOs.ShippingDto), typeof(string), typeof(global::System.Threading.CancellationToken) };

            static readonly global::System.Type[] ______typeParameters1 = new global::System.Type[] { typeof(global::RenreTra.TransferModels.DTOs.ShippingDto), typeof(string), typeof(global::System.Threading.CancellationToken) };

            static readonly global::System.Type[] ______typeParameters2 = new global::System.Type[] { typeof(string), typeof(global::System.Collections.Generic.Dictionary<string, object>), typeof(string), typeof(global::System.Threading.CancellationToken) };

            static readonly global::System.Type[] ______typeParameters3 = new global::System.Type[] { typeof(string), typeof(string), typeof(global::System.Threading.CancellationToken) };

            static readonly global::System.Type[] ______typeParameters4 = new global::System.Type[] { typeof(string), typeof(int), typeof(int?), typeof(global::System.Collections.Generic.List<global::RenreTra.TransferModels.Requests.SearchParameter>), typeof(string), typeof(bool), typeof(global::System.Threading.CancellationToken) };

            static readonly global::System.Type[] ______typeParameters5 = new global::System.Type[] { typeof(string), typeof(int), typeof(int?), typeof(global::System.Collections.Generic.List<global::RenreTra.TransferModels.Requests.SearchParameter>), typeof(string), typeof(bool), typeof(global::System.Threading.CancellationToken) };
        }

        [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::RenreTra.LocalDataRefitInternalGenerated.Preserve]
        [global::System.Reflection.Obfuscation(Exclude=true)]
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        private class RenreTraLocalDataInterfacesRefitITaxApiClient : global::RenreTra.LocalData.Interfaces.Refit.ITaxApiClient
        {
            private readonly global::Refit.IRequestBuilder requestBuilder;

            public global::System.Net.Http.HttpClient Client { get; }

            public RenreTraLocalDataInterfacesRefitITaxApiClient(global::System.Net.Http.HttpClient client, global::Refit.IRequestBuilder requestBuilder)
            {
                Client = client;
                this.requestBuilder = requestBuilder;
            }

            static readonly global::System.Type[] ______typeParameters = new global::System.Type[] { typeof(string), typeof(string), typeof(global::System.Threading.CancellationToken) };

            /// <inheritdoc/>
            async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.TaxDto>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.TaxDto>.GetByIdAsync(string hashcode, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { hashcode, bearerToken, cancellationToken };
                return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.TaxDto>>)requestBuilder.BuildRestResultFuncForMethod("GetByIdAsync", ______typeParameters)(Client, ______arguments)).ConfigureAwait(false);
            }

            static readonly global::System.Type[] ______typeParameters0 = new global::System.Type[] { typeof(global::RenreTra.TransferModels.DTOs.TaxDto), typeof(string), typeof(global::System.Threading.CancellationToken) };

            /// <inheritdoc/>
            async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.TaxDto>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.TaxDto>.CreateAsync(global::RenreTra.TransferModels.DTOs.TaxDto body, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { body, bearerToken, cancellationToken };
                return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.TaxDto>>)requestBuilder.BuildRestResultFuncForMethod("CreateAsync", ______typeParameters0)(Client, ______arguments)).ConfigureAwait(false);
            }

            static readonly global::System.Type[] ______typeParameters1 = new global::System.Type[] { typeof(global::RenreTra.TransferModels.DTOs.TaxDto), typeof(string), typeof(global::System.Threading.CancellationToken) };

            /// <inheritdoc/>
            async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.TaxDto>.UpdateAsync(global::RenreTra.TransferModels.DTOs.TaxDto body, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { body, bearerToken, cancellationToken };
                return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>>)requestBuilder.BuildRestResultFuncForMethod("UpdateAsync", ______typeParameters1)(Client, ______arguments)).ConfigureAwait(false);
            }

            static readonly global::System.Type[] ______typeParameters2 = new global::System.Type[] { typeof(string), typeof(global::System.Collections.Generic.Dictionary<string, object>), typeof(string), typeof(global::System.Threading.CancellationToken) };

            /// <inheritdoc/>
            async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.TaxDto>.PatchAsync(string hashcode, global::System.Collections.Generic.Dictionary<string, object> body, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { hashcode, body, bearerToken, cancellationToken };
                return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>>)requestBuilder.BuildRestResultFuncForMethod("PatchAsync", ______typeParameters2)(Client, ______arguments)).ConfigureAwait(false);
            }

            static readonly global::System.Type[] ______typeParameters3 = new global::System.Type[] { typeof(string), typeof(string), typeof(global::System.Threading.CancellationToken) };

            /// <inheritdoc/>
            async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.TaxDto>.DeleteAsync(string hashcode, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { hashcode, bearerToken, cancellationToken };
                return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>>)requestBuilder.BuildRestResultFuncForMethod("DeleteAsync", ______typeParameters3)(Client, ______arguments)).ConfigureAwait(false);
            }

            static readonly global::System.Type[] ______typeParameters4 = new global::System.Type[] { typeof(string), typeof(int), typeof(int?), typeof(global::System.Collections.Generic.List<global::RenreTra.TransferModels.Requests.SearchParameter>), typeof(string), typeof(bool), typeof(global::System.Threading.CancellationToken) };

            /// <inheritdoc/>
            async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Collections.Generic.List<global::RenreTra.TransferModels.DTOs.TaxDto>>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.TaxDto>.SearchAsync(string bearerToken, int start, int? limit, global::System.Collections.Generic.List<global::RenreTra.TransferModels.Requests.SearchParameter> filter, string orderBy, bool desc, global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { bearerToken, start, limit, filter, orderBy, desc, cancellationToken };
                return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Collections.Generic.List<global::RenreTra.TransferModels.DTOs.TaxDto>>>)requestBuilder.BuildRestResultFuncForMethod("SearchAsync", ______typeParameters4)(Client, ______arguments)).ConfigureAwait(false);
            }

            static readonly global::System.Type[] ______typeParameters5 = new global::System.Type[] { typeof(string), typeof(int), typeof(int?), typeof(global::System.Collections.Generic.List<global::RenreTra.TransferModels.Requests.SearchParameter>), typeof(string), typeof(bool), typeof(global::System.Threading.CancellationToken) };

            /// <inheritdoc/>
            async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.Responses.PaginatedSearchResponse<global::RenreTra.TransferModels.DTOs.TaxDto>>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.TaxDto>.PaginatedSearchAsync(string bearerToken, int start, int? limit, global::System.Collections.Generic.List<global::RenreTra.TransferModels.Requests.SearchParameter> filter, string orderBy, bool desc, global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { bearerToken, start, limit, filter, orderBy, desc, cancellationToken };
                return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.Responses.PaginatedSearchResponse<global::RenreTra.TransferModels.DTOs.TaxDto>>>)requestBuilder.BuildRestResultFuncForMethod("PaginatedSearchAsync", ______typeParameters5)(Client, ______arguments)).ConfigureAwait(false);
            }
        }

        [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::RenreTra.LocalDataRefitInternalGenerated.Preserve]
        [global::System.Reflection.Obfuscation(Exclude=true)]
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        private class RenreTraLocalDataInterfacesRefitITermsApiClient : global::RenreTra.LocalData.Interfaces.Refit.ITermsApiClient
        {
            private readonly global::Refit.IRequestBuilder requestBuilder;

            public global::System.Net.Http.HttpClient Client { get; }

            public RenreTraLocalDataInterfacesRefitITermsApiClient(global::System.Net.Http.HttpClient client, global::Refit.IRequestBuilder requestBuilder)
            {
                Client = client;
                this.requestBuilder = requestBuilder;
            }

            static readonly global::System.Type[] ______typeParameters = new global::System.Type[] { typeof(string), typeof(string), typeof(global::System.Threading.CancellationToken) };

            /// <inheritdoc/>
            async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.TermsDto>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.TermsDto>.GetByIdAsync(string hashcode, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { hashcode, bearerToken, cancellationToken };
                return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.TermsDto>>)requestBuilder.BuildRestResultFuncForMethod("GetByIdAsync", ______typeParameters)(Client, ______arguments)).ConfigureAwait(false);
            }

            static readonly global::System.Type[] ______typeParameters0 = new global::System.Type[] { typeof(global::RenreTra.TransferModels.DTOs.TermsDto), typeof(string), typeof(global::System.Threading.CancellationToken) };

            /// <inheritdoc/>
            async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.TermsDto>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.TermsDto>.CreateAsync(global::RenreTra.TransferModels.DTOs.TermsDto body, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { body, bearerToken, cancellationToken };
                return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.TermsDto>>)requestBuilder.BuildRestResultFuncForMethod("CreateAsync", ______typeParameters0)(Client, ______arguments)).ConfigureAwait(false);
            }

            static readonly global::System.Type[] ______typeParameters1 = new global::System.Type[] { typeof(global::RenreTra.TransferModels.DTOs.TermsDto), typeof(string), typeof(global::System.Threading.CancellationToken) };

            /// <inheritdoc/>
            async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.TermsDto>.UpdateAsync(global::RenreTra.TransferModels.DTOs.TermsDto body, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { body, bearerToken, cancellationToken };
                return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>>)requestBuilder.BuildRestResultFuncForMethod("UpdateAsync", ______typeParameters1)(Client, ______arguments)).ConfigureAwait(false);
            }

            static readonly global::System.Type[] ______typeParameters2 = new global::System.Type[] { typeof(string), typeof(global::System.Collections.Generic.Dictionary<string, object>), typeof(string), typeof(global::System.Threading.CancellationToken) };

            /// <inheritdoc/>
            async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.TermsDto>.PatchAsync(string hashcode, global::System.Collections.Generic.Dictionary<string, object> body, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { hashcode, body, bearerToken, cancellationToken };
                return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>>)requestBuilder.BuildRestResultFuncForMethod("PatchAsync", ______typeParameters2)(Client, ______arguments)).ConfigureAwait(false);
            }

            static readonly global::System.Type[] ______typeParameters3 = new global::System.Type[] { typeof(string), typeof(string), typeof(global::System.Threading.CancellationToken) };

            /// <inheritdoc/>
            async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.TermsDto>.DeleteAsync(string hashcode, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { hashcode, bearerToken, cancellationToken };
                return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Net.Http.HttpResponseMessage>>)requestBuilder.BuildRestResultFuncForMethod("DeleteAsync", ______typeParameters3)(Client, ______arguments)).ConfigureAwait(false);
            }

            static readonly global::System.Type[] ______typeParameters4 = new global::System.Type[] { typeof(string), typeof(int), typeof(int?), typeof(global::System.Collections.Generic.List<global::RenreTra.TransferModels.Requests.SearchParameter>), typeof(string), typeof(bool), typeof(global::System.Threading.CancellationToken) };

            /// <inheritdoc/>
            async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Collections.Generic.List<global::RenreTra.TransferModels.DTOs.TermsDto>>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.TermsDto>.SearchAsync(string bearerToken, int start, int? limit, global::System.Collections.Generic.List<global::RenreTra.TransferModels.Requests.SearchParameter> filter, string orderBy, bool desc, global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { bearerToken, start, limit, filter, orderBy, desc, cancellationToken };
                return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::System.Collections.Generic.List<global::RenreTra.TransferModels.DTOs.TermsDto>>>)requestBuilder.BuildRestResultFuncForMethod("SearchAsync", ______typeParameters4)(Client, ______arguments)).ConfigureAwait(false);
            }

            static readonly global::System.Type[] ______typeParameters5 = new global::System.Type[] { typeof(string), typeof(int), typeof(int?), typeof(global::System.Collections.Generic.List<global::RenreTra.TransferModels.Requests.SearchParameter>), typeof(string), typeof(bool), typeof(global::System.Threading.CancellationToken) };

            /// <inheritdoc/>
            async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.Responses.PaginatedSearchResponse<global::RenreTra.TransferModels.DTOs.TermsDto>>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.TermsDto>.PaginatedSearchAsync(string bearerToken, int start, int? limit, global::System.Collections.Generic.List<global::RenreTra.TransferModels.Requests.SearchParameter> filter, string orderBy, bool desc, global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { bearerToken, start, limit, filter, orderBy, desc, cancellationToken };
                return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.Responses.PaginatedSearchResponse<global::RenreTra.TransferModels.DTOs.TermsDto>>>)requestBuilder.BuildRestResultFuncForMethod("PaginatedSearchAsync", ______typeParameters5)(Client, ______arguments)).ConfigureAwait(false);
            }
        }

        [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::RenreTra.LocalDataRefitInternalGenerated.Preserve]
        [global::System.Reflection.Obfuscation(Exclude=true)]
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        private partial class RenreTraLocalDataInterfacesRefitITitleApiClient : global::RenreTra.LocalData.Interfaces.Refit.ITitleApiClient
        {
            private readonly global::Refit.IRequestBuilder requestBuilder;

            public global::System.Net.Http.HttpClient Client { get; }

            public RenreTraLocalDataInterfacesRefitITitleApiClient(global::System.Net.Http.HttpClient client, global::Refit.IRequestBuilder requestBuilder)
            {
                Client = client;
                this.requestBuilder = requestBuilder;
            }

            /// <inheritdoc/>
            async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.TitleDto>> global::RenreTra.LocalData.Interfaces.Refit.IGenericCrudApiClient<global::RenreTra.TransferModels.DTOs.TitleDto>.GetByIdAsync(string hashcode, string bearerToken, global::System.Threading.CancellationToken cancellationToken)
            {
                var ______arguments = new object[] { hashcode, bearerToken, cancellationToken };
                return await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::RenreTra.TransferModels.DTOs.TitleDto>>)requestBuilder.BuildRestResultFuncForMethod("GetByIdAsync", ______typeParameters)(Client, ______arguments)).ConfigureAwait(false);
            }
        }
    }
}
