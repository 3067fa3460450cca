/*
 * Sign-in states, from no state through logging in to logged in.
 */
namespace DorlaRia
{
    public enum LoginState
    {
        None,
        LoggedOut,
        LoggingIn,
        LoggedIn
    }
}
