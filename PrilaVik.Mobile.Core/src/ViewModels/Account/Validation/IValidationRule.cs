namespace PrilaVik.Mobile.Core.ViewModels.Account.Validation
{
    /// <summary>
    /// Base account validation rule interface.
    /// </summary>
    public interface IValidationRule<in T>
    {
        string ValidationMessage { get; set; }

        /// <summary>
        /// T is contravariant, so a rule written for a base type can check a derived value.
        /// </summary>
        bool Check(T value);
    }
}
