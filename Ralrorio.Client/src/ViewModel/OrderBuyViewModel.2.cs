/*
 * Holds the state of a buy-order form: symbol, price, quantity, order property, available amounts
 * and quick-pick lists, with change notification for the bound view and per-field validation
 * through IDataErrorInfo. Setting Symbol clears Price, and setting Available rebuilds the quick
 * quantity list on the UI thread. FlashBuy takes a pending FlashTradeField, fills in symbol and
 * price, then runs the query commands. Refresh, SymbolInputDone, ReqQueryAsset and ReqBuyAvailable
 * return null here, and SetQuickPrices and SetQuickNumbers are empty. FlashBuy executes these
 * commands, so a derived type has to supply them before FlashBuy runs.
 */
#region Using Directives

using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Threading;
using Ralrorio.Base.Common;
using Ralrorio.Base.Core;
using Ralrorio.Base.Model;
using Ralrorio.Client.Control.Window;
using Ralrorio.Client.ViewModel.Base;
using Ralrorio.Client.ViewModel.Model;
using Ralrorio.Comm.Trade;
using Ralrorio.Control.Keypad;
using Ralrorio.Control.TradeWindow;
using Ralrorio.Quote.DescartesRenewal;
using MessageBox = System.Windows.MessageBox;

#endregion

namespace Ralrorio.Client.ViewModel
{
    public class OrderBuyViewModel : CommonViewModel, IDataErrorInfo
    {
        private string _symbol;
        private string _symbolName;
        private Double? _price;
        private Double? _quantity;
        private string _available;
        private EntrustProp _selectedProp;
        protected readonly object Locker;
        private string _moneyAvailable;
        private bool _radio1Check;
        private bool _radio2Check;
        private bool _radio3Check;
        private string _priceStep;
        private string _uniqueId;
        private ObservableCollection<EntrustProp> _entrustProps;
        private ObservableCollection<QuickPrice> _quickPrices;
        private ObservableCollection<QuickNumber> _quickNumbers;
        private double _lastPrice;
        /// <summary>
        /// Holds a pending flash trade request. FlashBuy reads it and sets it back to null once the
        /// query commands have run.
        /// </summary>
        private FlashTradeField? _tradeField;
        private double _upPrice;

