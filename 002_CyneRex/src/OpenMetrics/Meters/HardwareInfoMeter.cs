using System;
using System.Diagnostics.Metrics;
using OpenTelemetry.Metrics;

namespace OpenMetrics.Meters
{
    internal static class HardwareInfoMeter
    {
        public const string Name = "OpenMetrics.Diagnostics.HardwareInfo";
        private static readonly Meter meter = new Meter(Name);

        static HardwareInfoMeter()
        {
            meter.CreateObservableGauge("hardware.processor.count", () => Environment.ProcessorCount);
            meter.CreateObservableGauge("hardware.process.working_set", () => Environment.WorkingSet, "By");
        }

        public static MeterProviderBuilder AddDiagnosticsHardwareInfoMetrics(this MeterProviderBuilder builder)
        {
            return builder.AddMeter(Name);
        }
    }
}
