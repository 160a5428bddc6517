// Stand-in for MvvmCross's binding engine: one binding from a property path on a data context to a target property or event.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Input;
using MvvmCross.Converters;

namespace MvvmCross.Binding.Bindings
{
    public class MvxBindingDescription
    {
        /// <summary>
        /// A property of the target, or an event that runs the bound command.
        /// </summary>
        public string TargetName { get; set; }

        /// <summary>
        /// Dotted property names with optional indexers ("A.B", "Strings[Key]"); empty for the data
        /// context itself.
        /// </summary>
        public string SourcePath { get; set; }

        public IMvxValueConverter Converter { get; set; }

        public object ConverterParameter { get; set; }

        public MvxBindingMode Mode { get; set; }
    }

    public interface IMvxUpdateableBinding : IDisposable
    {
        object DataContext { get; set; }
    }

    /// <summary>
    /// Sets the target property (by reflection, by name) from the source path whenever the data
    /// context or any object along the path raises PropertyChanged, converting on the way. Two-way
    /// bindings write back when the target raises its "(name)Changed" event. As in MvvmCross,
    /// binding failures are traced, not thrown.
    /// </summary>
    public class MvxFullBinding : IMvxUpdateableBinding
    {
        private static readonly Regex stepPattern = new Regex(@"\w+|\[[^\]]*\]");

        private readonly object target;
        private readonly MvxBindingDescription description;
        private readonly string[] steps;
        private readonly PropertyInfo targetProperty;
        private readonly EventInfo targetEvent;
        private readonly EventInfo listenedEvent;
        private readonly Delegate targetHandler;
        private readonly List<Action> unsubscribes = new List<Action>();
        private object dataContext;
        private ICommand command;
        private bool updatingTarget;

        public MvxFullBinding(object target, MvxBindingDescription description)
        {
            this.target = target;
            this.description = description;
            steps = stepPattern.Matches(description.SourcePath ?? string.Empty).Cast<Match>().Select(m => m.Value).ToArray();
            var type = target.GetType();
            targetProperty = FindProperty(type, description.TargetName);
            if (targetProperty == null)
            {
                targetEvent = listenedEvent = type.GetEvent(description.TargetName ?? string.Empty);
            }
            else if (description.Mode == MvxBindingMode.TwoWay || description.Mode == MvxBindingMode.Default)
            {
                listenedEvent = type.GetEvent(description.TargetName + "Changed");
            }
            if (targetProperty == null && targetEvent == null)
            {
                Trace.TraceWarning($"Binding: {type.Name} has no property or event '{description.TargetName}'");
            }
            if (listenedEvent != null)
            {
                var parameters = listenedEvent.EventHandlerType.GetMethod("Invoke").GetParameters().Select(p => Expression.Parameter(p.ParameterType)).ToArray();
                targetHandler = Expression.Lambda(listenedEvent.EventHandlerType, Expression.Call(Expression.Constant(this), nameof(OnTargetEvent), null), parameters).Compile();
                listenedEvent.AddEventHandler(target, targetHandler);
            }
        }

        public object DataContext
        {
            get => dataContext;
            set
            {
                dataContext = value;
                UpdateTarget();
            }
        }

        public void Dispose()
        {
            lock (unsubscribes)
            {
                Unsubscribe();
            }
            listenedEvent?.RemoveEventHandler(target, targetHandler);
        }

        private void OnTargetEvent()
        {
            if (targetEvent != null)
            {
                if (command?.CanExecute(null) == true)
                {
                    command.Execute(null);
                }
                return;
            }
            if (updatingTarget || steps.Length == 0)
            {
                return;
            }
            Guard(() =>
            {
                var owner = Walk(steps.Length - 1, false, out var available);
                if (!available || owner == null)
                {
                    return;
                }
                var value = targetProperty.GetValue(target);
                var last = steps[steps.Length - 1];
                var sourceType = last.StartsWith("[") ? typeof(object) : FindProperty(owner.GetType(), last).PropertyType;
                if (description.Converter != null)
                {
                    value = description.Converter.ConvertBack(value, sourceType, description.ConverterParameter, CultureInfo.CurrentUICulture);
                }
                Write(owner, last, value);
            });
        }

