// Stands in for AndroidX Fragment and AppCompat (Xamarin.AndroidX.*) types that the app uses:
// fragments shown in a container of their activity, with their lifecycle and a back stack.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.OS;
using Android.Views;

namespace AndroidX.Fragment.App
{
    /// <summary>
    /// Imitates AndroidX fragments: FragmentActivity passes each lifecycle step to its
    /// FragmentManager, which walks every shown fragment's FragmentState up or down through the
    /// overridable callbacks. The manager also keeps a back stack of replaced fragments, which Back
    /// pops.
    /// </summary>
    internal enum FragmentState
    {
        Initial,
        Created,
        ViewCreated,
        Started,
        Resumed
    }

    public class Fragment : Java.Lang.Object
    {
        private FragmentState state;

        public FragmentActivity Activity { get; internal set; }

        public View View { get; private set; }

        /// <summary>
        /// RetainInstance is stored but has no effect in this stub, unlike AndroidX, where it keeps
        /// the fragment across configuration changes.
        /// </summary>
        public bool RetainInstance { get; set; }

        /// <summary>
        /// True while the fragment is being removed for good rather than kept on the back stack.
        /// </summary>
        public bool IsRemoving { get; internal set; }

        internal ViewGroup Container { get; set; }

        public virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;

        public virtual void OnViewCreated(View view, Bundle savedInstanceState)
        {
        }

        public virtual void OnStart()
        {
        }

        public virtual void OnResume()
        {
        }

        public virtual void OnPause()
        {
        }

        public virtual void OnStop()
        {
        }

        public virtual void OnDestroyView()
        {
        }

        public virtual void OnDestroy()
        {
        }

        /// <summary>
        /// Steps the lifecycle up or down; the view goes into the container and leaves it when
        /// destroyed.
        /// </summary>
        internal void MoveTo(FragmentState target)
        {
            while (state < target)
            {
                state++;
                switch (state)
                {
                    case FragmentState.Created:
                        // Saved state is always null in this stub, whereas AndroidX passes the
                        // saved bundle when a fragment is re-created.
                        OnCreate(null);
                        break;
                    case FragmentState.ViewCreated:
                        View = OnCreateView(Activity.LayoutInflater, Container, null);
                        if (View != null)
                        {
                            Container.AddView(View);
                            OnViewCreated(View, null);
                        }

                        break;
                    case FragmentState.Started:
                        OnStart();
                        break;
                    case FragmentState.Resumed:
                        OnResume();
                        break;
                }
            }

            while (state > target)
            {
                switch (state)
                {
                    case FragmentState.Resumed:
                        OnPause();
                        break;
                    case FragmentState.Started:
                        OnStop();
                        break;
                    case FragmentState.ViewCreated:
                        OnDestroyView();
                        (View?.Parent as ViewGroup)?.RemoveView(View);
                        View = null;
                        break;
                    case FragmentState.Created:
                        OnDestroy();
                        break;
                }

                state--;
            }
        }
    }

    public class FragmentActivity : Activity
    {
        public FragmentActivity()
        {
            SupportFragmentManager = new FragmentManager(this);
        }

        public FragmentManager SupportFragmentManager { get; }

        /// <summary>
        /// Back pops the fragment back stack first, then finishes the activity.
        /// </summary>
        public override void OnBackPressed()
        {
            if (!SupportFragmentManager.PopBackStackImmediate())
            {
                base.OnBackPressed();
            }
        }

        internal override void Step(LifecycleState state, bool up)
        {
            if (up)
            {
                base.Step(state, true);
                SupportFragmentManager.MoveTo(state);
            }
            else
            {
                SupportFragmentManager.MoveTo(state - 1);
                base.Step(state, false);
            }
        }
    }

    /// <summary>
    /// The fragments on screen, one per container, and the back stack of replaced ones.
    /// Transactions take effect on Commit.
    /// </summary>
    public class FragmentManager : Java.Lang.Object
    {
        private readonly FragmentActivity activity;
        private readonly List<Fragment> fragments = new List<Fragment>();
        private readonly Stack<(Fragment Shown, Fragment Replaced)> backStack = new Stack<(Fragment, Fragment)>();