        public string Symbol
        {
            get
            {
                return _symbol;
            }
            set
            {
                // A different symbol clears Price, so a price meant for the old symbol is never
                // kept. Price then reads as missing until a new one is set. Assigning the same
                // symbol leaves Price alone.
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
            get
            {
                return _selectedProp;
            }
            set
            {
                _selectedProp = value;
                RaisePropertyChanged("SelectedProp");
            }
        }

        public Double? Price
        {
            get
            {
                return _price;
            }
            set
            {
                // Nullable comparison: null and null count as equal, null and 0 do not. So going
                // from null to 0 still raises the notification.
                if (_price != value)
                {
                    _price = value;
                    RaisePropertyChanged("Price");
                }
            }
        }

        public string PriceStep
        {
            get
            {
                return _priceStep;
            }
            set
            {
                _priceStep = value;
                RaisePropertyChanged("PriceStep");
            }
        }

        public Double? Quantity
        {
            get
            {
                return _quantity;
            }
            set
            {
                _quantity = value;
                RaisePropertyChanged("Quantity");
            }
        }

        /// <summary>
        /// UniqueId and the three collection properties below raise no notification. A binding sees
        /// a new collection only if it reads the property again, though changes to the items still
        /// reach it through ObservableCollection.
        /// </summary>
        public string UniqueId
        {
            get
            {
                return _uniqueId;
            }
            set
            {
                _uniqueId = value;
            }
        }

        public ObservableCollection<EntrustProp> EntrustProps
        {
            get
            {
                return _entrustProps;
            }
            set
            {
                _entrustProps = value;
            }
        }

        public ObservableCollection<QuickPrice> QuickPrices
        {
            get
            {
                return _quickPrices;
            }
            set
            {
                _quickPrices = value;
            }
        }

        public ObservableCollection<QuickNumber> QuickNumbers
        {
            get
            {
                return _quickNumbers;
            }
            set
            {
                _quickNumbers = value;
            }
        }

        public string SymbolName
        {
            get
            {
                return _symbolName;
            }
            set
            {
                _symbolName = value;
                RaisePropertyChanged("SymbolName");
            }
        }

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

        public string Available
        {
            get
            {
                return _available;
            }
            set
            {
                // Only a real change reaches the quick-number rebuild, so repeated identical
                // updates don't rebuild the list.
                if (_available != value)
                {
                    _available = value;
                    RaisePropertyChanged("Available");
                    DispatcherHelper.CheckBeginInvokeOnUI(
                        delegate
                        {
                            // Empty or null becomes 0. Otherwise the string is parsed as double
                            // and truncated, so "1500.7" gives 1500. A non-numeric string makes
                            // double.Parse throw inside this dispatched delegate.
                            long quantity = (string.IsNullOrEmpty(_available) ? 0 : (long) double.Parse(_available));
                            SetQuickNumbers(quantity);
                        });
                }
            }
        }



        /// <summary>
        /// The getter always returns null, so a list bound here never keeps a selection. Each pick
        /// arrives as a fresh set and copies the QuickPrice value into Price. Objects of other
        /// types are ignored.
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
                    var price = value as QuickPrice;
                    if (price != null)
                    {
                        Price = price.Value;
                    }
                }
            }
        }

        /// <summary>
        /// Works like SelectedQuickPrice: the getter returns null, and only a QuickNumber value is
        /// copied, into Quantity.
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
                    var quickNumber = value as QuickNumber;
                    if (quickNumber != null)
                    {
                        Quantity = quickNumber.Value;
                    }
                }
            }
        }

        /// <summary>
        /// LastPrice, TradeField and UpPrice raise no change notification, so the view won't update
        /// from them on its own.
        /// </summary>
        public double LastPrice
        {
            get
            {
                return _lastPrice;
            }
            set
            {
                _lastPrice = value;
            }
        }

        public FlashTradeField? TradeField
        {
            get
            {
                return _tradeField;
            }
            set
            {
                _tradeField = value;
            }
        }

        public double UpPrice
        {
            get
            {
                return _upPrice;
            }
            set
            {
                _upPrice = value;
            }
        }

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

        /// <summary>
        /// The strings start empty rather than null. Price and Quantity start null, so validation
        /// reports them as required until they are set.
        /// </summary>
        public OrderBuyViewModel()
        {
            _symbol = string.Empty;
            _symbolName = string.Empty;
            _available = string.Empty;
            Locker = new object();
            // Order matters: ResetExceptSymbol selects index 0, the Limit entry, as the default.
            EntrustProps = new ObservableCollection<EntrustProp>
            {
                new EntrustProp
                {
                    Name = CoreResource.GetString(CoreResource.Limit),
                    Value = "0"
                },
                new EntrustProp
                {
                    Name = CoreResource.GetString(CoreResource.LimitAndExpiredAbandon),
                    Value = "7"
                },
                new EntrustProp
                {
                    Name = CoreResource.GetString(CoreResource.All),
                    Value = "1"
                }
            };
            QuickPrices = new ObservableCollection<QuickPrice>();
            QuickNumbers = new ObservableCollection<QuickNumber>();
        }

        /// <summary>
        /// Each read builds a new RelayCommand with no CanExecute check. Price and Quantity become
        /// 0, not null, so they then pass validation. Clearing Available triggers
        /// SetQuickNumbers(0) only if Available wasn't already empty. Symbol, TradeField and
        /// UpPrice are left as they are.
        /// </summary>
        public ICommand ResetExceptSymbol
        {
            get
            {
                return new RelayCommand(delegate
                {
                    SymbolName = string.Empty;
                    MoneyAvailable = string.Empty;
                    Available = string.Empty;
                    SelectedProp = EntrustProps[0];
                    Price = 0;
                    PriceStep = string.Empty;
                    Quantity = 0;
                    LastPrice = 0;
                    Radio1Check = false;
                    Radio2Check = false;
                    Radio3Check = false;
                });
            }
        }

        public virtual ICommand Refresh
        {
            get
            {
                return null;
            }
        }

        public virtual ICommand SymbolInputDone
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Symbol is set before Price on purpose: a changed symbol clears Price, and setting it
        /// afterwards would wipe the flash price.
        /// </summary>
        public ICommand FlashBuy
        {
            get
            {
                return new RelayCommand(delegate
                {
                    if (TradeField != null)
                    {
                        FlashTradeField flashTradeField = TradeField.Value;
                        if (flashTradeField.Direction == EntrustDirection.Entrust_Direction_Buy)
                        {
                            Symbol = flashTradeField.Symbol;
                            // With no price given, only SymbolInputDone runs and the method
                            // returns early. The asset and available queries are skipped here, and
                            // TradeField stays set.
                            if (string.IsNullOrEmpty(flashTradeField.Price))
                            {
                                SymbolInputDone.Execute(null);
                                return;
                            }
                            else
                            {
                                double result;
                                // For a price of "12.34", Price becomes 12.34. An unparsable price
                                // leaves Price as it is, which is null if the symbol just changed.
                                if (double.TryParse((flashTradeField).Price, out result))
                                {
                                    Price = result;
                                }
                            }
                        }
                        // This step is reached for a buy with a price and for every non-buy
                        // direction. Only the buy path changes Symbol and Price before the
                        // queries.
                        ReqQueryAsset.Execute(null);
                        ReqBuyAvailable.Execute(Symbol);
                        // Clearing the request means running the command again does nothing until
                        // a new TradeField is assigned.
                        TradeField = null;
                    }
                });
            }
        }

        public virtual ICommand ReqQueryAsset
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// 获取可买、可卖数量
        /// </summary>
        public virtual ICommand ReqBuyAvailable
        {
            // FlashBuy executes this command with the current Symbol as its parameter.
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Empty in this class. Nothing shown here calls it.
        /// </summary>
        public virtual void SetQuickPrices(Security security)
        {
        }

        /// <summary>
        /// Called from the Available setter on the UI thread with the truncated quantity, and a
        /// no-op in this class.
        /// </summary>
        public virtual void SetQuickNumbers(long quantity)
        {
        }

        #region IDataErrorInfo

        /// <summary>
        /// WPF reads this for each bound property that validates on data errors. Any name other
        /// than Symbol, Price or Quantity throws, so no other validated binding may point at this
        /// class.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                string validate;
                switch (columnName)
                {
                    case "Symbol":
                        validate = ValidateSymbol();
                        break;
                    case "Price":
                        validate = ValidatePrice();
                        break;
                    case "Quantity":
                        validate = ValidateQuantity();
                        break;
                    default:
                        throw new ApplicationException("No such a column name");
                }
                // Each validation asks WPF to re-query command CanExecute, so buttons follow the
                // current field errors.
                CommandManager.InvalidateRequerySuggested();
                return validate;
            }
        }

        /// <summary>
        /// Object-level errors are never reported. Only per-field messages from the indexer appear.
        /// </summary>
        public string Error
        {
            get
            {
                return string.Empty;
            }
        }

        private string ValidateSymbol()
        {
            if (string.IsNullOrEmpty(Symbol))
            {
                return "Code is required";
            }
            // Exactly six characters is required: "60000" and "6000000" both fail. The characters
            // themselves are not checked, so letters pass.
            if (Symbol.Length != 6)
            {
                return "Code should consist of six characters";
            }
            return string.Empty;
        }

        /// <summary>
        /// Only presence is checked. Zero or a negative price passes.
        /// </summary>
        private string ValidatePrice()
        {
            if (!Price.HasValue)
            {
                return "Price is required";
            }
            return string.Empty;
        }

        /// <summary>
        /// Same rule as for Price: any value, including 0, passes.
        /// </summary>
        private string ValidateQuantity()
        {
            if (!Quantity.HasValue)
            {
                return "Quanity is required";
            }
            return string.Empty;
        }

        #endregion
    }
}