        private void UpdateTarget()
        {
            lock (unsubscribes)
            {
                Unsubscribe();
                Guard(() =>
                {
                    var value = Walk(steps.Length, description.Mode != MvxBindingMode.OneTime, out var available);
                    if (available && description.Converter != null)
                    {
                        value = description.Converter.Convert(value, targetProperty?.PropertyType ?? typeof(object), description.ConverterParameter, CultureInfo.CurrentUICulture);
                    }
                    if (targetEvent != null)
                    {
                        command = value as ICommand;
                    }
                    else if (targetProperty != null)
                    {
                        updatingTarget = true;
                        try
                        {
                            targetProperty.SetValue(target, Coerce(available ? value : null, targetProperty.PropertyType));
                        }
                        finally
                        {
                            updatingTarget = false;
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Reads the first count steps from the data context, listening on each object read from
        /// when asked; not available when an object along the way is null.
        /// </summary>
        private object Walk(int count, bool listen, out bool available)
        {
            var current = dataContext;
            available = true;
            for (var i = 0; i < count; i++)
            {
                if (current == null)
                {
                    available = false;
                    return null;
                }
                if (listen)
                {
                    Listen(current, steps[i]);
                }
                current = Read(current, steps[i]);
            }
            return current;
        }

        private void Listen(object source, string step)
        {
            if (source is INotifyPropertyChanged notifying)
            {
                var name = step.StartsWith("[") ? "Item[]" : step;
                PropertyChangedEventHandler handler = (sender, args) =>
                {
                    if (string.IsNullOrEmpty(args.PropertyName) || args.PropertyName == name)
                    {
                        UpdateTarget();
                    }
                };
                notifying.PropertyChanged += handler;
                unsubscribes.Add(() => notifying.PropertyChanged -= handler);
            }
        }

        private void Unsubscribe()
        {
            unsubscribes.ForEach(unsubscribe => unsubscribe());
            unsubscribes.Clear();
        }

        private void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                Trace.TraceWarning($"Binding {target.GetType().Name}.{description.TargetName} to '{description.SourcePath}' failed: {(ex as TargetInvocationException)?.InnerException ?? ex}");
            }
        }

        private static object Read(object source, string step)
        {
            if (!step.StartsWith("["))
            {
                return (FindProperty(source.GetType(), step) ?? throw new MissingMemberException(source.GetType().Name, step)).GetValue(source);
            }
            var key = step.Substring(1, step.Length - 2);
            if (source is IList list)
            {
                return list[int.Parse(key, CultureInfo.InvariantCulture)];
            }
            var indexer = Indexer(source);
            return indexer.GetValue(source, new[] { Coerce(key, indexer.GetIndexParameters()[0].ParameterType) });
        }

        private static void Write(object source, string step, object value)
        {
            if (!step.StartsWith("["))
            {
                var property = FindProperty(source.GetType(), step);
                property.SetValue(source, Coerce(value, property.PropertyType));
                return;
            }
            var indexer = Indexer(source);
            indexer.SetValue(source, Coerce(value, indexer.PropertyType), new[] { Coerce(step.Substring(1, step.Length - 2), indexer.GetIndexParameters()[0].ParameterType) });
        }

        private static PropertyInfo Indexer(object source) => source.GetType().GetProperties().First(p => p.GetIndexParameters().Length == 1);

        /// <summary>
        /// The public instance property of that name declared nearest to the type, so a property
        /// hidden with "new" is found rather than an ambiguity.
        /// </summary>
        private static PropertyInfo FindProperty(Type type, string name)
        {
            for (; type != null && name != null; type = type.BaseType)
            {
                var property = type.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (property != null)
                {
                    return property;
                }
            }
            return null;
        }

        /// <summary>
        /// Makes the value fit the type: null as the type's default, anything as text for a string,
        /// else through a conversion operator of either type or Convert.ChangeType.
        /// </summary>
        private static object Coerce(object value, Type type)
        {
            if (value == null)
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            if (type.IsInstanceOfType(value))
            {
                return value;
            }
            if (type == typeof(string))
            {
                return value.ToString();
            }
            var conversion = type.GetMethods(BindingFlags.Public | BindingFlags.Static)
                .Concat(value.GetType().GetMethods(BindingFlags.Public | BindingFlags.Static))
                .FirstOrDefault(m => (m.Name == "op_Implicit" || m.Name == "op_Explicit") && m.ReturnType == type && m.GetParameters()[0].ParameterType.IsInstanceOfType(value));
            if (conversion != null)
            {
                return conversion.Invoke(null, new[] { value });
            }
            return System.Convert.ChangeType(value, Nullable.GetUnderlyingType(type) ?? type, CultureInfo.CurrentCulture);
        }
    }
}
