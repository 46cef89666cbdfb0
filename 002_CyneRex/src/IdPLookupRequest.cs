using System;

internal sealed class IdPLookupRequest
{
    public Uri Realm { get; set; }
}
