/*
 * Backs a sell-order entry form. It holds the symbol, price, quantity, order type and three radio
 * flags, checks symbol, price and quantity through IDataErrorInfo, and offers quick-pick price and
 * quantity lists. In this class the SymbolInputDone, ReqSellAvailable and OrderInsert commands
 * return null and the quick-list fill methods do nothing, so the real work must come from
 * overrides. Setting Available schedules a quantity-list refresh on the UI thread. FlashSell takes
 * a pending TradeField, copies its symbol and price into the form, requests the sellable amount
 * and then clears the field.
 */
using System;
using System.Text;
using System.ComponentModel;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System.Collections.ObjectModel;
using Ralrorio.Client.ViewModel.Model;
using Ralrorio.Base.Core;
using Ralrorio.Base.Common;
using GalaSoft.MvvmLight.Threading;
using System.Windows.Input;
using Ralrorio.Client.ViewModel.Base;

namespace Ralrorio.Client.ViewModel
{
    public class OrderSellViewModel : CommonViewModel, IDataErrorInfo
    {
        #region  字段

        private string _symbol;
        private string _symbolName;
        private double? _price;
        private double? _quantity;
        private string _available;
        private EntrustProp _selectedProp;
        private bool _radio1Check;
        private bool _radio2Check;
        private bool _radio3Check;
        private string _priceStep;

        #endregion

        #region  属性

        /// <summary>
        /// Changing to a different symbol clears Price before the new symbol is stored, so a price
        /// from the old symbol never carries over. That clear also saves the old price in
        /// LastPrice. Setting the same symbol again keeps the price.
        /// </summary>
        public string Symbol
        {
            get { return _symbol; }
            set
            {
                //as 055  在值改变的地方可以专门清除
                if (_symbol != value)
                {
                    Price = null;
                }
                _symbol = value;
                RaisePropertyChanged("Symbol");
            }
        }

        public EntrustProp SelectedProp
        {
            get { return _selectedProp; }
            set
            {
                _selectedProp = value;
                RaisePropertyChanged("SelectedProp");
            }
        }

        /// <summary>
        /// Only a real change is stored and announced, since null compared with null counts as
        /// equal. The outgoing value is saved only when it is non-null: 10.5 then 11 gives
        /// LastPrice 10.5, while null then 5 leaves LastPrice unchanged.
        /// </summary>
        public double? Price
        {
            get { return _price; }
            set
            {
                if (_price != value)
                {
                    if (_price.HasValue)
                        LastPrice = _price.Value;
                    _price = value;
                    RaisePropertyChanged("Price");
                }
            }
        }

        public string PriceStep
        {
            get { return _priceStep; }
            set
            {
                _priceStep = value;
                RaisePropertyChanged("PriceStep");
            }
        }

        public double? Quantity
        {
            get { return _quantity; }
            set
            {
                _quantity = value;
                RaisePropertyChanged("Quantity");
            }
        }

        #region 资金账户ID
        private string _uniqueId;

        /// <summary>
        /// No change notification is raised, so bound views are not told when this value is
        /// replaced.
        /// </summary>
        public string UniqueId
        {
            get { return _uniqueId; }
            set { _uniqueId = value; }
        }
        #endregion
        #region 委托属性下拉框
        private ObservableCollection<EntrustProp> _entrustProps;

        public ObservableCollection<EntrustProp> EntrustProps
        {
            get { return _entrustProps; }
            set { _entrustProps = value; }
        }
        #endregion

        private ObservableCollection<QuickPrice> _quickPrices;
        public ObservableCollection<QuickPrice> QuickPrices
        {
            get { return _quickPrices; }
            set { _quickPrices = value; }
        }

        private ObservableCollection<QuickNumber> _quickNumbers;
        public ObservableCollection<QuickNumber> QuickNumbers
        {
            get { return _quickNumbers; }
            set { _quickNumbers = value; }
        }

        public string SymbolName
        {
            get { return _symbolName; }
            set
            {
                _symbolName = value;
                RaisePropertyChanged("SymbolName");
            }
        }

