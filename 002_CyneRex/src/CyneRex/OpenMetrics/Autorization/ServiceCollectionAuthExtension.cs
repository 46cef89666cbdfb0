/*
 * Dependency injection setup for authentication. AddOAuth registers IdP endpoint resolution, a
 * memory cache, a singleton token generator and the IdP token getter, whose HTTP client passes
 * through AuthMessageHandler. AddOtlpAuth registers a named HTTP client whose requests pass
 * through TokenRequestHandler.
 */
using System;
using Microsoft.Extensions.DependencyInjection;

namespace CyneRex.OpenMetrics.Autorization
{
    public static class ServiceCollectionAuthExtension
    {
        public static IServiceCollection AddOAuth(this IServiceCollection services, Func<string> url)
        {
            services.AddSingleton<IIdPEndpointResolver, IdPEndpointResolver>();
            services.AddTransient<AuthMessageHandler>();
            // The url delegate runs once, while AddOAuth executes, so later changes to its result
            // do not affect the Realm.
            services.AddIdPTokenGetter(new IdPOptions() { Realm = new Uri(url?.Invoke())}, c => c.AddHttpMessageHandler<AuthMessageHandler>());
            services.AddMemoryCache();
            services.AddSingleton<ITokenGenerator, TokenGenerator>();

            return services;
        }

        public static IServiceCollection AddOtlpAuth(this IServiceCollection services)
        {
            services.AddTransient<TokenRequestHandler>();
            services.AddHttpClient("otlp-auth").AddHttpMessageHandler<TokenRequestHandler>();

            return services;
        }
    }
}
