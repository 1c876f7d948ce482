/*
 * Holds two on/off flags for a cash in/out query view; each setter stores the value and raises a
 * change notification under the property's own name so bound views refresh.
 */
using System.Runtime.CompilerServices;
using Ralrorio.Base.Common;
using GalaSoft.MvvmLight.Ioc;
using Ralrorio.Client.ViewModel.Base;
using Ralrorio.Client.ViewModel.Model;
using GalaSoft.MvvmLight.Command;
using Ralrorio.Base.Util;
using Ralrorio.Base.Core;
using Ralrorio.Expression.Controls;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using Ralrorio.Expression;
using System.Windows.Threading;
using System.Windows;
using Ralrorio.Client.Core;
using Ralrorio.Client.Common;
using System.Timers;
using System.Windows.Interop;
using Ralrorio.Client.ViewModel;

namespace Ralrorio.Client.ViewModel
{
    /// <summary>
    /// Carries no commands or response handlers of its own, and the empty constructor sets nothing,
    /// so both flags start as false.
    /// </summary>
    public class QueryCashInOutViewModel : CommonViewModel
    {
        private bool _showCashInOut;
        public bool ShowCashInOut
        {
            get
            {
                return _showCashInOut;
            }
            set
            {
                _showCashInOut = value;
                // The string passed here must match the property name exactly, or bindings to
                // ShowCashInOut will not pick up the new value.
                this.RaisePropertyChanged("ShowCashInOut");
            }
        }

        private bool _showHisCashInOut;
        public bool ShowHisCashInOut
        {
            get
            {
                return _showHisCashInOut;
            }
            set
            {
                _showHisCashInOut = value;
                this.RaisePropertyChanged("ShowHisCashInOut");
            }
        }

        public QueryCashInOutViewModel()
        {
        }
    }
}
