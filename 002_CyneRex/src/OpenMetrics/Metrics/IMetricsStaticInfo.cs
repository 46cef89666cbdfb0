/*
 * Exposes the user id used for metrics reporting.
 */
namespace OpenMetrics.Metrics
{
    public interface IMetricsStaticInfo
    {
        string UserId { get; }
    }
}
