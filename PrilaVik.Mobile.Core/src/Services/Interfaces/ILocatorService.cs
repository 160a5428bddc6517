/*
 * Constructs an instance of a requested reference type.
 */
namespace PrilaVik.Mobile.Core.Services.Interfaces
{
    public interface ILocatorService
    {
        T Construct<T>()
            where T : class;
    }
}
