internal sealed class UserCredentialsRequest
{
    public string UserName { get; set; }
    public string Password { get; set; }
    public string Scope { get; set; }
}
