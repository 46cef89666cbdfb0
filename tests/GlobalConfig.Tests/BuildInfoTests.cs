using System;
using BuildInfo;
using Xunit;

public class BuildInfoTests
{
    [Fact]
    public void BuildIdJoinsPipelineAndTheBuildDateItWasParsedFrom()
    {
        Assert.Equal(new DateTime(2026, 8, 10), Global.Config.BuildInfo.BuildDate);
        Assert.StartsWith(Global.Config.BuildInfo.PipelineId, Global.Config.BuildInfo.BuildId);
        // The date is formatted with the invariant culture, so the current culture cannot change
        // the separators the BuildId is compared against.
        Assert.EndsWith(Global.Config.BuildInfo.BuildDate.ToString("MM.dd.yyyy", System.Globalization.CultureInfo.InvariantCulture), Global.Config.BuildInfo.BuildId);
    }

    [Fact]
    public void VersionListStartsAtTheProductVersionAndMappingAnswersKnownKeys()
    {
        Assert.Equal(Global.Config.BuildInfo.ProductVersion, VersionsInfo.VersionsCollection[0]);
        Assert.Equal("5.46.0.0", VersionsInfo.Zp7ToZp5VersionsMapping["7.1.7.0"]);
        // Keys that are not in the mapping are absent rather than mapped to a default.
        Assert.False(VersionsInfo.Zp7ToZp5VersionsMapping.ContainsKey("7.0.0.0"));
    }
}
