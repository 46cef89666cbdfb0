using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace CyneRex.OpenMetrics.Autorization
{
    internal sealed class AuthMessageHandler : DelegatingHandler
    {
        private readonly IdPOptions options;

        public AuthMessageHandler(IdPOptions options)
        {
            this.options = options;
        }

        /// <summary>
        /// Authenticates the client at the IdP with HTTP Basic from the realm URL's user-info; a
        /// realm URL without user-info sends no Authorization header.
        /// </summary>
        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            string userInfo = options.Realm.UserInfo;
            if (userInfo.Length > 0)
            {
                string pair = Uri.UnescapeDataString(userInfo);
                request.Headers.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes(pair)));
            }
            return base.SendAsync(request, cancellationToken);
        }
    }
}
