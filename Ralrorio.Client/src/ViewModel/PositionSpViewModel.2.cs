/*
 * Keeps the on-screen position list and turns row selections into quick-trade requests. A query
 * command asks CoreComm for positions. The reply arrives in ResSpQueryPosition, which refills
 * PositionCollection on the UI thread and writes the summed market value and income into
 * StatisticObject. Buy and sell commands read the rows marked IsSelected. With a selection they
 * hand QuickTrade messages to MessageCenter; without one they send a dialog message through the
 * Messenger, using this view model as the token.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows.Data;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using Ralrorio.Base.Common;
using Ralrorio.Base.Core;
using Ralrorio.Base.Util;
using Ralrorio.Client.Core;
using Ralrorio.Client.ViewModel.Base;
using Ralrorio.Client.ViewModel.Model;

namespace Ralrorio.Client.ViewModel
{
	public class PositionSpViewModel : CommonViewModel
    {
        #region 变量
        /// <summary>
        /// Totals row, whose MarketValue and IncomeBalance are overwritten after each successful
        /// query reply.
        /// </summary>
        private PositionSpModel _statisticObject;
        private ObservableCollection<PositionSpModel> _positionCollection;
        /// <summary>
        /// Wraps _positionCollection, so Clear and Add calls on that collection show up through
        /// this view.
        /// </summary>
        private ListCollectionView _positionCollectionView;
        #endregion

        #region 属性
        public PositionSpModel StatisticObject
        {
            get { return _statisticObject; }
            set { _statisticObject = value; }
        }
        public ObservableCollection<PositionSpModel> PositionCollection
        {
            get { return _positionCollection; }
            set { _positionCollection = value; }
        }

        public ListCollectionView PositionCollectionView
        {
            get { return _positionCollectionView; }
            set
            {
                _positionCollectionView = value;
                RaisePropertyChanged("PositionCollectionViewProperty");
            }
        }
        #endregion

        /// <summary>
        /// The collection must exist before the view is built over it, so these two lines must stay
        /// in this order.
        /// </summary>
        public PositionSpViewModel()
        {
            _positionCollection = new ObservableCollection<PositionSpModel>();
            PositionCollectionView = new ListCollectionView(PositionCollection);
        }

        #region 内部Cmd事件
        public ICommand ReqQueryPosition
        {
            get
            {
                // Each read of the property builds a new RelayCommand with no can-execute check,
                // so the command can always execute.
                return new RelayCommand(() => CoreComm.Instance().ReqSpQueryPosition("", ""));
            }
        }
        /// <summary>
        /// 买入事件
        /// </summary>
        public ICommand QuickBuy
        {
            get { return new RelayCommand(() => { QuickBuyMessage(); }); }
        }
        /// <summary>
        /// 卖出事件
        /// </summary>
        public ICommand QuickSell
        {
            get { return new RelayCommand(() => { QuickSellMessage(); }); }
        }
        /// <summary>
        /// Uses only the first selected row, even when several are selected. When none is selected
        /// it raises the "OrderSelected" dialog and returns null, so callers must check for null.
        /// </summary>
        public CtrlMessage GetQuickBuyMessage()
        {
            var delivery = PositionCollection.Where(model => model.IsSelected).ToArray();
            if (delivery.Length != 0)
            {
                var f = delivery.First();
                return CtrlMessage.CreateMessage(MessageType.QuickTrade, new QuickTradeField()
                {
                    Direction = BuyOrSell.Buy,
                    Symbol = f.Symbol,
                });
            }
            var message = new DialogMessage("OrderSelected", null)
            {
                Caption = CoreResource.GetString("Tip"),
                Button = System.Windows.MessageBoxButton.OK,
                Icon = System.Windows.MessageBoxImage.Hand
            };
            // Only recipients registered with this instance as their token receive the dialog.
            Messenger.Default.Send(message, this);
            return null;
        }
        /// <summary>
        /// Like GetQuickBuyMessage, but with the Sell direction and the "OrderSelectedSell" dialog
        /// key.
        /// </summary>
        public CtrlMessage GetQuickSellMessage()
        {
            var delivery = PositionCollection.Where(model => model.IsSelected).ToArray();
            if (delivery.Length != 0)
            {
                var f = delivery.First();
                return CtrlMessage.CreateMessage(MessageType.QuickTrade, new QuickTradeField()
                {
                    Direction = BuyOrSell.Sell,
                    Symbol = f.Symbol,
                });
            }
            var message = new DialogMessage("OrderSelectedSell", null)
            {
                Caption = CoreResource.GetString("Tip"),
                Button = System.Windows.MessageBoxButton.OK,
                Icon = System.Windows.MessageBoxImage.Hand
            };
            Messenger.Default.Send(message, this);
            return null;
        }
        #endregion

        /// <summary>
        /// 屏蔽滚动tabControl
        /// </summary>
        public ICommand HandledTrue
        {
            // Setting Handled stops the routed mouse event from reaching ancestor elements.
            get { return new RelayCommand<MouseButtonEventArgs>((e) => e.Handled = true); }
        }

        #region 接收服务端事件
        public override void ResSpQueryPosition(WfDataSet dataset)
        {
            // A ReturnCode of 0 is the success case. Any other code sends ErrorInfo as a
            // NotificationMessage and leaves the list unchanged.
            if (dataset.ReturnCode == 0)
            {
                // Collection changes are marshaled to the dispatcher thread that owns the bound
                // view. CheckBeginInvokeOnUI runs the action at once when already on that thread.
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    // Clearing first makes each reply replace the list rather than append to it,
                    // so rows from earlier replies do not pile up.
                    PositionCollection.Clear();
                    dataset.Value.ForEach(AddPosition);

                    // Each row's value is converted to decimal, summed, and cast to double for
                    // FormatPrice. For example, rows converting to 100.5 and 200 give 300.5.
                    var d1 = CommonUtil.FormatPrice((double)PositionCollection.Sum(delivery => CommonUtil.GetDecimalValue(delivery.MarketValue)), null);
                    var d4 = CommonUtil.FormatPrice((double)PositionCollection.Sum(delivery => CommonUtil.GetDecimalValue(delivery.IncomeBalance)), null);

                    StatisticObject.MarketValue = d1;
                    StatisticObject.IncomeBalance = d4;
                });
            }
            else
                Messenger.Default.Send(new NotificationMessage(dataset.ErrorInfo));
        }
        #endregion

        #region 接收客户端事件
        /// <summary>
        /// A null message means nothing was selected and the dialog has already been sent, so
        /// nothing goes to MessageCenter.
        /// </summary>
        private void QuickBuyMessage()
        {
            var message = GetQuickBuyMessage();
            if (message != null)
                MessageCenter.Instance().GotMessage(message);
        }
        private void QuickSellMessage()
        {
            // Unlike GetQuickSellMessage, this sends one sell message per selected row, so three
            // selected rows give three QuickTrade messages.
            var delivery = PositionCollection.Where(model => model.IsSelected).ToArray();
            if (delivery.Length != 0)
            {
                foreach (var m in delivery)
                    MessageCenter.Instance().GotMessage(CtrlMessage.CreateMessage(MessageType.QuickTrade,
                        new QuickTradeField(){Direction = BuyOrSell.Sell, Symbol = m.Symbol}));
            }
            else
            {
                var message = new DialogMessage("OrderSelectedSell", null)
                {
                    Caption = CoreResource.GetString("Tip"),
                    Button = System.Windows.MessageBoxButton.OK,
                    Icon = System.Windows.MessageBoxImage.Hand
                };
                Messenger.Default.Send(message, this);
            }
        }
        #endregion

        #region 内部函数
        /// <summary>
        /// Each row dictionary from the reply becomes one model, added in reply order.
        /// </summary>
        private void AddPosition(Dictionary<string, string> dictionary)
        {
            var vm = new PositionSpModel(dictionary);
            PositionCollection.Add(vm);
        }
        #endregion
    }
}
