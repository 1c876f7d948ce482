/*
 * Shows a historical trade query with a date range, a detail or grouped view, a running balance
 * total in the list footer and an export to a spreadsheet file. The refresh button sends a request
 * for the chosen dates, and the reply comes back through ResSpQueryHisTrade. That method parses
 * each reply row into a HisTradeModel and stores the rows in HisTradeModels. OnDetail or OnCollect
 * then rebuilds QueryItemCollection from that list, according to the sumType selection. The grid
 * shows QueryItemCollection through QueryItemList, and OnExport writes whatever that collection
 * currently holds.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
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
    
	public partial class QuerySpHisTrade : CommonQuoteView
	{

		/// <summary>
		/// Footer row object bound to the list; only its BusinessBalance is updated after each
		/// reply, and its Index holds a fixed label instead of a number.
		/// </summary>
		private readonly HisTradeModel _statisticObject;


		/// <summary>
		/// Order matters: named elements such as textBlock1 and listViewHisTrade are only assigned
		/// inside InitializeComponent, and the ListCollectionView needs QueryItemCollection to
		/// exist first. HisTradeModels is created after InitializeComponent, so a selection change
		/// raised while the XAML loads finds it null, which the handler checks for.
		/// </summary>
		public QuerySpHisTrade()
		{
			_statisticObject = new HisTradeModel {Index = "累计:"};
			this.QueryItemCollection = new ObservableCollection<HisTradeModel>();
			InitializeComponent();
            textBlock1.Foreground = BaseColors.GetBrush(BaseColors.QuoteField);
            textBlock2.Foreground = BaseColors.GetBrush(BaseColors.QuoteField);
			var now = DateTime.Now;
			endDatePicker.Value = now;
			// Default query range is the last thirty days, ending today.
			startDatePicker.Value = now.AddDays(-30);
			this.HisTradeModels = new List<HisTradeModel>();
			this.QueryItemList= new ListCollectionView(QueryItemCollection);
			listViewHisTrade.ItemsSource = QueryItemList;
			listViewHisTrade.FooterObj = _statisticObject;
		}

		private ListCollectionView QueryItemList { get; set; }
	
		private ObservableCollection<HisTradeModel> QueryItemCollection { get; set; }


		/// <summary>
		/// Parsed rows of the latest reply, kept so the view can switch between detail and grouped
		/// mode without querying again; Reset does not clear it.
		/// </summary>
		private List<HisTradeModel> HisTradeModels { get; set; }

		/// <summary>
		/// Posts the parsing and grid rebuild through SynContext with the dataset as state; a
		/// nonzero ReturnCode shows ErrorInfo in a message box instead. ResQueryTrade is called
		/// first for every reply, whether or not it succeeded.
		/// </summary>
		public override void ResSpQueryHisTrade(WfDataSet dataset)
		{
			ResQueryTrade(dataset);
			if (dataset.ReturnCode == 0)
			{
			    SynContext.Post(state =>
			                        {
			                            // Rows are numbered from 1 in reply order, and the counter
			                            // restarts on each reply.
			                            var index = 1;
			                            this.HisTradeModels.Clear();
			                            // Any missing key becomes an empty string rather than
			                            // throwing. The buy/sell code is translated to its display
			                            // label here, so later grouping works on labels, not raw
			                            // codes.
			                            dataset.Value.ForEach(dict =>
			                                                      {
			                                                          var model = new HisTradeModel
			                                                                          {
			                                                                              Index = (index++).ToString(CultureInfo.InvariantCulture),
			                                                                              StockCode = dict.ContainsKey(
			                                                                                  "StockCode")
			                                                                                              ? dict["StockCode"]
			                                                                                              : "",
			                                                                              StockName = dict.ContainsKey(
			                                                                                  "StockName")
			                                                                                              ? dict["StockName"]
			                                                                                              : "",
			                                                                              EntrustBs =
			                                                                                  ResolveEntrustBs(dict.ContainsKey("EntrustBs")
			                                                                                                       ? dict[
			                                                                                                           "EntrustBs"
			                                                                                                           ]
			                                                                                                       : ""),
			                                                                              BusinessAmount =
			                                                                                  dict.ContainsKey(
			                                                                                      "BusinessAmount")
			                                                                                              ? dict[
			                                                                                                  "BusinessAmount"
			                                                                                                  ]
			                                                                                              : "",
			                                                                              BusinessPrice =
			                                                                                  dict.ContainsKey(
			                                                                                      "BusinessPrice")
			                                                                                              ? dict[
			                                                                                                  "BusinessPrice"
			                                                                                                  ]
			                                                                                              : "",
			                                                                              BusinessBalance =
			                                                                                  dict.ContainsKey(
			                                                                                      "BusinessBalance")
			                                                                                              ? dict[
			                                                                                                  "BusinessBalance"
			                                                                                                  ]
			                                                                                              : "",
			                                                                              OccurBalance =
			                                                                                  dict.ContainsKey(
			                                                                                      "OccurBalance")
			                                                                                              ? dict[
			                                                                                                  "OccurBalance"
			                                                                                                  ]
			                                                                                              : "",
			                                                                              BusinessTime =
			                                                                                  dict.ContainsKey(
			                                                                                      "BusinessTime")
			                                                                                              ? dict[
			                                                                                                  "BusinessTime"
			                                                                                                  ]
			                                                                                              : "",
                                                                                          InitDate = dict.ContainsKey(
                                                                                              "BusinessDate")
                                                                                                          ? dict[
                                                                                                              "BusinessDate"]
                                                                                                          : ""

			                                                                          };
			                                                          HisTradeModels.Add(model);
			                                                      });
			                            // Index 0 of sumType selects detail mode; any other index
			                            // selects grouped mode.
			                            if (sumType.SelectedIndex == 0)
			                            {
			                                OnDetail();
			                            }
			                            else
			                            {
			                                OnCollect();
			                            }
			                            // The total is summed over the rows now displayed, which
			                            // are per-group sums in grouped mode. Switching modes
			                            // later does not recompute it, so the footer keeps the
			                            // value set here.
			                            var balance = CommonUtil.FormatPrice((double)QueryItemCollection.Sum(hisTrade => CommonUtil.GetDecimalValue(hisTrade.BusinessBalance)));
			                            _statisticObject.BusinessBalance = balance;
			                        }, dataset);
			}
			else
			{
                DispatcherHelper.CheckBeginInvokeOnUI(() => FXMessageManager.Instance().Show(dataset.ErrorInfo, CoreResource.GetString("WF_BD"), MessageBoxButton.OK, MessageBoxImage.Error, MsgDirection.None));
			}
		}

		/// <summary>
		/// Only the displayed rows are cleared. HisTradeModels still holds the last reply, so a
		/// later mode change refills the grid from it.
		/// </summary>
		public override void Reset()
		{
			QueryItemCollection.Clear();
		}
		#region event handlers

		/// <summary>
		/// Sends a request only when both dates are set, formatted as yyyy-MM-dd. Start is not
		/// checked against end. The grid is refreshed later, when the reply arrives.
		/// </summary>
		private void refresh_Click(object sender, RoutedEventArgs e)
		{
			if (endDatePicker.Value != null)
			{
				if (startDatePicker.Value != null)
				{
					var endDate = endDatePicker.Value.Value.ToString("yyyy-MM-dd");
					var startDate = startDatePicker.Value.Value.ToString("yyyy-MM-dd");
					CoreComm.Instance().ReqSpQueryHisTrade(startDate, endDate, "");
				}
			}
		}
		/// <summary>
		/// Maps "01" and "02" to localized buy and sell labels. Every other value, including the
		/// empty string used for a missing field, gets the same fallback label, so in grouped mode
		/// such rows for one stock merge into one group.
		/// </summary>
		private static string ResolveEntrustBs(string bs)
		{
			switch (bs)
			{
				case "01":
					return CoreResource.GetString("BuyIn");
				case "02":
					return CoreResource.GetString("SellOut");
				default:
					return "未知";
			}
		}

		/// <summary>
		/// Empty or null text becomes DBNull so the double-typed export columns accept a blank
		/// cell. A non-empty value that does not parse as a number makes DataTable throw when the
		/// row is added.
		/// </summary>
		private static object ToCell(string value)
		{
			return string.IsNullOrEmpty(value) ? (object)DBNull.Value : value;
		}

		/// <summary>
		/// Only a dialog result of true continues; cancel or close returns null or false and
		/// nothing is written.
		/// </summary>
		private void OnExport(object sender, RoutedEventArgs e)
		{
			var saveFileDialog1 = new SaveFileDialog
			                          {
			                              FileName = "历史成交查询",
			                              DefaultExt = ".xls",
			                              Filter =
			                                  "EXCEL文件(*.xls) | *.xls"
			                          };
			var result = saveFileDialog1.ShowDialog();
			if (result != null && result.Value)
			{
				string filename = saveFileDialog1.FileName;
				var ds = new DataSet("历史成交");
                var dt = new DataTable("历史成交");
				dt.Columns.Add("序号");
				// Columns 0, 4, 5, 6 and 7 are typed double so the sheet gets numeric cells. The
				// indexes depend on the order of the Add calls above and below.
				dt.Columns[0].DataType = typeof (double);
				dt.Columns.Add("代码");
				dt.Columns.Add("名称");
				dt.Columns.Add("交易类型");
				dt.Columns.Add("成交数量");
				dt.Columns[4].DataType = typeof (double);
				dt.Columns.Add("成交价格");
				dt.Columns[5].DataType = typeof (double);
				dt.Columns.Add("成交金额");
				dt.Columns[6].DataType = typeof(double);
				dt.Columns.Add("发生金额");
				dt.Columns[7].DataType = typeof(double);
				dt.Columns.Add("成交时间");
				dt.Columns.Add("委托日期");
				// Exports the current view, so in grouped mode the file has the summed rows with
				// the summary label in the time and date columns.
				foreach(var model in QueryItemCollection)
				{
					dt.Rows.Add(ToCell(model.Index), model.StockCode, model.StockName, model.EntrustBs, ToCell(model.BusinessAmount), ToCell(model.BusinessPrice), ToCell(model.BusinessBalance),
						ToCell(model.OccurBalance), model.BusinessTime, model.InitDate);
				}
				ds.Tables.Add(dt);
                var excel = new NpoiHelper();
                // The boolean result alone chooses between the success and failure message.
                if (excel.CreateExcel2003(filename, "历史成交查询", ds, 0))
				{
					MessageBox.Show("数据成功导出到表格" + filename + "！", "提示", MessageBoxButton.OK, MessageBoxImage.Information);
				}
				else
				{
					MessageBox.Show("数据导出失败！", "提示", MessageBoxButton.OK, MessageBoxImage.Error);
				}
			}
		}

		/// <summary>
		/// Does nothing until a reply has filled HisTradeModels, so changing the mode on an empty
		/// screen leaves the grid as it is.
		/// </summary>
		private void SumType_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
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
		/// Shows the parsed rows unchanged, keeping their numbering from the reply.
		/// </summary>
		private void OnDetail()
		{
			QueryItemCollection.Clear();
			HisTradeModels.ForEach(model => QueryItemCollection.Add(model));
		}

		/// <summary>
		/// Groups rows by code, name and resolved buy/sell label. LINQ GroupBy keeps groups in
		/// order of first appearance, and ToList runs the Select once, so groups are numbered 1, 2,
		/// 3 in that order.
		/// </summary>
		private void OnCollect()
		{
			var index = 1;
			// The price is the volume-weighted average, total balance over total amount. Example:
			// 100 at 10 with balance 1000, plus 300 at 12 with balance 3600, gives 4600 / 400 =
			// "11.5000". If the amounts sum to 0, double division gives NaN or infinity, and that
			// text is what gets shown.
			var sumModels = HisTradeModels.GroupBy(model => new
			                                   	{model.StockCode, model.StockName, model.EntrustBs}).Select(
			                                   		models => new HisTradeModel
			                                   		          	{
			                                   		          		Index = (index++).ToString(CultureInfo.InvariantCulture),
			                                   		          		StockCode = models.Key.StockCode,
			                                   		          		StockName = models.Key.StockName,
			                                   		          		EntrustBs = models.Key.EntrustBs,
			                                   		          		BusinessAmount = models.Sum(model => CommonUtil.GetDoubleValue(model.BusinessAmount)).
			                                   		          			ToString("0.0000"),
			                                   		          		BusinessBalance =
			                                   		          			models.Sum(model => CommonUtil.GetDoubleValue(model.BusinessBalance)).ToString("0.00"),
			                                   		          		BusinessPrice =
			                                   		          			(models.Sum(model => CommonUtil.GetDoubleValue(model.BusinessBalance))/
			                                   		          			 models.Sum(model => CommonUtil.GetDoubleValue(model.BusinessAmount))).ToString("0.0000"),
			                                   		          		OccurBalance = models.Sum(model => CommonUtil.GetDoubleValue(model.OccurBalance)).ToString("0.00"),
																		BusinessTime = "汇总",
																		 InitDate = "汇总"
			                                   		          	}).ToList();
			// Replaces the displayed rows, not HisTradeModels, so switching back to detail mode
			// restores the original rows.
			QueryItemCollection.Clear();
			sumModels.ForEach(model => QueryItemCollection.Add(model));
		}


		#endregion
	}
}
