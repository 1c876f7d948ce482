/*
 * Provides the commands behind the top buttons. Three of them pass a fixed web address to
 * Process.Start when executed, and NavigateToTrade posts a CollapseTrade message to MessageCenter.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Ralrorio.Base.Common;
using Ralrorio.Base.Core;
using System.Windows.Input;

namespace Ralrorio.Client.ViewModel
{
    public class TopButtonViewModel : ViewModelBase
    {
        #region Command
        public ICommand NavigateToInfo
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Each read returns a new RelayCommand; the address reaches Process.Start only
                // when that command is executed, not when the property is read.
                try
                {
                    return new RelayCommand(() => Process.Start("https://portal.example/"));
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        public ICommand NavigateToNotify
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                try
                {
                    return new RelayCommand(() => Process.Start("https://notify.portal.example/"));
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        public ICommand NavigateToWebsite
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                try
                {
                    // Uses the same address string as NavigateToInfo.
                    return new RelayCommand(() => Process.Start("https://portal.example/"));
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Sends the same CollapseTrade message as QueryScoreViewModel.MinimizeTrade, with a null
        /// payload.
        /// </summary>
        public ICommand NavigateToTrade
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => new RelayCommand(() => MessageCenter.Instance().GotMessage(CtrlMessage.CreateMessage(MessageType.CollapseTrade, null)));
        }
        #endregion


        #region Constructors
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TopButtonViewModel()
        {
        }
        #endregion
    }
}
