/*
 * Holds the state of a buy order form (symbol, name, price, quantity, order type, available
 * amounts and three radio flags) and raises a change notification for each bound property. The
 * query commands and the quick-value setters here return null or do nothing and are virtual, so a
 * derived class supplies them; FlashBuy, Refresh-style bindings and the Available setter call into
 * them. FlashBuy copies a pending TradeField into Symbol and Price, runs the asset and
 * buy-available queries, then clears TradeField. Validation goes through the IDataErrorInfo
 * indexer, which checks only Symbol, Price and Quantity.
 */
#region

using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using Ralrorio.Base.Common;
using Ralrorio.Base.Core;
using Ralrorio.Client.ViewModel.Base;
using Ralrorio.Client.ViewModel.Model;
using Ralrorio.Comm;

#endregion

namespace Ralrorio.Client.ViewModel
{
    /// <summary>
    /// 买入 ViewModel
    /// </summary>
    public class OrderBuyViewModel : CommonViewModel, IDataErrorInfo
    {
        #region Fields

        private string _symbol;
        private string _symbolName;
        private double? _price;
        private double? _quantity;
        private string _available;
        private EntrustProp _selectedProp;
        protected readonly object Locker;

        #endregion

        #region Equitable

        private string _moneyAvailable;

        /// <summary>
        /// 可用资金
        /// </summary>
        public string MoneyAvailable
        {
            get
            {
                return _moneyAvailable;
            }
            set
            {
                _moneyAvailable = value;
                RaisePropertyChanged("MoneyAvailable");
            }
        }

