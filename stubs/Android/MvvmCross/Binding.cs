// Stands in for MvvmCross's Android binding (MvvmCross.Platforms.Android.Binding.*): layouts inflated
// with their local:MvxBind bindings, and the bindable list, adapter and frame views.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;
using Android;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Bindings;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.Binding.Extensions;
using MvvmCross.Converters;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.Views;

namespace MvvmCross.Platforms.Android.Binding
{
    /// <summary>
    /// The Android views' default binding names, and the bindings a layout element's MvxBind
    /// attribute asks for.
    /// </summary>
    internal static class MvxAndroidBindingBuilder
    {
        public static void FillBindingNames(MvxBindingNameRegistry registry)
        {
            registry.AddOrOverwrite(typeof(View), "Click");
            registry.AddOrOverwrite(typeof(TextView), "Text");
            registry.AddOrOverwrite(typeof(Button), "Click");
            registry.AddOrOverwrite(typeof(CompoundButton), "Checked");
            registry.AddOrOverwrite(typeof(MvxListView), "ItemsSource");
            registry.AddOrOverwrite(typeof(MvxAdapter), "ItemsSource");
        }

        /// <summary>
        /// Reads "Target Source[, Converter=Name][, ConverterParameter=Value]" clauses separated by
        /// ';'; the source "." is the data context itself.
        /// </summary>
        public static void Bind(IMvxBindingContext bindingContext, View view, IAttributeSet attrs)
        {
            var clauses = attrs.GetAttributeValue(null, "MvxBind")?.Split(';').Select(clause => clause.Trim()).Where(clause => clause.Length > 0);
            foreach (var clause in clauses ?? Enumerable.Empty<string>())
            {
                var space = clause.IndexOf(' ');
                var parts = clause.Substring(space + 1).Split(',').Select(part => part.Split('=')).ToList();
                var option = parts.Skip(1).ToDictionary(part => part[0].Trim(), part => part[1].Trim().Trim('\'', '"'));
                var description = new MvxBindingDescription
                {
                    TargetName = clause.Substring(0, space),
                    SourcePath = parts[0][0].Trim() == "." ? string.Empty : parts[0][0].Trim(),
                    Converter = option.TryGetValue("Converter", out var converter) ? Mvx.IoCProvider.Resolve<IMvxValueConverterLookup>().Find(converter) : null,
                    ConverterParameter = option.TryGetValue("ConverterParameter", out var parameter) ? parameter : null
                };
                bindingContext.RegisterBinding(view, new MvxFullBinding(Target(view, description.TargetName), description));
            }
        }

        /// <summary>
        /// The object that carries a target name which is not a plain property of the view.
        /// </summary>
        private static object Target(View view, string name)
        {
            switch (name)
            {
                case "Visible":
                    return new VisibleTarget(view);
                case "Checked" when view is CompoundButton button:
                    return new CheckedTarget(button);
                default:
                    return view;
            }
        }

        private sealed class VisibleTarget
        {
            private readonly View view;

            public VisibleTarget(View view)
            {
                this.view = view;
            }

            public bool Visible
            {
                set => view.Visibility = value ? ViewStates.Visible : ViewStates.Gone;
            }
        }

        private sealed class CheckedTarget
        {
            private readonly CompoundButton button;

            public CheckedTarget(CompoundButton button)
            {
                this.button = button;
                button.CheckedChange += (sender, e) => CheckedChanged?.Invoke(this, EventArgs.Empty);
            }

            public event EventHandler CheckedChanged;

            public bool Checked
            {
                get => button.Checked;
                set => button.Checked = value;
            }
        }
    }
}

namespace MvvmCross.Platforms.Android.Binding.BindingContext
{
    public interface IMvxAndroidBindingContext : IMvxBindingContext
    {
        /// <summary>
        /// Builds the layout's views with their MvxBind bindings in this context; they go into the
        /// view group when one is given.
        /// </summary>
        View BindingInflate(int resourceId, ViewGroup viewGroup);
    }

    public class MvxAndroidBindingContext : MvxBindingContext, IMvxAndroidBindingContext
    {
        public MvxAndroidBindingContext(Context context, object dataContext = null) : base(dataContext)
        {
            Context = context;
        }

        /// <summary>
        /// The context the views are made in; a fragment's is its activity, set once it has one.
        /// </summary>
        public Context Context { get; internal set; }

        public View BindingInflate(int resourceId, ViewGroup viewGroup) =>
            LayoutInflater.From(Context).Inflate(resourceId, viewGroup, viewGroup != null, (view, attrs) => MvxAndroidBindingBuilder.Bind(this, view, attrs));
    }

    public static class MvxBindingContextOwnerExtensions
    {
        public static View BindingInflate(this IMvxBindingContextOwner owner, int resourceId, ViewGroup viewGroup) =>
            ((IMvxAndroidBindingContext)owner.BindingContext).BindingInflate(resourceId, viewGroup);
    }
}

