using System.Diagnostics.Metrics;
using System.IdentityModel.Tokens.Jwt;
using System.Text;
using CyneRex.OpenMetrics.Autorization;
using CyneRex.OpenMetrics.Metrics;
using CyneRex.OpenMetrics.Otlp;
using Microsoft.Extensions.DependencyInjection;
using OpenMetrics.Metrics;
using OpenTelemetry.Metrics;

public class RegistrationTests
{
    /// <summary>
    /// The token carries only an expiry. A negative minute count gives a token that has already
    /// expired, so the generator must not serve it from its cache.
    /// </summary>
    static string Jwt(int minutes) => new JwtSecurityTokenHandler().WriteToken(new JwtSecurityToken(expires: DateTime.UtcNow.AddMinutes(minutes)));

    static byte[] TokenAnswer(string token) => Encoding.UTF8.GetBytes($"{{\"access_token\":\"{token}\",\"token_type\":\"Bearer\",\"expires_in\":300}}");

    [Theory]
    [InlineData("client:secret@", 5, "Basic Y2xpZW50OnNlY3JldA==", 1)]
    [InlineData("", 5, null, 1)]
    [InlineData("client:secret@", -1, "Basic Y2xpZW50OnNlY3JldA==", 2)]
    public async Task AddOAuth_GetsTheRealmsClientCredentialsTokenAndCachesItUntilItExpires(string userInfo, int minutes, string? authorization, int requests)
    {
        var token = Jwt(minutes);
        // The identity provider gives the same token answer for every path, so the request count
        // alone shows whether the cache was used.
        using var idp = new LoopbackServer(_ => TokenAnswer(token));
        // The user info goes right after the scheme's "//", so the URL carries "client:secret@".
        // Those credentials must come back as a Basic header. An empty user info must send no
        // Authorization header at all.
        using var services = new ServiceCollection().AddOAuth(() => idp.Url.Replace("//", "//" + userInfo) + "/realms/demo").BuildServiceProvider();
        var generator = services.GetRequiredService<ITokenGenerator>();

        Assert.Equal(token, await generator.GetToken());
        Assert.Equal(token, await generator.GetToken());
        // A valid token is fetched once for both calls. The expired one is fetched again on the
        // second call, which makes two requests.
        Assert.Equal(requests, idp.Requests.Count);
        Assert.All(idp.Requests, r => Assert.Equal(("/realms/demo/protocol/openid-connect/token", authorization, "grant_type=client_credentials"), (r.Path, r.Authorization, Encoding.UTF8.GetString(r.Body))));
    }

    [Fact]
    public async Task AddOtlpAuth_PutsTheBearerTokenOnTheOtlpAuthClient()
    {
        var token = Jwt(5);
        // Only token requests get a token body; the metrics request gets an empty answer.
        using var server = new LoopbackServer(path => path.EndsWith("/token") ? TokenAnswer(token) : []);
        using var services = new ServiceCollection().AddOAuth(() => server.Url + "/realms/demo").AddOtlpAuth().BuildServiceProvider();

        await services.GetRequiredService<IHttpClientFactory>().CreateClient("otlp-auth").GetAsync(server.Url + "/v1/metrics");
        // The last request is the metrics call. It is made after the token fetch that supplied its
        // bearer header.
        Assert.Equal(("/v1/metrics", "Bearer " + token), (server.Requests[^1].Path, server.Requests[^1].Authorization));
    }

    [Fact]
    public void AddMetricsStaticInfo_GivesOneInfoWithAFixedUserId()
    {
        using var services = new ServiceCollection().AddMetricsStaticInfo().BuildServiceProvider();
        var info = services.GetRequiredService<IMetricsStaticInfo>();
        var userId = info.UserId;

        Assert.False(string.IsNullOrEmpty(userId));
        // The service must be a singleton, so its UserId is fixed for the provider's lifetime.
        Assert.Same(info, services.GetRequiredService<IMetricsStaticInfo>());
        Assert.Equal(userId, services.GetRequiredService<IMetricsStaticInfo>().UserId);
    }

    [Fact]
    public void AddOtlpMetrics_ExportsTheLibraryAndCallerMetersOverHttpProtobuf()
    {
        using var collector = new LoopbackServer(_ => []);
        using var meter = new Meter("Tests.Caller");
        using var services = new ServiceCollection().AddOtlpMetrics(() => collector.Url + "/v1/metrics", b => b.AddMeter(meter.Name)).BuildServiceProvider();
        var provider = services.GetRequiredService<MeterProvider>();
        meter.CreateCounter<int>("caller.count").Add(1);

        // Flush waits up to 10 seconds and must send exactly one export request holding both the
        // library meters and the caller meter.
        Assert.True(provider.ForceFlush(10000));
        var (path, _, body) = Assert.Single(collector.Requests);
        var text = Encoding.UTF8.GetString(body);
        Assert.Equal("/v1/metrics", path);
        foreach (var name in new[] { "hardware.processor.count", "hardware.process.working_set", "software.uptime", "product.version", Global.Config.BuildInfo.ProductVersion, "caller.count" })
            Assert.Contains(name, text);
    }
}
