/*
 * A WPF query view for historical delivery records. A date-range refresh sends a request, and a
 * successful response turns each returned dictionary into a HisDelivery row kept in
 * HisDeliveryModels. The sumType selection decides how those rows reach QueryItemCollection, which
 * the list shows through a ListCollectionView: either one row per record or grouped and summed.
 * Keeping the parsed rows separate lets a change of selection regroup them without a new request.
 * A footer object carries the balance and fee totals of the displayed rows, and the displayed rows
 * can be exported to an .xls file.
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
using Ralrorio.Base.BaseCtrl;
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
		/// Footer row bound to the list. Its Index is "Total", and only BusinessBalance and Fare
		/// are refreshed, after each successful response.
		/// </summary>
		private readonly HisDelivery _statisticObject;

		#region 委托查询结果数据结构

		/// <summary>
		/// View over QueryItemCollection, set as the list's ItemsSource so changes to the
		/// collection show up in the list.
		/// </summary>
		private readonly ListCollectionView queryItemView;

		/// <summary>
		/// Rows currently displayed. OnDetail and OnCollect fill it, and Reset empties it.
		/// </summary>
		private readonly ObservableCollection<HisDelivery>
			QueryItemCollection = new ObservableCollection<HisDelivery>();

		/// <summary>
		/// Parsed rows from the latest successful response, never altered by grouping. Both display
		/// modes build from it.
		/// </summary>
		private readonly List<HisDelivery> HisDeliveryModels;

		private ListCollectionView QueryItemList
		{
			get { return queryItemView; }
		}

		#endregion
		#region 构造
		public QuerySpHisDelivery()
		{
			_statisticObject = new HisDelivery() { Index = "Total" };

			// Must run before the named controls below are touched, because it assigns them.
			InitializeComponent();

			textBlock1.Foreground = BaseColors.GetBrush(BaseColors.QuoteField);
			textBlock2.Foreground = BaseColors.GetBrush(BaseColors.QuoteField);
			// The default range ends now and starts 30 days earlier.
			DateTime? now = DateTime.Now;
			endDatePicker.Value = now;
			startDatePicker.Value = now.Value.AddDays(-30);
			HisDeliveryModels = new List<HisDelivery>();
			queryItemView = new ListCollectionView(QueryItemCollection);

            listViewHisDelivery.ItemsSource = QueryItemList;
            listViewHisDelivery.FooterObj = _statisticObject;
		}
		#endregion

		#region 响应

		#region 委托成交单查询响应
		/// <summary>
		/// On success the rows are rebuilt inside SynContext.Post so the bound collections change
		/// on that context. On failure only the error text is shown, on the UI thread, and the
		/// previous rows stay.
		/// </summary>
		public override void ResSpQueryHisDelivery(WfDataSet dataset)
		{
			ResQueryHisDelivery(dataset);
			if (dataset.ReturnCode == 0)
			{
				SynContext.Post(state =>
				{
					// Rows are numbered from 1 in response order. A missing key becomes an empty
					// string, and EntrustBs is turned into a display label.
					int index = 1;
					HisDeliveryModels.Clear();
					dataset.Value.ForEach(delegate(Dictionary<string, string> dict)
					{
						
						HisDelivery model = new HisDelivery();
						model.Index = (index++).ToString(CultureInfo.InvariantCulture);
						model.BusinessName = dict.ContainsKey("BusinessName") ? dict["BusinessName"] : "";
						model.StockCode = dict.ContainsKey("StockCode") ? dict["StockCode"] : "";
						model.StockName = dict.ContainsKey("StockName") ? dict["StockName"] : "";
						model.EntrustBs = ResolveEntrustBs(dict.ContainsKey("EntrustBs") ? dict["EntrustBs"] : "");
						model.BusinessAmount = dict.ContainsKey("BusinessAmount") ? dict["BusinessAmount"] : "";
						model.BusinessPrice = dict.ContainsKey("BusinessPrice") ? dict["BusinessPrice"] : "";
						model.BusinessBalance = dict.ContainsKey("BusinessBalance") ? dict["BusinessBalance"] : "";
						model.OccurBalance = dict.ContainsKey("OccurBalance") ? dict["OccurBalance"] : "";
						model.PostAmount = dict.ContainsKey("PostAmount") ? dict["PostAmount"] : "";
						model.PostBalance = dict.ContainsKey("PostBalance") ? dict["PostBalance"] : "";
						model.Fare = dict.ContainsKey("Fare") ? dict["Fare"] : "";
						model.BusinessTime = dict.ContainsKey("BusinessTime") ? dict["BusinessTime"] : "";
						model.InitDate = dict.ContainsKey("InitDate") ? dict["InitDate"] : "";
						model.ProfitBalance = dict.ContainsKey("ProfitBalance") ? dict["ProfitBalance"] : "";
						model.LossBalance = dict.ContainsKey("LossBalance") ? dict["LossBalance"] : "";
						model.ProfitDeductBalance = dict.ContainsKey("ProfitDeductBalance") ? dict["ProfitDeductBalance"] : "";
						HisDelivery hisDelivery = model;
						HisDeliveryModels.Add(hisDelivery);
					});
					// Reapplies whichever mode is selected, so a new response keeps the current
					// view.
					if (sumType.SelectedIndex == 0)
					{
						OnDetail();
					}
					else
					{
						OnCollect();
					}

					// Totals are taken over the displayed rows after the mode is applied; a blank
					// or bad value goes through GetDecimalValue. Group sums add up to the same
					// totals as the detail rows.
					string ttl = CommonUtil.FormatPrice((double)QueryItemCollection.Sum(delivery => CommonUtil.GetDecimalValue(delivery.BusinessBalance)));
					string fee = CommonUtil.FormatPrice((double)QueryItemCollection.Sum(delivery => CommonUtil.GetDecimalValue(delivery.Fare)));
					_statisticObject.BusinessBalance = ttl;
					_statisticObject.Fare = fee;
				}, dataset);
			}
			else
			{
				DispatcherHelper.CheckBeginInvokeOnUI(() =>
				{
					FXMessageManager.Instance().Show(dataset.ErrorInfo, CoreResource.GetString("CoreResource_Warning"),
						MessageBoxButton.OK, MessageBoxImage.Hand, MsgDirection.None);
				});
			}
		}
		#endregion
		/// <summary>
		/// Clears only the displayed rows. HisDeliveryModels and the footer keep their values, so a
		/// later sumType change re-fills the list from the previous response.
		/// </summary>
		public override void Reset()
		{
			QueryItemCollection.Clear();
		}

		// 按日期区间查询历史交割单
		private void refresh_Click(object sender, RoutedEventArgs e)
		{
			// The request goes out only when both dates are set, formatted as yyyyMMdd; the order
			// of the dates is not checked.
			if (endDatePicker.Value != null)
			{
				if (startDatePicker.Value != null)
				{
					string endDate = endDatePicker.Value.Value.ToString("yyyyMMdd");
					string startDate = startDatePicker.Value.Value.ToString("yyyyMMdd");
					CoreComm.Instance().ReqSpQueryHisDelivery(startDate, endDate,"");
				}
			}
		}
		#endregion

        #region 静态函数

		/// <summary>
		/// "1" and "2" map to resource labels; anything else, including an empty string, shows
		/// "--".
		/// </summary>
		private static string ResolveEntrustBs(string bs)
		{
			if (bs == "1")
			{
				return CoreResource.GetString("UI_BiS");
			}
			if (bs == "2")
			{
				return CoreResource.GetString("UI_MaiC");
			}
			return "--";
		}

		/// <summary>
		/// Maps two business flag codes to fixed labels; any other code gives "--".
		/// </summary>
		private static string ResolveBusinessName(string businessFlag)
		{
			if (businessFlag == "31004")
			{
				return "证券买入";
			}
			if (businessFlag == "31010")
			{
				return "证券卖出";
			}
			return "--";
		}

		#endregion

		private void OnExport(object sender, RoutedEventArgs e)
		{
			// Cancelling or closing the dialog returns before anything is written.
			SaveFileDialog fileDlg = new SaveFileDialog
			{
				FileName = "Report",
				DefaultExt = ".xls",
				Filter = "Excel 97-2003 (*.xls)|*.xls"
			};
			bool? showDlg = fileDlg.ShowDialog();
			if (!showDlg.HasValue || !showDlg.Value) return;
			string filepath = fileDlg.FileName;
			
			DataSet ds = new DataSet("委托成交单");
			DataTable dt = new DataTable("委托成交单");
			// Column order must match the argument order in Rows.Add below. Columns 0 and 5 to 11
			// are typed Double, which is why their values pass through CheckDoubleString. The
			// profit and loss fields are not exported.
			dt.Columns.Add("Index");
			dt.Columns[0].DataType = typeof(Double);
			dt.Columns.Add("BusinessName");
			dt.Columns.Add("StockCode");
			dt.Columns.Add("StockName");
			dt.Columns.Add("EntrustBs");

			dt.Columns.Add("BusinessAmount");
			dt.Columns[5].DataType = typeof(Double);
			dt.Columns.Add("BusinessPrice");
			dt.Columns[6].DataType = typeof(Double);
			dt.Columns.Add("BusinessBalance");
			dt.Columns[7].DataType = typeof(Double);
			dt.Columns.Add("OccurBalance");
			dt.Columns[8].DataType = typeof(Double);
			dt.Columns.Add("PostAmount");
			dt.Columns[9].DataType = typeof(Double);
			dt.Columns.Add("PostBalance");
			dt.Columns[10].DataType = typeof(Double);
			dt.Columns.Add("Fare");
			dt.Columns[11].DataType = typeof(Double);
			dt.Columns.Add("BusinessTime");
			dt.Columns.Add("InitDate");

			// Exports what is displayed, so in grouped mode the file holds group rows with "--" in
			// the time and date columns.
			foreach (HisDelivery delivery in QueryItemCollection)
			{

				dt.Rows.Add(delivery.Index, delivery.BusinessName, delivery.StockCode,
					delivery.StockName, delivery.EntrustBs,
				    CommonUtil.CheckDoubleString(delivery.BusinessAmount),
					CommonUtil.CheckDoubleString(delivery.BusinessPrice), CommonUtil.CheckDoubleString(delivery.BusinessBalance),
					CommonUtil.CheckDoubleString(delivery.OccurBalance), CommonUtil.CheckDoubleString(delivery.PostAmount),
					CommonUtil.CheckDoubleString(delivery.PostBalance), CommonUtil.CheckDoubleString(delivery.Fare), delivery.BusinessTime, delivery.InitDate);
			}
			ds.Tables.Add(dt);
			NpoiHelper helper = new NpoiHelper();
			// The bool result alone decides which message is shown.
			if (helper.CreateExcel2003(filepath, "Report", ds, 0))
			{
				MessageBox.Show("导出成功，文件已保存到：" + filepath +
								"。",
					"提示", MessageBoxButton.OK, MessageBoxImage.Asterisk);
			}
			else
			{
				MessageBox.Show("导出失败。",
					"提示", MessageBoxButton.OK, MessageBoxImage.Hand);
			}
		}

		private void SumType_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// Nothing to regroup before the first response. HisDeliveryModels is assigned only
			// after InitializeComponent, so a selection change raised while the XAML loads would
			// still find it null.
			if (HisDeliveryModels != null && HisDeliveryModels.Count > 0)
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
		/// BusinessPrice is an amount-weighted average. For example, rows of 100 at balance 1000
		/// and 300 at balance 3600 give 4600 / 400 = 11.5000. If the amounts sum to zero, the
		/// division yields NaN or infinity text. Group numbering restarts at 1, and ToList runs the
		/// Select once, so each group gets one number.
		/// </summary>
		private void OnCollect()
		{
			int index = 1;
			// Groups are keyed on code, name, business name and side, and numbered in
			// first-appearance order. Summed fields are parsed in the current culture, and a
			// blank or unparsable value counts as zero.
			List<HisDelivery> source = HisDeliveryModels.GroupBy(model => new
			{
				model.StockCode,
				model.StockName,
				model.BusinessName,
				model.EntrustBs
			}).Select(models => new HisDelivery
			{
				Index = (index++).ToString(CultureInfo.InvariantCulture),
				StockCode = models.Key.StockCode,
				StockName = models.Key.StockName,
				BusinessName = models.Key.BusinessName,
				EntrustBs = models.Key.EntrustBs,
				BusinessAmount = models.Sum(model => CommonUtil.GetDoubleValue(model.BusinessAmount)).ToString("0.00"),
				BusinessBalance =
					models.Sum(model => CommonUtil.GetDoubleValue(model.BusinessBalance)).ToString(CultureInfo.InvariantCulture),
				BusinessPrice = (models.Sum(model => CommonUtil.GetDoubleValue(model.BusinessBalance)) / 
				models.Sum(model => CommonUtil.GetDoubleValue(model.BusinessAmount))).ToString("0.0000"),
				OccurBalance =
					models.Sum(model => CommonUtil.GetDoubleValue(model.OccurBalance)).ToString(CultureInfo.InvariantCulture),
				PostAmount = "--",
				PostBalance = "--",
				Fare = models.Sum(model => CommonUtil.GetDoubleValue(model.Fare)).ToString(CultureInfo.InvariantCulture),
				BusinessTime = "--",
				InitDate = "--",
				ProfitBalance =
					models.Sum(model => CommonUtil.GetDoubleValue(model.ProfitBalance)).ToString(CultureInfo.InvariantCulture),
				LossBalance =
					models.Sum(model => CommonUtil.GetDoubleValue(model.LossBalance)).ToString(CultureInfo.InvariantCulture),
				ProfitDeductBalance =
					models.Sum(model => CommonUtil.GetDoubleValue(model.ProfitDeductBalance)).ToString(CultureInfo.InvariantCulture)
			}).ToList();
			// The collection is replaced wholesale, so the list never mixes grouped rows and
			// detail rows.
			QueryItemCollection.Clear();
			source.ForEach(model => QueryItemCollection.Add(model));
		}

		/// <summary>
		/// Shows the very HisDelivery instances stored in HisDeliveryModels, with the numbering
		/// given when they were parsed.
		/// </summary>
		private void OnDetail()
		{
			QueryItemCollection.Clear();
			HisDeliveryModels.ForEach(model => QueryItemCollection.Add(model));
		}
	}
}
