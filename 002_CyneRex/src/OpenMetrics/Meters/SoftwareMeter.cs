using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.Metrics;
using OpenTelemetry.Metrics;

namespace OpenMetrics.Meters
{
    internal static class SoftwareMeter
    {
        public const string Name = "OpenMetrics.Diagnostics.Software";
        private static readonly Meter meter = new Meter(Name, Global.Config.BuildInfo.ProductVersion);
        private static readonly DateTime started = Process.GetCurrentProcess().StartTime;

        /// <summary>
        /// The process uptime, tagged with Global.Config.BuildInfo.ProductVersion.
        /// </summary>
        static SoftwareMeter()
        {
            meter.CreateObservableGauge("software.uptime", () => new Measurement<double>((DateTime.Now - started).TotalSeconds, new KeyValuePair<string, object>("product.version", Global.Config.BuildInfo.ProductVersion)), "s");
        }

        public static MeterProviderBuilder AddDiagnosticsSoftwareMetrics(this MeterProviderBuilder builder)
        {
            return builder.AddMeter(Name);
        }
    }
}
