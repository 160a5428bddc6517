// Stand-in for MvvmCross's MvxObservableCollection<T>: an ObservableCollection with range changes that notify once.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace MvvmCross.ViewModels
{
    public class MvxObservableCollection<T> : ObservableCollection<T>
    {
        public MvxObservableCollection()
        {
        }

        public MvxObservableCollection(IEnumerable<T> items)
            : base(items)
        {
        }

        public virtual void AddRange(IEnumerable<T> items) => ChangeRange(() =>
        {
            foreach (var item in items)
            {
                Items.Add(item);
            }
        });

        public virtual void ReplaceWith(IEnumerable<T> items) => ChangeRange(() =>
        {
            var newItems = items.ToList();
            Items.Clear();
            newItems.ForEach(Items.Add);
        });

        public virtual void RemoveItems(IEnumerable<T> items) => ChangeRange(() =>
        {
            foreach (var item in items.ToList())
            {
                Items.Remove(item);
            }
        });

        /// <summary>
        /// Changes the items without single notices, then tells listeners once that the whole
        /// collection changed.
        /// </summary>
        private void ChangeRange(System.Action change)
        {
            CheckReentrancy();
            change();
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(Count)));
            OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
    }
}
