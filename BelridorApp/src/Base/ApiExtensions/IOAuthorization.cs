namespace BelriDor.Base.ApiExtensions
{
    /// <summary>
    /// Implemented by the API of an OAuthAccountBase. The state is echoed back by the provider in
    /// its redirect; ExchangeAuthToken gets the code (or verifier) taken from that redirect and
    /// stores the tokens on the account.
    /// </summary>
    public interface IOAuthorization
    {
        string GetAuthorizationUrl(string state);

        void ExchangeAuthToken(params string[] values);
    }

    /// <summary>
    /// Implemented by the API of a PasswordAuthAccountBase; Login throws when the account's
    /// username and password are refused.
    /// </summary>
    public interface IPasswordAuthorization
    {
        void Login();
    }
}
