/*
 * Holds the state of a sell-order form for a WPF view: symbol, price, quantity, order property,
 * radio flags and quick-pick lists, each raising change notifications. Changing the symbol clears
 * the price, and each price change saves the previous price in LastPrice. A new Available text
 * rebuilds the quick quantities on the UI thread through SetQuickNumbers. The symbol-completion,
 * availability-query and order commands and the quick-list builders are virtual and return null or
 * do nothing here, so derived classes supply them; FlashSell calls them in a fixed order.
 * Validation runs through the IDataErrorInfo indexer for Symbol, Price and Quantity.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Threading;
using Ralrorio.Base.Common;
using Ralrorio.Base.Core;
using Ralrorio.Client.ViewModel.Base;
using Ralrorio.Client.ViewModel.Model;
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

namespace Ralrorio.Client.ViewModel
{
    /// <summary>
    /// 卖出 viewmodel
    /// </summary>
    public class OrderSellViewModel : CommonViewModel, System.ComponentModel.IDataErrorInfo
    {
        #region 字段

        /// <summary>
        /// Symbol and name start as empty strings, not null, so comparisons and the length check
        /// always have a value to work on.
        /// </summary>
        private string _symbol = string.Empty;
        private string _symbolName = string.Empty;

        /// <summary>
        /// Nullable, so "nothing entered" differs from zero; ValidatePrice and ValidateQuantity
        /// report an error only when these are null.
        /// </summary>
        private double? _price = null;
        private double? _quantity = null;

        /// <summary>
        /// Text form of the sellable amount; the Available setter parses it into a number for the
        /// quick quantities.
        /// </summary>
        private string _available = string.Empty;

        private EntrustProp _selectedProp = null;

        /// <summary>
        /// Three independent flags; nothing here makes them mutually exclusive, and
        /// ResetExceptSymbol clears all three.
        /// </summary>
        private bool _radio1Check = false;
        private bool _radio2Check = false;
        private bool _radio3Check = false;
        private string _priceStep = string.Empty;
        /// <summary>
        /// Identifier for flash orders; its setter raises no change notification.
        /// </summary>
        private string _uniqueId;

        #endregion 字段

        #region 属性
        /// <summary>
        /// 代码窗口名称（即证券标识，也是对话框窗口名称）
        /// </summary>
        public string Symbol
        {
            get { return _symbol; }
            set
            {
                // Only a different symbol clears the price, so assigning the same code again keeps
                // the entered price.
                if (_symbol != value)
                {
                    // Going through the Price setter saves the old price, if any, into LastPrice
                    // before clearing it.
                    Price = null;
                }
                // Assignment and notification happen even when the value is unchanged.
                _symbol = value;
                RaisePropertyChanged(()=>Symbol);
            }
        }
        /// <summary>
        /// 选中的属性
        /// </summary>
        public EntrustProp SelectedProp
        {
            get { return _selectedProp; }
            set
            {
                _selectedProp = value;
                RaisePropertyChanged(() => SelectedProp);
            }
        }
        /// <summary>
        /// 委托参数——价格
        /// </summary>
        public double? Price
        {
            get { return _price; }
            set 
            {
                // The equality guard prevents repeated notifications and keeps LastPrice from
                // being overwritten. For example, 10.5 then 10.6 leaves LastPrice at 10.5, and
                // setting 10.6 again changes nothing.
                if (_price != value)
                {
                    // A null previous price, on first entry or after a symbol change, leaves
                    // LastPrice as it was.
                    if (_price.HasValue)
                    {
                        LastPrice = (double)_price;
                    }
                    _price = value;
                    RaisePropertyChanged(() => Price);
                }
                
            }
        }
        /// <summary>
        /// 委托参数——价格步伐
        /// </summary>
        public string PriceStep
        {
            get { return _priceStep; }
            set 
            {
                _priceStep = value;
                RaisePropertyChanged(() => PriceStep);
            }
        }
      
        /// <summary>
        /// 委托参数——数量
        /// </summary>
        public double? Quantity
        {
            get { return _quantity; }
            set 
            { 
               _quantity = value; 
               RaisePropertyChanged(()=>Quantity);
            }
        }
        /// <summary>
        /// 如果是文华闪电下单，则用此字段做标识
        /// </summary>
        public string UniqueId
        {
            get { return _uniqueId; }
            set { _uniqueId = value; }
        }

        /// <summary>
        /// 属性集合
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<EntrustProp> EntrustProps { get; set; }

        /// <summary>
        /// 快速选价集合
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<QuickPrice> QuickPrices { get; set; }

        /// <summary>
        /// 快速选择数量集合
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<QuickNumber> QuickNumbers { get; set; }


        /// <summary>
        /// 证券名称（左上角显示的那个）
        /// </summary>
        public string SymbolName
        {
            get { return _symbolName; }
            set 
            { 
                _symbolName = value;
                RaisePropertyChanged(() => SymbolName);
            }
        }
        /// <summary>
        /// 可卖数量的字符串
        /// </summary>
        public string Available
        {
            get { return _available; }
            set 
            {
                // Only a changed string raises the notification and rebuilds the quick quantities.
                if (_available != value)
                {
                    _available = value;
                    RaisePropertyChanged(() => Available);

                    // CheckBeginInvokeOnUI runs the action at once on the UI thread and otherwise
                    // queues it there, so the bound QuickNumbers collection is changed on the UI
                    // thread.
                    DispatcherHelper.CheckBeginInvokeOnUI(
                        () =>
                        {
                            // Empty text maps to 0; other text is parsed as a double and
                            // truncated, so "1500.7" gives 1500. The lambda reads the field when
                            // it runs, so a queued call uses the latest value.
                            long v = string.IsNullOrEmpty(_available) ? 0 : (long)double.Parse(_available);
                            SetQuickNumbers(v);
                        }
                        );
                }
            }
        }


        /// <summary>
        /// 选中了快速价格里的某一项，就会进入到这里（然后分发到委托参数的价格，这是步骤1）
        /// </summary>
        public object SelectedQuickPrice
        {
            // The bound control gets no selection back from here; the setter only forwards the
            // chosen item's value.
            get { return null; }
            set 
            {
                if (value != null)
                {
                    // Items that are not QuickPrice are ignored by the as-cast.
                    QuickPrice qp = value as QuickPrice;
                    if (qp != null)
                    {
                        // Going through Price also records the previous price in LastPrice.
                        Price = qp.Value;
                    }
                }
            }
        }

        /// <summary>
        /// 选中了快速数量里的某一项，就会进入到这里（然后分发到委托参数的数量，这是步骤1）
        /// </summary>
        public object SelectedQuickNumber
        {
            get { return null; }
            set
            {
                if (value != null)
                {
                    QuickNumber qn = value as QuickNumber;
                    if (qn != null)
                    {
                        // Unlike Price, the Quantity setter notifies on every assignment.
                        Quantity = qn.Value;
                    }
                }
            }
        }

        /// <summary>
        /// 最近委托的价格
        /// </summary>
        public double LastPrice { get; private set; }
      
        /// <summary>
        /// 文华闪电的数据载体类型
        /// </summary>
        public FlashTradeField? TradeField { get; set; }

        #endregion 属性
        
        public bool Radio1Check
        {
          get { return _radio1Check; }
          set 
          { 
            _radio1Check = value;
            RaisePropertyChanged(() => Radio1Check);
          }
        }
        public bool Radio2Check
        {
          get { return _radio2Check; }
          set 
          { 
            _radio2Check = value;
            RaisePropertyChanged(() => Radio2Check);
          }
        }
        public bool Radio3Check
        {
          get { return _radio3Check; }
          set 
          { 
            _radio3Check = value;
            RaisePropertyChanged(() => Radio3Check);
          }
        }
        /// <summary>
        /// 卖出 viewmodel构造器
        /// </summary>
        public OrderSellViewModel() 
        {
            #region 删除下面代码可能导致popup编译异常
            // Setting through properties raises notifications. Available already equals the empty
            // string, so its setter skips the quick-number rebuild here.
            Symbol = string.Empty;
            SymbolName = string.Empty;
            Available = string.Empty;

            // Order matters: ResetExceptSymbol picks index 0, the limited-price entry, as the
            // default.
            EntrustProps = new System.Collections.ObjectModel.ObservableCollection<EntrustProp>()
            {
                new EntrustProp() { Name =  CoreResource.GetString(CommonLanguageKeys.LIMITED), Value = EntrustProp.LIMITED },
                new EntrustProp() { Name =  CoreResource.GetString(CommonLanguageKeys.MARKETINSTANT), Value = EntrustProp.MARKETINSTANT}, 
                new EntrustProp() { Name =  CoreResource.GetString(CommonLanguageKeys.MARKETREVOKE), Value = EntrustProp.MARKETREVOKE} 
            };

            // Both start empty and are filled only by overrides of SetQuickPrices and
            // SetQuickNumbers.
            QuickPrices = new System.Collections.ObjectModel.ObservableCollection<QuickPrice>();
            QuickNumbers = new System.Collections.ObjectModel.ObservableCollection<QuickNumber>();
            #endregion
        }

        /// <summary>
        /// 重置除开证券代码之外的属性
        /// </summary>
        /// <value>The reset except symbol.</value>
        public ICommand ResetExceptSymbol
        {
            get
            {
                // Each read of the property builds a new RelayCommand; the command holds no state
                // of its own.
                return new RelayCommand(() =>
                {
                    this.SymbolName = string.Empty;
                    // If Available was non-empty, clearing it schedules SetQuickNumbers(0).
                    this.Available = string.Empty;
                    this.SelectedProp = this.EntrustProps[0];
                    // Price and Quantity are reset to 0, not null, so they hold a value and
                    // validation reports no error for them. The price before the reset moves into
                    // LastPrice.
                    this.Price = 0;
                    this.PriceStep = string.Empty;
                    this.Quantity = 0;
                    this.Radio1Check = false;
                    this.Radio2Check = false;
                    this.Radio3Check = false;
                });
            }
        }
        /// <summary>
        /// 证券代码输入完成后必然要做的事情
        /// </summary>
        /// <value>The symbol input done.</value>
        public virtual ICommand SymbolInputDone { get { return null; } }

        /// <summary>
        /// 文华闪电卖出的时候，如果特别指出下单股数，则再给补上，然后做下单
        /// </summary>
        /// <value>The flash sell.</value>
        public ICommand FlashSell
        {
            get
            {
                return new RelayCommand(() =>
                {
                    // Does nothing when no flash data is pending.
                    if (TradeField.HasValue)
                    {
                        FlashTradeField @field = (FlashTradeField)TradeField;
                        // Only sell-direction data sets the symbol and price. For other
                        // directions, the query still runs with the current Symbol and the data is
                        // cleared.
                        if (@field.Direction == BuyOrSell.Sell)
                        {                          
                            Symbol = @field.Symbol;
                            // With no price given, symbol completion runs and the method returns
                            // early. TradeField stays set and the availability query is skipped.
                            if (string.IsNullOrEmpty(@field.Price))
                            {
                                SymbolInputDone.Execute(null);
                                return;
                            }

                            double price;
                            // Text that does not parse leaves the current price in place.
                            if (double.TryParse(@field.Price, out price))
                            {
                                Price = price;
                            }
                        }

                        // The query receives Symbol as its parameter. Clearing TradeField
                        // afterwards makes a second run a no-op until new flash data arrives.
                        ReqSellAvailable.Execute(Symbol);
                        TradeField = null;
                    }
                });
            }
        }
        /// <summary>
        /// 查询可卖数量的命令构成
        /// </summary>
        /// <value>The req sell available.</value>
        public virtual ICommand ReqSellAvailable { get { return null; } }
        /// <summary>
        /// 查询好可卖数量之后，就可以直接下单（如果用户接受）
        /// </summary>
        /// <value>The order insert.</value>
        public virtual ICommand OrderInsert { get { return null; } }

        /// <summary>
        /// 设置快速价格的 方法（基于证券信息）
        /// </summary>
        public virtual void SetQuickPrices(Security security) {}
        /// <summary>
        /// 设置快速数量的 方法（基于可卖数量）
        /// </summary>
        public virtual void SetQuickNumbers(long quantity)
        {
            
        }

        #region IDataErrorInfo Member

      /// <summary>
      /// 请注意这三个判断，表示某个正在更改属性，会到这里做数据的有效性校验
      /// </summary>
      public string this[string columnName]
      {
        get 
        {
            string str = string.Empty;
            // Case labels match the property names that the binding passes in; any other validated
            // property reaches the default branch and throws.
            switch (columnName)
            {
                case "Symbol":
                    str = ValidateSymbol();
                    break;
                case "Price":
                    str = ValidatePrice();
                    break;
                case "Quantity":
                    str = ValidateQuantity();
                    break;
                default:
                    throw new ApplicationException(Language.CV_CI_RALRORIO_VIEWMODEL_ORDERSELLVIEWMODEL_ERROR_COLUMNNAME);
            }
            // Asks WPF to re-evaluate the CanExecute state of commands so buttons follow the new
            // validation result.
            CommandManager.InvalidateRequerySuggested();
            return str;
        }
      }
      public string Error
      {
        // Always empty, so no object-level error is reported.
        get { return string.Empty; }
      }
        #endregion
        /// <summary>
        /// 代码的有效性判断（长度为6）
        /// </summary>
        /// <returns></returns>
        private string ValidateSymbol()
        {
            // Null or empty gives the first message, and any length other than 6 gives the second,
            // e.g. "12345" has length 5.
            if (string.IsNullOrEmpty(Symbol))
            {
              return Language.CV_CI_RALRORIO_VIEWMODEL_ORDERSELLVIEWMODEL_ERROR_SYMBOL1;
            }
            else if (Symbol.Length != 6)
            {
              return Language.CV_CI_RALRORIO_VIEWMODEL_ORDERSELLVIEWMODEL_ERROR_SYMBOL2;
            }
            return string.Empty;
        }
      /// <summary>
      /// 价格的有效性判断（必须要有值）
      /// </summary>
      /// <returns></returns>
        private string ValidatePrice()
        {
            // Only a missing value is an error; zero or negative prices pass.
            if (!Price.HasValue)
            {
              return Language.CV_CI_RALRORIO_VIEWMODEL_ORDERSELLVIEWMODEL_ERROR_VALIDATEPRICE;
            }
            return string.Empty;
        }
      /// <summary>
      /// 数量的有效性判断（必须要有值）
      /// </summary>
      /// <returns></returns>
        private string ValidateQuantity()
        {
            // Same rule as for price: any value, including 0, passes.
            if (!Quantity.HasValue)
            {
              return Language.CV_CI_RALRORIO_VIEWMODEL_ORDERSELLVIEWMODEL_ERROR_VALIDATEQUANTITY;
            }
            return string.Empty;
        }
    }
}
