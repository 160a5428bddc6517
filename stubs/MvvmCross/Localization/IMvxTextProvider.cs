// Stand-in for MvvmCross.Localization, which the project imports without using a member: this type only makes the namespace exist.
namespace MvvmCross.Localization
{
    public interface IMvxTextProvider
    {
    }
}
