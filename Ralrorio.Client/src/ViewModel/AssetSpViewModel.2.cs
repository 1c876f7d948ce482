/*
 * Requests an asset query from the core connection and, when a successful reply arrives through
 * the ResSpQueryAsset override, shows its first row. That row goes both in Asset and as the only
 * item of AssetCollection, which AssetCollectionView wraps for binding. A failed reply is
 * broadcast as a NotificationMessage and leaves the shown data unchanged.
 */
using System.Collections.ObjectModel;
using System.Windows.Data;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using Ralrorio.Base.Common;
using Ralrorio.Base.Util;
using Ralrorio.Client.Common;
using Ralrorio.Client.Core;
using Ralrorio.Client.ViewModel.Base;
using Ralrorio.Client.ViewModel.Model;

namespace Ralrorio.Client.ViewModel
{
    public class AssetSpViewModel : CommonViewModel
    {
        private AssetSpModel _asset;
        private ObservableCollection<AssetSpModel> _assetCollection;

        /// <summary>
        /// Wraps the AssetCollection instance created in the constructor, so the view refreshes
        /// through Clear and Add on that collection; assigning a new list through the
        /// AssetCollection setter would not change what this view shows.
        /// </summary>
        private ListCollectionView _assetCollectionView;

        public AssetSpModel Asset
        {
            get { return _asset; }
            set
            {
                _asset = value;
                RaisePropertyChanged("Asset");
            }
        }
        public ObservableCollection<AssetSpModel> AssetCollection
        {
            get { return _assetCollection; }
            set { _assetCollection = value; }
        }
        public ListCollectionView AssetCollectionView
        {
            get { return _assetCollectionView; }
            set
            {
                _assetCollectionView = value;
                RaisePropertyChanged("AssetCollectionView");
            }
        }
        public AssetSpViewModel()
            : base()
        {
            _assetCollection = new ObservableCollection<AssetSpModel>();
            AssetCollectionView = new ListCollectionView(AssetCollection);
        }

        #region command

        public ICommand ReqQueryAsset
        {
            // Each read of the property builds a new RelayCommand, and the request is sent with an
            // empty string argument.
            get { return new RelayCommand(() => CoreComm.Instance().ReqSpQueryAsset(""));}
        }
        #endregion


        public override void ResSpQueryAsset(WfDataSet dataset)
        {
            if (dataset.ReturnCode == (int)EnumRunErrorCode.SUCCESS)
            {
                // A successful but empty reply leaves the previous Asset and collection contents
                // in place.
                if (dataset.Value.Count > 0)
                {
                    // Only the first row is used; any further rows in the reply are ignored.
                    Asset = new AssetSpModel(dataset.Value[0]);
                    // The collection is bound to the UI, so its changes are run on the dispatcher
                    // thread: inline if already there, otherwise queued to run later.
                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        AssetCollection.Clear();
                        AssetCollection.Add(Asset);
                    });
                }
            }
            else
            {
                // Any registered NotificationMessage recipient receives the error text, which is
                // also written to the console.
                Messenger.Default.Send<NotificationMessage>(new NotificationMessage(dataset.ErrorInfo));

                Console.WriteLine(dataset.ErrorInfo);
            }
        }
    }
}