        internal FragmentManager(FragmentActivity activity)
        {
            this.activity = activity;
        }

        public IList<Fragment> Fragments => fragments.ToList();

        public Fragment FindFragmentById(int id) => fragments.LastOrDefault(fragment => fragment.Container.Id == id);

        public FragmentTransaction BeginTransaction() => new FragmentTransaction(this);

        public bool PopBackStackImmediate()
        {
            if (backStack.Count == 0)
            {
                return false;
            }

            var (shown, replaced) = backStack.Pop();
            Remove(shown);
            if (replaced != null)
            {
                Add(replaced);
            }

            return true;
        }

        internal void Replace(int containerViewId, Fragment fragment, bool addToBackStack)
        {
            var replaced = FindFragmentById(containerViewId);
            if (replaced != null)
            {
                fragments.Remove(replaced);
                replaced.IsRemoving = !addToBackStack;
                replaced.MoveTo(addToBackStack ? FragmentState.Created : FragmentState.Initial);
            }

            if (addToBackStack)
            {
                backStack.Push((fragment, replaced));
            }

            Add(activity.FindViewById(containerViewId) as ViewGroup ?? throw new InvalidOperationException($"No view found for id {containerViewId}"), fragment);
        }

        /// <summary>
        /// Shows the fragment in the container, which may not be on screen yet (a fragment element
        /// of a layout being inflated).
        /// </summary>
        internal void Add(ViewGroup container, Fragment fragment)
        {
            fragment.Container = container;
            fragment.Activity = activity;
            Add(fragment);
        }

        /// <summary>
        /// Pops the fragment when it is the last one put on the back stack, else removes it.
        /// </summary>
        internal void Close(Fragment fragment)
        {
            if (backStack.Count > 0 && backStack.Peek().Shown == fragment)
            {
                PopBackStackImmediate();
            }
            else
            {
                Remove(fragment);
            }
        }

        internal void Remove(Fragment fragment)
        {
            fragments.Remove(fragment);
            fragment.IsRemoving = true;
            fragment.MoveTo(FragmentState.Initial);
        }

        /// <summary>
        /// Brings the fragments to the state that goes with their activity's state.
        /// </summary>
        internal void MoveTo(LifecycleState state)
        {
            var target = state == LifecycleState.Destroyed ? FragmentState.Initial : (FragmentState)(state + 1);
            fragments.ToList().ForEach(fragment => fragment.MoveTo(target));
            if (state == LifecycleState.Destroyed)
            {
                backStack.ToList().ForEach(entry => entry.Replaced?.MoveTo(FragmentState.Initial));
            }
        }

        private void Add(Fragment fragment)
        {
            fragments.Add(fragment);
            fragment.IsRemoving = false;
            MoveTo(activity.State);
        }
    }

    public class FragmentTransaction : Java.Lang.Object
    {
        private readonly FragmentManager manager;
        private readonly List<Action<bool>> operations = new List<Action<bool>>();
        private bool addToBackStack;

        internal FragmentTransaction(FragmentManager manager)
        {
            this.manager = manager;
        }

        public FragmentTransaction Replace(int containerViewId, Fragment fragment)
        {
            operations.Add(back => manager.Replace(containerViewId, fragment, back));
            return this;
        }

        public FragmentTransaction AddToBackStack(string name)
        {
            // The name is ignored in this stub, unlike AndroidX, which records it on the back
            // stack entry.
            addToBackStack = true;
            return this;
        }

        public int Commit()
        {
            // Operations run at once in this stub, whereas AndroidX Commit schedules them to run
            // later on the main thread.
            operations.ForEach(operation => operation(addToBackStack));
            // Always 0 in this stub, whereas AndroidX returns the back stack entry's identifier,
            // or a negative number when the transaction is not added to the back stack.
            return 0;
        }
    }
}

namespace AndroidX.AppCompat.App
{
    public class AppCompatActivity : Fragment.App.FragmentActivity
    {
    }
}
