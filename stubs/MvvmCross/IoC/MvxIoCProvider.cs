// Stand-in for MvvmCross's IoC container (Mvx.IoCProvider, IMvxIoCProvider and its extensions).
using System;
using System.Collections.Generic;
using System.Linq;
using MvvmCross.IoC;

namespace MvvmCross
{
    public static class Mvx
    {
        /// <summary>
        /// The container made by the last MvxIoCProvider.Initialize().
        /// </summary>
        public static IMvxIoCProvider IoCProvider { get; internal set; }
    }
}

namespace MvvmCross.IoC
{
    public interface IMvxIoCProvider
    {
        bool CanResolve<T>() where T : class;
        bool CanResolve(Type type);
        T Resolve<T>() where T : class;
        object Resolve(Type type);
        bool TryResolve<T>(out T resolved) where T : class;
        void RegisterType<TInterface>(Func<TInterface> constructor) where TInterface : class;
        void RegisterType<TFrom, TTo>() where TFrom : class where TTo : class, TFrom;
        void RegisterSingleton<TInterface>(TInterface theObject) where TInterface : class;
        void RegisterSingleton<TInterface>(Func<TInterface> theConstructor) where TInterface : class;
        T IoCConstruct<T>() where T : class;
        object IoCConstruct(Type type);
    }

    /// <summary>
    /// Registrations are factories, each either called on every resolve or called once (singleton).
    /// Construction injects the greediest constructor whose parameters all resolve.
    /// </summary>
    public class MvxIoCProvider : IMvxIoCProvider
    {
        private sealed class Registration
        {
            public Func<object> Factory;
            public bool IsSingleton;
            public bool IsConstructing;
            public object Instance;
        }

        private readonly Dictionary<Type, Registration> registrations = new Dictionary<Type, Registration>();

        /// <summary>
        /// Makes a new container, registers it as IMvxIoCProvider and publishes it as Mvx.IoCProvider.
        /// </summary>
        public static IMvxIoCProvider Initialize()
        {
            var provider = new MvxIoCProvider();
            provider.RegisterSingleton<IMvxIoCProvider>(provider);
            Mvx.IoCProvider = provider;
            return provider;
        }

        public bool CanResolve<T>() where T : class => CanResolve(typeof(T));

        public bool CanResolve(Type type)
        {
            lock (registrations)
            {
                return registrations.ContainsKey(type);
            }
        }

        public T Resolve<T>() where T : class => (T)Resolve(typeof(T));

        public object Resolve(Type type)
        {
            Registration registration;
            lock (registrations)
            {
                if (!registrations.TryGetValue(type, out registration))
                {
                    // An unregistered type throws KeyNotFoundException in this stub, whereas
                    // MvvmCross throws its own MvxIoCResolveException.
                    throw new KeyNotFoundException($"Nothing is registered for {type.FullName}");
                }
            }
            if (!registration.IsSingleton)
            {
                return registration.Factory();
            }
            lock (registration)
            {
                if (registration.Instance == null)
                {
                    if (registration.IsConstructing)
                    {
                        throw new InvalidOperationException($"Circular dependency while constructing the singleton {type.FullName}");
                    }
                    registration.IsConstructing = true;
                    try
                    {
                        registration.Instance = registration.Factory();
                    }
                    finally
                    {
                        registration.IsConstructing = false;
                    }
                }
                return registration.Instance;
            }
        }

        public bool TryResolve<T>(out T resolved) where T : class
        {
            resolved = CanResolve<T>() ? Resolve<T>() : null;
            return resolved != null;
        }

        public void RegisterType<TInterface>(Func<TInterface> constructor) where TInterface : class
            => Register(typeof(TInterface), constructor, false);

        public void RegisterType<TFrom, TTo>() where TFrom : class where TTo : class, TFrom
            => Register(typeof(TFrom), () => IoCConstruct(typeof(TTo)), false);

        public void RegisterSingleton<TInterface>(TInterface theObject) where TInterface : class
            => Register(typeof(TInterface), () => theObject, true);

        public void RegisterSingleton<TInterface>(Func<TInterface> theConstructor) where TInterface : class
            => Register(typeof(TInterface), theConstructor, true);

        public T IoCConstruct<T>() where T : class => (T)IoCConstruct(typeof(T));

        public object IoCConstruct(Type type)
        {
            foreach (var constructor in type.GetConstructors().OrderByDescending(c => c.GetParameters().Length))
            {
                var parameters = constructor.GetParameters();
                if (parameters.All(p => CanResolve(p.ParameterType) || p.HasDefaultValue))
                {
                    return constructor.Invoke(parameters.Select(p => CanResolve(p.ParameterType) ? Resolve(p.ParameterType) : p.DefaultValue).ToArray());
                }
            }
            throw new InvalidOperationException($"No constructor of {type.FullName} has parameters that all resolve");
        }

        private void Register(Type type, Func<object> factory, bool isSingleton)
        {
            lock (registrations)
            {
                registrations[type] = new Registration { Factory = factory, IsSingleton = isSingleton };
            }
        }
    }

    public static class MvxIoCContainerExtensions
    {
        public static void LazyConstructAndRegisterSingleton<TInterface, TType>(this IMvxIoCProvider ioc)
            where TInterface : class
            where TType : class, TInterface
            => ioc.RegisterSingleton<TInterface>(() => ioc.IoCConstruct<TType>());

        public static TType ConstructAndRegisterSingleton<TInterface, TType>(this IMvxIoCProvider ioc)
            where TInterface : class
            where TType : class, TInterface
        {
            var instance = ioc.IoCConstruct<TType>();
            ioc.RegisterSingleton<TInterface>(instance);
            return instance;
        }
    }
}
