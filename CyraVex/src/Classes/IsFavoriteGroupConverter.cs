/*
 * Turns any bound collection into its default collection view, grouped by IsFavorite with
 * favourites first; values that are not enumerable pass through unchanged, and converting back is
 * not supported.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.ComponentModel;
using System.Collections;

namespace CyraVex.Classes
{
    public class IsFavoriteGroupConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is IEnumerable observableCollection)
            {
                var view = CollectionViewSource.GetDefaultView(observableCollection);
                // WPF shares one default view per collection, so clearing first stops repeated
                // conversions from stacking duplicate descriptions.
                view.GroupDescriptions.Clear();
                view.GroupDescriptions.Add(new PropertyGroupDescription("IsFavorite"));

                view.SortDescriptions.Clear();
                view.SortDescriptions.Add(new SortDescription("IsFavorite", ListSortDirection.Descending));

                return view;
            }

            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
