/*
 * Read-only string values for Amplitude reporting. They describe the user, the product and its
 * locale, the app version, the platform, the operating system and the language.
 */
namespace CyneRex.OpenMetrics.Amplitude
{
    public interface IAmplitudeStaticInfo
    {
        string UserId { get; }
        string ProductId { get; }
        string ProductName { get; }
        string ProductLocale { get; }
        string AppVersion { get; }
        string Platform { get; }
        string OsName { get; }
        string OsVersion { get; }
        string Language { get; }
    }
}
