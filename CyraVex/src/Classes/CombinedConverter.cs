/*
 * Filters and groups a server list for display from three bound values: the full collection, a
 * premium flag and a search text. It first keeps servers whose IsPremium matches the flag, then
 * narrows them by country text, and finally wraps the result in a view grouped and sorted by
 * IsFavorite.
 */
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using CyraVex.Models;

namespace CyraVex.Classes
{
    public class CombinedConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Any other input shape, such as a wrong value count, a non-bool flag or a null search
            // text, falls through to an empty collection.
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
                                servers = new ObservableCollection<ServerViewModel>(servers.Where(x => x.IsPremium));
                            }
                            else
                            {
                                servers = new ObservableCollection<ServerViewModel>(servers.Where(x => !x.IsPremium));
                            }

                            // An empty search text skips this step, so every server of the chosen
                            // tier stays; for example flag false and text "ge" keeps a non-premium
                            // server whose country is "Georgia" and drops a premium "Germany".
                            if (!string.IsNullOrEmpty(searchText))
                            {
                                string searchTextLower = searchText.ToLower();
                                servers = new ObservableCollection<ServerViewModel>(servers.Where(x =>
                                    x.CountryServer.ToLower().Contains(searchTextLower)));
                            }

                            if (servers is IEnumerable observableCollection)
                            {
                                var view = CollectionViewSource.GetDefaultView(observableCollection);
                                view.GroupDescriptions.Clear();
                                view.GroupDescriptions.Add(new PropertyGroupDescription("IsFavorite"));

                                view.SortDescriptions.Clear();
                                // Descending order places the true group, the favourites, before
                                // the others.
                                view.SortDescriptions.Add(new SortDescription("IsFavorite", ListSortDirection.Descending));

                                return view;
                            }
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
