/*
 * Sets up OpenTelemetry metrics exported over OTLP using HTTP with protobuf. It adds the
 * diagnostic hardware-info and software meters, then passes the builder to the caller's callback
 * for more setup.
 */
using Microsoft.Extensions.DependencyInjection;
using OpenMetrics.Meters;
using OpenTelemetry.Exporter;
using OpenTelemetry.Metrics;
using System;

namespace CyneRex.OpenMetrics.Otlp
{

    public static class ServiceCollectionOtlpExtension
    {
        public static IServiceCollection AddOtlpMetrics(this IServiceCollection services, Func<string> url, Action<MeterProviderBuilder> configure)
        {
            services.AddOpenTelemetry()
                .WithMetrics(
                    (MeterProviderBuilder builder) =>
                    {
                        // The url delegate is read inside the exporter options callback, so the
                        // endpoint is resolved when the options are configured rather than when
                        // AddOtlpMetrics is called.
                        builder.AddOtlpExporter((OtlpExporterOptions opt, MetricReaderOptions _) => { opt.Protocol = OtlpExportProtocol.HttpProtobuf; opt.Endpoint = new Uri(url?.Invoke()); })
                            .AddDiagnosticsHardwareInfoMetrics()
                            .AddDiagnosticsSoftwareMetrics();

                        // The caller's additions run after the built-in exporter and meters are
                        // registered.
                        configure(builder);
                    })
                ;

            return services;
        }
    }
}