        /// <summary>
        /// A change to this value rebuilds the quantity quick list. The rebuild is queued on the UI
        /// thread because the list is bound collection data.
        /// </summary>
        public string Available
        {
            get { return _available; }
            set
            {
                if (_available != value)
                {
                    _available = value;
                    RaisePropertyChanged("Available");
                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        // The text is parsed as a double and cut toward zero. For example "300"
                        // gives 300, "12.7" gives 12, and an empty or null string gives 0.
                        long quantity = string.IsNullOrEmpty(_available)
                            ? 0
                            : (long)double.Parse(_available);
                        SetQuickNumbers(quantity);
                    });
                }
            }
        }

        /// <summary>
        /// The getter always returns null, so the list selection is never held. Picking a
        /// QuickPrice only copies its Value into Price. Null and other types are ignored.
        /// </summary>
        public object SelectedQuickPrice
        {
            get
            {
                return null;
            }
            set
            {
                if (value != null)
                {
                    QuickPrice quickPrice = value as QuickPrice;
                    if (quickPrice != null)
                    {
                        Price = quickPrice.Value;
                    }
                }
            }
        }

        /// <summary>
        /// This works like SelectedQuickPrice. A picked QuickNumber's Value is converted to double
        /// and written to Quantity.
        /// </summary>
        public object SelectedQuickNumber
        {
            get
            {
                return null;
            }
            set
            {
                if (value != null)
                {
                    QuickNumber quickNumber = value as QuickNumber;
                    if (quickNumber != null)
                    {
                        Quantity = (double)(quickNumber.Value);
                    }
                }
            }
        }

        #region 最近成交价格
        /// <summary>
        /// Holds the last non-null price before the most recent change. It is written only by the
        /// Price setter.
        /// </summary>
        public double LastPrice { get; private set; }
        #endregion

        #region 快速买卖
        /// <summary>
        /// A pending quick trade. FlashSell reads it and clears it.
        /// </summary>
        public FlashTradeField? TradeField { get; set; }

        #endregion

        #region Radio1
        public bool Radio1Check
        {
            get { return _radio1Check; }
            set
            {
                _radio1Check = value;
                RaisePropertyChanged("Radio1Check");
            }
        }
        #endregion
        #region Radio2
        public bool Radio2Check
        {
            get { return _radio2Check; }
            set
            {
                _radio2Check = value;
                RaisePropertyChanged("Radio2Check");
            }
        }
        #endregion
        #region Radio3
        public bool Radio3Check
        {
            get { return _radio3Check; }
            set
            {
                _radio3Check = value;
                RaisePropertyChanged("Radio3Check");
            }
        }
        #endregion

        #endregion

        #region  构造函数
        /// <summary>
        /// Symbol, SymbolName and Available start empty, so Symbol validation fails until a code is
        /// entered. Price and Quantity start null and also fail. Both quick lists start empty and
        /// are filled by the overrides of SetQuickPrices and SetQuickNumbers.
        /// </summary>
        public OrderSellViewModel()
        {
            _symbol = string.Empty;
            _symbolName = string.Empty;
            _available = string.Empty;
            EntrustProps = new ObservableCollection<EntrustProp>
                {
                    new EntrustProp(){Name=CoreResource.GetString("EntrustProp_LimitOrder"),Value="0"},
                    new EntrustProp(){Name=CoreResource.GetString("EntrustProp_BestPrice"),Value="4"},
                    new EntrustProp(){Name=CoreResource.GetString("EntrustProp_LocalBestPrice"),Value="1"}
                };

            //quick button
            QuickPrices = new ObservableCollection<QuickPrice>();
            QuickNumbers = new ObservableCollection<QuickNumber>();
        }

        #endregion
        #region Commands
        /// <summary>
        /// Each read builds a new command. The reset sets Price and Quantity to 0 rather than null,
        /// so both pass validation afterwards. It selects the first order type, the limit-order
        /// entry. Clearing Available triggers SetQuickNumbers(0) if Available was not already
        /// empty.
        /// </summary>
        public ICommand ResetExceptSymbol
        {
            get
            {
                return new RelayCommand(() =>
                {
                    SymbolName = string.Empty;
                    Available = string.Empty;
                    SelectedProp = EntrustProps[0];
                    Price = 0;
                    PriceStep = string.Empty;
                    Quantity = 0;
                    Radio1Check = false;
                    Radio2Check = false;
                    Radio3Check = false;
                });
            }
        }

        /// <summary>
        /// Returns null here. FlashSell calls Execute on it when the trade carries no price, so a
        /// subclass must override it for that path to work.
        /// </summary>
        public virtual ICommand SymbolInputDone
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Does nothing unless TradeField has a value. For a sell trade, the symbol is copied
        /// first, which can clear Price. A price that cannot be parsed leaves Price unchanged,
        /// which is null if the symbol changed.
        /// </summary>
        public ICommand FlashSell
        {
            get
            {
                return new RelayCommand(() =>
                    {
                        if (TradeField.HasValue)
                        {
                            var field = TradeField.Value;
                            if (field.Direction == BuyOrSell.Sell)
                            {
                                Symbol = field.Symbol;
                                if (string.IsNullOrEmpty(field.Price))
                                {
                                    //价格输入框失去焦点，更新委托属性、可用数量，快速成交价，快速成交数量。
                                    //但是没有价格，无法触发失去焦点导致无法执行属性及界面更新。
                                    SymbolInputDone.Execute(null);
                                    // This early return leaves TradeField set and skips
                                    // ReqSellAvailable.
                                    return;
                                }
                                double decPrice;
                                if (double.TryParse(field.Price, out decPrice))
                                {
                                    Price = decPrice;
                                }
                            }
                            // This also runs for trades that are not sells, using the current
                            // Symbol. It must be overridden, because the base property returns
                            // null.
                            ReqSellAvailable.Execute(Symbol);
                            TradeField = null;
                        }
                    });
            }
        }

        public virtual ICommand ReqSellAvailable
        {
            get
            {
                return null;
            }
        }

        public virtual ICommand OrderInsert
        {
            get
            {
                return null;
            }
        }

        #endregion

        #region Methods Virtual
        public virtual void SetQuickPrices(Security security)
        {

        }

        public virtual void SetQuickNumbers(long quantity)
        {

        }
        #endregion
        #region IDataErrorInfo

        /// <summary>
        /// An empty string means the property is valid. Any column other than the three listed
        /// throws. Once a result is computed, InvalidateRequerySuggested asks WPF to re-check
        /// CanExecute, so command buttons follow the current validity.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                string result;
                switch (columnName)
                {
                    case "Symbol":
                        result = this.ValidateSymbol();
                        break;
                    case "Price":
                        result = this.ValidatePrice();
                        break;
                    case "Quantity":
                        result = this.ValidateQuantity();
                        break;
                    default:
                        throw new ApplicationException(
                            "Attempt to validate unknown property:");
                }
                CommandManager.InvalidateRequerySuggested();
                return result;
            }
        }

        /// <summary>
        /// Null reports no error for the object as a whole. Only the errors for each property are
        /// used.
        /// </summary>
        public string Error
        {
            get { return null; }
        }

        private string ValidateSymbol()
        {
            if (string.IsNullOrEmpty(Symbol))
            {
                return "证券代码不能为空";
            }
            // Only the length is checked: "60051" fails, and any six characters pass.
            if (Symbol.Length != 6) return "证券代码必须为6位";
            return string.Empty;
        }

        private string ValidatePrice()
        {
            // Only null fails, so a price of 0 counts as valid.
            if (!Price.HasValue) return "价格不能为空";
            return string.Empty;
        }

        private string ValidateQuantity()
        {
            // Only null fails, so a quantity of 0 passes, as after ResetExceptSymbol.
            if (!Quantity.HasValue)
                return "数量不能为空";
            return string.Empty;
        }
        #endregion
    }
}
