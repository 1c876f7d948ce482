/*
 * Requests crowd-funding subrogation rows through CoreComm and shows the reply as a numbered list.
 * Each request carries Identifier plus a fixed suffix as its control token. The response handler
 * uses that token to accept only replies meant for this instance.
 */
namespace Ralrorio.Client.ViewModel {
    using System;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using Common;
    using Base;
    using Ralrorio.Base.Common;
    using GalaSoft.MvvmLight.Threading;
    using Model;
    using Ralrorio.Client.Core;

    public class CrowdFundingQuoteViewModel : CommonViewModel {
        /// <summary>
        /// Appended to Identifier to build the control token that is sent with each request and
        /// checked on each response.
        /// </summary>
        private const string CtrlTokenSuffix = "CrowdFundingQuote";

        private ObservableCollection<CrowdFundingQuoteModel> _dataList;


        public ObservableCollection<CrowdFundingQuoteModel> DataList {
            get { return _dataList; }
            set { _dataList = value; }
        }

        public void SendRequestCfSubrogation(string cfCode, string entrustBs, string entrustStatus, string mainFlag,
            string clientFlag) {

            CoreComm.Instance().ReqCfSubrogation(cfCode, entrustBs, entrustStatus, mainFlag, clientFlag,
                Identifier + CtrlTokenSuffix);
        }

        /// <summary>
        /// A dataset whose Token is null is not filtered and is shown. A non-zero ReturnCode leaves
        /// the list as it was.
        /// </summary>
        public override void ResCfSubrogation(WfDataSet dataset) {
            if (dataset.Token != null) {
                if (dataset.Token.CtrlToken != Identifier + CtrlTokenSuffix) return;
            }

            if (dataset.ReturnCode == 0) {
                // The list is rebuilt on the UI thread because bound views observe it. Rows get a
                // 1-based Index in reply order, so the third dictionary gets "3".
                DispatcherHelper.CheckBeginInvokeOnUI(() => {
                    DataList.Clear();
                    var index = 1;
                    dataset.Value.ForEach(dictionary => {
                        var model = new CrowdFundingQuoteModel(dictionary) {
                            Index = index.ToString(CultureInfo.InvariantCulture)
                        };
                        DataList.Add(model);
                        index++;
                    });
                });
            }


        }

        public CrowdFundingQuoteViewModel() {
            _dataList = new ObservableCollection<CrowdFundingQuoteModel>();
        }
    }
}
