/*
 * Shows a trading history query with a date range and a detail or grouped view, and exports it to
 * a spreadsheet. Refresh sends a request with the two dates. The response arrives in
 * ResSpQueryHisDelivery and is handed to PostCallback through SynContext. PostCallback turns each
 * returned dictionary into a HisDelivery in HisDeliveryModels. The sumType selector then fills the
 * bound QueryItemCollection with either those rows or one summed row per group. Totals go into a
 * footer object, and export writes whatever QueryItemCollection currently holds.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using GalaSoft.MvvmLight.Threading;
using Microsoft.Win32;
using Ralrorio.Base.Common;
using Ralrorio.Base.Core;
using Ralrorio.Base.Util;
using Ralrorio.Client.Common;
using Ralrorio.Client.Core;
using Ralrorio.Expression;
using Ralrorio.Expression.Controls;

namespace Ralrorio.Client.View.QuerySp
{
    /// <summary>
    /// QuerySpHisDelivery.xaml 的交互逻辑
    /// </summary>
    public partial class QuerySpHisDelivery : CommonQuoteView
    {

        /// <summary>
        /// Footer row for the list view; only its BusinessBalance and Fare are set, and
        /// PostCallback overwrites them in place after each successful query.
        /// </summary>
        private readonly HisDelivery _statisticObject = new HisDelivery { Index = "合计:" };

        #region 查询结果相关
        /// <summary>
        /// View over QueryItemCollection that the list is bound to; the grid reflects whatever the
        /// collection holds.
        /// </summary>
        private readonly ListCollectionView _queryItemList;

        /// <summary>
        /// Rows on screen: either the same instances as HisDeliveryModels (detail) or freshly built
        /// summary rows (grouped).
        /// </summary>
        private readonly ObservableCollection<HisDelivery> _queryItemCollection;

        private ListCollectionView QueryItemList { get { return _queryItemList; } }

        private ObservableCollection<HisDelivery> QueryItemCollection { get { return _queryItemCollection; } }

        /// <summary>
        /// Raw per-trade rows from the last successful response; kept so the view can switch
        /// between detail and grouped without a new query.
        /// </summary>
        private readonly List<HisDelivery> _hisDeliveryModels;

        private List<HisDelivery> HisDeliveryModels { get { return _hisDeliveryModels; } }
        #endregion

        public QuerySpHisDelivery()
        {
            // The collection must exist before the ListCollectionView wrapping it is built further
            // down.
            _queryItemCollection = new ObservableCollection<HisDelivery>();
            InitializeComponent();
            textBlock1.Foreground = BaseColors.GetBrush(BaseColors.QuoteField);
            textBlock2.Foreground = BaseColors.GetBrush(BaseColors.QuoteField);
            // Default query range is the 30 days ending now; both pickers read the same timestamp
            // so they agree on the time of day.
            var now = System.DateTime.Now;
            endDatePicker.Value = now;
            startDatePicker.Value = now.AddDays(-30);
            // Assigned after InitializeComponent, so a sumType selection event raised during
            // initialization finds this list null; SumType_OnSelectionChanged checks for that.
            _hisDeliveryModels = new List<HisDelivery>();
            _queryItemList = new ListCollectionView(QueryItemCollection);
            listViewHisDelivery.ItemsSource = QueryItemList;
            listViewHisDelivery.FooterObj = _statisticObject;
        }

        #region CTP查询重写方法
        /// <summary>
        /// Called when the history query answers. On ReturnCode 0 the dataset is posted to
        /// PostCallback; any other code shows ErrorInfo in a message box.
        /// </summary>
        public override void ResSpQueryHisDelivery(WfDataSet dataset)
        {
            ResQueryHisDelivery(dataset);
            //调用父类公共部分逻辑
            if (dataset.ReturnCode == 0)//返回码0为正确
            {
                // PostCallback reads sumType and changes bound collections, so it is run through
                // SynContext rather than on the calling thread.
                SynContext.Post(PostCallback, dataset);
            }
            else//错误信息反馈
            {
                // The error path likewise marshals onto the UI thread before showing the message.
                DispatcherHelper.CheckBeginInvokeOnUI(() => FXMessageManager.Instance().Show(dataset.ErrorInfo, CoreResource.GetString("Tip"),
                    MessageBoxButton.OK, MessageBoxImage.Error, MsgDirection.None, null));
            }
        }
        #endregion

        public override void Reset()
        {
            // Only the displayed rows are cleared; HisDeliveryModels and the footer totals stay,
            // so changing sumType afterwards refills the list from the last result.
            QueryItemCollection.Clear();
        }

        private void refresh_Click(object sender, RoutedEventArgs e)
        {
            // With either date missing no request is sent.
            if (endDatePicker.Value == null || startDatePicker.Value == null)
                return;
            // Dates go out as yyyyMMdd, e.g. a start of 5 March 2024 becomes "20240305".
            var endValue = endDatePicker.Value.Value.ToString("yyyyMMdd");
            var startValue = startDatePicker.Value.Value.ToString("yyyyMMdd");
            CoreComm.Instance().ReqSpQueryHisDelivery(startValue,endValue,"");
        }

        /// <summary>
        /// Maps the direction code: "1" and "2" become the localized buy and sell strings, and
        /// anything else, including an empty string for a missing field, gets a fixed fallback
        /// label.
        /// </summary>
        private static string ResolveEntrustBs(string bs)
        {
            switch (bs)
            {
                case "1":
                    return CoreResource.GetString("Buy");
                case "2":
                    return CoreResource.GetString("Sell");
                default:
                    return "异常";
            }
        }

        /// <summary>
        /// Maps "1" and "0" to two fixed labels and any other value to the same fallback label used
        /// for directions.
        /// </summary>
        private static string ResolveBusinessName(string businessFlag)
        {
            switch (businessFlag)
            {
                case "1":
                    return "撤单";
                case "0":
                    return "成交";
                default:
                    return "异常";
            }
        }

        /// <summary>
        /// Exports the rows currently shown, so a grouped view exports the summary rows; the footer
        /// totals are not written.
        /// </summary>
        private void OnExport(object sender, RoutedEventArgs e)
        {
            var dlg = new SaveFileDialog()
            {
                FileName = "历史成交",
                DefaultExt = ".xls",
                Filter = "表格 (.xls)|*.xls"
            };

            var result = dlg.ShowDialog();

            if (result == true)
            {
                var queryPath = dlg.FileName;

                DataSet currentData = new DataSet("历史成交数据");

                DataTable table = new DataTable("历史成交");

                // Column order must match the value order in Rows.Add below, and the index-based
                // DataType lines assume this exact order.
                table.Columns.Add("序号");
                table.Columns[0].DataType = typeof(double);

                table.Columns.Add("操作");

                table.Columns.Add("代码");

                table.Columns.Add("证券名称");

                table.Columns.Add("买卖方向");

                table.Columns.Add("数量");
                table.Columns[5].DataType = typeof(double);

                table.Columns.Add("金额");
                table.Columns[6].DataType = typeof(double);

                table.Columns.Add("价格");
                table.Columns[7].DataType = typeof(double);

                table.Columns.Add("发生金额");
                table.Columns[8].DataType = typeof(double);

                table.Columns.Add("剩余数量");
                table.Columns[9].DataType = typeof(double);

                table.Columns.Add("剩余金额");
                table.Columns[10].DataType = typeof(double);

                table.Columns.Add("手续费");
                table.Columns[11].DataType = typeof(double);

                table.Columns.Add("交易时间");
                
                table.Columns.Add("日期");

                foreach (var m in QueryItemCollection)
                {
                    // Numeric fields pass through CommonUtil.CheckDoubleString before going into
                    // the double-typed columns.
                    table.Rows.Add(m.Index,m.BusinessName,m.StockCode,m.StockName,
                        m.EntrustBs,CommonUtil.CheckDoubleString(m.BusinessAmount),
                        CommonUtil.CheckDoubleString(m.BusinessBalance),
                        CommonUtil.CheckDoubleString(m.BusinessPrice),
                        CommonUtil.CheckDoubleString(m.OccurBalance),
                        CommonUtil.CheckDoubleString(m.PostAmount),
                        CommonUtil.CheckDoubleString(m.PostBalance),
                        CommonUtil.CheckDoubleString(m.Fare),m.BusinessTime,
                        m.InitDate); 
                }
                currentData.Tables.Add(table);

                NpoiHelper npoiHelper = new NpoiHelper();
                // The result of CreateExcel2003 decides which message box appears.
                if (npoiHelper.CreateExcel2003(queryPath, "历史成交", currentData, 0))
                {
                    System.Windows.MessageBox.Show("导出成功 路径为：" + queryPath + ",请自行打开确认", "知道了",
                       MessageBoxButton.OK, MessageBoxImage.Information);
                }
                else
                {
                    System.Windows.MessageBox.Show("发生异常,请稍后重试", "知道了",
                       MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }

        /// <summary>
        /// Builds HisDeliveryModels from the dataset, numbering rows from 1. Any field missing from
        /// a dictionary becomes an empty string, and the direction is mapped through
        /// ResolveEntrustBs.
        /// </summary>
        private void PostCallback(object state)
        {
            int index = 1;
            // Cleared first so a new response replaces the old rows instead of adding to them.
            HisDeliveryModels.Clear();
            (state as WfDataSet).Value.ForEach(
            dict =>
            {
                var item = new HisDelivery()
                {
                    Index = (index++).ToString(),
                    BusinessName = dict.ContainsKey(HisDeliveryCols.BusinessName) ? dict[HisDeliveryCols.BusinessName] : "",
                    StockCode = dict.ContainsKey(HisDeliveryCols.StockCode) ? dict[HisDeliveryCols.StockCode] : "",
                    StockName = dict.ContainsKey(HisDeliveryCols.StockName) ? dict[HisDeliveryCols.StockName] : "",
                    EntrustBs =ResolveEntrustBs(dict.ContainsKey(HisDeliveryCols.EntrustBs) ? dict[HisDeliveryCols.EntrustBs] : ""),
                    BusinessAmount = dict.ContainsKey(HisDeliveryCols.BusinessAmount) ? dict[HisDeliveryCols.BusinessAmount] : "",
                    BusinessPrice = dict.ContainsKey(HisDeliveryCols.BusinessPrice) ? dict[HisDeliveryCols.BusinessPrice] : "",
                    BusinessBalance = dict.ContainsKey(HisDeliveryCols.BusinessBalance) ? dict[HisDeliveryCols.BusinessBalance] : "",
                    OccurBalance = dict.ContainsKey(HisDeliveryCols.OccurBalance) ? dict[HisDeliveryCols.OccurBalance] : "",
                    PostAmount = dict.ContainsKey(HisDeliveryCols.PostAmount) ? dict[HisDeliveryCols.PostAmount] : "",
                    PostBalance = dict.ContainsKey(HisDeliveryCols.PostBalance) ? dict[HisDeliveryCols.PostBalance] : "",
                    Fare = dict.ContainsKey(HisDeliveryCols.Fare) ? dict[HisDeliveryCols.Fare] : "",
                    BusinessTime = dict.ContainsKey(HisDeliveryCols.BusinessTime) ? dict[HisDeliveryCols.BusinessTime] : "",
                    InitDate = dict.ContainsKey(HisDeliveryCols.InitDate) ? dict[HisDeliveryCols.InitDate] : "",
                    ProfitBalance = dict.ContainsKey(HisDeliveryCols.Profitlo) ? dict[HisDeliveryCols.Profitlo] : "",
                    LossBalance = dict.ContainsKey(HisDeliveryCols.Lossp) ? dict[HisDeliveryCols.Lossp] : "",
                    ProfitDeductBalance = dict.ContainsKey(HisDeliveryCols.Lossln) ? dict[HisDeliveryCols.Lossln] : "",
                };
                HisDeliveryModels.Add(item);
            });

            // Index 0 shows the detail rows and any other index shows the grouped rows, the same
            // choice the selection handler makes.
            if (sumType.SelectedIndex == 0)
            {
                OnDetail();
            }
            else
            {
                OnCollect();
            }
            //算合计
            var totalTraderBalance = CommonUtil.FormatPrice((double)QueryItemCollection.Sum(delivery => CommonUtil.GetDecimalValue(delivery.BusinessBalance)), null);
            // Totals are summed over QueryItemCollection after it is filled, so they cover the
            // rows actually shown; only balance and fee are totalled.
            var totalTraderFare = CommonUtil.FormatPrice((double)QueryItemCollection.Sum(delivery => CommonUtil.GetDecimalValue(delivery.Fare)), null);
            _statisticObject.BusinessBalance = totalTraderBalance;
            _statisticObject.Fare = totalTraderFare;
        }

        private void SumType_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // With no data loaded, changing the selector does nothing. The footer totals are not
            // recomputed here; they keep the values from the last PostCallback.
            if (HisDeliveryModels == null || HisDeliveryModels.Count <= 0)
                return;

            if (sumType.SelectedIndex == 0)
            {
                OnDetail();
            }
            else
            {
                OnCollect();
            }
        }

        /// <summary>
        /// Replaces the displayed rows with one row per group, numbered from 1. Quantities are
        /// formatted with "N" and money fields with "0.00". Position fields are set to "0" and the
        /// time and date fields are left empty.
        /// </summary>
        private void OnCollect()
        {
            var index = 1;
            // One summary row per code, name, operation and direction. Every summed field goes
            // through CommonUtil.GetDoubleValue, so a raw value that is not a parseable number
            // counts as zero.
            var modelList = HisDeliveryModels.GroupBy(
                model => new {model.StockCode, model.StockName, model.BusinessName, model.EntrustBs})
                .Select(models => new HisDelivery()
                {
                    Index = (index++).ToString(),
                    StockCode = models.Key.StockCode,
                    StockName =  models.Key.StockName,
                    BusinessName = models.Key.BusinessName,
                    EntrustBs = models.Key.EntrustBs,
                    BusinessAmount = models.Sum(model=> CommonUtil.GetDoubleValue(model.BusinessAmount)).ToString("N",null),
                    BusinessBalance = models.Sum(model => CommonUtil.GetDoubleValue(model.BusinessBalance)).ToString("0.00"),
                    BusinessPrice =((models.Sum(model => CommonUtil.GetDoubleValue(model.BusinessBalance))/models.Sum(model => CommonUtil.GetDoubleValue(model.BusinessAmount))).ToString("N", null)),
                    OccurBalance = models.Sum(model => CommonUtil.GetDoubleValue(model.OccurBalance)).ToString("0.00"),
                    PostAmount = "0",
                    PostBalance = "0",
                    Fare = models.Sum(model => CommonUtil.GetDoubleValue(model.Fare)).ToString("0.00"),
                    BusinessTime ="",
                    InitDate = "",
                    ProfitBalance = models.Sum(model => CommonUtil.GetDoubleValue(model.ProfitBalance)).ToString("0.00"),
                    LossBalance = models.Sum(model => CommonUtil.GetDoubleValue(model.LossBalance)).ToString("0.00"),
                    ProfitDeductBalance = models.Sum(model => CommonUtil.GetDoubleValue(model.ProfitDeductBalance)).ToString("0.00"),
                }).ToList();
            // Built into a list first and then swapped in, so the collection is cleared only once
            // the grouping is done.
            QueryItemCollection.Clear();
            modelList.ForEach(model => QueryItemCollection.Add(model));
        }

        /// <summary>
        /// Shows the stored rows as they are; the same objects are shared with HisDeliveryModels.
        /// </summary>
        private void OnDetail()
        {
            QueryItemCollection.Clear();
            HisDeliveryModels.ForEach(model => QueryItemCollection.Add(model));
        }
    }
}
