/*
 * Reduces a bound server collection to its favourites, returning a deferred LINQ sequence rather
 * than a new ObservableCollection, so it is filtered each time it is enumerated; any other input
 * yields an empty collection.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using CyraVex.Models;

namespace CyraVex.Classes
{
    public class SelectFavoriteServersConverter : IValueConverter
    {
        object IValueConverter.Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is ObservableCollection<ServerViewModel> servers)
                return servers.Where(x => x.IsFavorite);

            return new ObservableCollection<ServerViewModel>();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
