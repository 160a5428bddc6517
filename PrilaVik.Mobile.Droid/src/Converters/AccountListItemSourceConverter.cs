/*
 * Builds the item source for an account list: the widget view models first, then the footer as the
 * last row. The footer is added only when the binding parameter is an AccountViewModel with a
 * non-null FooterViewModel. Example: three widgets plus a footer give four items. A new collection
 * is built on every conversion, so later changes to the source collection show only after the
 * binding converts again.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using PrilaVik.Mobile.Core.ViewModels.Account;
using PrilaVik.Mobile.Core.ViewModels.Widgets;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.Converters;
using MvvmCross.ViewModels;

namespace PrilaVik.Mobile.Droid.Converters
{
    public class AccountListItemSourceConverter : MvxValueConverter<MvxObservableCollection<WidgetViewModel>, MvxObservableCollection<MvxViewModel>>
    {
        protected override MvxObservableCollection<MvxViewModel> Convert(MvxObservableCollection<WidgetViewModel> value, Type targetType, object parameter, CultureInfo culture)
        {
            var retVal = new MvxObservableCollection<MvxViewModel>();
            // A null source yields an empty list, and the footer is not added in that case.
            if (value == null)
            {
                return retVal;
            }

            if(value != null)
            {
                retVal.AddRange(value);
            }

            if(parameter is AccountViewModel accountViewModel && accountViewModel.FooterViewModel != null)
            {
                retVal.Add(accountViewModel.FooterViewModel);
            }
            
            return retVal;
        }
    }
}
