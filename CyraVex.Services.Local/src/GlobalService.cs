/*
 * Holds app-wide session state: the selected server, a fingerprint, the machine name and the
 * current auth model. The auth model is mirrored into an IUpdatedUser once InitializeUpdater
 * attaches one, and the updater is handed whatever model was set before that. Logout clears the
 * model through that same property.
 */
using System.ComponentModel;
using CyraVex.Models;
using CyraVex.Models.Enums;
using CyraVex.Models.V2;

namespace CyraVex.Services.Local;

public class GlobalService : INotifyPropertyChanged
{
    public IUpdatedUser _updatedUser = null!;
    public IConnection _connection = null!;
    private AuthModel? _currentAuthModel;

    public ServerViewModel? SelectedServer { get; set; }

    public string? FingerPrint { get; set; }
    public string DeviceName => Environment.MachineName;

    public AuthModel? CurrentAuthModel
    {
        get => _currentAuthModel;
        // Before an updater is attached, the value is only stored locally.
        set
        {
            _currentAuthModel = value;
            if (_updatedUser != null)
            {
                _updatedUser.CurrentAuthModel = value;
            }
        }
    }


    public event PropertyChangedEventHandler? PropertyChanged;

    protected virtual void OnPropertyChanged(string propertyName)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
    
    public void InitializeUpdater(IUpdatedUser updatedUser)
    {
        _updatedUser = updatedUser;
        // Copies any model set before attachment so the updater starts in sync.
        _updatedUser.CurrentAuthModel = CurrentAuthModel;
    }
    public void InitializeConnectionUpdater(IConnection connection)
    {
        _connection = connection;
    }

    public void Logout()
    {
        // The null-conditional makes this false when no connection was ever attached.
        if (_connection?.ProxyState == ProxyState.Connected)
        {
            _connection.OnConnect();
        }

        // Assigned through the property, not the field, so the attached updater also receives
        // null.
        CurrentAuthModel = null;
    }

}
