using System;

namespace CyneRex.OpenMetrics.Autorization
{
    internal sealed class IdPEndpointResolver : IIdPEndpointResolver
    {
        /// <summary>
        /// The realm's OpenID Connect token endpoint, without the realm URL's user-info.
        /// </summary>
        public Uri ResolveUri(IdPLookupRequest request)
        {
            string realm = request.Realm.GetComponents(UriComponents.SchemeAndServer | UriComponents.Path, UriFormat.UriEscaped);
            return new Uri(realm.TrimEnd('/') + "/protocol/openid-connect/token");
        }
    }
}
