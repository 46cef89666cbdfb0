using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Caching.Memory;

namespace CyneRex.OpenMetrics.Autorization
{
    internal sealed class TokenGenerator : ITokenGenerator
    {
        private const string CacheKey = "CyneRex.OpenMetrics.Autorization.Token";
        private readonly ITokenRequester requester;
        private readonly IMemoryCache cache;

        public TokenGenerator(ITokenRequester requester, IMemoryCache cache)
        {
            this.requester = requester;
            this.cache = cache;
        }

        /// <summary>
        /// A client-credentials token, kept in the cache until it expires.
        /// </summary>
        public async Task<string> GetToken()
        {
            if (cache.TryGetValue(CacheKey, out string token))
            {
                return token;
            }
            var jwt = await requester.RequestToken(new ClientCredentialsRequest(), CancellationToken.None).ConfigureAwait(false);
            return cache.Set(CacheKey, jwt.RawData, new DateTimeOffset(jwt.ValidTo, TimeSpan.Zero));
        }
    }
}
