/*
 * Keeps the list of positions for display and turns the user's selection in it into quick buy or
 * sell requests. The rows live in an observable collection of PositionSpModel, wrapped in a
 * ListCollectionView that the view binds to, and a separate StatisticObject holds the summed
 * market value and income. ResSpQueryPosition rebuilds the rows from a result dataset on the UI
 * thread and recomputes those totals. The quick trade commands read the rows flagged IsSelected
 * and pass QuickTrade control messages to MessageCenter, or send a dialog message through the
 * Messenger when nothing is selected. StatisticObject is not created here, so it must be assigned
 * before a successful query result is applied.
 */
using System.Collections.ObjectModel;
using System.Linq;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using Ralrorio.Base.Common;
using Ralrorio.Base.Core;
using Ralrorio.Base.Util;
using Ralrorio.Client.Core;
using Ralrorio.Client.ViewModel.Base;
using Ralrorio.Client.ViewModel.Model;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;

namespace Ralrorio.Client.ViewModel
{
    /// <summary>
    /// This class contains properties that the main View can data bind to.
    /// <para>
    /// Use the <strong>mvvminpc</strong> snippet to add bindable properties to this ViewModel.
    /// </para>
    /// <para>
    /// You can also use Blend to data bind with the tool's support.
    /// </para>
    /// <para>
    /// See http://www.galasoft.ch/mvvm
    /// </para>
    /// </summary>
    public class PositionSpViewModel : CommonViewModel
    {

        #region 私有变量

        /// <summary>
        /// 持仓所有统计数据
        /// </summary>
        private PositionSpModel _StatisticObject;

        /// <summary>
        /// 持仓集合
        /// </summary>
        private ObservableCollection<PositionSpModel> _positionCollection;

        /// <summary>
        /// 持仓视图变量
        /// </summary>
        private ListCollectionView _positionCollectionView;
        #endregion

        #region 公共属性
        /// <summary>
        /// 持仓统计数据
        /// </summary>
        public PositionSpModel StatisticObject{
            get {
                return this._StatisticObject;
            }
            set {
                // No change notification is raised, so bindings already reading StatisticObject
                // keep the old instance if it is replaced.
                this._StatisticObject = value;
            }
        }

        /// <summary>
        /// 持仓集合
        /// </summary>
        public ObservableCollection<PositionSpModel> PositionCollection
        {
            get
            {
                return _positionCollection;
            }
            set
            {
                // Replacing the collection does not rebuild PositionCollectionView, which keeps
                // viewing the collection passed to it in the constructor.
                _positionCollection = value;
            }
        }

        /// <summary>
        /// 持仓展示源泉
        /// </summary>
        public ListCollectionView PositionCollectionView
        {
            get
            {
                return _positionCollectionView;
            }

            set
            {
                _positionCollectionView = value;
                // Raising the change lets bindings pick up a newly assigned view.
                RaisePropertyChanged("PositionCollectionView");
            }
        }
        #endregion

        #region 构造函数
        public PositionSpViewModel()
        {
            _positionCollection = new ObservableCollection<PositionSpModel>();

            // The view wraps the same collection instance, so rows added later in
            // ResSpQueryPosition appear through it; going through the property setter also raises
            // the change notification.
            PositionCollectionView = new ListCollectionView(this.PositionCollection);
        }
        #endregion

        /// <summary>
        /// 请求查询持仓
        /// </summary>
        public ICommand ReqQueryPosition
        {
            get
            {
                // A new RelayCommand is built on every read, and with no CanExecute it is always
                // enabled.
                return new RelayCommand(delegate()
                {
                    // The query is sent with two empty strings as its arguments.
                    CoreComm.Instance().ReqSpQueryPosition("", "");
                });
            }
        }

        /// <summary>
        /// 快速买入
        /// </summary>
        public ICommand QuickBuy
        {
            get
            {
                return new RelayCommand(QuickBuyCommand);
            }
        }

        /// <summary>
        /// 快速买入
        /// </summary>
        private void QuickBuyCommand()
        {
            var message = GetQuickBuyMessage();
            // A null message means no row was selected; GetQuickBuyMessage has already sent the
            // dialog in that case, so nothing more is done here.
            if (message != null)
            {
                MessageCenter.Instance().GotMessage(message);
            }
        }

        /// <summary>
        /// 获取快速买入消息
        /// </summary>
        /// <returns></returns>
        public CtrlMessage GetQuickBuyMessage()
        {
            // Only the first selected row is traded: with three rows selected, one buy message is
            // built for the first of them.
            PositionSpModel[] positions = this.PositionCollection.Where(model => model.IsSelected == true).ToArray();
            if (positions.Length > 0)
            {
                PositionSpModel position = positions.First();
                QuickTradeField field = new QuickTradeField();
                field.Direction = BuyOrSell.Buy;
                field.Symbol = position.Symbol;

                return CtrlMessage.CreateMessage(MessageType.QuickTrade, field);
            }
            else
            {
                // The dialog uses an OK button and the Hand icon, and is sent with this view model
                // as the sender.
                DialogMessage msg = new DialogMessage(
                    "StrSelectTradeType",
                    null)
                {
                    Caption = CoreResource.GetString("StrInformation"),
                    Button = MessageBoxButton.OK,
                    Icon = MessageBoxImage.Hand
                };
                Messenger.Default.Send(msg, this);
                return null;
            }
        }

