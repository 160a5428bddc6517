// Stand-in for MvvmCross's MvxBindingMode: which way a binding carries values.
namespace MvvmCross.Binding
{
    /// <summary>
    /// Default is TwoWay where the target reports changes of the bound property (an event named
    /// after it plus "Changed"), OneWay elsewhere.
    /// </summary>
    public enum MvxBindingMode
    {
        Default,
        TwoWay,
        OneWay,
        OneTime
    }
}
