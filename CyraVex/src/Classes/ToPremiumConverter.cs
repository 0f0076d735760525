/*
 * Filters a server collection for display from three bound values, the collection, a premium flag
 * and a search text, and returns the result as a plain ObservableCollection with no grouping.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using CyraVex.Models;

namespace CyraVex.Classes
{
    public class ToPremiumConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // A wrong value count, a non-bool flag or a null search text all end in an empty
            // collection; an empty search text keeps the whole tier.
            if (values.Length == 3)
            {
                ObservableCollection<ServerViewModel> servers = values[0] as ObservableCollection<ServerViewModel>;
                if (servers != null)
                {
                    var isPrem = values[1];
                    if(isPrem is bool)
                    {
                        var searchText = values[2] as string;

                        if (searchText != null)
                        {

                            if ((bool) isPrem)
                            {
                                // Each step copies matches into a new collection, so the bound
                                // source is never modified.
                                servers = new ObservableCollection<ServerViewModel>(servers.Where(x => x.IsPremium));
                            }
                            else
                            {
                                servers = new ObservableCollection<ServerViewModel>(servers.Where(x => !x.IsPremium));
                            }

                            if (!string.IsNullOrEmpty(searchText))
                            {
                                // Both sides are lowered, making the match case-insensitive: "ger"
                                // finds a server whose CountryServer is "Germany".
                                string searchTextLower = searchText.ToLower();
                                servers = new ObservableCollection<ServerViewModel>(servers.Where(x =>
                                    x.CountryServer.ToLower().Contains(searchTextLower)));
                            }

                            return servers;
                        }
                    }
                    
                }
            }
            return new ObservableCollection<ServerViewModel>();
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
