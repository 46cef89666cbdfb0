internal sealed class ClaimsResult
{
}
