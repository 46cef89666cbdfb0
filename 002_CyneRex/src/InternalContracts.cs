/*
 * Internal contracts shared across the library. They cover credential pairs, string transforms,
 * claims mapping and timestamps, plus health-report filtering, a flushable typed cursor, IdP
 * endpoint lookup, a versioned property store, JWT token requests and product header tags. Only
 * declarations are here; all behaviour comes from the implementing classes.
 */
using System;
using System.Collections.Generic;
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Diagnostics.HealthChecks;

internal interface ICredentialPairProvider
{
    (string, string) GetCredentials();
}

internal interface IStringTransformer
{
    string Transform(string value);
}

internal interface IClaimsMapper
{
    ClaimsResult Map(ClaimsPrincipal principal);
}

internal interface ITimeProvider
{
    DateTimeOffset GetTimestamp();
}

internal interface IHealthReportFilter
{
    HealthReport FilterReport(HealthReport report);
}

internal interface IFlushable
{
    void Flush();
}

/// <summary>
/// Iteration state is queried through IsActive and Current and rewound with Reset; this contract
/// has no method that advances it.
/// </summary>
internal interface IIterationState
{
    bool IsActive();
    object Current();
    void Reset();
}

internal interface IStateProvider
{
    IIterationState GetState();
}

internal interface IIdPEndpointResolver
{
    Uri ResolveUri(IdPLookupRequest request);
}

internal interface IContextStore
{
    string GetId();
    long GetVersion();
    IReadOnlyDictionary<string, object> GetProperties();
    void SetProperties(IReadOnlyDictionary<string, object> properties);
}

internal interface IStateEnumerable<T> : IStateProvider
{
    IStateCursor<T> GetEnumerator();
}

internal interface IStateCursor<T> : IIterationState, IFlushable
{
    /// <summary>
    /// Hides the object-returning Current of IIterationState with a typed one; a caller holding the
    /// base interface still gets object.
    /// </summary>
    new T Current();
}

internal interface ITokenRequester
{
    Task<JwtSecurityToken> RequestToken(ClientCredentialsRequest request, CancellationToken cancellationToken);
    Task<JwtSecurityToken> RequestToken(UserCredentialsRequest request, CancellationToken cancellationToken);
    /// <summary>
    /// Unlike the other overloads, this one takes user name, password and scope as separate
    /// arguments beside the request.
    /// </summary>
    Task<JwtSecurityToken> RequestTokenWithCredentials(UserCredentialsRequest request, string userName, string password, string scope, CancellationToken cancellationToken);
}

internal interface IProductTags
{
    IReadOnlyDictionary<string, string> GetHeaders();
}
