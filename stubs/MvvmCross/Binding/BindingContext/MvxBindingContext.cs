// Stand-in for MvvmCross's binding context: the data context of a view and the bindings that read from it.
using System;
using System.Collections.Generic;
using MvvmCross.Binding.Bindings;

namespace MvvmCross.Binding.BindingContext
{
    public interface IMvxBindingContextOwner
    {
        IMvxBindingContext BindingContext { get; set; }
    }

    /// <summary>
    /// Unlike MvvmCross's IMvxBindingContext, this stub has no DelayBind and no
    /// ClearBindings(target), so bindings can only be dropped all at once through ClearAllBindings.
    /// </summary>
    public interface IMvxBindingContext
    {
        event EventHandler DataContextChanged;

        object DataContext { get; set; }

        void RegisterBinding(object target, IMvxUpdateableBinding binding);

        void ClearAllBindings();
    }

    /// <summary>
    /// A registered binding gets the current data context at once and each new one after.
    /// </summary>
    public class MvxBindingContext : IMvxBindingContext
    {
        private readonly List<IMvxUpdateableBinding> bindings = new List<IMvxUpdateableBinding>();
        private object dataContext;

        public MvxBindingContext(object dataContext = null)
        {
            this.dataContext = dataContext;
        }

        public event EventHandler DataContextChanged;

        public object DataContext
        {
            get => dataContext;
            set
            {
                dataContext = value;
                foreach (var binding in Bindings())
                {
                    binding.DataContext = value;
                }
                DataContextChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The target argument is ignored here, where MvvmCross keeps each binding with its target
        /// so that ClearBindings(target) can dispose the bindings of one view alone.
        /// </summary>
        public virtual void RegisterBinding(object target, IMvxUpdateableBinding binding)
        {
            lock (bindings)
            {
                bindings.Add(binding);
            }
            binding.DataContext = dataContext;
        }

        public virtual void ClearAllBindings()
        {
            foreach (var binding in Bindings())
            {
                binding.Dispose();
            }
            lock (bindings)
            {
                bindings.Clear();
            }
        }

        private List<IMvxUpdateableBinding> Bindings()
        {
            lock (bindings)
            {
                return new List<IMvxUpdateableBinding>(bindings);
            }
        }
    }
}
