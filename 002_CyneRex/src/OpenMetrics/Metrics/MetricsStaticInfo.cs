using System;

namespace OpenMetrics.Metrics
{
    internal sealed class MetricsStaticInfo : IMetricsStaticInfo
    {
        public string UserId { get; } = Guid.NewGuid().ToString();
    }
}
