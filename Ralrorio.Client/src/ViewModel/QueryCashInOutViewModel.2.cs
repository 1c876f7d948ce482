/*
 * Holds two bool flags for a cash in/out query view, ShowCashInOut and ShowHisCashInOut, and each
 * setter raises a change notification under its own property name so that bound views update; the
 * constructor does no work.
 */
using Ralrorio.Client.ViewModel.Base;
using Ralrorio.Client.ViewModel.Model;
using Ralrorio.Client.Core;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using Ralrorio.Base.Common;
using Ralrorio.Base.Util;
using Ralrorio.Client.ViewModel.Message;

namespace Ralrorio.Client.ViewModel
{
    public class QueryCashInOutViewModel : CommonViewModel
    {


        private bool _showCashInOut;

        public bool ShowCashInOut
        {
            get { return _showCashInOut; }
            set 
            { 
                // The setter does not compare the new value with the old one, so it raises the
                // notification even when the value is unchanged.
                _showCashInOut = value;
                RaisePropertyChanged("ShowCashInOut");
            }
        }

        private bool _showHisCashInOut;

        public bool ShowHisCashInOut
        {
            get { return _showHisCashInOut; }
            set
            {
                _showHisCashInOut = value;
                RaisePropertyChanged("ShowHisCashInOut");
            }
        }


        public QueryCashInOutViewModel()
        {
          

        }


    }
}
