/*
 * Flattens a group view model into one ordered list of row wrappers for a list view. The order is
 * the optional header first, then for each section a title row, its cells and an optional footer
 * marker, and last the optional group footer.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using PrilaVik.Mobile.Core.ViewModels.Base;
using MvvmCross.Converters;

namespace PrilaVik.Mobile.Core.Converters
{
    public class ListViewGroupValueConverter : MvxValueConverter<ListViewGroupViewModel, List<FlatListCellViewModel>>
    {
        protected override List<FlatListCellViewModel> Convert(ListViewGroupViewModel value, Type targetType, object parameter, CultureInfo culture)
        {
            var result = new List<FlatListCellViewModel>();
            // A null group gives an empty list, never null.
            if (value == null)
            {
                return result;
            }

            if (value.HeaderViewModel != null)
            {
                result.Add(new FlatListCellViewModel { ViewModel = value.HeaderViewModel });
            }

            if (value.SectionViewModels != null)
            {
                foreach (var section in value.SectionViewModels)
                {
                    result.Add(new FlatListCellViewModel { GroupTitle = section.GroupTitle });
                    // A section with null Cells keeps only its title row, and its footer marker is
                    // skipped too because HasFooter is read inside this branch.
                    if (section?.Cells != null)
                    {
                        foreach (var cell in section.Cells)
                        {
                            result.Add(new FlatListCellViewModel { ViewModel = cell });
                        }

                        if (section.HasFooter)
                        {
                            // Example: a header plus one section with two cells and HasFooter, and
                            // no group footer, gives five rows: header, title, cell, cell, footer
                            // marker.
                            result.Add(new FlatListCellViewModel { IsFooter = true });
                        }
                    }
                }
            }

            if (value.FooterViewModel != null)
            {
                result.Add(new FlatListCellViewModel { ViewModel = value.FooterViewModel });
            }

            return result;
        }
    }
}
