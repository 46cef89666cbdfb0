using System.Collections.Generic;
using System.IdentityModel.Tokens.Jwt;
using System.Net.Http;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace CyneRex.OpenMetrics.Autorization
{
    /// <summary>
    /// Asks the realm's token endpoint for a token over the typed HttpClient and parses its access_token.
    /// </summary>
    internal sealed class IdPTokenGetter : ITokenRequester
    {
        private readonly HttpClient client;
        private readonly IIdPEndpointResolver resolver;
        private readonly IdPOptions options;

        public IdPTokenGetter(HttpClient client, IIdPEndpointResolver resolver, IdPOptions options)
        {
            this.client = client;
            this.resolver = resolver;
            this.options = options;
        }

        public Task<JwtSecurityToken> RequestToken(ClientCredentialsRequest request, CancellationToken cancellationToken)
        {
            return Post(new Dictionary<string, string> { ["grant_type"] = "client_credentials" }, cancellationToken);
        }

        public Task<JwtSecurityToken> RequestToken(UserCredentialsRequest request, CancellationToken cancellationToken)
        {
            return RequestTokenWithCredentials(request, request.UserName, request.Password, request.Scope, cancellationToken);
        }

        public Task<JwtSecurityToken> RequestTokenWithCredentials(UserCredentialsRequest request, string userName, string password, string scope, CancellationToken cancellationToken)
        {
            return Post(new Dictionary<string, string> { ["grant_type"] = "password", ["username"] = userName, ["password"] = password, ["scope"] = scope }, cancellationToken);
        }

        private async Task<JwtSecurityToken> Post(Dictionary<string, string> form, CancellationToken cancellationToken)
        {
            var endpoint = resolver.ResolveUri(new IdPLookupRequest { Realm = options.Realm });
            using (var response = await client.PostAsync(endpoint, new FormUrlEncodedContent(form), cancellationToken).ConfigureAwait(false))
            {
                response.EnsureSuccessStatusCode();
                using (var json = JsonDocument.Parse(await response.Content.ReadAsStringAsync().ConfigureAwait(false)))
                {
                    return new JwtSecurityToken(json.RootElement.GetProperty("access_token").GetString());
                }
            }
        }
    }
}
