namespace PrilaVik.Mobile.Core.ViewModels.Base
{
    /// <summary>
    /// Preview is declared first, so it is the default value.
    /// </summary>
    public enum ContentMode
    {
        /// <summary>
        /// Found for preview in CMS.
        /// </summary>
        Preview,

        /// <summary>
        /// For published content.
        /// </summary>
        Live
    }
}