        /// <summary>
        /// 快速卖出
        /// </summary>
        public ICommand QuickSell
        {
            get
            {
                return new RelayCommand(QuickSellCommand);
            }
        }

        /// <summary>
        /// 快速卖出
        /// </summary>
        private void QuickSellCommand()
        {
            // Unlike GetQuickSellMessage, this sends one sell message per selected row, so three
            // selected rows produce three QuickTrade messages.
            PositionSpModel[] positions = this.PositionCollection.Where(model => model.IsSelected == true).ToArray();
            if (positions.Length > 0)
            {
                foreach (var position in positions)
                {
                    MessageCenter.Instance().GotMessage(
                    CtrlMessage.CreateMessage(MessageType.QuickTrade, new QuickTradeField()
                    {
                        Direction = BuyOrSell.Sell,
                        Symbol = position.Symbol
                    }));
                }
            }
            else
            {
                DialogMessage msg = new DialogMessage(
                    "StrSelectTradeType",
                    null)
                {
                    Caption = CoreResource.GetString("StrInformation"),
                    Button = MessageBoxButton.OK,
                    Icon = MessageBoxImage.Hand
                };
                Messenger.Default.Send(msg, this);
            }
        }

        /// <summary>
        /// 获取快速卖出消息
        /// </summary>
        /// <returns></returns>
        public CtrlMessage GetQuickSellMessage()
        {
            // Like GetQuickBuyMessage, this builds a message for the first selected row only and
            // returns null after sending the dialog when none is selected.
            PositionSpModel[] positions = this.PositionCollection.Where(model => model.IsSelected == true).ToArray();
            if (positions.Length > 0)
            {
                PositionSpModel position = positions.First();
                QuickTradeField field = new QuickTradeField();
                field.Direction = BuyOrSell.Sell;
                field.Symbol = position.Symbol;

                return CtrlMessage.CreateMessage(MessageType.QuickTrade, field);
            }
            else
            {
                DialogMessage msg = new DialogMessage(
                    "StrSelectTradeType",
                    null)
                {
                    Caption = CoreResource.GetString("StrInformation"),
                    Button = MessageBoxButton.OK,
                    Icon = MessageBoxImage.Hand
                };
                Messenger.Default.Send(msg, this);
                return null;
            }
        }


        /// <summary>
        /// 记录是否右键操作的记录
        /// </summary>
        public ICommand HandledTrue
        {
            get
            {
                // Marking the mouse event as handled stops WPF from routing it any further.
                return new RelayCommand<System.Windows.Input.MouseButtonEventArgs>(
                    e => { e.Handled = true; });
            }
        }


        /// <summary>
        /// 查询持仓结果返回
        /// </summary>
        /// <param name="dataset"></param>
        public override void ResSpQueryPosition(WfDataSet dataset)
        {
            // A ReturnCode of 0 means success; any other code only broadcasts the dataset's
            // ErrorInfo and leaves the current rows unchanged.
            if (dataset.ReturnCode == 0)
            {
                // The bound collection must be changed on the UI thread; CheckBeginInvokeOnUI runs
                // the delegate at once when already on that thread and queues it otherwise.
                DispatcherHelper.CheckBeginInvokeOnUI(delegate()
                {
                    // Clearing first makes each result replace the list instead of appending to
                    // it, so repeated queries do not duplicate rows.
                    this.PositionCollection.Clear();
                    dataset.Value.ForEach(dictionary =>
                    {
                        PositionSpModel model = new PositionSpModel(dictionary);
                        this.PositionCollection.Add(model);
                    });

                    // Each row's text value is converted with GetDecimalValue and summed as
                    // decimal, then cast to double for FormatPrice. For example, rows of 100.5 and
                    // 20 sum to 120.5 before formatting, and an empty result sums to 0.
                    string allMarketValue = CommonUtil.FormatPrice((double)this.PositionCollection.Sum(delivery => CommonUtil.GetDecimalValue(delivery.MarketValue)));
                    string allIncomeBalance = CommonUtil.FormatPrice((double)this.PositionCollection.Sum(delivery => CommonUtil.GetDecimalValue(delivery.IncomeBalance)));
                    // StatisticObject must be non-null here, because the totals are written onto
                    // the existing instance.
                    this.StatisticObject.MarketValue = allMarketValue;
                    this.StatisticObject.IncomeBalance = allIncomeBalance;
                });
            }
            else
            {
                // The message is sent without a token, so it reaches every recipient registered
                // for NotificationMessage.
                Messenger.Default.Send(new NotificationMessage(dataset.ErrorInfo));
            }
        }

    }
}
