/*
 * Serves as the base for view models. Setters go through SetField, so bound views are told of a
 * property change only when the value actually changes. Services are resolved from the dependency
 * container on each access. An in-view message box is driven by setting its content, caption and
 * visibility on the UI dispatcher. A back command defers navigation to the dispatcher, and virtual
 * appearing and disappearing hooks are left for subclasses.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using System.Windows;
using CyraVex.Classes;
using CyraVex.Interfaces;
using CyraVex.Models;
using System.Reflection;
using CyraVex.Services;
using CyraVex.Services.Local;
using CyraVex.Api.Client;

namespace CyraVex.ViewModel
{
    public class BaseViewModel : INotifyPropertyChanged
    {
        private bool _isBusy;
        private Visibility? _messageBoxVisibility;
        private string _messageBoxContent;
        private string _messageBoxCaption;
        private Version _currentVersion;

        /// <summary>
        /// Each read resolves the service from the container again, and nothing is cached in this
        /// class.
        /// </summary>
        protected IUINavigationService NavigationStack => DependencyService.Container.Resolve<IUINavigationService>();
        protected ILogger logger => DependencyService.Container.Resolve<ILogger>();
        protected GlobalService globalService => DependencyService.Container.Resolve<GlobalService>();
        protected IApiClient apiClient => DependencyService.Container.Resolve<IApiClient>();
        /// <summary>
        /// Picks the first merged dictionary whose source starts with "Resources/lang."; First
        /// throws if no such dictionary is loaded.
        /// </summary>
        protected ResourceDictionary CurrentLanguageResource => Application.Current.Resources.MergedDictionaries.Where(d => d.Source != null && d.Source.OriginalString.StartsWith("Resources/lang.")).First();


        public BaseViewModel()
        {
            // Falls back to an empty 0.0 version when there is no entry assembly or it has no name
            // or version.
            CurrentVersion = Assembly.GetEntryAssembly()?.GetName()?.Version ?? new Version();
        }

        public bool IsBusy
        {
            get { return _isBusy; }
            set => SetField(ref _isBusy, value);
        }

        public Visibility? MessageBoxVisibility
        {
            get { return _messageBoxVisibility; }
            set => SetField(ref _messageBoxVisibility, value);
        }

        public string MessageBoxContent
        {
            get { return _messageBoxContent; }
            set => SetField(ref _messageBoxContent, value);
        }

        public string MessageBoxCaption
        {
            get { return _messageBoxCaption; }
            set => SetField(ref _messageBoxCaption, value);
        }

        public Version CurrentVersion
        {
            get { return _currentVersion; }
            set => SetField(ref _currentVersion, value);
        }


        public virtual void OnAppearing()
        {
        }

        public virtual void OnDisAppearing()
        {
        }


        public void ShowMyCustomMessage(string messageContent, HttpStatusCode? messageCaption = null)
        {
            // Marshals the updates to the UI thread, so this can be called from background work.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                MessageBoxContent = messageContent;
                // For example, HttpStatusCode.NotFound gives "404 NotFound", while a null code
                // uses the current language's "ClientError" text.
                MessageBoxCaption = messageCaption != null ? $"{(int)messageCaption} {messageCaption}" : (string)CurrentLanguageResource["ClientError"];
                MessageBoxVisibility = Visibility.Visible;
            }));
        }



        protected bool SetField<T>(ref T field, T value,
            [CallerMemberName] string propertyName = null)
        {
            // Equal values return false without raising PropertyChanged, so bindings do not
            // refresh needlessly.
            if (EqualityComparer<T>.Default.Equals(field, value)) return false;
            field = value;
            OnPropertyChanged(propertyName);
            return true;
        }

        private RelayCommand _backCommand;
        public RelayCommand BackCommand
        {
            get
            {
                // Every read builds a new RelayCommand and overwrites the field.
                return _backCommand = new RelayCommand(Back);
            }
        }

        protected virtual async void Back(object obj)
        {
            // Background priority lets pending higher-priority UI work finish before navigating
            // back.
            await Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
            {
                NavigationStack.NavigateBack();
            }));

        }



        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged([CallerMemberName] string prop = "")
        {
            // From a setter, CallerMemberName fills prop with that property's name.
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(prop));
        }

    }
}
