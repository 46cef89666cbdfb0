/*
 * OTLP metric event names with codes 0 to 14, starting at HardwareInfo. It has no DeviceInfo,
 * HealthCheck or ThreadInfo entries.
 */
namespace OpenMetrics.Metrics
{
    public enum MetricEventOtlp
    {
        HardwareInfo = 0,
        CreateComponent = 1,
        AddActionFromMenu = 2,
        RecordAction = 3,
        OpenTool = 4,
        BrowserToolClick = 5,
        OpenBlock = 6,
        OpenProject = 7,
        DebugProject = 8,
        SelectActionOption = 9,
        OpenSettingsPage = 10,
        KeepAlive = 11,
        OpenTaskSettings = 12,
        StartDebugProject = 13,
        ExecuteAction = 14,
    }
}
