namespace PrilaVik.Mobile.Core.ViewModels.Base
{
    /// <summary>
    /// Numbering starts at one, so default(AccountState) matches no member.
    /// </summary>
    public enum AccountState
    {
        /// <summary>
        /// Should be acquired when application is first opened
        /// so backend will be asked for authentication state.
        /// </summary>
        Unknown = 1,
        Autenticated = 2,
        NotAuthenticated = 3
    }
}
