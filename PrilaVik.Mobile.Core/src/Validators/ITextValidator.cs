/*
 * Checks whether text is valid, with an optional character limit that defaults to zero.
 */
namespace PrilaVik.Mobile.Core.Validators
{
    public interface ITextValidator
    {        
        bool IsValid(string text, int charactersLimit = 0);
    }
}
