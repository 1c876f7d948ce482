/*
 * Loads the full contract-item list into DataList for display. SendRequestItemQuery asks for all
 * items by passing a null code and tags the request with Identifier plus CfItemQuerySelf.
 * ResCfItemQuery accepts only replies that carry that token or no token at all. On the UI thread
 * it then replaces the list contents with one numbered model per returned row.
 */
using Ralrorio.Base.Common;
using Ralrorio.Client.ViewModel.Base;
using Ralrorio.Client.ViewModel.Model;
using Ralrorio.Client.Core;
using GalaSoft.MvvmLight.Threading;
using System.Collections.ObjectModel;
using System.Globalization;

namespace Ralrorio.Client.ViewModel
{
    /// <summary>
    /// 合约品种查询视图模型
    /// </summary>
    public class CfItemQueryViewModel : CommonViewModel
    {
        /// <summary>
        /// 合约品种列表
        /// </summary>
        private ObservableCollection<CfItemQueryModel> _dataList;
        /// <summary>
        /// 获取或设置合约品种列表
        /// </summary>
        public ObservableCollection<CfItemQueryModel> DataList
        {
            get { return _dataList; }
            // The setter raises no notification, so ResCfItemQuery refills the existing
            // collection, letting bound views see the changes through collection events.
            set { _dataList = value; }
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        public CfItemQueryViewModel()
        {
            _dataList = new ObservableCollection<CfItemQueryModel>();
        }
        /// <summary>
        /// 发送合约品种查询请求
        /// </summary>
        public void SendRequestItemQuery()
        {
            // A null code requests every item, and the suffix separates these replies from item
            // queries tagged with the bare Identifier.
            CoreComm.Instance().ReqCfItemQuery(null, Identifier + AppConstants.CfItemQuerySelf);
        }
        /// <summary>
        /// 处理合约品种查询请求
        /// </summary>
        public override void ResCfItemQuery(WfDataSet dataset)
        {
            //根据反馈的信息来判断是否需要刷新数据
            if (dataset.Token != null)
            {
                if (dataset.Token.CtrlToken != (Identifier + AppConstants.CfItemQuerySelf))
                {
                    return;
                }
            }
            if (dataset.ReturnCode == 0)
            {
                // The bound ObservableCollection is changed on the UI thread; a failed reply
                // leaves the previous list untouched.
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                   {
                       DataList.Clear();
                       // Numbering starts at 1 and is formatted with the invariant culture, so
                       // three rows become "1", "2" and "3"; an empty result just clears the list.
                       var index = 1;
                       dataset.Value.ForEach(dictionary =>
                        {
                            var item = new CfItemQueryModel(dictionary);
                            item.Index = index.ToString(CultureInfo.InvariantCulture);
                            DataList.Add(item);
                            index += 1;
                        });
                   });
            }
        }
    }
}
