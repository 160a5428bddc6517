/*
 * Lists the keyboard layouts a field can request; the values start at one, so an unset zero
 * matches no member.
 */
namespace PrilaVik.Mobile.Core.ViewModels.Base
{
    public enum KeyboardType
    {
        Default = 1,
        Numbers = 2,
        NumbersAndPunctuation = 3,
        Password = 4
    }
}