namespace MvvmCross.Platforms.Android.Binding.Views
{
    /// <summary>
    /// A frame whose content is bound to its own data context: its MvxTemplate layout, or (as a row
    /// template's root) the rows's views.
    /// </summary>
    public class MvxFrameControl : FrameLayout, IMvxBindingContextOwner
    {
        public MvxFrameControl(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            var bindingContext = new MvxAndroidBindingContext(context);
            BindingContext = bindingContext;
            var template = attrs?.GetAttributeValue(null, "MvxTemplate");
            if (template != null)
            {
                bindingContext.BindingInflate(AppResources.Value(template), this);
            }
        }

        public IMvxBindingContext BindingContext { get; set; }

        public object DataContext
        {
            get => BindingContext.DataContext;
            set => BindingContext.DataContext = value;
        }
    }

    /// <summary>
    /// Holds a row whose template root is not an MvxFrameControl.
    /// </summary>
    internal sealed class MvxListItemView : MvxFrameControl
    {
        public MvxListItemView(Context context, IMvxBindingContext bindingContext, View content) : base(context, null)
        {
            BindingContext = bindingContext;
            AddView(content);
        }
    }

    /// <summary>
    /// Makes a bound row for each item of ItemsSource from the ItemTemplateId layout, and tells its
    /// list again whenever the items change.
    /// </summary>
    public class MvxAdapter : BaseAdapter
    {
        private readonly List<IMvxBindingContext> rowBindingContexts = new List<IMvxBindingContext>();
        private IEnumerable itemsSource;

        public MvxAdapter(Context context, IMvxAndroidBindingContext bindingContext)
        {
            Context = context;
        }

        public Context Context { get; }

        public int ItemTemplateId { get; set; }

        public virtual IEnumerable ItemsSource
        {
            get => itemsSource;
            set
            {
                if (itemsSource is INotifyCollectionChanged oldItems)
                {
                    oldItems.CollectionChanged -= OnItemsSourceCollectionChanged;
                }

                itemsSource = value;
                if (itemsSource is INotifyCollectionChanged newItems)
                {
                    newItems.CollectionChanged += OnItemsSourceCollectionChanged;
                }

                NotifyDataSetChanged();
            }
        }

        public override int Count => itemsSource?.Count() ?? 0;

        /// <summary>
        /// The rows made so far are made again, so their bindings end.
        /// </summary>
        public override void NotifyDataSetChanged()
        {
            rowBindingContexts.ForEach(bindingContext => bindingContext.ClearAllBindings());
            rowBindingContexts.Clear();
            base.NotifyDataSetChanged();
        }

        public override View GetView(int position, View convertView, ViewGroup parent) =>
            GetBindableView(convertView, itemsSource.ElementAt(position), parent, ItemTemplateId);

        /// <summary>
        /// A row bound to the item: the template's root when that is an MvxFrameControl, else the
        /// template's views in an MvxFrameControl.
        /// </summary>
        protected virtual View GetBindableView(View convertView, object dataContext, ViewGroup parent, int templateId)
        {
            var bindingContext = new MvxAndroidBindingContext(Context, dataContext);
            rowBindingContexts.Add(bindingContext);
            var view = bindingContext.BindingInflate(templateId, null);
            if (view is MvxFrameControl frame)
            {
                frame.BindingContext = bindingContext;
                return frame;
            }

            return new MvxListItemView(Context, bindingContext, view);
        }

        private void OnItemsSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => NotifyDataSetChanged();
    }

    /// <summary>
    /// A list bound through its MvxAdapter: ItemsSource and the MvxItemTemplate layout pass on to a
    /// new adapter, and a tap on a row runs ItemClick with the row's item.
    /// </summary>
    public class MvxListView : ListView
    {
        public MvxListView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            var template = attrs.GetAttributeValue(null, "MvxItemTemplate");
            Adapter = new MvxAdapter(context, null) { ItemTemplateId = template == null ? 0 : AppResources.Value(template) };
            base.ItemClick += (sender, e) =>
            {
                var item = Adapter.ItemsSource.ElementAt(e.Position);
                if (ItemClick?.CanExecute(item) == true)
                {
                    ItemClick.Execute(item);
                }
            };
        }

        public new MvxAdapter Adapter
        {
            get => (MvxAdapter)base.Adapter;
            set
            {
                var existing = Adapter;
                if (existing != null && value != null && existing != value)
                {
                    value.ItemTemplateId = existing.ItemTemplateId;
                    value.ItemsSource = existing.ItemsSource;
                }

                base.Adapter = value;
            }
        }

        public IEnumerable ItemsSource
        {
            get => Adapter.ItemsSource;
            set => Adapter.ItemsSource = value;
        }

        public new ICommand ItemClick { get; set; }
    }
}

// PrilaVik.Mobile.Droid imports this namespace without using anything in it.
namespace MvvmCross.DroidX.RecyclerView
{
    internal static class Unused
    {
    }
}
