/*
 * Requests the crowdfunding share quote list and turns the reply into a numbered, observable list
 * for binding. SendRequestCfSubrogation tags the request with this instance's Identifier plus a
 * fixed suffix. The overridden ResCfSubrogation accepts a reply only when its token is absent or
 * carries that same tag. Then, on the UI thread, it replaces every row in DataList.
 */
using Ralrorio.Base.Common;
using System.Collections.ObjectModel;
using System.Globalization;
using GalaSoft.MvvmLight.Threading;
using Ralrorio.Client.Core;
using Ralrorio.Client.ViewModel.Base;
using Ralrorio.Client.ViewModel.Model;

namespace Ralrorio.Client.ViewModel
{
    public class CrowdFundingQuoteViewModel : CommonViewModel
    {
        #region Fields

        /// <summary>
        /// Created once in the constructor and then only cleared and refilled, so bindings to it
        /// stay valid.
        /// </summary>
        private ObservableCollection<CrowdFundingQuoteModel> _dataList;
        #endregion

        #region Properties

        /// <summary>
        /// 数据集合
        /// </summary>
        public ObservableCollection<CrowdFundingQuoteModel> DataList
        {
            get
            {
                return _dataList;
            }
            // No change notification is raised, so assigning a new collection after the view has
            // bound to DataList would not reach the view.
            set
            {
                _dataList = value;
            }
        }

        #endregion
		
		/// <summary>
        /// 众筹企业股份行情-请求
        /// </summary>
        /// <param name="cfCode">众筹代码</param>
        /// <param name="entrustBs"></param>
        /// <param name="entrustStatus">模拟交易状态</param>
        /// <param name="mainFlag"></param>
        /// <param name="clientFlag"></param>
        public void SendRequestCfSubrogation(string cfCode,string entrustBs,string entrustStatus,string mainFlag,string clientFlag)
        {
            // The control tag built here must equal the one compared in ResCfSubrogation, or
            // replies to this request are discarded.
            CoreComm.Instance().ReqCfSubrogation(cfCode, entrustBs, entrustStatus, mainFlag, clientFlag, Identifier + "_CmdReqCfSubrogation");
        }

        /// <summary>
        /// 众筹企业股份行情-应答
        /// </summary>
        /// <param name="dataset"></param>
        public override void ResCfSubrogation(WfDataSet dataset)
        {

            #region 校验TOKEN

            // A reply with no token at all is still processed.
            if (dataset.Token != null)
            {
                if (dataset.Token.CtrlToken != Identifier + "_CmdReqCfSubrogation")
                {
                    return;
                }
            }

            #endregion

            // A non-zero return code leaves the current rows as they are.
            if (dataset.ReturnCode == 0)
            {
                // The collection change is run on the UI dispatcher because bound observable
                // collections must be changed on that thread.
                DispatcherHelper.CheckBeginInvokeOnUI(delegate
                {
                    DataList.Clear();
                    // Rows are numbered from 1 in reply order; three dictionaries give Index
                    // values "1", "2" and "3".
                    int index = 1;
                    dataset.Value.ForEach(dictionary =>
                    {
                        var model = new CrowdFundingQuoteModel(dictionary);
                        model.Index = index.ToString(CultureInfo.InvariantCulture);
                        DataList.Add(model);
                        index++;
                    });
                });
            }
        }

        /// <summary>
        /// 构造
        /// </summary>
        public CrowdFundingQuoteViewModel()
        {
            DataList = new ObservableCollection<CrowdFundingQuoteModel>();
        }

    }

}
