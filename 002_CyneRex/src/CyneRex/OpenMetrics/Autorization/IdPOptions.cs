using System;

namespace CyneRex.OpenMetrics.Autorization
{
    internal sealed class IdPOptions
    {
        /// <summary>
        /// The realm URL; its user-info part, when present, holds the client id and secret.
        /// </summary>
        public Uri Realm { get; set; }
    }
}