        /// <summary>
        /// 可用
        /// </summary>
        public string Available
        {
            get
            {
                return _available;
            }

            set
            {
                // Notifies and recomputes only on a real change, so assigning the same text twice
                // does not rebuild the quick quantities.
                if (_available != value)
                {
                    _available = value;
                    RaisePropertyChanged("Available");
                    //执行计算可买数量功能  
                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        // Empty text gives 0, and "1500.7" parses to 1500.7, then the cast
                        // truncates it to 1500. Text that is not a number makes double.Parse throw
                        // inside the dispatched action.
                        var availableNumber = string.IsNullOrEmpty(_available) ? 0 : (long)(double.Parse(_available));
                        SetQuickNumbers(availableNumber);
                    });
                }
            }
        }

        #endregion

        /// <summary>
        /// 代码
        /// </summary>
        public string Symbol
        {
            get { return _symbol; }
            set
            {
                // The price is cleared before the new symbol is stored, and only when the symbol
                // differs. Setting the same symbol again keeps the price, and callers that need
                // both must set Symbol before Price, as FlashBuy does.
                if (_symbol != value)
                {                    
                    Price = null;//如果该代码已经被修改，则清空价格
                }
                _symbol = value;
                RaisePropertyChanged("Symbol");
            }
        }
        /// <summary>
        /// 当前选择的委托性质
        /// </summary>
        public EntrustProp SelectedProp
        {
            get { return _selectedProp; }
            set { _selectedProp = value; RaisePropertyChanged("SelectedProp"); }
        }
        /// <summary>
        /// 价格
        /// </summary>
        public double? Price
        {
            get { return _price; }
            set
            {
                // Notifies only on a change; null and a number count as different, so clearing a
                // set price still notifies.
                if (_price != value)
                {
                    _price = value;
                    RaisePropertyChanged("Price");
                }
            }
        }

        private string _priceStep;
        /// <summary>
        /// 报价步长价位
        /// </summary>
        public string PriceStep
        {
            get { return _priceStep; }
            set { _priceStep = value; RaisePropertyChanged("PriceStep"); }
        }

        /// <summary>
        /// 数量
        /// </summary>
        public double? Quantity
        {
            get { return _quantity; }
            // Unlike Price, this notifies on every assignment, even of the same value.
            set { _quantity = value; RaisePropertyChanged("Quantity"); }
        }

        public string UniqueId { get; set; }
        /// <summary>
        /// 委托类型
        /// </summary>
        public ObservableCollection<EntrustProp> EntrustProps { get; set; }
        /// <summary>
        /// 快捷价格选择值
        /// </summary>
        public ObservableCollection<QuickPrice> QuickPrices { get; set; }
        /// <summary>
        /// 快捷数量选择值
        /// </summary>
        public ObservableCollection<QuickNumber> QuickNumbers { get; set; }

        /// <summary>
        /// 标的名称
        /// </summary>
        public string SymbolName { get { return _symbolName; } set { _symbolName = value; RaisePropertyChanged("SymbolName"); } }

        /// <summary>
        /// 清除除代码外的所有数据的指令
        /// </summary>
        public ICommand ResetExceptSymbol
        {
            get
            {
                // A new command is built on each get. Symbol is not touched, so the symbol setter
                // never clears Price here. Price and Quantity become 0, not null, so ValidatePrice
                // and ValidateQuantity both pass after a reset. Setting Available to empty also
                // triggers SetQuickNumbers(0) if it held text.
                return new RelayCommand(() =>
                {
                    SymbolName = String.Empty;
                    MoneyAvailable = String.Empty;
                    Available = String.Empty;
                    // Index 0 is the first entry added in the constructor, so the constructor's
                    // order decides the default order type.
                    SelectedProp = EntrustProps[0];
                    Price = 0;
                    
                    PriceStep = String.Empty;
                    Quantity = 0;
                    // LastPrice raises no change notification, so the view is not told about this
                    // reset.
                    LastPrice = 0;

                    Radio1Check = false;
                    Radio2Check = false;
                    Radio3Check = false;
                });
            }
        }
        /// <summary>
        /// 刷新指令
        /// </summary>
        public virtual ICommand Refresh
        {
            get
            {
                // Returns null here; a derived class must override it with a real command before a
                // view executes it.
                return null;
            }
        }

        /// <summary>
        /// Symbol 文本输入完毕指令
        /// </summary>
        public virtual ICommand SymbolInputDone
        {
            get
            {
                // FlashBuy calls Execute on this directly, so an override returning null would
                // throw there.
                return null;
            }
        }

        public OrderBuyViewModel()
        {
            _symbol = String.Empty;
            _symbolName = String.Empty;
            _available = String.Empty;
            Locker = new object();
            // The list order matters because ResetExceptSymbol selects entry 0; the Value strings
            // are passed through as given.
            EntrustProps = new ObservableCollection<EntrustProp>()
                    {
                        new EntrustProp() {Name = CoreResource.GetString("LIMIT_ORDER"), Value = "0"},//限价委托
                        new EntrustProp() {Name = CoreResource.GetString("IMMEDIATE_TRANSACTION_OR_CANCEL"), Value = "3"},//立即成交否则撤销
                        new EntrustProp() {Name = CoreResource.GetString("ALL_TRANSACTION_OR_CANCEL"), Value = "2"}//全部成交否则撤销
                    };
            QuickPrices = new ObservableCollection<QuickPrice>();
            QuickNumbers = new ObservableCollection<QuickNumber>();
        }
        /// <summary>
        /// 一键买入指令
        /// </summary>
        public ICommand FlashBuy
        {
            get
            {
                return new RelayCommand(() =>
                {
                    // TradeField is a nullable struct, so without pending data the command does
                    // nothing.
                    if (TradeField == null) return;
                    // Only buy-direction data changes Symbol and Price; other directions still run
                    // both queries with the current Symbol.
                    if (TradeField.Value.Direction == RalrorioMessageResource.买入委托)
                    {
                        Symbol = TradeField.Value.Symbol;
                        // With no price, it only runs the symbol query and returns, so the asset
                        // and buy-available queries are skipped and TradeField stays set.
                        if (string.IsNullOrEmpty(TradeField.Value.Price))
                        {
                            SymbolInputDone.Execute(null);//对代码 执行一次查询操作
                            return;
                        }
                        double bPrice;
                        // Price text that does not parse leaves Price as it is, which is null if
                        // the symbol assignment above changed the symbol. For example, "12.5" sets
                        // Price to 12.5.
                        if (double.TryParse(TradeField.Value.Price, out bPrice))
                        {
                            Price = bPrice;
                        }
                    }
                    //同时查询，帐户信息和证券信息
                    ReqQueryAsset.Execute(null);
                    // The current Symbol is passed as the command parameter, after any update from
                    // TradeField.
                    ReqBuyAvailable.Execute(Symbol);
                    // Clearing it makes a second FlashBuy with no new data return at the first
                    // check.
                    TradeField = null;
                });
            }
        }

        /// <summary>
        /// 账户信息查询指令
        /// </summary>
        public virtual ICommand ReqQueryAsset
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// 买入可用查询指令
        /// </summary>
        public virtual ICommand ReqBuyAvailable
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// 快速设置 价格  
        /// </summary>
        /// <param name="security"></param>
        public virtual void SetQuickPrices(Security security) { }
        /// <summary>
        /// 快速  设置数量
        /// </summary>
        /// <param name="quantity"></param>
        public virtual void SetQuickNumbers(long quantity) { }


        /// <summary>
        /// The getter always returns null, so it acts as a write-only sink. A picked QuickPrice
        /// copies its Value into Price, and null or other types are ignored.
        /// </summary>
        public object SelectedQuickPrice
        {
            get { return null; }
            set
            {
                if (value != null)
                {
                    var qp = value as QuickPrice;
                    if (qp != null)
                    {
                        Price = qp.Value;
                    }

                }
            }
        }

        /// <summary>
        /// Works like SelectedQuickPrice, copying a picked QuickNumber's Value into Quantity.
        /// </summary>
        public object SelectedQuickNumber
        {
            get { return null; }
            set
            {
                if (value != null)
                {
                    var qp = value as QuickNumber;
                    if (qp != null)
                    {
                        Quantity = qp.Value;
                    }
                }
            }
        }

        /// <summary>
        /// 最新价
        /// </summary>
        public double LastPrice { get; set; }

        /// <summary>
        /// 闪电下单 交易数据
        /// </summary>
        public FlashTradeField? TradeField { get; set; }

        /// <summary>
        /// 数据错误验证
        /// </summary>
        /// <param name="columnName"></param>
        /// <returns></returns>
        public string this[string columnName]
        {
            // Any column name other than the three handled ones throws, so the view must bind
            // validation only on Symbol, Price and Quantity.
            get
            {
                string msg;
                switch (columnName)
                {
                    case "Symbol":
                        msg = ValidateSymbol();
                        break;
                    case "Price":
                        msg = ValidatePrice();
                        break;
                    case "Quantity":
                        msg = ValidateQuantity();
                        break;
                    default:
                        throw new ApplicationException("尝试验证未知的字段");
                }
                // Asks WPF to re-check every command's CanExecute after each validation, so
                // buttons can follow the new error state.
                CommandManager.InvalidateRequerySuggested();
                return msg;
            }
        }

        /// <summary>
        /// Always empty, so there is no object-level error, only per-field ones.
        /// </summary>
        public string Error
        {
            get { return string.Empty; }
        }

        private string ValidateSymbol()
        {
            if (string.IsNullOrEmpty(Symbol))
            {
                return "股票代码不能为空!";
            }
            // Only the length is checked, and it must be exactly 6. For example, "60000" gives the
            // format message, while any six characters, letters included, pass.
            if (Symbol.Length != 6)
            {
                return "股票代码格式错误";
            }
            return string.Empty;
        }

        private string ValidatePrice()
        {
            // Only null is rejected, so 0 or a negative price passes validation.
            if (Price == null)
            {
                return "买入价格不能为空";
            }
            return string.Empty;
        }

        private string ValidateQuantity()
        {
            // As with price, 0 passes; only a missing quantity is an error.
            if (Quantity == null)
            {
                return "买入数量不能为空";

            }
            return string.Empty;
        }

        #region radio
        /// <summary>
        /// The three radio flags are independent booleans. ResetExceptSymbol clears all three, and
        /// nothing in this class keeps them mutually exclusive.
        /// </summary>
        private bool _radio1Check;

        public bool Radio1Check
        {
            get
            {
                return _radio1Check;
            }
            set
            {
                _radio1Check = value;
                RaisePropertyChanged("Radio1Check");
            }
        }

        private bool _radio2Check;

        public bool Radio2Check
        {
            get
            {
                return _radio2Check;
            }
            set
            {
                _radio2Check = value;
                RaisePropertyChanged("Radio2Check");
            }
        }

        private bool _radio3Check;

        public bool Radio3Check
        {
            get
            {
                return _radio3Check;
            }
            set
            {
                _radio3Check = value;
                RaisePropertyChanged("Radio3Check");
            }
        }
        #endregion

        /// <summary>
        /// A plain property with no change notification, like LastPrice.
        /// </summary>
        public double UpPrice { get; set; }
    }
}
