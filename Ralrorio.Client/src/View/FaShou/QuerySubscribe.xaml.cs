/*
 * Code-behind for a WPF view with five tabs, each a UserButton paired with a list view, whose rows
 * are loaded through QuerySubscribeViewModel. The Marked flags on the buttons and the Visibility
 * of the list views are the only record of which tab is open. Click sets that state, OnRefresh
 * re-sends the request for the visible list, and OnExport writes the visible list to an .xls file.
 * The view becomes visible with no tab marked the first time, so the first tab is selected then.
 * Refresh messages from the Messenger are acted on only while the logged-in Fundid still equals
 * the one captured at construction. A double-click on a row of the first list sends that row on
 * the Messenger.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Ralrorio.Client.Common;
using Ralrorio.Base.Common;
using GalaSoft.MvvmLight.Messaging;
using Ralrorio.Client.ViewModel;
using Ralrorio.Client.Core;
using GalaSoft.MvvmLight.Threading;
using Ralrorio.Client.ViewModel.Model;
using System.Windows.Input;
using Ralrorio.Base.Util;
using Ralrorio.Control;
using Microsoft.Win32;
using System.Data;
using Ralrorio.Base.Core;

namespace Ralrorio.Client.View.FaShou
{
    /// <summary>
    /// 申购查询的交互逻辑
    /// </summary>
    public partial class QuerySubscribe : CommonQuoteView
    {
        /// <summary>
        /// The view model instance. It is created once in the constructor and read everywhere else
        /// through the ViewModel property.
        /// </summary>
        private readonly QuerySubscribeViewModel us;

        public QuerySubscribe()
        {
            InitializeComponent();
        
            // The view model must exist before DataContext is set, because the ViewModel property
            // returns this field and would give null before it.
            us = new QuerySubscribeViewModel();
            this.DataContext = this.ViewModel;

            // Gives the view model the same UniqueId value as this view.
            this.ViewModel.UniqueId = this.UniqueId;

            // Remembers the account current at construction, so the refresh handler below can skip
            // refreshes once a different Fundid is current.
            this.FundAccount = Ralrorio.Client.Core.CoreCache.Instance().CurrentUserInfo["Fundid"]; 

            #region 事件
             
                this.IsVisibleChanged += (object sender, DependencyPropertyChangedEventArgs e) =>
                 {
                     // The tab is chosen only when the view becomes visible and no button is
                     // marked, which is the case on first show. Later shows keep the chosen tab
                     // and send no new query. Click is called directly with a null event argument.
                     if ((bool)e.NewValue && (!this.ButtonSubcribeGoodQuery.Marked && !this.ButtonHisSubscribe.Marked && !this.ButtonHisDistribution.Marked && !this.ButtonHisSuccess.Marked && !this.ButtonLotteryDetail.Marked))
                         Click(this.ButtonSubcribeGoodQuery, null);
                     
                 };

                 // The view is registered as the recipient, and every CtrlMessage type other than
                 // RefreshCurQuerySpSubscribe is ignored.
                 Messenger.Default.Register<CtrlMessage>(this, (message) =>
                 {
                     if (message.Type == MessageType.RefreshCurQuerySpSubscribe)
                     {
                         // OnRefresh reads control Visibility, which must happen on the UI thread,
                         // so the work is marshalled there. The Fundid check runs when the queued
                         // action executes, not when the message arrives.
                         DispatcherHelper.CheckBeginInvokeOnUI(() => 
                         {
                             // If another account is now current, the refresh is skipped and the
                             // lists keep their old rows.
                             if (FundAccount == CoreCache.Instance().CurrentUserInfo["Fundid"])
                                 OnRefresh(null, null);
                         });
                        
                     }
                 });

             #endregion

        }

        /// <summary>
        /// Private accessor used by all handlers. DataContext is set to the same object.
        /// </summary>
        private QuerySubscribeViewModel ViewModel
        {
            get
            {
                return this.us;
            }
        }

        /// <summary>
        /// The three window handlers only post a message to MessageCenter; this view does nothing
        /// else with the window.
        /// </summary>
        private void buttonClose_Click(object sender, RoutedEventArgs e)
        {
            MessageCenter.Instance().GotMessage(CtrlMessage.CreateMessage(MessageType.CloseTrade));
        }
        private void buttonMinimize_Click(object sender, RoutedEventArgs e)
        {
            MessageCenter.Instance().GotMessage(CtrlMessage.CreateMessage(MessageType.CollapseTrade));
        }
        private void buttonMaximize_Click(object sender, RoutedEventArgs e)
        {
            MessageCenter.Instance().GotMessage(CtrlMessage.CreateMessage(MessageType.MaximizeTrade));
        }

        /// <summary>
        /// Re-sends the query for each visible list. Click keeps exactly one list visible, so
        /// normally one request goes out. Before any tab is chosen no list is visible and nothing
        /// is sent. Both parameters are unused, so the messenger path passes nulls.
        /// </summary>
        private void OnRefresh(object sender, RoutedEventArgs e)
        {
            if (this.ListViewSubcribeGoodQuery.Visibility == System.Windows.Visibility.Visible)
            {
                this.ViewModel.SendReqQuerySubscribeInfo();
            }
            if (this.ListViewHisSubscribe.Visibility == Visibility.Visible)
            {
                this.ViewModel.SendReqSpQuerySubscribe();
            }
            if (this.ListViewHisDistribution.Visibility == Visibility.Visible)
            {
                this.ViewModel.SendReqSpQuerySubscribeDistribution();
            }
            if (this.ListViewHisSuccess.Visibility == System.Windows.Visibility.Visible)
            {
                this.ViewModel.SendReqSpQuerySubscribeSuccess();
            }
            if (this.ListViewLotteryDetail.Visibility == System.Windows.Visibility.Visible)
            {
                this.ViewModel.SendReqQueryLotteryDetail();
            }
        }
        /// <summary>
        /// 点击按钮切换页面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Click(object sender, RoutedEventArgs e)
        {
            // A null sender or one that is not a UserButton leaves the view unchanged.
            UserButton b = sender as UserButton;

            if (b != null)
            {
                // Each branch marks one button, shows its list and hides the other four.
                // OnRefresh, OnExport and the IsVisibleChanged check all read this state, so a new
                // tab needs a branch here and a case in each of them. Hidden keeps the hidden
                // lists' layout space.
                if (object.Equals(b, this.ButtonSubcribeGoodQuery))
                {
                    this.ButtonSubcribeGoodQuery.Marked = true;
                    this.ButtonHisSubscribe.Marked = false;
                    this.ButtonHisDistribution.Marked = false;
                    this.ButtonHisSuccess.Marked = false;
                    this.ButtonLotteryDetail.Marked = false;

                    this.ListViewSubcribeGoodQuery.Visibility = System.Windows.Visibility.Visible;
                    this.ListViewHisSubscribe.Visibility = System.Windows.Visibility.Hidden;
                    this.ListViewHisDistribution.Visibility = System.Windows.Visibility.Hidden;
                    this.ListViewHisSuccess.Visibility = System.Windows.Visibility.Hidden;
                    this.ListViewLotteryDetail.Visibility = System.Windows.Visibility.Hidden;

                    // Clicking the tab that is already open still sends a fresh request.
                    this.ViewModel.SendReqQuerySubscribeInfo();
                }
                else if (object.Equals(b, this.ButtonHisSubscribe))
                {
                    this.ButtonSubcribeGoodQuery.Marked = false;
                    this.ButtonHisSubscribe.Marked = true;
                    this.ButtonHisDistribution.Marked = false;
                    this.ButtonHisSuccess.Marked = false;
                    this.ButtonLotteryDetail.Marked = false;

                    this.ListViewSubcribeGoodQuery.Visibility = System.Windows.Visibility.Hidden;
                    this.ListViewHisSubscribe.Visibility = System.Windows.Visibility.Visible;
                    this.ListViewHisDistribution.Visibility = System.Windows.Visibility.Hidden;
                    this.ListViewHisSuccess.Visibility = System.Windows.Visibility.Hidden;
                    this.ListViewLotteryDetail.Visibility = System.Windows.Visibility.Hidden;

                    this.ViewModel.SendReqSpQuerySubscribe();
                }
                else if (object.Equals(b, this.ButtonHisDistribution))
                {
                    this.ButtonSubcribeGoodQuery.Marked = false;
                    this.ButtonHisSubscribe.Marked = false;
                    this.ButtonHisDistribution.Marked = true;
                    this.ButtonHisSuccess.Marked = false;
                    this.ButtonLotteryDetail.Marked = false;

                    this.ListViewSubcribeGoodQuery.Visibility = System.Windows.Visibility.Hidden;
                    this.ListViewHisSubscribe.Visibility = System.Windows.Visibility.Hidden;
                    this.ListViewHisDistribution.Visibility = System.Windows.Visibility.Visible;
                    this.ListViewHisSuccess.Visibility = System.Windows.Visibility.Hidden;
                    this.ListViewLotteryDetail.Visibility = System.Windows.Visibility.Hidden;

                    this.ViewModel.SendReqSpQuerySubscribeDistribution();
                }
                else if (object.Equals(b, this.ButtonHisSuccess))
                {
                    this.ButtonSubcribeGoodQuery.Marked = false;
                    this.ButtonHisSubscribe.Marked = false;
                    this.ButtonHisDistribution.Marked = false;
                    this.ButtonHisSuccess.Marked = true;
                    this.ButtonLotteryDetail.Marked = false;

                    this.ListViewSubcribeGoodQuery.Visibility = System.Windows.Visibility.Hidden;
                    this.ListViewHisSubscribe.Visibility = System.Windows.Visibility.Hidden;
                    this.ListViewHisDistribution.Visibility = System.Windows.Visibility.Hidden;
                    this.ListViewHisSuccess.Visibility = System.Windows.Visibility.Visible;
                    this.ListViewLotteryDetail.Visibility = System.Windows.Visibility.Hidden;

                    this.ViewModel.SendReqSpQuerySubscribeSuccess();
                }
                else if (object.Equals(b, this.ButtonLotteryDetail))
                {
                    this.ButtonSubcribeGoodQuery.Marked = false;
                    this.ButtonHisSubscribe.Marked = false;
                    this.ButtonHisDistribution.Marked = false;
                    this.ButtonHisSuccess.Marked = false;
                    this.ButtonLotteryDetail.Marked = true;

                    this.ListViewSubcribeGoodQuery.Visibility = System.Windows.Visibility.Hidden;
                    this.ListViewHisSubscribe.Visibility = System.Windows.Visibility.Hidden;
                    this.ListViewHisDistribution.Visibility = System.Windows.Visibility.Hidden;
                    this.ListViewHisSuccess.Visibility = System.Windows.Visibility.Hidden;
                    this.ListViewLotteryDetail.Visibility = System.Windows.Visibility.Visible;

                    this.ViewModel.SendReqQueryLotteryDetail();
                }
               
            }
        }

        /// <summary>
        /// Only the three history lists can be exported. With the first tab or the lottery tab
        /// open, nothing happens and no message is shown.
        /// </summary>
        private void OnExport(object sender, RoutedEventArgs e)
        {
            if (this.ListViewHisSubscribe.Visibility == System.Windows.Visibility.Visible)
            {
                this.OnExportHisSubscribe();
            }
            else if (this.ListViewHisDistribution.Visibility == System.Windows.Visibility.Visible)
            {
                this.OnExportHisDistribution();
            }
            else if (this.ListViewHisSuccess.Visibility == System.Windows.Visibility.Visible)
            {
                this.OnExportHisSuccess();
            }
        }

        //导出历史申购
        void OnExportHisSubscribe()
        {
            // ShowDialog returns a nullable bool. Only true, a confirmed file name, continues;
            // cancelling writes nothing.
            SaveFileDialog dlg = new SaveFileDialog() { FileName = "历史申购", DefaultExt = ".xls", Filter = "Excel Files(*.xls)|*.xls|All Files(*.*)|*.*" };
            bool? result = dlg.ShowDialog();

            if (result == true)
            {
                string filename = dlg.FileName;

                System.Data.DataSet ds = new DataSet("历史申购");
                System.Data.DataTable table = new DataTable("历史申购");

                // Only the first column is given a type, double, so the Index value of each row
                // must convert to a number or Rows.Add throws. The other columns are added without
                // a type, which DataTable treats as string.
                table.Columns.Add("序号");
                table.Columns[0].DataType = typeof(double);
                table.Columns.Add("证券代码");
                table.Columns.Add("申购数量");
                table.Columns.Add("申购金额");
                table.Columns.Add("申购时间");
                table.Columns.Add("发生日期");
                table.Columns.Add("申购价格");

                // The foreach casts each item to HisSubscribeModel and throws if an item has
                // another type. The values are positional and must match the seven columns added
                // above, in that order.
                foreach (HisSubscribeModel his in this.ListViewHisSubscribe.Items)
                {
                    table.Rows.Add(his.Index, his.StockCode, his.SubscribeNum, his.SubscribeMoney, his.SubscribeTime, his.OccurDate, his.SubscribePrice);
                }

                ds.Tables.Add(table);


                // The helper's boolean result alone decides which message box is shown.
                NpoiHelper npoiHelper = new NpoiHelper();

                // The second argument is the sheet name. Here it matches the table name.
                bool toExcel = npoiHelper.CreateExcel2003(filename, "历史申购", ds, 0);

                if (toExcel)
                    System.Windows.MessageBox.Show("已成功保存到" + filename + "!", "操作提示", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Information);
                else
                    System.Windows.MessageBox.Show("保存失败啦！", "操作提示", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);

            }
        }
        //导出历史配号
        void OnExportHisDistribution()
        {
            // Same flow as the history export above, with four columns and
            // HisSubscribeDistributionModel items.
            SaveFileDialog dlg = new SaveFileDialog() { FileName = "历史配号", DefaultExt = ".xls", Filter = "Excel Files(*.xls)|*.xls|All Files(*.*)|*.*" };
            bool? result = dlg.ShowDialog();

            if (result == true)
            {
                string filename = dlg.FileName;

                System.Data.DataSet ds = new DataSet("历史配号");
                System.Data.DataTable table = new DataTable("历史配号");

                table.Columns.Add("序号");
                // The sequence-number column is again the only typed column.
                table.Columns[0].DataType = typeof(double);
                table.Columns.Add("证券代码");
                table.Columns.Add("配号数量");
                table.Columns.Add("配号日期");

                foreach (HisSubscribeDistributionModel his in this.ListViewHisDistribution.Items)
                {
                    // Four values in column order: Index, StockCode, DistributionCount,
                    // DistributionDate.
                    table.Rows.Add(his.Index, his.StockCode, his.DistributionCount, his.DistributionDate);
                }

                ds.Tables.Add(table);


                NpoiHelper npoiHelper = new NpoiHelper();

                bool toExcel = npoiHelper.CreateExcel2003(filename, "历史配号", ds, 0);

                if (toExcel)
                    System.Windows.MessageBox.Show("已成功保存到" + filename + "!", "操作提示", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Information);
                else
                    System.Windows.MessageBox.Show("保存失败啦！", "操作提示", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);

            }
        }
        //导出历史中签
        void OnExportHisSuccess()
        {
            // Same flow again, for the success list, with ten columns.
            SaveFileDialog dlg = new SaveFileDialog() { FileName = "历史中签", DefaultExt = ".xls", Filter = "Excel Files(*.xls)|*.xls|All Files(*.*)|*.*" };
            bool? result = dlg.ShowDialog();

            if (result == true)
            {
                string filename = dlg.FileName;

                System.Data.DataSet ds = new DataSet("历史申购");
                System.Data.DataTable table = new DataTable("历史申购");

                table.Columns.Add("序号");
                table.Columns[0].DataType = typeof(double);
                table.Columns.Add("证券代码");
                table.Columns.Add("申购数量");
                table.Columns.Add("申购金额");
                table.Columns.Add("中签数量");
                table.Columns.Add("中签金额");
                table.Columns.Add("解冻金额");
                table.Columns.Add("中签数量(发生)");
                table.Columns.Add("申购价格");
                table.Columns.Add("摇号日期");

                foreach (HisSubscribeSuccessModel his in this.ListViewHisSuccess.Items)
                {
                    // Ten values matched positionally to the columns above. SuccessNumCount fills
                    // the "中签数量(发生)" column and YaohaoDate fills the last one.
                    table.Rows.Add(his.Index, his.StockCode, his.SubscribeNum, his.SubscribeMoney, his.SuccessNum, his.SuccessMoney, his.UnfreezeMoney, his.SuccessNumCount, his.SubscribePrice, his.YaohaoDate);
                }

                ds.Tables.Add(table);


                NpoiHelper npoiHelper = new NpoiHelper();

                // The sheet is named from this call's second argument.
                bool toExcel = npoiHelper.CreateExcel2003(filename, "历史中签", ds, 0);

                if (toExcel)
                    System.Windows.MessageBox.Show("已成功保存到" + filename + "!", "操作提示", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Information);
                else
                    System.Windows.MessageBox.Show("保存失败啦！", "操作提示", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);

            }
        }

        /// <summary>
        /// 双击可申购可配售,传递到申购新股窗口
        /// </summary>
        private void OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // The issue sent is the row the user picked (SelectedItem), whatever the sort order.
            // SelectedItem is null when nothing is selected, for example after a double-click on
            // the header or on empty space. In that case nothing is sent.
            var goodStock = this.ListViewSubcribeGoodQuery.SelectedItem as SubscribeGoodQuery;
            if (goodStock != null)
            {
                // The row is sent with SubscribeGoodQuery as the message type, so every recipient
                // registered on Messenger.Default for that type receives this same object.
                Messenger.Default.Send<SubscribeGoodQuery>(goodStock);
            }
        }
    }
}
