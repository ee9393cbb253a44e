using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using BelviDorService;
using Refit;
using RenreTra.LocalData.Clients;
using RenreTra.LocalData.Exceptions;
using RenreTra.LocalData.Interfaces;
using RenreTra.LocalData.Interfaces.Refit;
using RenreTra.TransferModels.DTOs;
using RenreTra.TransferModels.Enum;
using RenreTra.TransferModels.Requests;
using Xunit;

namespace CyraRex.Tests
{
    /// <summary>
    /// The wrapper clients of 010 over Refit against the BelviDor stand-in on a free local port.
    /// </summary>
    public class RenreTraClientTests : IAsyncLifetime
    {
        private BelviDorServer _server;
        private readonly TokenProvider _tokens = new();

        public async Task InitializeAsync() =>
            _server = await BelviDorServer.StartAsync(0, new Dictionary<string, string> { ["anna"] = "secret" });

        public async Task DisposeAsync() => await _server.DisposeAsync();

        /// <summary>A Refit client for one resource, its bearer header filled from the token provider.</summary>
        private T Api<T>(string resource) =>
            RestService.For<T>(new HttpClient { BaseAddress = new Uri(_server.BaseAddress, resource) },
                new RefitSettings { AuthorizationHeaderValueGetter = (request, ct) => new ValueTask<string>(_tokens.GetTokenAsync(request, ct)) });

        private AuthClient Auth() => new AuthClient(Api<IAuthApiClient>("auth"), _tokens);

        [Fact]
        public async Task LoginStoresTokenAndSendsItAsBearer()
        {
            var auth = Auth();

            var refused = await auth.LoginAsync("anna", "wrong");
            Assert.Equal(LoginResultStatus.Failed, refused.Status);
            Assert.False(auth.IsAuthenticated);

            var login = await auth.LoginAsync("anna", "secret");
            Assert.Equal(LoginResultStatus.Success, login.Status);
            Assert.Equal(login.Token, _tokens.Token);
            Assert.True(await auth.CheckTokenAsync());

            await auth.LogoutAsync();
            Assert.False(auth.IsAuthenticated);
        }

        [Fact]
        public async Task CrudClientCreatesGetsSearchesAndDeletes()
        {
            await Auth().LoginAsync("anna", "secret");
            var client = new SalutationClient(Api<ISalutationApiClient>("salutation"), _tokens);

            var created = await client.CreateAsync(new SalutationDto { Name = "Frau" });
            await client.CreateAsync(new SalutationDto { Name = "Herr" });
            Assert.Equal("Frau", (await client.GetByHashcodeAsync(created.Hashcode)).Name);

            var found = await client.SearchAsync(filter: new List<SearchParameter>
            {
                new() { PropertyName = nameof(SalutationDto.Name), PropertyValue = "Herr", SearchOperator = SearchOperator.Equals }
            });
            Assert.Equal("Herr", Assert.Single(found).Name);

            Assert.True(await client.DeleteAsync(created.Hashcode));
            Assert.Null(await client.GetByHashcodeAsync(created.Hashcode));
        }

        [Fact]
        public async Task RefusedCallsGiveTheFailureValues()
        {
            await _tokens.SetTokenAsync("not-issued");
            var client = new SalutationClient(Api<ISalutationApiClient>("salutation"), _tokens);

            Assert.Null(await client.CreateAsync(new SalutationDto { Name = "Frau" }));
            Assert.Empty(await client.SearchAsync());
            Assert.False(await client.DeleteAsync("unknown"));
            Assert.False(await Auth().CheckTokenAsync());
            Assert.Null(_tokens.Token);
        }

        /// <summary>
        /// Holds the token in memory; the header getter takes the token each call carries as its
        /// BearerToken request property.
        /// </summary>
        private sealed class TokenProvider : ITokenProvider
        {
            public string Token { get; private set; }

            public Task<string> GetTokenAsync(HttpRequestMessage request, CancellationToken cancellationToken) =>
                Task.FromResult(request.Options.TryGetValue(new HttpRequestOptionsKey<string>("BearerToken"), out var token) ? token : Token);

            public Task<string> GetTokenAsync() =>
                Token == null ? throw new LoginTokenRequiredException() : Task.FromResult(Token);

            public Task SetTokenAsync(string token)
            {
                Token = token;
                return Task.CompletedTask;
            }

            public string GetClaimFromToken(string key) => throw new NotSupportedException();
        }
    }
}
