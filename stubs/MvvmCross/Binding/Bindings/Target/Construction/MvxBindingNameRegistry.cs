// Stand-in for MvvmCross's default binding names: the target property a binding uses when it names none.
using System;
using System.Collections.Generic;

namespace MvvmCross.Binding.Bindings.Target.Construction
{
    /// <summary>
    /// Maps a target type to its default binding property (or event); a type without an entry
    /// takes its nearest base type's. The platform setup fills it.
    /// </summary>
    public class MvxBindingNameRegistry
    {
        private readonly Dictionary<Type, string> names = new Dictionary<Type, string>();

        public void AddOrOverwrite(Type type, string name)
        {
            lock (names)
            {
                names[type] = name;
            }
        }

        public string DefaultFor(Type type)
        {
            lock (names)
            {
                for (; type != null; type = type.BaseType)
                {
                    if (names.TryGetValue(type, out var name))
                    {
                        return name;
                    }
                }
                return null;
            }
        }
    }
}
