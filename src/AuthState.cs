/*
 * Three authentication states, implicitly numbered 0, 1 and 2 in declaration order.
 */
namespace DorlaRia
{
    public enum AuthState
    {
        /// <summary>
        /// As the zero member, this is an unset AuthState's default value.
        /// </summary>
        NotAuthenticated,
        Authenticating,
        Authenticated
    }
}
