using System.ComponentModel;

namespace CyraVex.Models;

/// <summary>
/// One server of the list: the id that connect sends, its country and whether it is premium.
/// IsFavorite is kept on the client and raises PropertyChanged for the list's toggles.
/// </summary>
public class ServerViewModel : INotifyPropertyChanged
{
    private bool _isFavorite;

    public int Id { get; set; }
    public string CountryServer { get; set; } = string.Empty;
    public bool IsPremium { get; set; }

    public bool IsFavorite
    {
        get => _isFavorite;
        set
        {
            _isFavorite = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsFavorite)));
        }
    }

    public event PropertyChangedEventHandler? PropertyChanged;
}
