/*
 * Shows a date-ranged list of past trades, either row by row or grouped into a summary.
 * refresh_Click sends the request through CoreComm, and the reply arrives in the
 * ResSpQueryHisTrade override. On success that override rebuilds the master list HisTradeModels
 * from the reply's dictionary rows, then fills the displayed QueryItemCollection through OnDetail
 * or OnCollect, depending on sumType, and updates the footer total. Switching sumType derives the
 * displayed rows again from the master list without sending a new request. OnExport writes
 * whatever rows are currently displayed to an .xls file through NpoiHelper.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Globalization;
using System.Linq;
using Microsoft.Win32;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using GalaSoft.MvvmLight.Threading;
using Ralrorio.Base.Common;
using Ralrorio.Base.Core;
using Ralrorio.Base.Util;
using Ralrorio.Client.Common;
using Ralrorio.Client.Core;
using Ralrorio.Expression;
using Ralrorio.Expression.Controls;
using WfDataSet = Ralrorio.Base.Common.WfDataSet;

namespace Ralrorio.Client.View.QuerySp
{
    /// <summary>
    /// QuerySpHisTrade.xaml 的交互逻辑
    /// </summary>
    public partial class QuerySpHisTrade : CommonQuoteView
    {
        /// <summary>
        /// Footer row given to the list through FooterObj. Only its BusinessBalance changes, once
        /// after each successful reply.
        /// </summary>
        private readonly HisTradeModel _statisticObject;
        private readonly ListCollectionView _queryItemList;
        private readonly ObservableCollection<HisTradeModel> _queryItemCollection;
        /// <summary>
        /// Parsed rows of the last successful reply. The displayed collection is always rebuilt
        /// from this list, so switching between detail and summary needs no new request.
        /// </summary>
        private readonly List<HisTradeModel> _hisTradeModels;

        public QuerySpHisTrade()
        {
            _statisticObject = new HisTradeModel { Index = "Statistics" };
            _queryItemCollection = new ObservableCollection<HisTradeModel>();
            // Must run before textBlock1, textBlock2 and the date pickers are touched, since it
            // creates those elements.
            InitializeComponent();
            textBlock1.Foreground = BaseColors.GetBrush(BaseColors.QuoteField);
            textBlock2.Foreground = BaseColors.GetBrush(BaseColors.QuoteField);
            var now = DateTime.Now;
            endDatePicker.Value = now;
            startDatePicker.Value = now.AddDays(-30);
            _hisTradeModels = new List<HisTradeModel>();
            // Wraps the observable collection, so adding to or clearing QueryItemCollection
            // updates the bound list.
            _queryItemList = new ListCollectionView(QueryItemCollection);
            listViewHisTrade.ItemsSource = QueryItemList;
            listViewHisTrade.FooterObj = _statisticObject;
        }

        private ListCollectionView QueryItemList
        {
            get { return _queryItemList; }
        }

        private ObservableCollection<HisTradeModel> QueryItemCollection
        {
            get { return _queryItemCollection; }
        }

        private List<HisTradeModel> HisTradeModels
        {
            get { return _hisTradeModels; }
        }

        /// <summary>
        /// ResQueryTrade runs first whatever the return code is. On a non-zero code the existing
        /// rows stay and ErrorInfo is shown in a message box.
        /// </summary>
        public override void ResSpQueryHisTrade(WfDataSet dataset)
        {
            ResQueryTrade(dataset);
            if (dataset.ReturnCode == 0)
            {
                // All list changes below run inside the callback posted through SynContext, not on
                // the thread that delivered the reply.
                SynContext.Post(state =>
                {
                    // Index restarts at 1 for each reply. A key missing from a row becomes "".
                    // EntrustBs passes through ResolveEntrustBs, so the stored side is display
                    // text, not the raw code.
                    int index = 1;
                    // Cleared first so rows from an earlier reply don't pile up.
                    HisTradeModels.Clear();
                    dataset.Value.ForEach(dict =>
                    {
                        var model = new HisTradeModel
                        {
                            Index = (index++).ToString(CultureInfo.InvariantCulture),
                            StockCode = dict.ContainsKey(KeyString.StockCode) ? dict[KeyString.StockCode] : "",
                            StockName = dict.ContainsKey(KeyString.StockName) ? dict[KeyString.StockName] : "",
                            EntrustBs = ResolveEntrustBs(dict.ContainsKey(KeyString.EntrustBs) ? dict[KeyString.EntrustBs] : ""),
                            BusinessAmount = dict.ContainsKey(KeyString.BusinessAmount)
                                    ? dict[KeyString.BusinessAmount]
                                    : "",
                            BusinessPrice = dict.ContainsKey(KeyString.BusinessPrice)
                                    ? dict[KeyString.BusinessPrice]
                                    : "",
                            BusinessBalance = dict.ContainsKey(KeyString.BusinessBalance)
                                    ? dict[KeyString.BusinessBalance]
                                    : "",
                            OccurBalance = dict.ContainsKey(KeyString.OccurBalance)
                                    ? dict[KeyString.OccurBalance]
                                    : "",
                            BusinessTime = dict.ContainsKey(KeyString.BusinessTime)
                                    ? dict[KeyString.BusinessTime]
                                    : "",
                            InitDate = dict.ContainsKey(KeyString.InitDate) ? dict[KeyString.InitDate] : ""
                        };
                        HisTradeModels.Add(model);
                    });

                    // Index 0 selects the plain row list; any other index selects the grouped
                    // summary.
                    if (sumType.SelectedIndex == 0)
                    {
                        OnDetail();
                    }
                    else
                    {
                        OnCollect();
                    }

                    // Sums BusinessBalance over the rows now displayed, in whichever mode is
                    // active. The values are read with GetDecimalValue and cast to double for
                    // FormatPrice.
                    var sum = CommonUtil.FormatPrice((double)QueryItemCollection.Sum(hisTrade => CommonUtil.GetDecimalValue(hisTrade.BusinessBalance)));
                    _statisticObject.BusinessBalance = sum;
                }, dataset);
            }
            else
            {
                DispatcherHelper.CheckBeginInvokeOnUI(
                    () =>
                    {
                        FXMessageManager.Instance().Show(dataset.ErrorInfo, CoreResource.GetString("Err_Msg"),
                            MessageBoxButton.OK, MessageBoxImage.Error, MsgDirection.None);
                    });
            }
        }

        /// <summary>
        /// Clears only the displayed rows. HisTradeModels and the footer keep their values, so a
        /// later sumType change fills the list again from the previous reply.
        /// </summary>
        public override void Reset()
        {
            QueryItemCollection.Clear();
        }

        private void refresh_Click(object sender, RoutedEventArgs e)
        {
            // The request is sent only when both pickers hold a date; otherwise the click does
            // nothing. Dates are sent as yyyyMMdd strings.
            if (endDatePicker.Value.HasValue)
            {
                if (startDatePicker.Value.HasValue)
                {
                    var end = endDatePicker.Value.Value.ToString("yyyyMMdd");
                    var startDate = startDatePicker.Value.Value.ToString("yyyyMMdd");
                    var stock = "";
                    CoreComm.Instance().ReqSpQueryHisTrade(startDate, end, stock);
                }
            }
        }

        /// <summary>
        /// Code "1" maps to the Buy resource and "2" to the Sell resource. Any other value,
        /// including "", returns the fixed literal below.
        /// </summary>
        private static string ResolveEntrustBs(string bs)
        {
            switch (bs)
            {
                case "1":
                    return CoreResource.GetString("Buy");
                case "2":
                    return CoreResource.GetString("Sell");
            }
            return "无";
        }

        /// <summary>
        /// Runs only when the dialog returns true. Because it exports QueryItemCollection, summary
        /// mode exports the grouped rows, not the raw trades.
        /// </summary>
        private void OnExport(object sender, RoutedEventArgs e)
        {
            var dialog = new SaveFileDialog
            {
                FileName = "历史成交",
                DefaultExt = ".xls",
                Filter = "Excel文件|*.xls"
            };
            var result = dialog.ShowDialog();
            if (result == true)
            {
                string filePath = dialog.FileName;
                var dataset = new System.Data.DataSet("历史委托");
                var datatable = new DataTable("sheet1");
                // Columns 0, 4, 5, 6 and 7 are typed double, so their values go through
                // CheckDoubleString before a row is added. The other columns stay strings.
                datatable.Columns.Add("序号");
                datatable.Columns[0].DataType = typeof(double);
                datatable.Columns.Add("证券代码");
                datatable.Columns.Add("证券名称");
                datatable.Columns.Add("操作");
                datatable.Columns.Add("成交数量");
                datatable.Columns[4].DataType = typeof(double);
                datatable.Columns.Add("成交均价");
                datatable.Columns[5].DataType = typeof(double);
                datatable.Columns.Add("成交金额");
                datatable.Columns[6].DataType = typeof(double);
                datatable.Columns.Add("发生金额");
                datatable.Columns[7].DataType = typeof(double);
                datatable.Columns.Add("成交时间");
                datatable.Columns.Add("初始日期");
                QueryItemCollection.ToList().ForEach(model =>
                {
                    // Values are passed in the same order as the columns added above.
                    datatable.Rows.Add(model.Index, model.StockCode, model.StockName, model.EntrustBs, CommonUtil.CheckDoubleString(model.BusinessAmount),
                        CommonUtil.CheckDoubleString(model.BusinessPrice), CommonUtil.CheckDoubleString(model.BusinessBalance), CommonUtil.CheckDoubleString(model.OccurBalance), model.BusinessTime, model.InitDate);
                });
                dataset.Tables.Add(datatable);
                var npoiHelper = new NpoiHelper();
                // The returned flag alone decides which message box the user sees.
                if (npoiHelper.CreateExcel2003(filePath, "历史成交", dataset, 0))
                {
                    MessageBox.Show("导出成功,文件路径:" + filePath + ",文件名:历史成交.xls", "友情提示",
                        MessageBoxButton.OK, MessageBoxImage.Information);
                }
                else
                {
                    MessageBox.Show("导出失败,请查看导出记录日志", "友情提示",
                        MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }

        private void SumType_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // With no rows loaded, a mode change is ignored and the displayed list stays as it is.
            if (HisTradeModels != null && HisTradeModels.Count > 0)
            {
                if (sumType.SelectedIndex == 0)
                {
                    OnDetail();
                }
                else
                {
                    OnCollect();
                }
            }
        }

        /// <summary>
        /// Copies the master list's model references unchanged, keeping each row's original Index.
        /// </summary>
        private void OnDetail()
        {
            QueryItemCollection.Clear();
            HisTradeModels.ForEach(model => QueryItemCollection.Add(model));
        }

        /// <summary>
        /// Builds summary rows. Each group's average price is total balance divided by total
        /// amount: balances 1000 and 2000 over amounts 100 and 100 give 3000 / 200 = 15.0000.
        /// Amount is written with two decimals and price with four, while both balances use default
        /// double formatting. BusinessTime and InitDate are blank because a group spans many
        /// trades.
        /// </summary>
        private void OnCollect()
        {
            int index = 1;
            // Rows are grouped by code, name and the already resolved side text, so buys and sells
            // of one security stay separate. GroupBy keeps first-appearance order, which sets the
            // new 1-based Index. Amount, balance and occur balance are parsed as doubles, and a
            // field stored as "" or not numeric counts as zero.
            var tradeModels = HisTradeModels.GroupBy(model => new { model.StockCode, model.StockName, model.EntrustBs })
                .Select(models => new HisTradeModel
                {
                    Index = (index++).ToString(CultureInfo.InvariantCulture),
                    StockCode = models.Key.StockCode,
                    StockName = models.Key.StockName,
                    EntrustBs = models.Key.EntrustBs,
                    BusinessAmount = models.Sum(model => CommonUtil.GetDoubleValue(model.BusinessAmount)).ToString("#0.00"),
                    BusinessBalance = models.Sum(model => CommonUtil.GetDoubleValue(model.BusinessBalance)).ToString(),
                    BusinessPrice = (models.Sum(model => CommonUtil.GetDoubleValue(model.BusinessBalance)) / models.Sum(model => CommonUtil.GetDoubleValue(model.BusinessAmount))).ToString("#0.0000"),
                    OccurBalance = models.Sum(model => CommonUtil.GetDoubleValue(model.OccurBalance)).ToString(),
                    BusinessTime = "",
                    InitDate = ""
                }).ToList();
            // ToList above has already run the lazy Select, so the index counter advanced exactly
            // once per group before the displayed list is replaced.
            QueryItemCollection.Clear();
            tradeModels.ForEach(model =>
            {
                QueryItemCollection.Add(model);
            });
        }
    }
}
