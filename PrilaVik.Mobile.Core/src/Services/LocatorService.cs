using MvvmCross;
using MvvmCross.IoC;
using PrilaVik.Mobile.Core.Services.Interfaces;

namespace PrilaVik.Mobile.Core.Services
{
    public class LocatorService : ILocatorService
    {
        /// <summary>
        /// Builds a new T, filling its constructor from the IoC container.
        /// </summary>
        public T Construct<T>()
            where T : class
        {
            return Mvx.IoCProvider.IoCConstruct<T>();
        }
    }
}
