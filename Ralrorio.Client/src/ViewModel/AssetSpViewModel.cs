/*
 * Holds the stock account's available-asset record for display. A command sends an asset query
 * through CoreComm with an empty id. The overridden response handler turns the first returned row
 * into an AssetSpModel, stores it in Asset, and refills AssetCollection on the UI thread.
 * AssetCollectionView wraps that same collection, so bound views see the change.
 */
using System;
using System.Collections.ObjectModel;
using GalaSoft.MvvmLight;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using Ralrorio.Base.Common;
using System.Windows.Data;
using Ralrorio.Client.Core;

using GalaSoft.MvvmLight.Messaging;
using Ralrorio.Client.ViewModel.Base;
using Ralrorio.Client.ViewModel.Model;
using GalaSoft.MvvmLight.Threading;
using Ralrorio.Base.Util;
using System.Timers;


namespace Ralrorio.Client.ViewModel
{
    public class AssetSpViewModel : CommonViewModel
    {
        #region Instance

        /// <summary>
        /// Backing field for Asset; it is replaced on each successful query response that carries
        /// at least one row.
        /// </summary>
        private AssetSpModel _asset;

        public AssetSpModel Asset
        {
            get
            {
                return _asset;
            }
            set
            {
                _asset = value;
                base.RaisePropertyChanged("Asset");
            }
        }

        private ObservableCollection<AssetSpModel> _assetCollection;

        //股票账户可用资产信息
        public ObservableCollection<AssetSpModel> AssetCollection
        {
            get { return _assetCollection; }
            set { _assetCollection = value; }
        }

        /// <summary>
        /// The view is built in the constructor over the collection instance created there; that
        /// collection is cleared and refilled rather than replaced, so the view keeps tracking it.
        /// </summary>
        private ListCollectionView _assetCollectionView;

        public ListCollectionView AssetCollectionView
        {
            set
            {
                _assetCollectionView = value;
                base.RaisePropertyChanged("AssetCollectionView");
            }

            get
            {
                return _assetCollectionView;
            }
        }

        #endregion

        #region Constructor

        public AssetSpViewModel()
        {
            _assetCollection = new ObservableCollection<AssetSpModel>(); 
            AssetCollectionView = new ListCollectionView(AssetCollection);
        }

        #endregion

        
        #region Method

        /// <summary>
        /// Each read returns a new RelayCommand. Executing it only sends the request; the result
        /// arrives later through ResSpQueryAsset.
        /// </summary>
        public ICommand ReqQueryAsset
        {
            get
            {
                return new RelayCommand(
                            () =>
                            {  
                                //没有assetid，直接发查询指令后，才有商户号
                                CoreComm.Instance().ReqSpQueryAsset("");
                            });
            }
        }

        #endregion

        #region Event

        //查询资产
        public override void ResSpQueryAsset(WfDataSet dataset)
        {
            if (dataset.ReturnCode == 0)
            {
                // An empty result leaves Asset and the collection unchanged; only row 0 is used
                // and any further rows are ignored.
                if (dataset.Value.Count > 0)
                {
                    Asset = new AssetSpModel(dataset.Value[0]);
                    // Asset is set on the calling thread, but the bound ObservableCollection is
                    // changed on the UI thread. The lambda reads Asset when it runs, so it adds
                    // whatever Asset holds at that moment.
                    DispatcherHelper.CheckBeginInvokeOnUI(
                    () =>
                    {
                        AssetCollection.Clear();
                        AssetCollection.Add(Asset);
                    });
                }
            }
            else
            {
                // A nonzero return code is broadcast as a NotificationMessage on the default
                // Messenger and also written to the console.
                Messenger.Default.Send(new NotificationMessage(dataset.ErrorInfo));
                System.Console.WriteLine(dataset.ErrorInfo);
            }
        }

        #endregion
    }
}
