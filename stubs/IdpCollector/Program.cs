// Stand-in for the OAuth identity provider (a realm's token endpoint) and the OTLP metrics collector:
// not the real servers. Binds to 127.0.0.1 on the port given as the first argument.
using System.Net;
using System.Text;
using System.Text.Json;

var port = args.Length > 0 ? args[0] : "5080";
var listener = new HttpListener();
listener.Prefixes.Add($"http://127.0.0.1:{port}/");
listener.Start();
Console.WriteLine($"IdP and collector stand-in on http://127.0.0.1:{port}/");

while (true)
{
    var ctx = await listener.GetContextAsync();
    var req = ctx.Request;
    using var buffer = new MemoryStream();
    await req.InputStream.CopyToAsync(buffer);
    var body = buffer.ToArray();
    var auth = req.Headers["Authorization"] ?? "(none)";
    var path = req.Url!.AbsolutePath;
    byte[] answer = [];
    string? names = null;
    if (req.HttpMethod == "POST" && path.EndsWith("/protocol/openid-connect/token"))
    {
        var client = auth.StartsWith("Basic ") ? Encoding.UTF8.GetString(Convert.FromBase64String(auth[6..])).Split(':')[0] : "anonymous";
        var now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        var issuer = $"http://127.0.0.1:{port}{path[..^"/protocol/openid-connect/token".Length]}";
        var jwt = Part(new { alg = "none", typ = "JWT" }) + "." + Part(new { iss = issuer, sub = client, azp = client, iat = now, exp = now + 300 }) + ".";
        answer = JsonSerializer.SerializeToUtf8Bytes(new { access_token = jwt, token_type = "Bearer", expires_in = 300 });
        ctx.Response.ContentType = "application/json";
    }
    else if (req.HttpMethod == "POST" && path == "/v1/metrics")
    {
        // ExportMetricsServiceRequest: resource_metrics (1) > scope_metrics (2) > metrics (2) > name (1).
        names = string.Join(", ", from rm in Fields(body, 1) from sm in Fields(rm, 2) from m in Fields(sm, 2) from n in Fields(m, 1) select Encoding.UTF8.GetString(n)) is { Length: > 0 } found ? found : "(none)";
        ctx.Response.ContentType = "application/x-protobuf";
    }
    else
    {
        ctx.Response.StatusCode = 404;
    }
    Console.WriteLine($"{req.HttpMethod} {path} | Authorization: {auth} | {body.Length} bytes" + (names == null ? "" : $" | instruments: {names}"));
    ctx.Response.ContentLength64 = answer.Length;
    await ctx.Response.OutputStream.WriteAsync(answer);
    ctx.Response.Close();
}

static string Part(object value) => Convert.ToBase64String(JsonSerializer.SerializeToUtf8Bytes(value)).TrimEnd('=').Replace('+', '-').Replace('/', '_');

// The length-delimited fields with the given number in one protobuf message.
static IEnumerable<byte[]> Fields(byte[] message, int number)
{
    var found = new List<byte[]>();
    for (int i = 0; i < message.Length;)
    {
        ulong key = Varint(message, ref i);
        switch (key & 7)
        {
            case 0: Varint(message, ref i); break;
            case 1: i += 8; break;
            case 5: i += 4; break;
            case 2:
                int length = (int)Varint(message, ref i);
                if ((int)(key >> 3) == number) found.Add(message[i..(i + length)]);
                i += length;
                break;
            default: return found;
        }
    }
    return found;
}

static ulong Varint(byte[] data, ref int i)
{
    ulong value = 0;
    for (int shift = 0; i < data.Length; shift += 7)
    {
        byte b = data[i++];
        value |= (ulong)(b & 0x7F) << shift;
        if (b < 0x80) break;
    }
    return value;
}
