// Wires the four registrations of CyneRex.OpenMetrics against an IdP realm and an OTLP collector
// (stubs/IdpCollector stands in for both) and prints 003's build info.
using System.Diagnostics.Metrics;
using BuildInfo;
using CyneRex.OpenMetrics.Autorization;
using CyneRex.OpenMetrics.Metrics;
using CyneRex.OpenMetrics.Otlp;
using Microsoft.Extensions.DependencyInjection;
using OpenMetrics.Metrics;
using OpenTelemetry.Metrics;
using Config = Global.Config.BuildInfo;

if (args.Length < 2)
{
    Console.WriteLine("usage: CyneRex.Example <realm url, e.g. http://client:secret@127.0.0.1:5080/realms/demo> <collector url, e.g. http://127.0.0.1:5080/v1/metrics>");
    return 1;
}
string realm = args[0], collector = args[1];

using var exampleMeter = new Meter("CyneRex.Example");
var services = new ServiceCollection()
    .AddOAuth(() => realm)
    .AddOtlpAuth()
    .AddMetricsStaticInfo()
    .AddOtlpMetrics(() => collector, builder => builder.AddMeter(exampleMeter.Name));
using var provider = services.BuildServiceProvider();
var meterProvider = provider.GetRequiredService<MeterProvider>();
exampleMeter.CreateCounter<int>("example.runs").Add(1);

Console.WriteLine($"token: {await provider.GetRequiredService<ITokenGenerator>().GetToken()}");
Console.WriteLine($"UserId: {provider.GetRequiredService<IMetricsStaticInfo>().UserId}");
Console.WriteLine($"metrics tagged with product.version {Config.ProductVersion}");
Console.WriteLine($"build: {Config.Manufacturer} {Config.ProductVariant}{Config.ProductSuffix} {Config.ProductVersion}, id {Config.BuildId} (pipeline {Config.PipelineId}, commit {Config.CommitShortSha}), culture {Config.ProductCulture}/{Config.ProductUICulture}/{Config.ProductLocale}");
Console.WriteLine($"built {Config.BuildDate:yyyy-MM-dd}, newest version {VersionsInfo.VersionsCollection[0]}, Zp7 7.1.7.0 -> Zp5 {VersionsInfo.Zp7ToZp5VersionsMapping["7.1.7.0"]}");

var client = provider.GetRequiredService<IHttpClientFactory>().CreateClient("otlp-auth");
using var response = await client.PostAsync(collector, new ByteArrayContent([]));
Console.WriteLine($"otlp-auth request: {(int)response.StatusCode}");
Console.WriteLine($"metrics flushed: {meterProvider.ForceFlush()}");
return 0;
