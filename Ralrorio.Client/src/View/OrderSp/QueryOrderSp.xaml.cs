/*
 * Hosts a WPF query panel that switches between current-order, order, trade, asset/position,
 * delivery and settlement views, each backed by a view model held in its control's DataContext.
 * The caption buttons go through Click, which marks one button, shows one panel, hides the rest
 * and sends a query through CoreComm. refresh_Click and action_Click instead run view-model
 * commands for whichever panels are visible. Dialog requests from two view models and refresh
 * broadcasts arrive through the MvvmLight messenger and are moved onto the UI thread. Selecting a
 * row broadcasts its symbol, the context menu raises the bubbling QuickTrade event, and the export
 * handlers copy the visible list into DataTables saved as .xls files.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using Microsoft.Win32;
using Ralrorio.Base.API;
using Ralrorio.Base.BaseCtrl;
using Ralrorio.Base.Common;
using Ralrorio.Base.Core;
using Ralrorio.Base.Util;
using Ralrorio.Client.Common;
using Ralrorio.Client.Core;
using Ralrorio.Client.ViewModel.Model;
using Ralrorio.Expression;
using Ralrorio.Expression.Controls;
using Ralrorio.Control;

namespace Ralrorio.Client.View.OrderSp
{
    public partial class QueryOrderSp : CommonQuoteView
    {
        /// <summary>
        /// Defaults to true when nothing sets it; read and written through the NotFloat wrapper
        /// below.
        /// </summary>
        public static readonly DependencyProperty NotFloatProperty =
            DependencyProperty.Register(nameof(NotFloat), typeof(bool), typeof(QueryOrderSp), new FrameworkPropertyMetadata(true));

        /// <summary>
        /// Footer row object shared by reference between the position view model's StatisticObject
        /// and the position list's FooterObj, so whatever the view model writes into it is what the
        /// footer displays, with no further wiring.
        /// </summary>
        private readonly PositionSpModel _statisticObject;
        /// <summary>
        /// Bubbling routed event that carries a QuickTradeField; it is raised by the buy and sell
        /// context-menu handlers, and any ancestor element that adds a handler for it receives the
        /// request.
        /// </summary>
        public static readonly RoutedEvent QuickTradeEvent =
            EventManager.RegisterRoutedEvent(nameof(QuickTrade), RoutingStrategy.Bubble, typeof(QuickTradeDelegate), typeof(QueryOrderSp));

        public QueryOrderSp()
        {
            // Must run first: every named control used in the rest of the constructor is assigned
            // by InitializeComponent.
            InitializeComponent();

            // The preset Symbol text fills the Symbol cell of the footer row.
            _statisticObject = new PositionSpModel
                {
                    Symbol = "手数合计"
                };
            // If the position list's DataContext is not a PositionSpViewModel, only the footer
            // receives the shared object.
            if (listViewPosition.DataContext is Ralrorio.Client.ViewModel.PositionSpViewModel positionViewModel)
                positionViewModel.StatisticObject = _statisticObject;
            listViewPosition.FooterObj = _statisticObject;

            // The starting marks and list visibilities match what the "个股资产" case of Click sets,
            // so the first refresh below queries only the asset and position data.
            buttonPosition.Marked = true;
            listViewCancelOrder.Visibility = Visibility.Hidden;
            listViewOrder.Visibility = Visibility.Hidden;
            listViewTrade.Visibility = Visibility.Hidden;
            listViewDelivery.Visibility = Visibility.Hidden;
            listViewSettle.Visibility = Visibility.Hidden;
            AssetStackPanel.Visibility = Visibility.Visible;
            // refresh_Click never reads its arguments, so null is passed; with only
            // AssetStackPanel visible it runs the asset and position query commands.
            refresh_Click(null, null);

            // Records the client id at construction; the RefreshCurQuerySp handler below compares
            // against it, so this panel ignores refresh broadcasts once a different user is
            // current.
            FundAccount = CoreCache.Instance().CurrentUserInfo["ClientId"];

            // The order view model is passed as the messenger token, so only DialogMessages sent
            // with that same token reach this handler and dialogs meant for other view models are
            // not shown here.
            Messenger.Default.Register<DialogMessage>(this, (listViewOrder.DataContext as Ralrorio.Client.ViewModel.OrderSpViewModel), dlgmsg =>
            {
                // CheckBeginInvokeOnUI runs the lambda at once when already on the UI thread and
                // otherwise queues it on the dispatcher, so messages sent from worker threads can
                // still open windows.
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        // The owner window is looked up when the dialog is shown, not at
                        // registration, so it reflects where the panel is hosted at that moment.
                        Window owner = Window.GetWindow(this);
                        MessageBoxResult result;
                        // Inside a FloatOrderSp window the message box gets that window as owner;
                        // in any other host the overload without an owner is used.
                        if (owner is FloatOrderSp)
                        {
                            result = FXMessageManager.Instance()
                                .Show(dlgmsg.Content, dlgmsg.Caption, dlgmsg.Button, dlgmsg.Icon, MsgDirection.None, owner);
                        }
                        else
                        {
                            result = FXMessageManager.Instance()
                                .Show(dlgmsg.Content, dlgmsg.Caption, dlgmsg.Button, dlgmsg.Icon, MsgDirection.None);
                        }

                        // Passes the button the user pressed back to the sender of the
                        // DialogMessage, so the order view model receives the answer.
                        dlgmsg.ProcessCallback(result);
                    });
            });

            // Same routing for dialogs tokened with the position view model; here the
            // MessageBoxResult is not kept and no callback is invoked.
            Messenger.Default.Register<DialogMessage>(this, (listViewPosition.DataContext as Ralrorio.Client.ViewModel.PositionSpViewModel), dlgmsg =>
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        Window owner = Window.GetWindow(this);
                        if (owner is FloatOrderSp)
                        {
                            FXMessageManager.Instance().Show(dlgmsg.Content, dlgmsg.Caption, dlgmsg.Button, dlgmsg.Icon, MsgDirection.None, owner);
                        }
                        else
                        {
                            FXMessageManager.Instance().Show(dlgmsg.Content, dlgmsg.Caption, dlgmsg.Button, dlgmsg.Icon, MsgDirection.None);
                        }
                    });
            });

            // Registered without a token, so every CtrlMessage reaches this lambda; only
            // RefreshCurQuerySp is acted on.
            Messenger.Default.Register<CtrlMessage>(this, message =>
            {
                if (message.Type == MessageType.RefreshCurQuerySp)
                {
                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        // The client id is read inside the UI-thread lambda, so the comparison
                        // uses the user current when the refresh actually runs, not when the
                        // message arrived.
                        if (FundAccount == CoreCache.Instance().CurrentUserInfo["ClientId"])
                        {
                            refresh_Click(null, null);
                        }
                    });
                }
            });
        }

        public bool NotFloat
        {
            get { return (bool)GetValue(NotFloatProperty); }
            set { SetValue(NotFloatProperty, value); }
        }

        /// <summary>
        /// add and remove go through AddHandler and RemoveHandler, so handlers attach to the routed
        /// event and also receive it when it bubbles from this control.
        /// </summary>
        public event QuickTradeDelegate QuickTrade
        {
            add { AddHandler(QuickTradeEvent, value); }
            remove { RemoveHandler(QuickTradeEvent, value); }
        }
        /// <summary>
        /// The args use this control as source, so a handler higher in the tree can tell which
        /// query panel raised the trade request.
        /// </summary>
        private void RaiseQuickTradeEvent(QuickTradeField field)
        {
            RaiseEvent(new QuickTradeEventArgs(QuickTradeEvent, this)
            {
                Field = field,
            });
        }

        /// <summary>
        /// Independent ifs rather than else-if, so every panel that is visible gets its query
        /// command run; the ?. skips a panel whose DataContext is not the expected view model type.
        /// </summary>
        private void refresh_Click(object sender, RoutedEventArgs e)
        {
            if (listViewCancelOrder.Visibility == Visibility.Visible)
            {
                (listViewCancelOrder.DataContext as Ralrorio.Client.ViewModel.OrderSpViewModel)?.ReqQueryCancelOrder.Execute(null);
            }
            if (listViewOrder.Visibility == Visibility.Visible)
            {
                (listViewOrder.DataContext as Ralrorio.Client.ViewModel.OrderSpViewModel)?.ReqQueryOrder.Execute(null);
            }
            if (listViewTrade.Visibility == Visibility.Visible)
            {
                (listViewTrade.DataContext as Ralrorio.Client.ViewModel.TradeSpViewModel)?.ReqQueryTrade.Execute(null);
            }
            // Asset and position data share this panel, so both query commands run together.
            if (AssetStackPanel.Visibility == Visibility.Visible)
            {
                (AssetStackPanel.DataContext as Ralrorio.Client.ViewModel.AssetSpViewModel)?.ReqQueryAsset.Execute(null);
                (listViewPosition.DataContext as Ralrorio.Client.ViewModel.PositionSpViewModel)?.ReqQueryPosition.Execute(null);
            }
            if (listViewDelivery.Visibility == Visibility.Visible)
            {
                (listViewDelivery.DataContext as Ralrorio.Client.ViewModel.CurrDeliveryViewModel)?.ReqQueryDelivery.Execute(null);
            }
            if (listViewSettle.Visibility == Visibility.Visible)
            {
                (listViewSettle.DataContext as Ralrorio.Client.ViewModel.TodaySettleViewModel)?.ReqTodaySettle.Execute(null);
            }
        }

        /// <summary>
        /// The else-if gives the cancel-order list priority; when neither order list is visible
        /// nothing runs, matching Click, which shows the action button only for those two views.
        /// </summary>
        private void action_Click(object sender, RoutedEventArgs e)
        {
            if (listViewCancelOrder.Visibility == Visibility.Visible)
            {
                (listViewCancelOrder.DataContext as Ralrorio.Client.ViewModel.OrderSpViewModel)?.ReqOrderActionInCancelOrder.Execute(null);
            }
            else if (listViewOrder.Visibility == Visibility.Visible)
            {
                (listViewOrder.DataContext as Ralrorio.Client.ViewModel.OrderSpViewModel)?.ReqOrderActionInOrder.Execute(null);
            }
        }

        /// <summary>
        /// Shared by the caption buttons and dispatched on the button's Content text, so captions
        /// in XAML must match these strings exactly; an unmatched caption does nothing. Each view
        /// case sets all six marks and every panel's visibility, so exactly one button is marked
        /// and one panel shown whatever the previous state; adding a view means adding lines to
        /// every case.
        /// </summary>
        private void Click(object sender, RoutedEventArgs e)
        {
            if (sender is UserButton userButton)
            {
                var name = (string)userButton.Content;
                switch (name)
                {
                    case "当前委托":
                        {
                            buttonAction.Marked = true;
                            buttonOrder.Marked = false;
                            buttonTrade.Marked = false;
                            buttonPosition.Marked = false;
                            buttonDelivery.Marked = false;
                            buttonSettle.Marked = false;
                            listViewCancelOrder.Visibility = Visibility.Visible;
                            listViewOrder.Visibility = Visibility.Hidden;
                            listViewTrade.Visibility = Visibility.Hidden;
                            listViewDelivery.Visibility = Visibility.Hidden;
                            listViewSettle.Visibility = Visibility.Hidden;
                            AssetStackPanel.Visibility = Visibility.Hidden;
                            // The sum-type selectors are Collapsed and take no layout space, while
                            // the lists are Hidden and keep their slot.
                            TradeSumType.Visibility = Visibility.Collapsed;
                            DeliverySumType.Visibility = Visibility.Collapsed;
                            action.Visibility = Visibility.Visible;
                            refresh.IsEnabled = true;
                            // Queries from here go straight to CoreComm with an empty string
                            // argument, whereas refresh_Click goes through the view-model
                            // commands.
                            CoreComm.Instance().ReqSpQueryCancelOrder("");
                            break;
                        }
                    case "历史委托":
                        {
                            buttonAction.Marked = false;
                            buttonOrder.Marked = true;
                            buttonTrade.Marked = false;
                            buttonPosition.Marked = false;
                            buttonDelivery.Marked = false;
                            buttonSettle.Marked = false;
                            listViewCancelOrder.Visibility = Visibility.Hidden;
                            listViewOrder.Visibility = Visibility.Visible;
                            listViewTrade.Visibility = Visibility.Hidden;
                            listViewDelivery.Visibility = Visibility.Hidden;
                            listViewSettle.Visibility = Visibility.Hidden;
                            AssetStackPanel.Visibility = Visibility.Hidden;
                            TradeSumType.Visibility = Visibility.Collapsed;
                            DeliverySumType.Visibility = Visibility.Collapsed;
                            // The action button is shown only with the two order lists, which are
                            // the only two lists action_Click handles.
                            action.Visibility = Visibility.Visible;
                            refresh.IsEnabled = true;
                            CoreComm.Instance().ReqSpQueryOrder("");
                            break;
                        }
                    case "当日成交":
                        {
                            buttonAction.Marked = false;
                            buttonOrder.Marked = false;
                            buttonTrade.Marked = true;
                            buttonPosition.Marked = false;
                            buttonDelivery.Marked = false;
                            buttonSettle.Marked = false;
                            listViewCancelOrder.Visibility = Visibility.Hidden;
                            listViewOrder.Visibility = Visibility.Hidden;
                            listViewTrade.Visibility = Visibility.Visible;
                            listViewDelivery.Visibility = Visibility.Hidden;
                            listViewSettle.Visibility = Visibility.Hidden;
                            AssetStackPanel.Visibility = Visibility.Hidden;
                            // The trade view is the only one showing TradeSumType; its selection
                            // reaches the view model through OnTradeSumTypeSelectionChanged.
                            TradeSumType.Visibility = Visibility.Visible;
                            DeliverySumType.Visibility = Visibility.Collapsed;
                            action.Visibility = Visibility.Collapsed;
                            refresh.IsEnabled = true;
                            CoreComm.Instance().ReqSpQueryTrade("");
                            break;
                        }
                    case "个股资产":
                        {
                            buttonAction.Marked = false;
                            buttonOrder.Marked = false;
                            buttonTrade.Marked = false;
                            buttonPosition.Marked = true;
                            buttonDelivery.Marked = false;
                            buttonSettle.Marked = false;
                            listViewCancelOrder.Visibility = Visibility.Hidden;
                            listViewOrder.Visibility = Visibility.Hidden;
                            listViewTrade.Visibility = Visibility.Hidden;
                            listViewDelivery.Visibility = Visibility.Hidden;
                            listViewSettle.Visibility = Visibility.Hidden;
                            AssetStackPanel.Visibility = Visibility.Visible;
                            TradeSumType.Visibility = Visibility.Collapsed;
                            DeliverySumType.Visibility = Visibility.Collapsed;
                            action.Visibility = Visibility.Collapsed;
                            refresh.IsEnabled = true;
                            CoreComm.Instance().ReqSpQueryAsset("");
                            // Unlike the other queries, the position query also passes UniqueId.
                            CoreComm.Instance().ReqSpQueryPosition("", UniqueId);
                            break;
                        }
                    case "资金流水":
                        {
                            buttonAction.Marked = false;
                            buttonOrder.Marked = false;
                            buttonTrade.Marked = false;
                            buttonPosition.Marked = false;
                            buttonDelivery.Marked = true;
                            buttonSettle.Marked = false;
                            listViewCancelOrder.Visibility = Visibility.Hidden;
                            listViewOrder.Visibility = Visibility.Hidden;
                            listViewTrade.Visibility = Visibility.Hidden;
                            listViewDelivery.Visibility = Visibility.Visible;
                            listViewSettle.Visibility = Visibility.Hidden;
                            AssetStackPanel.Visibility = Visibility.Hidden;
                            TradeSumType.Visibility = Visibility.Collapsed;
                            // The delivery view is the only one showing DeliverySumType, handled
                            // by OnDeliverySumTypeSelectionChanged.
                            DeliverySumType.Visibility = Visibility.Visible;
                            action.Visibility = Visibility.Collapsed;
                            refresh.IsEnabled = true;
                            CoreComm.Instance().ReqQueryDelivery("");
                            break;
                        }
                    case "当日结算":
                        {
                            // This case changes no marks or visibilities: it opens a modeless
                            // SettleWindow owned by this control's window, so the current panel
                            // stays as it was and listViewSettle is never made visible by Click.
                            Window SettleWindow = new SettleWindow {Owner = Window.GetWindow(this)};
                            SettleWindow.Show();
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Close, minimize and maximize only post a CtrlMessage to MessageCenter; the window change
        /// itself is done by whatever code handles those message types.
        /// </summary>
        private void buttonClose_Click(object sender, RoutedEventArgs e)
        {
            MessageCenter.Instance().GotMessage(CtrlMessage.CreateMessage(MessageType.CloseTrade, null));
        }

        private void buttonMinimize_Click(object sender, RoutedEventArgs e)
        {
            MessageCenter.Instance().GotMessage(CtrlMessage.CreateMessage(MessageType.CollapseTrade, null));
        }

        private void buttonMaximize_Click(object sender, RoutedEventArgs e)
        {
            MessageCenter.Instance().GotMessage(CtrlMessage.CreateMessage(MessageType.MaximizeTrade, null));
        }

        /// <summary>
        /// Acts only while the position list's Visibility is Visible; the view model builds the
        /// message, a null result means there is nothing to trade and no event is raised, and its
        /// Data must be a QuickTradeField for the cast to succeed.
        /// </summary>
        private void MenuItem_Buy_Click(object sender, RoutedEventArgs e)
        {
            if (listViewPosition.Visibility == Visibility.Visible)
            {
                if (listViewPosition.DataContext is Ralrorio.Client.ViewModel.PositionSpViewModel positionSpViewModel)
                {
                    CtrlMessage message = positionSpViewModel.GetQuickBuyMessage();
                    if (message != null)
                    {
                        RaiseQuickTradeEvent((QuickTradeField)message.Data);
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors the buy handler but asks the view model for the sell message.
        /// </summary>
        private void MenuItem_Sell_Click(object sender, RoutedEventArgs e)
        {
            if (listViewPosition.Visibility == Visibility.Visible)
            {
                if (listViewPosition.DataContext is Ralrorio.Client.ViewModel.PositionSpViewModel positionSpViewModel)
                {
                    CtrlMessage message = positionSpViewModel.GetQuickSellMessage();
                    if (message != null)
                    {
                        RaiseQuickTradeEvent((QuickTradeField)message.Data);
                    }
                }
            }
        }

        /// <summary>
        /// The first visible list in this order decides the export; with the delivery or settlement
        /// view shown no branch matches and nothing is exported.
        /// </summary>
        private void OnExport(object sender, RoutedEventArgs e)
        {
            if (listViewCancelOrder.Visibility == Visibility.Visible)
            {
                OnExportwCancelOrder();
            }
            else if (listViewOrder.Visibility == Visibility.Visible)
            {
                OnExportwOrder();
            }
            else if (listViewTrade.Visibility == Visibility.Visible)
            {
                OnExportwTrade();
            }
            else if (AssetStackPanel.Visibility == Visibility.Visible)
            {
                OnExportwAsset();
            }
        }

        private void OnExportwCancelOrder()
        {
            // These names become the DataTable column headers, and their order must match the
            // argument order of Rows.Add below.
            string[] listViewCancelOrder_DisplayMemberBinding =
            {
                "Symbol",
                "Name",
                "EntrustBs",
                "EntrustAmount",
                "EntrustPrice",
                "BusinessAmount",
                "BusinessPrice",
                "EntrustStatus",
                "EntrustProp",
                "EntrustTime",
                "EntrustNo"
            };
            // Only a suggested name; DefaultExt is appended when the user types a name without an
            // extension, and a cancelled dialog skips the whole export.
            var saveFileDialog = new SaveFileDialog
                {
                    FileName = "QryCurDayOrders",
                    DefaultExt = ".xls",
                    Filter = "Excel 2003及以下 (*.xls)|*.xls"
                };

            // Show save file dialog box
            bool? result = saveFileDialog.ShowDialog();
            // Process save file dialog box results
            if (result == true)
            {
                // Save document
                string fileName = saveFileDialog.FileName;
                // The DataSet wraps the single table handed to CreateExcel2003.
                var ds = new DataSet("mydata");

                DataTable tb = new DataTable("sheet1"); //创建数据表
                // Columns.Add with a name creates string columns, and DataType is changed here,
                // before any row exists, because a DataColumn rejects a DataType change once the
                // table holds data.
                for (int i = 0; i < listViewCancelOrder_DisplayMemberBinding.Length; i++)
                {
                    tb.Columns.Add(listViewCancelOrder_DisplayMemberBinding[i]);
                    // Indexes 3, 4, 5 and 6 are EntrustAmount, EntrustPrice, BusinessAmount and
                    // BusinessPrice, so those four cells are written as numbers and the other
                    // seven stay text; reordering the name array moves which columns these indexes
                    // hit.
                    if (i == 3 || i == 4 || i == 5 || i == 6)
                        tb.Columns[i].DataType = typeof(double);
                }

                // Items is the list's current view, so rows are exported in the on-screen order;
                // each value is converted to its column's type as the row is added.
                foreach (OrderSpModel item in listViewCancelOrder.Items)
                {
                    tb.Rows.Add(item.Symbol, item.Name, item.EntrustBs, item.EntrustAmount, item.EntrustPrice,
                    item.BusinessAmount, item.BusinessPrice, item.EntrustStatus, item.EntrustProp, item.EntrustTime,
                    item.EntrustNo);
                }

                ds.Tables.Add(tb);

                NpoiHelper ncel = new NpoiHelper();
                // A true result shows the saved path and a false one a generic failure box; both
                // use the plain WPF MessageBox rather than FXMessageManager.
                if (ncel.CreateExcel2003(fileName, "QryCurDayOrders", ds, 0))
                {
                    MessageBox.Show("成功！" + fileName+ "请在原目录查看","提示",System.Windows.MessageBoxButton.OK,System.Windows.MessageBoxImage.Asterisk);
                }
                else
                {
                    MessageBox.Show("失败！", "提示", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
                }
            }
        }

        private void OnExportwOrder()
        {
            // Same eleven columns and typed indexes as the current-order export; only the source
            // list and the default file and sheet names differ.
            string[] listViewOrder_DisplayMemberBinding =
            {
                "Symbol",
                "Name",
                "EntrustBs",
                "EntrustAmount",
                "EntrustPrice",
                "BusinessAmount",
                "BusinessPrice",
                "EntrustStatus",
                "EntrustProp",
                "EntrustTime",
                "EntrustNo"
            };
            var saveFileDialog = new SaveFileDialog
            {
                FileName = "QryWithinOneMthOrders",
                DefaultExt = ".xls",
                Filter = "Excel 2003及以下 (*.xls)|*.xls"
            };

            // Show save file dialog box
            bool? result = saveFileDialog.ShowDialog();
            // Process save file dialog box results
            if (result == true)
            {
                // Save document
                string fileName = saveFileDialog.FileName;
                var ds = new DataSet("mydata");

                DataTable tb1 = new DataTable("sheet1"); //创建数据表
                for (int i = 0; i < listViewOrder_DisplayMemberBinding.Length; i++)
                {
                    tb1.Columns.Add(listViewOrder_DisplayMemberBinding[i]);
                    // As in the current-order export, indexes 3 to 6 cover the amount and price
                    // columns.
                    if (i == 3 || i == 4 || i == 5 || i == 6)
                        tb1.Columns[i].DataType = typeof(double);
                }

                foreach (OrderSpModel item in listViewOrder.Items)
                {
                    tb1.Rows.Add(item.Symbol, item.Name, item.EntrustBs, item.EntrustAmount, item.EntrustPrice,
                    item.BusinessAmount, item.BusinessPrice, item.EntrustStatus, item.EntrustProp, item.EntrustTime,
                    item.EntrustNo);
                }

                ds.Tables.Add(tb1);

                NpoiHelper ncel = new NpoiHelper();
                if (ncel.CreateExcel2003(fileName, "QryWithinOneMthOrders", ds, 0))
                {
                    MessageBox.Show("成功！" + fileName + "请在原目录查看", "提示", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
                }
                else
                {
                    MessageBox.Show("失败！", "提示", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
                }
            }
        }

        private void OnExportwTrade()
        {
            // Nine columns here: EntrustBs sits at index 2, so the business fields start at index
            // 3.
            string[] listViewTrade_DisplayMemberBinding =
            {
                "Symbol",
                "Name",
                "EntrustBs",
                "BusinessAmount",
                "BusinessPrice",
                "BusinessBalance",
                "EntrustProp",
                "BusinessTime",
                "BusinessNo"
            };
            var saveFileDialog = new SaveFileDialog
            {
                FileName = "QryCurDayBusiness",
                DefaultExt = ".xls",
                Filter = "Excel 2003及以下 (*.xls)|*.xls"
            };

            // Show save file dialog box
            bool? result = saveFileDialog.ShowDialog();
            // Process save file dialog box results
            if (result == true)
            {
                // Save document
                string fileName = saveFileDialog.FileName;
                var ds = new DataSet("mydata");

                DataTable tb2 = new DataTable("sheet1"); //创建数据表
                for (int i = 0; i < listViewTrade_DisplayMemberBinding.Length; i++)
                {
                    tb2.Columns.Add(listViewTrade_DisplayMemberBinding[i]);
                    // Indexes 3, 4 and 5 are BusinessAmount, BusinessPrice and BusinessBalance;
                    // the property, time and number columns stay text.
                    if (i == 3 || i == 4 || i == 5)
                        tb2.Columns[i].DataType = typeof(double);
                }

                foreach (TradeSpModel item in listViewTrade.Items)
                {
                    tb2.Rows.Add(item.Symbol, item.Name, item.EntrustBs,
                    item.BusinessAmount, item.BusinessPrice, item.BusinessBalance,
                    item.EntrustProp, item.BusinessTime, item.BusinessNo);
                }

                ds.Tables.Add(tb2);

                NpoiHelper ncel = new NpoiHelper();
                if (ncel.CreateExcel2003(fileName, "QryCurDayBusiness", ds, 0))
                {
                    MessageBox.Show("成功！" + fileName + "请在原目录查看", "提示", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
                }
                else
                {
                    MessageBox.Show("失败！", "提示", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
                }
            }
        }

        /// <summary>
        /// Runs only when AssetStackPanel's DataContext is an AssetSpViewModel, and writes two
        /// sheets: asset totals first, positions second.
        /// </summary>
        private void OnExportwAsset()
        {
            if (AssetStackPanel.DataContext is Ralrorio.Client.ViewModel.AssetSpViewModel sViewModel)
            {
                string[] listViewAsset_DisplayMemberBinding =
                {
                    "CurrentBalance",
                    "EnableBalance",
                    "FetchBalance",
                    "AssetBalance",
                    "MarketValue",
                    "FrozenBalance",
                };
                string[] listViewPosition_DisplayMemberBinding =
                {
                    "Symbol",
                    "Name",
                    "CurrentAmount", 
                    "EnableAmount",
                    "FrozenAmount", 
                    "CostPrice", 
                    "LastPrice",
                    "MarketValue", 
                    "IncomeBalance", 
                    "IncomePercent",
                };

                var saveFileDialog = new SaveFileDialog
                {
                    FileName = "AssetPosition",
                    DefaultExt = ".xls",
                    Filter = "Excel 2003及以下 (*.xls)|*.xls"
                };

                // Show save file dialog box
                bool? result = saveFileDialog.ShowDialog();

                // Allocated before the dialog result is checked; when the user cancels it is left
                // unused.
                DataTable[] tableArray = new DataTable[2];
                // Process save file dialog box results
                if (result == true)
                {
                    // Save document
                    string fileName = saveFileDialog.FileName;

                    //资产
                    DataTable tb = new DataTable("sheet1"); //创建数据表
                    // Every asset column is typed double, so all six values pass through
                    // CommonUtil.CheckDoubleString before being added.
                    for (int i = 0; i < listViewAsset_DisplayMemberBinding.Length; i++)
                    {
                        tb.Columns.Add(listViewAsset_DisplayMemberBinding[i]);
                        tb.Columns[i].DataType = typeof(double);
                    }

                    // Asset rows come from the view model's AssetCollection, not from a list's
                    // Items.
                    foreach (AssetSpModel item in sViewModel.AssetCollection)
                    {
                        tb.Rows.Add(CommonUtil.CheckDoubleString(item.CurrentBalance),
                            CommonUtil.CheckDoubleString(item.EnableBalance), CommonUtil.CheckDoubleString(item.FetchBalance), CommonUtil.CheckDoubleString(item.AssetBalance),
                            CommonUtil.CheckDoubleString(item.MarketValue), CommonUtil.CheckDoubleString(item.FrozenBalance));
                    }

                    tableArray[0] = tb;

                    //持仓
                    DataTable tb1 = new DataTable("sheet2"); //创建数据表
                    for (int j = 0; j < listViewPosition_DisplayMemberBinding.Length; j++)
                    {
                        tb1.Columns.Add(listViewPosition_DisplayMemberBinding[j]);
                        // Indexes 2 to 8 cover CurrentAmount through IncomeBalance; Symbol and
                        // Name at 0 and 1 and IncomePercent at 9 stay text, and IncomePercent is
                        // added as it stands.
                        if (j == 2 || j == 3 || j == 4 || j == 5 || j == 6 || j == 7 || j == 8)
                            tb1.Columns[j].DataType = typeof(double);
                    }

                    foreach (PositionSpModel item in listViewPosition.Items)
                    {
                        tb1.Rows.Add(item.Symbol, item.Name,
                            CommonUtil.CheckDoubleString(item.CurrentAmount), CommonUtil.CheckDoubleString(item.EnableAmount), CommonUtil.CheckDoubleString(item.FrozenAmount),
                            CommonUtil.CheckDoubleString(item.CostPrice),
                            CommonUtil.CheckDoubleString(item.LastPrice), CommonUtil.CheckDoubleString(item.MarketValue), CommonUtil.CheckDoubleString(item.IncomeBalance),
                            item.IncomePercent);
                    }

                    tableArray[1] = tb1;

                    NpoiHelper ncel = new NpoiHelper();
                    // ExportMoreSheet receives both tables in array order, asset first and
                    // position second.
                    if (ncel.ExportMoreSheet(tableArray, fileName))
                    {
                        MessageBox.Show("成功！" + fileName + "请在原目录查看", "提示", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
                    }
                    else
                    {
                        MessageBox.Show("失败！", "提示", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
                    }
                }
            }
        }

        /// <summary>
        /// One handler for all lists; the sender picks the branch, the type pattern skips a cleared
        /// selection, and each match broadcasts ForwardTrend with the row's symbol. listViewSettle
        /// has no branch.
        /// </summary>
        private void ListView_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender == listViewCancelOrder)
            {
                if (listViewCancelOrder.SelectedItem is OrderSpModel model)
                {
                    MessageCenter.Instance().GotMessage(CtrlMessage.CreateMessage(MessageType.ForwardTrend, new SymbolField { Symbol = model.Symbol }));
                }
            }
            else if (sender == listViewOrder)
            {
                if (listViewOrder.SelectedItem is OrderSpModel model)
                {
                    MessageCenter.Instance().GotMessage(CtrlMessage.CreateMessage(MessageType.ForwardTrend, new SymbolField { Symbol = model.Symbol }));
                }
            }
            else if (sender == listViewTrade)
            {
                if (listViewTrade.SelectedItem is TradeSpModel model)
                {
                    MessageCenter.Instance().GotMessage(CtrlMessage.CreateMessage(MessageType.ForwardTrend, new SymbolField { Symbol = model.Symbol }));
                }
            }
            else if (sender == listViewPosition)
            {
                if (listViewPosition.SelectedItem is PositionSpModel model)
                {
                    MessageCenter.Instance().GotMessage(CtrlMessage.CreateMessage(MessageType.ForwardTrend, new SymbolField { Symbol = model.Symbol }));
                }
            }
            else if (sender == listViewDelivery)
            {
                if (listViewDelivery.SelectedItem is CurrDeliveryModel model)
                {
                    // Delivery rows carry their code in StockCode rather than Symbol.
                    MessageCenter.Instance().GotMessage(CtrlMessage.CreateMessage(MessageType.ForwardTrend, new SymbolField { Symbol = model.StockCode }));
                }
            }
        }

        /// <summary>
        /// Passes the raw combo box index; the ?. lets the call do nothing if the list or its
        /// DataContext is not yet set when the event fires, as can happen during
        /// InitializeComponent.
        /// </summary>
        private void OnTradeSumTypeSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            (listViewTrade?.DataContext as Ralrorio.Client.ViewModel.TradeSpViewModel)?.OnTypeSelectIndex(TradeSumType.SelectedIndex);
        }

        /// <summary>
        /// Same forwarding for the delivery view's sum-type index.
        /// </summary>
        private void OnDeliverySumTypeSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            (listViewDelivery?.DataContext as Ralrorio.Client.ViewModel.CurrDeliveryViewModel)?.OnTypeSelectIndex(DeliverySumType.SelectedIndex);
        }
    }
}
