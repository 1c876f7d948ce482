/*
 * Fills a numbered contract list. SendRequestItemQuery sends an item query with no contract code,
 * tagged with Identifier plus "_ItemQuery", and ResCfItemQuery rebuilds DataList on the UI thread
 * from a successful reply, making one CfItemQueryModel per row.
 */
using GalaSoft.MvvmLight.Threading;
using Ralrorio.Base.Common;
using Ralrorio.Client.Core;
using Ralrorio.Client.ViewModel.Base;
using Ralrorio.Client.ViewModel.Model;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Runtime.CompilerServices;

/**
 * Des：合约查询
 * Date:2018/03/05
 */
namespace Ralrorio.Client.ViewModel
{
    public class CfItemQueryViewModel : CommonViewModel
    {
        private ObservableCollection<CfItemQueryModel> _dataList;

        public ObservableCollection<CfItemQueryModel> DataList
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _dataList; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _dataList = value; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SendRequestItemQuery()
        {
            // The "_ItemQuery" suffix must match the token check in ResCfItemQuery, or replies are
            // dropped.
            CoreComm.Instance().ReqCfItemQuery(null, Identifier + "_ItemQuery");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ResCfItemQuery(WfDataSet dataset)
        {
            if (null != dataset.Token && dataset.Token.CtrlToken != Identifier + "_ItemQuery")
                return;
            if (dataset.ReturnCode == 0)
            {
                DispatcherHelper.CheckBeginInvokeOnUI(delegate 
                {
                    // The list is cleared and then refilled on every successful reply. A failed
                    // reply never reaches this point, so the old rows stay.
                    DataList.Clear();
                    // Rows are numbered in reply order from 1, so a three-row reply gets Index
                    // "1", "2" and "3", formatted with the invariant culture.
                    int index = 1;
                    dataset.Value.ForEach(delegate(Dictionary<string, string> dictionary)
                    {
                        var model = new CfItemQueryModel(dictionary);
                        model.Index = index.ToString(CultureInfo.InvariantCulture);
                        DataList.Add(model);
                        index++;
                    });
                });
            }
        }

        /**
         * 构造方法
         */
        [MethodImpl(MethodImplOptions.NoInlining)]
        public CfItemQueryViewModel()
        {
            // The collection must exist before any reply arrives, since ResCfItemQuery calls Clear
            // on it. The DataList setter replaces it without raising a change notification.
            _dataList = new ObservableCollection<CfItemQueryModel>();
        }
    }
}
