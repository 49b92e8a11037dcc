namespace Modules
{
    /// <summary>
    /// Outcomes of ProfileModule's Parse login, sign-up and save calls.
    /// </summary>
    public enum ProfileActivity
    {
        LoginSessionCurrent,
        LoginSessionExpired,
        LoginSuccess,
        LoginError,
        LogoutSuccess,
        ServerError,
        ConnectionError,
        UnknownConnectionError,
        UserCreateSuccess,
        UserCreateError,
        UserSaveSuccess,
        UserSaveError,
        UserUpdateLocalSuccess
    }

    /// <summary>
    /// Social actions SocialModule offers, each with its own popup text.
    /// </summary>
    public enum SocialActivity
    {
        Facebook,
        Share,
        Ralleria,
        BetaGroup,
        WinnerMessage
    }
}
