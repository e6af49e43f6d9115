// Stand-in for PlayFab's PlayFabError and PlayFabErrorCode: the error a call's error callback receives.
namespace PlayFab
{
    /// <summary>The error codes the game reads, and the ones this stand-in's server answers with.</summary>
    public enum PlayFabErrorCode
    {
        Success,
        InvalidParams,
        AccountNotFound,
        InvalidEmailAddress,
        EmailAddressNotAvailable,
        InvalidUsername,
        InvalidPassword,
        UsernameNotAvailable,
        NotAuthenticated,
        NameNotAvailable,
        InvalidReceipt,
        ProfaneDisplayName,
        InvalidEmailOrPassword
    }

    public class PlayFabError
    {
        public PlayFabErrorCode Error;
        private readonly string m_apiEndpoint;
        private readonly string m_errorMessage;

        internal PlayFabError(string apiEndpoint, PlayFabErrorCode error, string errorMessage)
        {
            m_apiEndpoint = apiEndpoint;
            Error = error;
            m_errorMessage = errorMessage;
        }

        /// <summary>A readable line: the call, the code and the server's message.</summary>
        public string GenerateErrorReport()
        {
            return m_apiEndpoint + ": " + Error + ": " + m_errorMessage;
        }
    }
}
