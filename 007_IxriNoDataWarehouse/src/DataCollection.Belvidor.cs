using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.BelviDor;
using IxriNo.DataWarehouse.Models.BelviDor.AutoMapper;
using IxriNo.DataWarehouse.Models.Storable;
using Microsoft.Extensions.DependencyInjection;
using Refit;
using RenreTra.LocalData.Clients;
using RenreTra.LocalData.Interfaces;
using RenreTra.LocalData.Interfaces.Refit;

namespace IxriNo.DataWarehouse
{
    public partial class DataCollection
    {
        #region BelviDor

        private IServiceProvider _serviceProviderOwnDatabase;
        private Dictionary<string, IServiceProvider> _serviceProviderOtherDatabases;

        /// <summary>
        /// The connection to the BelviDor service of the own database, if one is set up.
        /// </summary>
        private BelvidorConnection BelvidorOwnConnection
        {
            get { return BelvidorConnections.FirstOrDefault(connection => connection.IsConnectionToOwnDatabase); }
        }

        /// <summary>
        /// True when the connection to the own database is switched on.
        /// </summary>
        public bool BelvidorOwnEnabled
        {
            get { return BelvidorOwnConnection?.IsEnabled == true; }
        }

        /// <summary>
        /// True when the connection to the own database is switched on and has an address.
        /// </summary>
        public bool BelvidorOwnConfigured
        {
            get { return BelvidorOwnEnabled && !string.IsNullOrEmpty(BelvidorOwnConnection.Url); }
        }

        /// <summary>
        /// True when a connection to a partner database is switched on and has an address.
        /// </summary>
        public bool BelvidorOthersConfigured
        {
            get { return BelvidorConnections.Any(connection => !connection.IsConnectionToOwnDatabase && connection.IsEnabled && !string.IsNullOrEmpty(connection.Url)); }
        }

        /// <summary>
        /// The clients of the BelviDor service of the own database; null while that connection is
        /// not configured. Built and signed in on first use.
        /// </summary>
        public IServiceProvider ServiceProviderOwnDatabase
        {
            get
            {
                if (_serviceProviderOwnDatabase == null && BelvidorOwnConfigured)
                {
                    _serviceProviderOwnDatabase = CreateServiceProvider(BelvidorOwnConnection);
                    // Its clients work signed in, with the credentials stored with the connection.
                    Task.Run(() => BelvidorLogin(BelvidorOwnConnection, null, _serviceProviderOwnDatabase.GetRequiredService<AuthClient>())).Wait();
                }
                return _serviceProviderOwnDatabase;
            }
        }

        /// <summary>
        /// The clients of the BelviDor services of the partner databases, keyed by the hashcode of
        /// their connection. Built on first use once there are partner connections.
        /// </summary>
        public Dictionary<string, IServiceProvider> ServiceProviderOtherDatabases
        {
            get
            {
                if (_serviceProviderOtherDatabases == null || _serviceProviderOtherDatabases.Count == 0)
                {
                    _serviceProviderOtherDatabases = BelvidorConnections
                        .Where(connection => !connection.IsConnectionToOwnDatabase && connection.IsEnabled && !string.IsNullOrEmpty(connection.Url))
                        .ToDictionary(connection => connection.Hashcode, connection => CreateServiceProvider(connection));
                }
                return _serviceProviderOtherDatabases;
            }
        }

        /// <summary>
        /// Signs in at the service of the connection with its user and tenant. An empty password
        /// takes the one stored with the connection. True when a token was received.
        /// </summary>
        public async Task<bool> BelvidorLogin(BelvidorConnection connection, string password, AuthClient authClient)
        {
            try
            {
                await authClient.LoginAsync(connection.Username, string.IsNullOrEmpty(password) ? connection.Password : password, connection.TenantId);
                return authClient.IsAuthenticated;
            }
            catch (Exception ex)
            {
                ex.Log();
                return false;
            }
        }

        /// <summary>
        /// Registers the mapper, the token store, a Refit client for every API of the service
        /// (under {Url}/{api name in lower case}, e.g. .../auth for IAuthApiClient) and the
        /// wrapper clients over them.
        /// </summary>
        private static IServiceProvider CreateServiceProvider(BelvidorConnection connection)
        {
            var services = new ServiceCollection();
            var tokenProvider = new BelvidorTokenProvider();
            services.AddSingleton<ITokenProvider>(tokenProvider);
            services.AddAutoMapper(configuration => configuration.AddProfile<DtoMappingProfile>());

            var settings = new RefitSettings
            {
                AuthorizationHeaderValueGetter = (request, cancellationToken) => new ValueTask<string>(tokenProvider.GetTokenAsync(request, cancellationToken))
            };
            var baseUrl = connection.Url.TrimEnd('/') + "/";
            var assembly = typeof(IAuthApiClient).Assembly;
            foreach (var apiType in assembly.GetTypes().Where(type => type.IsInterface && !type.IsGenericType
                && type.Namespace == typeof(IAuthApiClient).Namespace && type.Name.EndsWith("ApiClient", StringComparison.Ordinal)))
            {
                var resource = apiType.Name.Substring(1, apiType.Name.Length - 1 - "ApiClient".Length).ToLowerInvariant();
                services.AddRefitClient(apiType, settings).ConfigureHttpClient(httpClient => httpClient.BaseAddress = new Uri(baseUrl + resource));
            }
            foreach (var clientType in assembly.GetTypes().Where(type => type.IsClass && !type.IsAbstract && type.IsPublic
                && type.Namespace == typeof(AuthClient).Namespace))
            {
                services.AddTransient(clientType);
            }
            return services.BuildServiceProvider();
        }

        #endregion
    }
}
