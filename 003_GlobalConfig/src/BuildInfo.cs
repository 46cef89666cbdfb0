/*
 * Holds build metadata as static values: the class in Global.Config describes the current build,
 * and VersionsInfo lists released versions and maps one version series onto another. Only the
 * build date is computed, when the class is first initialized. Callers read the members directly,
 * in any order.
 */
using System.Collections.Generic;

using System;
namespace Global.Config {
    /// <summary>
    /// Static readonly fields are set once by the type initializer and then shared by every reader.
    /// </summary>
    public  static class BuildInfo {
        public  static readonly string ProductCulture = "ru-Ru";
        public  static readonly string ProductUICulture = "ru";
        public  static readonly string ProductLocale = "RU";
        public  static readonly string ProductVersion = "2.6.0.0";
        public  static readonly string ProductVariant = "NortaRia Demo";
        public  static readonly string ProductSuffix = "";
        public  static readonly string Manufacturer = "CyneRex";
        /// <summary>
        /// BuildId is the PipelineId value joined by a dot to the same date string that BuildDate
        /// parses, so these three fields must be changed together.
        /// </summary>
        public  static readonly string BuildId = "249003.08.10.2026";
        public  static readonly string PipelineId = "249003";
        public  static readonly string CommitShortSha = "42354e60";
        /// <summary>
        /// ParseExact reads the first field as the month. A string that does not match the pattern
        /// throws FormatException during type initialization, which appears as
        /// TypeInitializationException on first access to any member.
        /// </summary>
        public  static readonly DateTime BuildDate = DateTime.ParseExact("08.10.2026", "MM.dd.yyyy", System.Globalization.CultureInfo.InvariantCulture);
    }
}
namespace BuildInfo {
    public static class VersionsInfo {
        /// <summary>
        /// Versions are listed newest first, so index 0 matches ProductVersion. The getter returns
        /// the same array instance on every call.
        /// </summary>
        public  static string[] VersionsCollection { get; } = new string[]{
            "2.6.0.0",
"2.5.2.0",
"2.5.1.1",
"2.5.1.0",
"2.5.0.0",
"2.4.9.0",
"2.4.8.0",
"2.4.7.0",
"2.4.6.0",
"2.4.5.0",
"2.4.4.0",
"2.4.3.0",
"2.4.2.0",
"2.4.1.0",
"2.4.0.0",
"2.3.11.0",
"2.3.10.1",
"2.3.10.0",
"2.3.9.0",
"2.3.8.0",
"2.3.7.0",
"2.3.6.0",
"2.3.5.0",
"2.3.4.0",
"2.3.3.0",
"2.3.2.0",
"2.3.1.0",
"2.3.0.0",
"2.2.5.0",
"2.2.4.0",
"2.2.3.0",
"2.2.2.0",
"2.2.1.0",
"2.2.0.0",
"2.1.0.0",
"2.0.0.0",
"1.2.0.0",
"1.1.1.0",
"1.1.0.0",
"1.0.0.0"
        };
        public  static SortedList<string, string> Zp7ToZp5VersionsMapping { get; } = new SortedList<string, string> {
            { "7.9.1.0", "5.47.0.0" },
{ "7.9.0.0", "5.47.0.0" },
{ "7.8.16.1", "5.47.0.0" },
{ "7.8.16.0", "5.47.0.0" },
{ "7.8.15.0", "5.47.0.0" },
{ "7.8.14.1", "5.47.0.0" },
{ "7.8.14.0", "5.47.0.0" },
{ "7.8.13.0", "5.47.0.0" },
{ "7.8.12.0", "5.47.0.0" },
{ "7.8.11.0", "5.47.0.0" },
{ "7.8.10.0", "5.47.0.0" },
{ "7.8.9.0", "5.47.0.0" },
{ "7.8.8.0", "5.47.0.0" },
{ "7.8.7.0", "5.47.0.0" },
{ "7.8.6.0", "5.47.0.0" },
{ "7.8.5.0", "5.47.0.0" },
{ "7.8.4.1", "5.47.0.0" },
{ "7.8.4.0", "5.47.0.0" },
{ "7.8.3.0", "5.47.0.0" },
{ "7.8.2.0", "5.47.0.0" },
{ "7.8.1.0", "5.47.0.0" },
{ "7.8.0.0", "5.47.0.0" },
{ "7.7.21.0", "5.47.0.0" },
{ "7.7.20.0", "5.47.0.0" },
{ "7.7.19.0", "5.47.0.0" },
{ "7.7.18.1", "5.47.0.0" },
{ "7.7.18.0", "5.47.0.0" },
{ "7.7.17.0", "5.47.0.0" },
{ "7.7.16.0", "5.47.0.0" },
{ "7.7.15.0", "5.47.0.0" },
{ "7.7.14.0", "5.47.0.0" },
{ "7.7.13.0", "5.47.0.0" },
{ "7.7.12.0", "5.47.0.0" },
{ "7.7.11.0", "5.47.0.0" },
{ "7.7.10.0", "5.47.0.0" },
{ "7.7.9.0", "5.47.0.0" },
{ "7.7.8.0", "5.47.0.0" },
{ "7.7.7.0", "5.47.0.0" },
{ "7.7.6.0", "5.47.0.0" },
{ "7.7.5.0", "5.47.0.0" },
{ "7.7.4.0", "5.47.0.0" },
{ "7.7.3.0", "5.47.0.0" },
{ "7.7.2.0", "5.47.0.0" },
{ "7.7.1.0", "5.47.0.0" },
{ "7.7.0.0", "5.47.0.0" },
{ "7.6.1.0", "5.47.0.0" },
{ "7.6.0.0", "5.47.0.0" },
{ "7.5.1.0", "5.47.0.0" },
{ "7.5.0.0", "5.47.0.0" },
{ "7.4.0.0", "5.47.0.0" },
{ "7.3.2.1", "5.47.0.0" },
{ "7.3.2.0", "5.47.0.0" },
{ "7.3.1.1", "5.47.0.0" },
{ "7.3.1.0", "5.47.0.0" },
{ "7.3.0.0", "5.47.0.0" },
{ "7.2.1.1", "5.47.0.0" },
{ "7.2.1.0", "5.47.0.0" },
{ "7.2.0.0", "5.47.0.0" },
{ "7.1.7.1", "5.46.0.0" },
{ "7.1.7.0", "5.46.0.0" },
{ "7.1.6.1", "5.45.0.0" },
{ "7.1.6.0", "5.45.0.0" },
{ "7.1.5.0", "5.44.0.0" },
{ "7.1.4.0", "5.43.0.0" },
{ "7.1.3.0", "5.42.0.0" }
        };
    }
}
