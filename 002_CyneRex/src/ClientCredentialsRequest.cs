internal sealed class ClientCredentialsRequest
{
}
