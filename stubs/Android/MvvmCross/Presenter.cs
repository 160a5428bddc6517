// Stands in for MvvmCross's Android view presenter (MvvmCross.Platforms.Android.Presenters).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Android.Device;
using AndroidX.Fragment.App;
using MvvmCross.Navigation;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.Platforms.Android.Views.Fragments;
using MvvmCross.Presenters;
using MvvmCross.ViewModels;
using MvvmCross.Views;

namespace MvvmCross.Platforms.Android.Presenters
{
    /// <summary>
    /// Shows a view model in the view whose ViewModel property has its type (or a base type of it):
    /// an activity opened on the device, or a fragment put into a container of the activity that
    /// shows the fragment's host view model (the host is navigated to first when none does).
    /// </summary>
    public class MvxAndroidViewPresenter : IMvxViewPresenter
    {
        private readonly Dictionary<Type, Type> viewTypes;

        public MvxAndroidViewPresenter(IEnumerable<Assembly> androidViewAssemblies)
        {
            viewTypes = androidViewAssemblies.SelectMany(assembly => assembly.GetTypes())
                .Where(type => !type.IsAbstract && (typeof(MvxActivity).IsAssignableFrom(type) || typeof(MvxFragment).IsAssignableFrom(type)))
                .GroupBy(ViewModelType)
                .Where(views => !views.Key.IsInterface)
                .ToDictionary(views => views.Key, views => views.First());
        }

        public async Task<bool> Show(MvxViewModelRequest request)
        {
            var viewModel = ((MvxViewModelInstanceRequest)request).ViewModelInstance;
            var viewType = ViewType(viewModel.GetType());
            var view = (IMvxView)Activator.CreateInstance(viewType);
            view.ViewModel = viewModel;
            if (view is MvxActivity activity)
            {
                // "ResetStack" clears the task: the activities below the new one finish.
                var below = request.PresentationValues?.ContainsKey("ResetStack") == true ? DeviceScreen.Activities : null;
                DeviceScreen.Start(activity);
                below?.ToList().ForEach(old => old.Finish());
                return true;
            }

            var attribute = viewType.GetCustomAttributes<MvxFragmentPresentationAttribute>(true).FirstOrDefault() ?? new MvxFragmentPresentationAttribute();
            if (Host(attribute.ActivityHostViewModelType) == null)
            {
                await Mvx.IoCProvider.Resolve<IMvxNavigationService>().Navigate(attribute.ActivityHostViewModelType);
            }

            DeviceScreen.Run(() =>
            {
                var transaction = Host(attribute.ActivityHostViewModelType).SupportFragmentManager.BeginTransaction()
                    .Replace(attribute.FragmentContentId, (Fragment)view);
                if (attribute.AddToBackStack)
                {
                    transaction.AddToBackStack(null);
                }

                transaction.Commit();
            });
            return true;
        }

        /// <summary>
        /// Finishes the activity of the view model, or takes its fragment away.
        /// </summary>
        public Task<bool> Close(IMvxViewModel viewModel)
        {
            DeviceScreen.Run(() =>
            {
                foreach (var activity in DeviceScreen.Activities.OfType<MvxActivity>())
                {
                    var fragment = activity.SupportFragmentManager.Fragments.OfType<MvxFragment>().FirstOrDefault(shown => shown.ViewModel == viewModel);
                    if (activity.ViewModel == viewModel)
                    {
                        activity.Finish();
                    }
                    else if (fragment != null)
                    {
                        activity.SupportFragmentManager.Close(fragment);
                    }
                }
            });
            return Task.FromResult(true);
        }

        /// <summary>
        /// The top activity, or for a named host the top one or the one below it that shows it (a
        /// fragment asked for while the top one was starting goes into its host, as on a device).
        /// </summary>
        private static MvxActivity Host(Type hostViewModelType) => hostViewModelType == null
            ? DeviceScreen.TopActivity as MvxActivity
            : DeviceScreen.Activities.Reverse().Take(2).OfType<MvxActivity>().FirstOrDefault(activity => hostViewModelType.IsInstanceOfType(activity.ViewModel));

        /// <summary>
        /// The type of the ViewModel property declared nearest to the view type.
        /// </summary>
        private static Type ViewModelType(Type viewType)
        {
            for (var type = viewType; ; type = type.BaseType)
            {
                var property = type.GetProperty(nameof(IMvxView.ViewModel), BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (property != null)
                {
                    return property.PropertyType;
                }
            }
        }

        private Type ViewType(Type viewModelType)
        {
            for (var type = viewModelType; type != null; type = type.BaseType)
            {
                if (viewTypes.TryGetValue(type, out var viewType))
                {
                    return viewType;
                }
            }

            throw new KeyNotFoundException($"No view shows {viewModelType.Name}");
        }
    }
}
