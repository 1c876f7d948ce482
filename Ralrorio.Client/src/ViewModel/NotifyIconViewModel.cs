/*
 * Backs the tray icon: it keeps a title built from a base application title plus the status bar's
 * current user status, and exposes commands that post control messages to the MessageCenter
 * singleton. The title is set once in the constructor and then refreshed whenever the shared
 * status bar view model raises a change for UserCurrentStatus. Each command getter builds a new
 * RelayCommand on every access.
 */
using System.ComponentModel;
using System.Windows.Input;
using System.Windows.Threading;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Ralrorio.Base.Properties;
using Ralrorio.Base.Core;
using Ralrorio.Base.Common;
using Ralrorio.Client.ViewModel.Base;
namespace Ralrorio.Client.ViewModel
{
    [LifeCycle(LifeCycleType.ApplicationScope)]
    public class NotifyIconViewModel : ViewModelBase
    {
        private string _appTitle;
        public string AppTitle {
            get { 
                return _appTitle; 
            }
            set { 
                _appTitle=value;
                RaisePropertyChanged("AppTitle");
            }
        }
        /// <summary>
        /// Chosen once from the AppType setting; if neither type matches it stays null, and the
        /// title then starts with "-".
        /// </summary>
        private readonly string _baseTitle;
        public NotifyIconViewModel()
        {
            if (global::Ralrorio.Base.Properties.Settings.Default.AppType == GU.AppType)
            {
                _baseTitle = GU.AppTitle;
            }
            else if (global::Ralrorio.Base.Properties.Settings.Default.AppType == CU.AppType)
            {
                _baseTitle = GU.AppTitle;
            }

            AppTitle = _baseTitle + "-" + ViewModelLocator.StatusBarStatic.UserCurrentStatus;
            // Subscribes to the shared status bar view model so the title follows later status
            // changes; the subscription is never removed here.
            ViewModelLocator.StatusBarStatic.PropertyChanged+=new PropertyChangedEventHandler(StatusBarStatic_PropertyChanged);
        }

        void StatusBarStatic_PropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            // Other property changes on the status bar are ignored.
            if (args.PropertyName.Equals("UserCurrentStatus"))
            {
                AppTitle = _baseTitle + "-" + ViewModelLocator.StatusBarStatic.UserCurrentStatus;
            }
        }

        public ICommand ShowWindowCommand
        {
            get
            {
                // Asks the message center to show the main window; no payload is passed.
                return new RelayCommand(() => MessageCenter.Instance().GotMessage(CtrlMessage.CreateMessage(MessageType.ShowMainWindow, null)));
            }
        }

        public ICommand HideWindowCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                });
            }
        }

        public ICommand ExitApplicationCommand
        {
            get
            {
                return new RelayCommand(() => {
                    // Exit is requested as a Close message instead of shutting down directly.
                    MessageCenter.Instance().GotMessage(CtrlMessage.CreateMessage(MessageType.Close, null));
                });
            }
        }
        public ICommand NavigateToAbout
        {
            get
            {
                return new RelayCommand(() => {
                    MessageCenter.Instance().GotMessage(CtrlMessage.CreateMessage(MessageType.ForwardAbout, null));
                });
            }
        }
    }
}
