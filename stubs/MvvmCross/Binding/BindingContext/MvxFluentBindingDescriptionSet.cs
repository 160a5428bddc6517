// Stand-in for MvvmCross's fluent bindings: CreateBindingSet, Bind(...).For(...).To(...).WithConversion(...), Apply.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq.Expressions;
using MvvmCross.Binding.Bindings;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.Converters;

namespace MvvmCross.Binding.BindingContext
{
    public static class MvxBindingContextOwnerExtensions
    {
        public static MvxFluentBindingDescriptionSet<TTarget, TSource> CreateBindingSet<TTarget, TSource>(this TTarget target)
            where TTarget : class, IMvxBindingContextOwner
            => new MvxFluentBindingDescriptionSet<TTarget, TSource>(target);
    }

    /// <summary>
    /// Collects bindings of the owner or its child views, all reading from the owner's binding
    /// context; Apply (or Dispose) creates them once.
    /// </summary>
    public class MvxFluentBindingDescriptionSet<TOwningTarget, TSource> : IDisposable
        where TOwningTarget : class, IMvxBindingContextOwner
    {
        private readonly TOwningTarget bindingContextOwner;
        private readonly List<Action<IMvxBindingContext>> applicables = new List<Action<IMvxBindingContext>>();

        public MvxFluentBindingDescriptionSet(TOwningTarget bindingContextOwner)
        {
            this.bindingContextOwner = bindingContextOwner;
        }

        public MvxFluentBindingDescription<TChildTarget, TSource> Bind<TChildTarget>(TChildTarget childTarget)
            where TChildTarget : class
        {
            var description = new MvxFluentBindingDescription<TChildTarget, TSource>(childTarget);
            applicables.Add(description.Apply);
            return description;
        }

        public virtual void Apply()
        {
            applicables.ForEach(apply => apply(bindingContextOwner.BindingContext));
            applicables.Clear();
        }

        public void Dispose() => Apply();
    }

    public class MvxFluentBindingDescription<TTarget, TSource>
        where TTarget : class
    {
        private readonly TTarget target;
        private readonly MvxBindingDescription description = new MvxBindingDescription();

        public MvxFluentBindingDescription(TTarget target)
        {
            this.target = target;
        }

        public MvxFluentBindingDescription<TTarget, TSource> For(string targetPropertyName)
        {
            description.TargetName = targetPropertyName;
            return this;
        }

        public MvxFluentBindingDescription<TTarget, TSource> For(Expression<Func<TTarget, object>> targetPropertyPath)
            => For(targetPropertyPath.GetPropertyPath());

        public MvxFluentBindingDescription<TTarget, TSource> To(string sourcePropertyPath)
        {
            description.SourcePath = sourcePropertyPath;
            return this;
        }

        public MvxFluentBindingDescription<TTarget, TSource> To(Expression<Func<TSource, object>> sourceProperty)
            => To(sourceProperty.GetPropertyPath());

        /// <summary>
        /// Uses the converter registered under that name (class name less "ValueConverter" or "Converter").
        /// </summary>
        public MvxFluentBindingDescription<TTarget, TSource> WithConversion(string converterName, object converterParameter = null)
            => WithConversion(Mvx.IoCProvider.Resolve<IMvxValueConverterLookup>().Find(converterName)
                ?? throw new KeyNotFoundException($"No value converter is registered as '{converterName}'"), converterParameter);

        public MvxFluentBindingDescription<TTarget, TSource> WithConversion<TConverter>(object converterParameter = null)
            where TConverter : IMvxValueConverter, new()
            => WithConversion(new TConverter(), converterParameter);

        public MvxFluentBindingDescription<TTarget, TSource> WithConversion(IMvxValueConverter converter, object converterParameter = null)
        {
            description.Converter = converter;
            description.ConverterParameter = converterParameter;
            return this;
        }

        /// <summary>
        /// MvvmCross's fluent description also offers OneWayToSource(), which this stub does not.
        /// </summary>
        public MvxFluentBindingDescription<TTarget, TSource> OneWay() => Mode(MvxBindingMode.OneWay);

        public MvxFluentBindingDescription<TTarget, TSource> TwoWay() => Mode(MvxBindingMode.TwoWay);

        public MvxFluentBindingDescription<TTarget, TSource> OneTime() => Mode(MvxBindingMode.OneTime);

        private MvxFluentBindingDescription<TTarget, TSource> Mode(MvxBindingMode mode)
        {
            description.Mode = mode;
            return this;
        }

        /// <summary>
        /// Without For(), the target's default binding name is used (MvxBindingNameRegistry).
        /// </summary>
        internal void Apply(IMvxBindingContext bindingContext)
        {
            if (target == null)
            {
                Trace.TraceWarning($"Binding to '{description.SourcePath}' has no target");
                return;
            }
            if (description.TargetName == null && Mvx.IoCProvider.TryResolve<MvxBindingNameRegistry>(out var names))
            {
                description.TargetName = names.DefaultFor(target.GetType());
            }
            bindingContext.RegisterBinding(target, new MvxFullBinding(target, description));
        }
    }
}
