using System;
using System.Collections.ObjectModel;
using System.Windows;
using GalaSoft.MvvmLight.Threading;
using Ralrorio.Base.Common;
using Ralrorio.Base.Core;
using Ralrorio.Client.Common;
using Ralrorio.Client.Core;
using Ralrorio.Client.ViewModel.Model;
using Ralrorio.Expression;
using Ralrorio.Expression.Controls;

namespace Ralrorio.Client.View.QuerySp
{
    /// <summary>
    /// QueryHisEntrust.xaml 的交互逻辑：按日期区间查询历史委托
    /// </summary>
    public partial class QueryHisEntrust : CommonQuoteView
    {
        private readonly ObservableCollection<OrderSpModel> _queryItemCollection = new ObservableCollection<OrderSpModel>();

        public QueryHisEntrust()
        {
            InitializeComponent();
            // 缺省查询最近 30 天
            var now = DateTime.Now;
            endDatePicker.Value = now;
            startDatePicker.Value = now.AddDays(-30);
            listViewHisEntrust.ItemsSource = _queryItemCollection;
        }

        public override void ResSpQueryHisEntrust(WfDataSet dataset)
        {
            if (dataset.ReturnCode == 0)
            {
                // 每次应答替换上次的结果
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    _queryItemCollection.Clear();
                    dataset.Value.ForEach(dict => _queryItemCollection.Add(new OrderSpModel(dict)));
                });
            }
            else
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    FXMessageManager.Instance().Show(dataset.ErrorInfo, CoreResource.GetString("Err_Msg"),
                        MessageBoxButton.OK, MessageBoxImage.Error, MsgDirection.None));
            }
        }

        public override void Reset()
        {
            _queryItemCollection.Clear();
        }

        private void refresh_Click(object sender, RoutedEventArgs e)
        {
            // 两个日期都选定才查询，日期按 yyyyMMdd 发送
            if (startDatePicker.Value.HasValue && endDatePicker.Value.HasValue)
            {
                CoreComm.Instance().ReqSpQueryHisEntrust(startDatePicker.Value.Value.ToString("yyyyMMdd"),
                    endDatePicker.Value.Value.ToString("yyyyMMdd"), UniqueId);
            }
        }
    }
}
