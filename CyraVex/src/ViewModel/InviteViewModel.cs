/*
 * Lets the user submit an invite code, checks it through the API client, saves an accepted code in
 * the current user's registry and then navigates back. CheckInvite trims the entered code,
 * left-pads short codes with zeros, and turns each outcome (a failed call, a reply that rejects
 * the code, or acceptance) into message text, an on-screen message and a log entry. IsBusy is set
 * when a check starts and cleared on each return path and in the catch. CurrentVersion is read
 * once from the entry assembly when the object is built.
 */
using System;
using System.Net;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Microsoft.Win32;
using CyraVex.Classes;
using CyraVex.Interfaces;
using CyraVex.Models;
using CyraVex.Services;

namespace CyraVex.ViewModel;

public class InviteViewModel : BaseViewModel
{
    #region private props

    private string? _inviteCode;
    private string _inviteMessage;
    private Version _currentVersion;

    #endregion

    public InviteViewModel()
    {
        InviteMessage = "Invite";

        MessageBoxVisibility = Visibility.Collapsed;

        // Falls back to version 0.0 when the entry assembly or its version cannot be read.
        CurrentVersion = Assembly.GetEntryAssembly()?.GetName()?.Version ?? new Version();
    }

    public string? InviteCode
    {
        get => _inviteCode;
        set => SetField(ref _inviteCode, value);
    }

    private RelayCommand _checkInviteCommand;

    public string InviteMessage
    {
        get => _inviteMessage;
        set => SetField(ref _inviteMessage, value);
    }

    public Version CurrentVersion
    {
        get => _currentVersion;
        set => SetField(ref _currentVersion, value);
    }

    #region methods

    /// <summary>
    /// This is an async void command handler, so the catch below is the only place where exceptions
    /// from the API call are handled.
    /// </summary>
    private async void CheckInvite(object obj)
    {
        IsBusy = true;
        // Clears any earlier result text so it does not stay on screen during the new request.
        InviteMessage = "";
        InviteCode = InviteCode?.Trim();
        try
        {
            if (!string.IsNullOrEmpty(InviteCode))
            {
                // Example: "42" becomes "000042"; codes of six or more characters are sent
                // unchanged.
                if (InviteCode.Length < 6) InviteCode = InviteCode.PadLeft(6, '0');

                var inviteModelReq = new InviteModelReq { code = InviteCode };
                var result = await apiClient.CheckInvite(inviteModelReq);

                await Task.Delay(100);

                if (!result.Success)
                {
                    // A failed call counts as an invalid code only when the payload is missing or
                    // does not report success; the shown text and status code then come from the
                    // call result, not from the payload.
                    if (!(result.Data?.success ?? false))
                    {
                        InviteCode = "";
                        InviteMessage = "Invalid code";
                        ShowMyCustomMessage(result.ErrorMessage ?? string.Empty, result.StatusCode);
                        _logger.Log(LogLevel.ERROR, result.ErrorMessage ?? string.Empty);
                        IsBusy = false;
                        return;
                    }
                }

                // The call itself succeeded but the server rejected the code; its errorCode is
                // cast to HttpStatusCode for display.
                if (result.Success && !result.Data.success)
                {
                    InviteCode = "";
                    InviteMessage = "Invalid code";
                    ShowMyCustomMessage(result.Data.error ?? string.Empty, (HttpStatusCode?)result.Data.errorCode);
                    _logger.Log(LogLevel.ERROR, $"{result.Data.errorCode} - {result.Data.error}");
                    IsBusy = false;
                    return;
                }

                if (result.Success && result.Data.success)
                {
                    // The code is saved before navigating; a registry failure is only logged, so
                    // navigation still happens.
                    SaveInviteCodeToRegistry(InviteCode);

                    // Navigation is queued on the UI dispatcher at background priority, and the
                    // await completes once that queued call has run.
                    await Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, () =>
                    {
                        NavigationStack.NavigateBack();
                    });
                }
            }
            else
            {
                InviteMessage = "Invalid code";
            }

            // Reached on success and on an empty code; the catch resets IsBusy itself.
            IsBusy = false;
        }
        catch (Exception e)
        {
            _logger.Log(LogLevel.ERROR, "Message: " + e.Message + "; StackTrace: " + e.StackTrace);
            ShowMyCustomMessage(e.Message);
            IsBusy = false;
        }
    }

    /// <summary>
    /// Writes the code as a string value under HKCU\Software\CyraVex and creates the key if it is
    /// missing; errors are logged and not rethrown.
    /// </summary>
    private void SaveInviteCodeToRegistry(string inviteCode)
    {
        try
        {
            using (var key = Registry.CurrentUser.CreateSubKey(@"Software\CyraVex"))
            {
                key.SetValue("InviteCode", inviteCode, RegistryValueKind.String);
            }
        }
        catch (Exception e)
        {
            _logger.Log(LogLevel.ERROR, "Message: " + e.Message + "; StackTrace: " + e.StackTrace);
        }
    }

    /// <summary>
    /// Resolved from the container on each access rather than kept in a field.
    /// </summary>
    private ILogger _logger => DependencyService.Container.Resolve<ILogger>();

    #endregion

    #region commands
    private async void ToMainView(object obj)
    {
        await Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, () =>
        {
            NavigationStack.NavigateBack();
        });
    }

    public RelayCommand CheckInviteCommand
    {
        get
        {
            // Each read of this property builds a new command bound to CheckInvite.
            return _checkInviteCommand = new RelayCommand(CheckInvite);
        }
    }


    private RelayCommand? _toMainViewCommand;

    public RelayCommand ToMainViewCommand
    {
        get
        {
            // Each read builds a new command that only navigates back.
            return _toMainViewCommand = new RelayCommand(ToMainView);
        }
    }

    #endregion
}
