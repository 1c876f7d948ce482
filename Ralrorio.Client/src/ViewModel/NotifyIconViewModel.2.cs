/*
 * Tray-icon view model that keeps a window title in step with the shared status bar and turns menu
 * actions into control messages. The constructor picks a base title from the AppType setting. It
 * then subscribes to the status bar's PropertyChanged, so every UserCurrentStatus change rebuilds
 * AppTitle and raises its change notification. The show, exit and about commands each post a
 * message type to the MessageCenter singleton rather than acting on windows directly.
 */
using System;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Ralrorio.Base.Common;
using Ralrorio.Client.Model;
using Ralrorio.Base.Core;
using GalaSoft.MvvmLight.Messaging;
using Ralrorio.Client.ViewModel.Base;

namespace Ralrorio.Client.ViewModel
{
    /// <summary>
    /// This class contains properties that a View can data bind to.
    /// <para>
    /// See http://www.galasoft.ch/mvvm
    /// </para>
    /// </summary>
    [LifeCycle(LifeCycleType.ApplicationScope)]
    public class NotifyIconViewModel : GalaSoft.MvvmLight.ViewModelBase
    {
        private string _appTitle;
        private readonly string _baseTitle;//应软件标题
        /// <summary>
        /// The setter raises PropertyChanged on every assignment, even when the value is unchanged.
        /// </summary>
        public string AppTitle
        {
            get
            {
                return _appTitle;
            }
            set
            {
                _appTitle = value;
                RaisePropertyChanged("AppTitle");
            }
        }
        public NotifyIconViewModel()
        {
            // When AppType matches neither value, _baseTitle stays null, and the title then starts
            // with ": " because string concatenation treats null as empty.
            if (Ralrorio.Base.Properties.Settings.Default.AppType == "JH")
            {
                _baseTitle = "示例行情系统--用户: ";
            }
            else if (Ralrorio.Base.Properties.Settings.Default.AppType == "CK")
            {
                _baseTitle = "示例行情系统--用户: ";
            }
            AppTitle = _baseTitle + ": " + ViewModelLocator.StatusBarStatic.UserCurrentStatus;
            // The lambda captures this instance, so the status bar keeps a reference to it for as
            // long as the subscription lasts.
            ViewModelLocator.StatusBarStatic.PropertyChanged += (sender, args) =>
            {
                if (args.PropertyName.Equals("UserCurrentStatus"))
                {
                    AppTitle = _baseTitle + ": " + ViewModelLocator.StatusBarStatic.UserCurrentStatus;
                }
            };
        }

        public ICommand ShowWindowCommand
        {
            get
            {
                // Each read of the property builds a new RelayCommand, so two reads return
                // distinct command objects.
                return new RelayCommand(() =>
                    {
                        MessageCenter.Instance().GotMessage(CtrlMessage.CreateMessage(MessageType.ShowMainWindow, null));
                    });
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
                return new RelayCommand(() =>
                    {
                        MessageCenter.Instance().GotMessage(CtrlMessage.CreateMessage(MessageType.Close, null));
                    });
            }
        }
        public ICommand NavigateToAbout
        {
            get
            {
                return new RelayCommand(() =>
                    {
                        MessageCenter.Instance().GotMessage(CtrlMessage.CreateMessage(MessageType.ForwardAbout, null));
                    });
            }
        }
    }
}
