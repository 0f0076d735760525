/*
 * OnConnect and ReconnectIfNeededAsync both go through SwitchAsync, so only one change runs at a
 * time. ConnectAsync starts the progress timer and asks the server. Once the server has accepted
 * and the ring reaches its maximum, the ring's ValueChanged sets the state to Connected and starts
 * the clock and traffic timers. DisconnectAsync stops those timers, sends a last traffic report
 * and tells the server. Favourites are kept in the registry as comma-separated ids, and the web
 * socket listens only while the page is shown.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using CyraVex.API;
using CyraVex.API.Providers.Endpoints;
using CyraVex.Classes;
using CyraVex.Interfaces;
using CyraVex.Models;
using CyraVex.Models.Enums;
using CyraVex.Models.V2;
using CyraVex.Services;

namespace CyraVex.ViewModel;

/// <summary>
/// The main screen and the program's connection: the server list with favourites, the connect
/// toggle, the connect time, the traffic left and the server's notifications.
/// </summary>
public class MainViewModelv2 : BaseViewModel, IConnection
{
    /// <summary>
    /// The same key under which App reads the refresh token.
    /// </summary>
    private const string RegistryKey = @"Software\CyraVex";

    private ApplicationApiProvider _applicationApiProvider => DependencyService.Container.Resolve<ApplicationApiProvider>();
    private RegistryService _registryService => DependencyService.Container.Resolve<RegistryService>();

    /// <summary>
    /// Advances the ring by 2 every 30 ms, so an accepted connect fills from 0 to 100 in 50 ticks,
    /// about 1.5 seconds.
    /// </summary>
    private readonly DispatcherTimer _progressTimer = new() { Interval = TimeSpan.FromMilliseconds(30) };
    private readonly DispatcherTimer _connectTimer = new() { Interval = TimeSpan.FromSeconds(1) };
    private readonly DispatcherTimer _trafficTimer = new() { Interval = TimeSpan.FromMinutes(1) };
    /// <summary>
    /// CYRAVEX_SOCKET_URL overrides the socket address, as CYRAVEX_API_URL does for the API.
    /// </summary>
    private readonly WebSocketClient _webSocketClient = new(Environment.GetEnvironmentVariable("CYRAVEX_SOCKET_URL") ?? ApiConstants.BaseSocketUri);
    /// <summary>
    /// True between OnAppearing and OnDisAppearing; Listen does nothing while it is false.
    /// </summary>
    private bool _isShown;
    private bool _isListening;
    /// <summary>
    /// Set while SwitchAsync runs a change; any other toggle returns at once.
    /// </summary>
    private bool _isSwitching;
    /// <summary>
    /// The server last sent to connect; disconnecting and ReconnectIfNeededAsync use it.
    /// </summary>
    private ServerViewModel? _connectedServer;
    /// <summary>
    /// Set when the server accepts; it lets the ring pass 90 and allows the switch to Connected.
    /// </summary>
    private bool _serverAccepted;
    private DateTime _connectedAt;
    /// <summary>
    /// Network byte counter at the last report, the baseline for the next delta.
    /// </summary>
    private long _reportedBytes;

    public MainViewModelv2()
    {
        MessageBoxVisibility = Visibility.Collapsed;
        _progressTimer.Tick += ProgressTimer_Tick;
        // For example, 1 hour, 2 minutes and 5 seconds since _connectedAt shows 01:02:05.
        _connectTimer.Tick += (_, _) => ConnectTime = FormatTime(DateTime.Now - _connectedAt);
        _trafficTimer.Tick += TrafficTimer_Tick;
        _webSocketClient.NotificationReceived += (_, e) => ShowMyCustomMessage(e.Notification.Data);
        // A closed socket listens again while the page is shown.
        _webSocketClient.ConnectionStateChanged += (_, _) => Listen();
    }

    #region public props

    private ObservableCollection<ServerViewModel> _servers = new();
    public ObservableCollection<ServerViewModel> Servers
    {
        get => _servers;
        set => SetField(ref _servers, value);
    }

    /// <summary>
    /// The selection lives in GlobalService, so a new instance of this view model starts with the
    /// last choice.
    /// </summary>
    public ServerViewModel? SelectedServer
    {
        get => globalService.SelectedServer;
        set
        {
            globalService.SelectedServer = value;
            OnPropertyChanged();
        }
    }

    private ProxyState _proxyState;
    public ProxyState ProxyState
    {
        get => _proxyState;
        private set
        {
            // AnimationAction runs only when SetField returns true.
            if (SetField(ref _proxyState, value))
            {
                AnimationAction?.Invoke();
            }
        }
    }

    /// <summary>
    /// Set by MainView; runs on every change of ProxyState.
    /// </summary>
    public Action? AnimationAction { get; set; }

    private double _connectProgress;
    /// <summary>
    /// The ring's value while connecting, from 0 to its Maximum of 100.
    /// </summary>
    public double ConnectProgress
    {
        get => _connectProgress;
        set => SetField(ref _connectProgress, value);
    }

    private string _connectTime = FormatTime(TimeSpan.Zero);
    public string ConnectTime
    {
        get => _connectTime;
        set => SetField(ref _connectTime, value);
    }

    /// <summary>
    /// In bytes, as the last traffic report gave it.
    /// </summary>
    private double _trafficRemaining;
    public double TrafficRemaining
    {
        get => _trafficRemaining;
        set => SetField(ref _trafficRemaining, value);
    }

    private double _trafficLimit = 1;
    public double TrafficLimit
    {
        get => _trafficLimit;
        set => SetField(ref _trafficLimit, value);
    }

    private Visibility _limitReachedVisibility = Visibility.Collapsed;
    public Visibility LimitReachedVisibility
    {
        get => _limitReachedVisibility;
        set => SetField(ref _limitReachedVisibility, value);
    }

    /// <summary>
    /// Shown after a failed connect and hidden again at the next attempt.
    /// </summary>
    private Visibility _disconnectVisibility = Visibility.Collapsed;
    public Visibility DisconnectVisibility
    {
        get => _disconnectVisibility;
        set => SetField(ref _disconnectVisibility, value);
    }

    /// <summary>
    /// Shown when the server reports a version newer than CurrentVersion.
    /// </summary>
    private Visibility _updateVisibility = Visibility.Collapsed;
    public Visibility UpdateVisibility
    {
        get => _updateVisibility;
        set => SetField(ref _updateVisibility, value);
    }

    #endregion

    public override async void OnAppearing()
    {
        base.OnAppearing();
        _isShown = true;
        globalService.InitializeConnectionUpdater(this);
        Listen();
        // The version check waits until the server list has loaded.
        await LoadServersAsync();
        await CheckVersionAsync();
    }

    public override async void OnDisAppearing()
    {
        // Cleared before the socket closes, so the ConnectionStateChanged that closing raises
        // starts no new Listen.
        _isShown = false;
        base.OnDisAppearing();
        try
        {
            await _webSocketClient.Disconnect();
        }
        catch (Exception e)
        {
            logger.Log(LogLevel.ERROR, "Message: " + e.Message);
        }
    }

    #region methods

    private async void Listen()
    {
        // Stops a second loop, and stops any listening once the page has gone.
        if (_isListening || !_isShown)
        {
            return;
        }
        _isListening = true;
        try
        {
            await _webSocketClient.Listen();
        }
        catch (Exception e)
        {
            logger.Log(LogLevel.ERROR, "Message: " + e.Message);
        }
        // Cleared when listening ends, normally or by failure, so a later call may listen again.
        _isListening = false;
    }

    private async Task LoadServersAsync()
    {
        var result = await _applicationApiProvider.GetServerListAsync();
        if (!result.Success)
        {
            ShowMyCustomMessage(result.ErrorMessage, result.StatusCode);
            return;
        }
        // Ids are stored like "3,7". With nothing stored, the split gives one empty entry, which
        // matches no id.
        var favorites = (_registryService.GetValue(RegistryKey, "Favorites") ?? string.Empty).Split(',');
        foreach (var server in result.Data.servers)
        {
            server.IsFavorite = favorites.Contains(server.Id.ToString());
        }
        // The list is replaced as a whole, so favourites are set before the new collection is
        // bound.
        Servers = new ObservableCollection<ServerViewModel>(result.Data.servers);
    }

    private async Task CheckVersionAsync()
    {
        var result = await _applicationApiProvider.CheckVersionAsync();
        // A failed call or a missing or unparsable version leaves the notice hidden; for example,
        // 1.3 beats 1.2.9.
        if (result.Success && Version.TryParse(result.Data.version, out var latest) && latest > CurrentVersion)
        {
            UpdateVisibility = Visibility.Visible;
        }
    }

    public void AddToFavorite(ServerViewModel server)
    {
        server.IsFavorite = true;
        SaveFavorites();
    }

    public void RemoveFromFavorite(ServerViewModel server)
    {
        server.IsFavorite = false;
        SaveFavorites();
    }

    private void SaveFavorites()
    {
        // Rewrites the whole list from the current servers; favourites 3 and 7 store "3,7".
        _registryService.SetValue(RegistryKey, "Favorites", string.Join(",", Servers.Where(s => s.IsFavorite).Select(s => s.Id)));
    }

    /// <summary>
    /// The connect toggle: connects from Disconnected or Failed, disconnects from Connected. A
    /// toggle that comes while another runs (a double click, a logout) is ignored.
    /// </summary>
    public async void OnConnect()
    {
        await SwitchAsync(async () =>
        {
            // Once the server has accepted, SwitchAsync has returned but the state stays
            // Connecting until the ring fills; a toggle in that gap matches neither branch and
            // does nothing.
            if (ProxyState == ProxyState.Connected)
            {
                await DisconnectAsync();
            }
            else if (ProxyState != ProxyState.Connecting)
            {
                await ConnectAsync();
            }
        });
    }

    public async Task ReconnectIfNeededAsync()
    {
        // For example, when connected to 4 with 9 selected, it disconnects from 4 and connects to
        // 9.
        if (ProxyState == ProxyState.Connected && SelectedServer?.Id != _connectedServer?.Id)
        {
            await SwitchAsync(async () =>
            {
                await DisconnectAsync();
                await ConnectAsync();
            });
        }
    }

    private async Task SwitchAsync(Func<Task> change)
    {
        if (_isSwitching)
        {
            return;
        }
        _isSwitching = true;
        try
        {
            await change();
        }
        finally
        {
            // Cleared in finally, so a change that throws does not block later toggles.
            _isSwitching = false;
        }
    }

    private async Task ConnectAsync()
    {
        if (SelectedServer == null)
        {
            ShowMyCustomMessage("Choose a server first");
            return;
        }
        // Recorded before the call, so disconnecting later targets this server even if the
        // selection changes.
        _connectedServer = SelectedServer;
        _serverAccepted = false;
        ConnectProgress = 0;
        DisconnectVisibility = Visibility.Collapsed;
        // Set before the request, so the animation and the toggle see it at once.
        ProxyState = ProxyState.Connecting;
        _progressTimer.Start();

        var result = await _applicationApiProvider.ConnectToServerAsync(new ConnectServerRequestModel { serverId = _connectedServer.Id });
        if (result.Success && result.Data.success)
        {
            // The ring now fills up; its ValueChanged marks the connection.
            _serverAccepted = true;
        }
        else
        {
            _progressTimer.Stop();
            ConnectProgress = 0;
            ProxyState = ProxyState.Failed;
            DisconnectVisibility = Visibility.Visible;
            // A refusal's own error text takes precedence over the wrapper's message.
            ShowMyCustomMessage(result.Data?.error ?? result.ErrorMessage, result.StatusCode);
        }
    }

    /// <summary>
    /// The ring holds short of full until the server has accepted.
    /// </summary>
    private void ProgressTimer_Tick(object? sender, EventArgs e)
    {
        // For example, at 88 the ring goes to 90 and waits there; after acceptance it climbs 2 per
        // tick to exactly 100, and the timer stops.
        if (_serverAccepted || ConnectProgress < 90)
        {
            ConnectProgress = Math.Min(ConnectProgress + 2, 100);
        }
        if (ConnectProgress >= 100)
        {
            _progressTimer.Stop();
        }
    }

    public void CircularProgressBar_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
    {
        // A full value alone is not enough: the server must have accepted and the state must still
        // be Connecting, so a reset or failed connect never counts.
        if (sender is ProgressBar bar && e.NewValue >= bar.Maximum && _serverAccepted && ProxyState == ProxyState.Connecting)
        {
            _connectedAt = DateTime.Now;
            _reportedBytes = NetworkBytes();
            _connectTimer.Start();
            _trafficTimer.Start();
            ProxyState = ProxyState.Connected;
            // The first report sets the traffic bar at once.
            TrafficTimer_Tick(this, EventArgs.Empty);
        }
    }

    private async Task DisconnectAsync()
    {
        // The timers stop first, so no tick reports traffic during the disconnect.
        _connectTimer.Stop();
        _trafficTimer.Stop();
        // The bytes since the last report are sent before the server is told to disconnect.
        await SendTrafficAsync();
        // Every caller checks for Connected first, and only a ConnectAsync that set
        // _connectedServer leads to that state.
        var result = await _applicationApiProvider.DisconnectFromServerAsync(new DisconnectServerRequestModel { serverId = _connectedServer!.Id });
        if (!result.Success)
        {
            // A failed call is shown, but the local state is still reset to Disconnected.
            ShowMyCustomMessage(result.ErrorMessage, result.StatusCode);
        }
        ConnectProgress = 0;
        ConnectTime = FormatTime(TimeSpan.Zero);
        ProxyState = ProxyState.Disconnected;
    }

    private async void TrafficTimer_Tick(object? sender, EventArgs e)
    {
        // A failed report returns true, so only an exhausted allowance disconnects and shows the
        // limit notice.
        if (!await SendTrafficAsync() && ProxyState == ProxyState.Connected)
        {
            // If another toggle is running, SwitchAsync skips the disconnect, but the notice still
            // shows.
            await SwitchAsync(DisconnectAsync);
            LimitReachedVisibility = Visibility.Visible;
        }
    }

    /// <summary>
    /// Reports the bytes moved since the last report; false when the account has no traffic left.
    /// A failed report is logged and its bytes go with the next one.
    /// </summary>
    private async Task<bool> SendTrafficAsync()
    {
        long bytes = NetworkBytes();
        // For example, counters of 5,000,000 now and 4,200,000 at the last report give a report of
        // 800,000 bytes.
        long traffic = bytes - _reportedBytes;
        // Counted as reported before the call, so a report that overlaps this one can't send them again.
        _reportedBytes = bytes;
        var result = await _applicationApiProvider.SendTrafficStatisticsAsync(new TrafficRequestModel { traffic = traffic });
        if (!result.Success)
        {
            // If that 800,000-byte report fails, the baseline goes back to 4,200,000.
            _reportedBytes -= traffic;
            logger.Log(LogLevel.ERROR, $"{result.ErrorCode} - {result.ErrorMessage}");
            return true;
        }
        TrafficLimit = result.Data.limit;
        TrafficRemaining = result.Data.remaining;
        // Zero or less remaining returns false, which makes a tick disconnect.
        return result.Data.remaining > 0;
    }

    private static string FormatTime(TimeSpan time)
    {
        // Uses total hours, so 26 hours, 3 minutes and 4 seconds shows 26:03:04, not 02:03:04.
        return $"{(int)time.TotalHours:00}:{time.Minutes:00}:{time.Seconds:00}";
    }

    /// <summary>
    /// Bytes sent and received so far by the machine's active network interfaces.
    /// </summary>
    private static long NetworkBytes()
    {
        // These are machine-wide totals, so every program's traffic counts; an interface that goes
        // down drops out of the sum.
        return NetworkInterface.GetAllNetworkInterfaces()
            .Where(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
            .Select(n => n.GetIPStatistics())
            .Sum(s => s.BytesReceived + s.BytesSent);
    }

    #endregion

    #region commands

    private RelayCommand? _connectCommand;
    /// <summary>
    /// Created on first use and reused afterwards.
    /// </summary>
    public RelayCommand ConnectCommand => _connectCommand ?? (_connectCommand = new RelayCommand(_ => OnConnect()));

    /// <summary>
    /// Each click builds a fresh view model through its parameterless constructor; a type without
    /// one, or one that is not a BaseViewModel, throws.
    /// </summary>
    private RelayCommand? _navigateCommand;
    /// <summary>
    /// The sidebar's links; the parameter is the view model type of the page to show.
    /// </summary>
    public RelayCommand NavigateCommand => _navigateCommand
        ?? (_navigateCommand = new RelayCommand(type => NavigationStack.NavigateToViewModel((BaseViewModel)Activator.CreateInstance((Type)type)!)));

    #endregion
}
