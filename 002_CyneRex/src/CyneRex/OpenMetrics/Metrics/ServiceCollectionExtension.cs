/*
 * Registers MetricsStaticInfo as the one shared IMetricsStaticInfo instance in the container.
 */
using Microsoft.Extensions.DependencyInjection;
using OpenMetrics.Metrics;

namespace CyneRex.OpenMetrics.Metrics
{
    public static class ServiceCollectionExtension
    {
        public static IServiceCollection AddMetricsStaticInfo(this IServiceCollection services)
        {
            return services.AddSingleton<IMetricsStaticInfo, MetricsStaticInfo>();
        }
    }
}
