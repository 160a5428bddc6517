/*
 * Declares settable presentation options: a fragment host tag, a title and back-button visibility.
 */
namespace PrilaVik.Mobile.Droid.Presenters
{
    public interface IFragmentPresentationAttributeExtension
    {
        string FragmentHostTag { get; set; }
        string Title { get; set; }
        bool ShowBackButton { get; set; }
    }
}
