using System;
using Microsoft.Extensions.DependencyInjection;

namespace CyneRex.OpenMetrics.Autorization
{
    internal static class ServiceCollectionIdPExtension
    {
        /// <summary>
        /// Registers the options and the ITokenRequester as a typed HttpClient; configureClient adds
        /// to that client's pipeline.
        /// </summary>
        public static IServiceCollection AddIdPTokenGetter(this IServiceCollection services, IdPOptions options, Action<IHttpClientBuilder> configureClient)
        {
            services.AddSingleton(options);
            configureClient(services.AddHttpClient<ITokenRequester, IdPTokenGetter>());
            return services;
        }
    }
}
