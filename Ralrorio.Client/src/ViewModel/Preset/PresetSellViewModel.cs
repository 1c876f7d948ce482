/*
 * Backs a preset sell-order window. A code typed by the user is looked up in the quote cache by
 * SymbolInputDone, which sets price formatting and step, fills the quick-price list from the
 * current tick, may fill a default price, and then asks the server for the sellable quantity.
 * ResSpSellAvailable stores that reply in Available, whose setter rebuilds the quick-quantity list
 * on the UI thread. OrderInsert confirms through a dialog sent with the UniqueId token, sends the
 * preset entrust request and blocks further submits until ResEntrustPresetAdd re-enables them and
 * reports the result. FlashSell lets a pending TradeField prefill the symbol and price before the
 * same flow runs.
 */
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
using Ralrorio.Quote.Core;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Input;

namespace Ralrorio.Client.ViewModel.Preset
{
    /// <summary>
    /// Preset Sell View Model.
    /// </summary>
    public class PresetSellViewModel : CommonViewModel, IDataErrorInfo
    {
        /// <summary>
        /// Numeric format for prices: "F" followed by the security's decimal count, written by
        /// AdjustByMarketType. It stays "F1" until a symbol is resolved.
        /// </summary>
        private string _priceFormatString;

        /// <summary>
        /// Price step as a string. CanSubmit parses it as the divisor for its whole-step check, so
        /// it must hold a number.
        /// </summary>
        private string _priceIncrement;
        /// <summary>
        /// Decimal count kept as a string. OrderInsert turns it into an int with int.Parse to round
        /// the price, and CanSubmit compares it with "0".
        /// </summary>
        private string _priceDecimals;
        /// <summary>
        /// Lot size used by SetQuickNumbers. An empty value gives no quick quantities, and "0"
        /// gives only the full-amount entry.
        /// </summary>
        private string _numIncrement;

        /// <summary>
        /// Can insert order flag.
        /// </summary>
        private bool _canOrderInsert;

        private string _symbol;
        private string _symbolName;
        private double? _price;
        private double? _quantity;
        private string _available;
        private EntrustProp _selectedProp;
        /// <summary>
        /// The three radio flags are cleared together by ResetExceptSymbol, and each one raises
        /// change notification for the view.
        /// </summary>
        private bool _radio1Check;
        private bool _radio2Check;
        private bool _radio3Check;
        private string _priceStep;

        /// <summary>
        /// Unique ID of current sell window.
        /// </summary>
        private string _uniqueId;

        private ObservableCollection<EntrustProp> _entrustProps;
        private ObservableCollection<QuickPrice> _quickPrices;
        private ObservableCollection<QuickNumber> _quickNumbers;
        /// <summary>
        /// Holds the Price value that was in place before the most recent change. Only the Price
        /// setter writes it.
        /// </summary>
        private double _lastPrice;
        /// <summary>
        /// Pending flash-trade request. FlashSell applies it and then sets it to null, and
        /// SymbolInputDone reads it to decide whether to look for a default price.
        /// </summary>
        private FlashTradeField? _tradeField;

        /// <summary>
        /// Initializes a new instance of the PresetSellViewModel class.
        /// </summary>
        public PresetSellViewModel()
        {
            // These fields start empty rather than null, so the first non-empty code given to
            // Symbol counts as a change and clears Price.
            this._symbol = string.Empty;
            this._symbolName = string.Empty;
            this._available = string.Empty;

            // The collections are created once here. Their setters raise no change notification,
            // so the view keeps these instances, and SetQuickPrices and SetQuickNumbers clear and
            // refill them in place.
            this.QuickPrices = new ObservableCollection<QuickPrice>();
            this.QuickNumbers = new ObservableCollection<QuickNumber>();
            // Each entry's Value is passed on to ReqEntrustPresetAdd. The "0" entry is the one for
            // which SymbolInputDone may fill a default price and OrderInsert shows the numeric
            // price. The other entries show their Name in place of the price.
            this.EntrustProps = new ObservableCollection<EntrustProp>
            {
                new EntrustProp { Name = CoreResource.GetString("Sell_Value1"), Value = "0" },
                new EntrustProp { Name = CoreResource.GetString("Sell_Value2"), Value = "liquidation" },
                new EntrustProp { Name = CoreResource.GetString("Sell_Value3"), Value = "fak" },
            };
            // The view's order-type box starts on its first item.
            this.SelectedProp = this.EntrustProps[0];

            // These defaults hold until AdjustByMarketType runs for a security found in the cache.
            this.PriceFormatString = "F1";
            this.PriceIncrement = "0.00";
            this.PriceDecimals = "0";
            this.NumIncrement = "0";

            this.PriceStep = string.Empty;

            // Submitting is allowed until OrderInsert sends a request. ResEntrustPresetAdd sets it
            // back to true when any reply arrives.
            this.CanOrderInsert = true;
        }

        /// <summary>
        /// Gets or sets price format string.
        /// </summary>
        public string PriceFormatString
        {
            get
            {
                return this._priceFormatString;
            }

            set
            {
                this._priceFormatString = value;
                this.RaisePropertyChanged("PriceFormatString");
            }
        }

        /// <summary>
        /// Gets or sets price increment.
        /// </summary>
        public string PriceIncrement
        {
            get
            {
                return this._priceIncrement;
            }

            set
            {
                this._priceIncrement = value;
                this.RaisePropertyChanged("PriceIncrement");
            }
        }

        /// <summary>
        /// Gets or sets price decimals.
        /// </summary>
        public string PriceDecimals
        {
            get
            {
                return this._priceDecimals;
            }

            set
            {
                this._priceDecimals = value;
                this.RaisePropertyChanged("PriceDecimals");
            }
        }

        /// <summary>
        /// Gets or sets quantity increment.
        /// </summary>
        public string NumIncrement
        {
            get
            {
                return this._numIncrement;
            }

            set
            {
                this._numIncrement = value;
                this.RaisePropertyChanged("NumIncrement");
            }
        }

        /// <summary>
        /// Gets or sets order insert flag.
        /// </summary>
        public bool CanOrderInsert
        {
            get
            {
                return this._canOrderInsert;
            }

            set
            {
                // No change notification is raised here, so a binding to this flag does not
                // refresh when it changes.
                this._canOrderInsert = value;
            }
        }

        /// <summary>
        /// This method will reset something according to market type.
        /// </summary>
        /// <param name="security">Security instance.</param>
        private void AdjustByMarketType(Ralrorio.Base.Common.Security security)
        {
            // For example, security.Decimals of 3 gives PriceFormatString "F3" and PriceDecimals
            // "3".
            this.PriceFormatString = "F" + security.Decimals;
            this.PriceDecimals = security.Decimals.ToString(CultureInfo.InvariantCulture);

            // If the price unit cache has no entry for the code, PriceIncrement, PriceStep and
            // NumIncrement keep whatever the constructor or an earlier symbol set.
            if (CoreCache.Instance().PriceUnitList.ContainsKey(security.Code))
            {
                PriceUnitModel model = (PriceUnitModel)CoreCache.Instance().PriceUnitList[security.Code];

                // The cached PriceStep string is divided by 1000 and written back with the
                // invariant culture. For example, "10" becomes "0.01". double.Parse throws if the
                // cached value is not numeric.
                this.PriceIncrement = (double.Parse(model.PriceStep) / 1000.0).ToString(CultureInfo.InvariantCulture);
                this.PriceStep = this.PriceIncrement;

                // SellUnit is copied unchanged. SetQuickNumbers later parses it with int.Parse.
                this.NumIncrement = model.SellUnit;
            }
        }

        /// <summary>
        /// If price is valid in sz, can submit.
        /// </summary>
        /// <returns>Can submit is true.</returns>
        public bool CanSubmit()
        {
            // The exact-multiple test applies only when the security has zero decimals, and every
            // other decimal count returns true. For example, Price 12 with increment "1" gives 12
            // % 1 == 0, which is true, while 12.5 gives false. A null Price makes the lifted
            // modulo null, so the comparison is false.
            if (this.PriceDecimals == "0")
            {
                return (this.Price % double.Parse(this.PriceIncrement) == 0.0) ? true : false;
            }

            return true;
        }

        /// <summary>
        /// Gets or sets security code.
        /// </summary>
        public string Symbol
        {
            get
            {
                return this._symbol;
            }

            set
            {
                // Switching to a different code clears Price, so the old security's price is not
                // kept for the new one. Assigning the same code leaves Price alone.
                if (this._symbol != value)
                {
                    this.Price = null;
                }

                this._symbol = value;
                this.RaisePropertyChanged("Symbol");
            }
        }

        /// <summary>
        /// Gets or sets entrust prop.
        /// </summary>
        public EntrustProp SelectedProp
        {
            get
            {
                return this._selectedProp;
            }

            set
            {
                this._selectedProp = value;
                this.RaisePropertyChanged("SelectedProp");
            }
        }

        /// <summary>
        /// Gets or sets price.
        /// </summary>
        public double? Price
        {
            get
            {
                return this._price;
            }

            set
            {
                // Only a real change is applied. Before it is overwritten, a non-null old value is
                // copied to LastPrice. For example, going from 10.5 to 11 sets LastPrice to 10.5,
                // while going from null to 11 leaves LastPrice unchanged.
                if (this._price != value)
                {
                    if (this._price != null)
                    {
                        this.LastPrice = (double)this._price.Value;
                    }

                    this._price = value;
                    this.RaisePropertyChanged("Price");
                }
            }
        }

        /// <summary>
        /// Price Setp.
        /// </summary>
        public string PriceStep
        {
            get
            {
                return this._priceStep;
            }

            set
            {
                this._priceStep = value;
                this.RaisePropertyChanged("PriceStep");
            }
        }

        /// <summary>
        /// Gets or sets quantity.
        /// </summary>
        public double? Quantity
        {
            get
            {
                return this._quantity;
            }

            set
            {
                this._quantity = value;
                this.RaisePropertyChanged("Quantity");
            }
        }

        /// <summary>
        /// Gets or sets Unique Id of current window.
        /// </summary>
        public string UniqueId
        {
            get
            {
                return this._uniqueId;
            }

            set
            {
                this._uniqueId = value;
            }
        }

        /// <summary>
        /// Gets or sets entrust props.
        /// </summary>
        public ObservableCollection<EntrustProp> EntrustProps
        {
            get
            {
                return this._entrustProps;
            }

            set
            {
                this._entrustProps = value;
            }
        }

        /// <summary>
        /// Gets or sets price options.
        /// </summary>
        public ObservableCollection<QuickPrice> QuickPrices
        {
            get
            {
                return this._quickPrices;
            }

            set
            {
                this._quickPrices = value;
            }
        }

        /// <summary>
        /// Gets or sets quantity options.
        /// </summary>
        public ObservableCollection<QuickNumber> QuickNumbers
        {
            get
            {
                return this._quickNumbers;
            }

            set
            {
                this._quickNumbers = value;
            }
        }

        /// <summary>
        /// Gets or sets security name.
        /// </summary>
        public string SymbolName
        {
            get
            {
                return this._symbolName;
            }

            set
            {
                this._symbolName = value;
                this.RaisePropertyChanged("SymbolName");
            }
        }

        /// <summary>
        /// Gets or sets available quantity.
        /// </summary>
        public string Available
        {
            get
            {
                return this._available;
            }

            set
            {
                // The quick quantities are rebuilt only when the text actually changes.
                // CheckBeginInvokeOnUI runs the rebuild inline on the UI thread and queues it to
                // the dispatcher otherwise, because QuickNumbers is a bound ObservableCollection.
                if (this._available != value)
                {
                    this._available = value;
                    this.RaisePropertyChanged("Available");
                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        // Empty text counts as 0. Any other text is parsed as a double and
                        // truncated, so "1500.0" gives 1500 and "99.9" gives 99. Non-numeric text
                        // makes double.Parse throw inside the dispatched action.
                        var totalQuantity = string.IsNullOrEmpty(this._available) ? 0 : (long)double.Parse(this._available);
                        this.SetQuickNumbers(totalQuantity);
                    });
                }
            }
        }

        /// <summary>
        /// Gets or sets quick price value.
        /// </summary>
        public object SelectedQuickPrice
        {
            get
            {
                // The getter always returns null. The setter copies the chosen QuickPrice's Value
                // into Price and ignores any other object type.
                return null;
            }

            set
            {
                var item = value as QuickPrice;
                if (item != null)
                {
                    this.Price = item.Value;
                }
            }
        }

        /// <summary>
        /// Gets or sets quick number value.
        /// </summary>
        public object SelectedQuickNumber
        {
            get
            {
                return null;
            }

            set
            {
                var item = value as QuickNumber;
                if (item != null)
                {
                    // The QuickNumber's Value is cast to double for Quantity. Objects that are not
                    // QuickNumber are ignored.
                    this.Quantity = (double)item.Value;
                }
            }
        }

        /// <summary>
        /// Gets or sets last set price.
        /// </summary>
        public double LastPrice
        {
            get
            {
                return this._lastPrice;
            }

            // The setter is private, and only the Price setter calls it.
            private set
            {
                this._lastPrice = value;
            }
        }

        /// <summary>
        /// Gets or sets flash trade field.
        /// </summary>
        public FlashTradeField? TradeField
        {
            get
            {
                return this._tradeField;
            }

            set
            {
                this._tradeField = value;
            }
        }

        /// <summary>
        /// Gets or sets Radio1 Selected.
        /// </summary>
        public bool Radio1Check
        {
            get
            {
                return this._radio1Check;
            }

            set
            {
                this._radio1Check = value;
                this.RaisePropertyChanged("Radio1Check");
            }
        }

        /// <summary>
        /// Gets or sets Radio2 Selected.
        /// </summary>
        public bool Radio2Check
        {
            get
            {
                return this._radio2Check;
            }

            set
            {
                this._radio2Check = value;
                this.RaisePropertyChanged("Radio2Check");
            }
        }

        /// <summary>
        /// Gets or sets Radio3 Selected.
        /// </summary>
        public bool Radio3Check
        {
            get
            {
                return this._radio3Check;
            }

            set
            {
                this._radio3Check = value;
                this.RaisePropertyChanged("Radio3Check");
            }
        }

        /// <summary>
        /// Gets reset except symbol.
        /// </summary>
        public ICommand ResetExceptSymbol
        {
            get
            {
                // Each read builds a new RelayCommand. It clears the entry fields for the next
                // order but keeps Symbol, so the window stays on the same code.
                return new RelayCommand(() =>
                {
                    this.SymbolName = string.Empty;
                    // Through its setter, an empty Available rebuilds the quick quantities with a
                    // total of 0.
                    this.Available = string.Empty;
                    this.SelectedProp = this.EntrustProps[0];
                    // Price and Quantity are reset to zero rather than null, so ValidatePrice,
                    // ValidateQuantity and OrderInsert's null checks all treat them as present.
                    this.Price = 0.0;
                    this.PriceStep = string.Empty;
                    this.Quantity = 0.0;

                    // 界面上的几个选项也要重置
                    this.Radio1Check = false;
                    this.Radio2Check = false;
                    this.Radio3Check = false;
                });
            }
        }

        /// <summary>
        /// Gets FlashTrade command.
        /// </summary>
        public ICommand FlashSell
        {
            get
            {
                // Does nothing unless TradeField is set. For a sell direction, the field's symbol
                // is applied. When the field has no price, SymbolInputDone runs and the command
                // returns at once, so TradeField is not cleared on that path. While
                // SymbolInputDone runs, TradeField is still set, which makes needDefaultPrice
                // false.
                return new RelayCommand(() =>
                    {
                        if (this.TradeField != null)
                        {
                            FlashTradeField tradeField = this.TradeField.Value;
                            if (tradeField.Direction == BuyOrSell.Sell)
                            {
                                this.Symbol = tradeField.Symbol;

                                if (string.IsNullOrEmpty(tradeField.Price))
                                {
                                    this.SymbolInputDone.Execute(null);
                                    return;
                                }

                                double price;
                                // A price that fails to parse leaves Price unchanged, and the
                                // symbol change above may already have set it to null.
                                if (double.TryParse(tradeField.Price, out price))
                                {
                                    this.Price = price;
                                }
                            }

                            // For a direction other than sell, Symbol is left as it was, and only
                            // the sellable quantity for the current code is requested, with the
                            // token UniqueId plus Symbol.
                            this.ReqSellAvailable.Execute(this.Symbol);

                            // Cleared so that the same request is not applied a second time.
                            this.TradeField = null;
                        }
                    });
            }
        }

        /// <summary>
        /// Gets validate.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                // WPF calls this indexer for each bound property. An empty string means no error.
                // Any property name other than the three cases throws, so only Symbol, Price and
                // Quantity may be bound with data-error validation.
                var result = string.Empty;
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
                        throw new ApplicationException("Unexpected field being validated");
                }

                // After each validation, WPF is asked to re-check the CanExecute state of its
                // commands.
                CommandManager.InvalidateRequerySuggested();

                return result;
            }
        }

        /// <summary>
        /// Gets error.
        /// </summary>
        public string Error
        {
            // No object-level error is ever reported. Errors come only per property, through the
            // indexer.
            get { return string.Empty; }
        }

        #region Validate

        /// <summary>
        /// Is Symbol correct.
        /// </summary>
        /// <returns>Result.</returns>
        private string ValidateSymbol()
        {
            if (string.IsNullOrEmpty(this.Symbol))
            {
                return "代码不能为空";
            }

            // Only the length is tested, so a 5-character code fails and any 6-character code
            // passes.
            if (this.Symbol.Length != 6)
            {
                return "代码必须是6位数字";
            }

            return string.Empty;
        }

        /// <summary>
        /// Is Price correct.
        /// </summary>
        /// <returns>Result.</returns>
        private string ValidatePrice()
        {
            // Only null counts as missing, so a reset price of 0 is valid here.
            if (!this.Price.HasValue)
            {
                return "价格不能为空";
            }

            return string.Empty;
        }

        /// <summary>
        /// Is Quantity correct.
        /// </summary>
        /// <returns>Result.</returns>
        private string ValidateQuantity()
        {
            if (!this.Quantity.HasValue)
            {
                return "数量不能为空";
            }

            return string.Empty;
        }

        #endregion Validate

        /// <summary>
        /// Gets symbol input done.
        /// </summary>
        public ICommand SymbolInputDone
        {
            get
            {
                return new RelayCommand(() =>
                    {
                        // The current code is looked up in the quote cache. An unknown code shows
                        // a placeholder name and clears the quick prices, and no sellable-quantity
                        // request is sent.
                        if (QuoteCacheInstance.Instance().AllSecurities.ContainsKey(this.Symbol))
                        {
                            var security = QuoteCacheInstance.Instance().AllSecurities[this.Symbol];

                            this.AdjustByMarketType(security);

                            this.SymbolName = security.StockName;

                            // SetQuickPrices fills the list only when the security's Code equals
                            // Symbol and a current tick exists.
                            this.SetQuickPrices(security);

                            // notice TradeField may be null.
                            bool needDefaultPrice = true;
                            if (this.TradeField != null)
                            {
                                if (!string.IsNullOrEmpty(this.TradeField.Value.Price))
                                {
                                    return;
                                }

                                needDefaultPrice = false;
                            }

                            if (needDefaultPrice)
                            {
                                MessageCenter.Instance().GotMessage(CtrlMessage.CreateMessage(MessageType.ForwardTrend, new SymbolField { Symbol = security.Code }));
                            }
                            // A default price is filled only for the "0" entry, or when nothing is
                            // selected, and only while Price is null or 0. The first non-zero
                            // value among BuyPrice1 and NewPrice is used, with PrevClose as the
                            // fallback. For example, BuyPrice1 of 0 and NewPrice of 10.237 give
                            // FormatPriceDouble(10.237, 2).
                            if (this.SelectedProp == null || this.SelectedProp.Value == "0")
                            {
                                if (security.CurrentTick != null)
                                {
                                    if (this.Price == null || this.Price == 0.0)
                                    {
                                        double price;
                                        if (security.CurrentTick.BuyPrice1 != 0.0)
                                        {
                                            price = security.CurrentTick.BuyPrice1;
                                        }
                                        else if (security.CurrentTick.NewPrice != 0.0)
                                        {
                                            price = security.CurrentTick.NewPrice;
                                        }
                                        else
                                        {
                                            price = security.PrevClose;
                                        }

                                        // The rounding uses a fixed 2 here, not PriceDecimals.
                                        this.Price = CommonUtil.FormatPriceDouble(price, 2);
                                    }
                                }
                            }

                            // 发送查询可卖指令
                            this.ReqSellAvailable.Execute(this.Symbol);
                        }
                        else
                        {
                            this.SymbolName = "未知代码";
                            this.SetQuickPrices(null);
                        }
                    });
            }
        }

        /// <summary>
        /// Gets request available quantity of the symbol.
        /// </summary>
        public ICommand ReqSellAvailable
        {
            get
            {
                // The code parameter is used only to build the reply token. The query itself
                // always uses the current Symbol, and nothing is sent while Symbol is empty.
                return new RelayCommand<string>((code) =>
                    {
                        if (!string.IsNullOrEmpty(this.Symbol))
                        {
                            CoreComm.Instance().ReqSpSellAvailable(this.Symbol, this.UniqueId + code);
                        }
                    });
            }
        }

        /// <summary>
        /// Gets order insert.
        /// </summary>
        public ICommand OrderInsert
        {
            get
            {
                return new RelayCommand(() =>
                    {
                        // Nothing happens, and no message is shown, unless submitting is enabled
                        // and both Price and Quantity are non-null.
                        if (this.CanOrderInsert)
                        {
                            // 必须要有有效价格
                            if (this.Price != null)
                            {
                                // 必须要有数量
                                if (this.Quantity != null)
                                {
                                    // The price is rounded to PriceDecimals, and int.Parse throws
                                    // if that value is not numeric. The quantity is rounded to
                                    // zero decimals and cast to int.
                                    double price = CommonUtil.FormatPriceDouble((double)this.Price, int.Parse(this.PriceDecimals));
                                    int quantity = (int)CommonUtil.FormatPriceDouble((double)this.Quantity, 0);
                                    string line1 = "代码：" + this.Symbol + "(" + this.SymbolName + ")\n";
                                    // The confirmation text shows the numeric price for the "0"
                                    // entry and the entry's Name in its place for the others.
                                    if (this.SelectedProp.Value == "0")
                                    {
                                        line1 += "\n价格：" + price + ", 数量：" + quantity + "股\n\n委托类型为一般委托（DAY）\n";
                                    }
                                    else
                                    {
                                        line1 += "\n价格：" + this.SelectedProp.Name + ", 数量：" + quantity + "股\n\n委托类型为一般委托（DAY）\n";
                                    }

                                    // The callback runs after the dialog closes. On OK or Yes, it
                                    // sends the rounded price and quantity held by the closure and
                                    // blocks further submits until ResEntrustPresetAdd runs.
                                    DialogMessage msg = new DialogMessage(line1, (result) =>
                                    {
                                        if (result == MessageBoxResult.OK || result == MessageBoxResult.Yes)
                                        {
                                            CoreComm.Instance().ReqEntrustPresetAdd(this.Symbol, this.SelectedProp.Value, "0", price, quantity, this.UniqueId);
                                            this.CanOrderInsert = false;
                                        }
                                    })
                                    {
                                        Caption = CoreResource.GetString("ZQSell_Submit"),
                                        Button = MessageBoxButton.OKCancel,
                                        Icon = MessageBoxImage.Question
                                    };

                                    // The dialog is sent with UniqueId as the token, so only a
                                    // recipient registered under that token shows it.
                                    Messenger.Default.Send(msg, this.UniqueId);
                                }
                            }
                        }
                    });
            }
        }

        /// <summary>
        /// 查询可卖处理函数.
        /// </summary>
        /// <param name="dataset">WfDataSet实例.</param>
        public override void ResSpSellAvailable(WfDataSet dataset)
        {
            // On success with no rows, Available becomes "0". Otherwise the first row whose
            // SecurityID matches the current Symbol is used, and rows for other codes are skipped.
            // If no row matches, Available is unchanged. A failure empties Available, which
            // rebuilds the quick quantities with a total of 0.
            if (dataset.ReturnCode == 0)
            {
                if (dataset.Value.Count == 0)
                {
                    this.Available = "0";
                }
                else
                {
                    foreach (Dictionary<string, string> dic in dataset.Value)
                    {
                        if (dic["SecurityID"] == this.Symbol)
                        {
                            // Available is updated whatever the token, but focus is requested only
                            // when the token matches.
                            this.Available = dic["AvailableVolume"];
                            if (dataset.Token.CtrlToken == this.UniqueId + this.Symbol) // 说明发送指令和返回数据是相同的，就可以继续显示了。
                            {
                                Messenger.Default.Send(new NotificationMessage("Focus"), (object)this.UniqueId);
                            }

                            break;
                        }
                    }
                }
            }
            else
            {
                this.Available = string.Empty;
            }
        }

        /// <summary>
        /// 响应更新预设条目.
        /// </summary>
        /// <param name="dataset">WfDataSet实例.</param>
        public override void ResEntrustPresetAdd(WfDataSet dataset)
        {
            // Re-enabled first, for every reply, including replies whose token belongs to another
            // window.
            this.CanOrderInsert = true;

            // The reply is handled when it has no token or its token equals this window's
            // UniqueId.
            if ((dataset.Token == null || dataset.Token.CtrlToken == this.UniqueId))
            {
                DialogMessage message;

                if (dataset.ReturnCode == 0)
                {
                    // The order counts as rejected when row 0 lacks "Success" or has "Success"
                    // equal to "0". In that case the Detail text is shown, and closing the dialog
                    // refreshes the preset list and closes the window. Otherwise the Text value is
                    // shown, and the window is refocused afterwards.
                    if (dataset.Value != null && (!dataset.Value[0].ContainsKey("Success") || dataset.Value[0]["Success"] == "0"))
                    {
                        message = new DialogMessage("您的委托已被拒绝\n" + CommonUtil.GetValue(dataset.Value[0], "Detail"), (result) =>
                        {
                            Messenger.Default.Send(MessageType.RefreshPreset);
                            Messenger.Default.Send(new NotificationMessage("Close"), (object)this.UniqueId);
                        })
                        {
                            Caption = CoreResource.GetString("Common_Message_Title"),
                            Button = MessageBoxButton.OK,
                            Icon = MessageBoxImage.Asterisk
                        };
                    }
                    else
                    {
                        message = new DialogMessage(CommonUtil.GetValue(dataset.Value[0], "Text"), (result) =>
                        {
                            Messenger.Default.Send(new NotificationMessage("Focus"), (object)this.UniqueId);
                        })
                        {
                            Caption = CoreResource.GetString("ZQSell_Title"),
                            Button = MessageBoxButton.OK,
                            Icon = MessageBoxImage.Hand
                        };
                    }

                    // On a successful reply, the reset runs synchronously on the UI thread at Send
                    // priority before the result dialog is sent. Symbol is kept, while price,
                    // quantity and options are cleared.
                    Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Send, new Action(() =>
                        {
                            this.ResetExceptSymbol.Execute(null);
                        }));
                }
                else
                {
                    // When the reply fails, ErrorInfo is shown, and closing the dialog closes the
                    // window. No reset takes place on this path.
                    message = new DialogMessage(dataset.ErrorInfo, (result) =>
                        {
                            Messenger.Default.Send(new NotificationMessage("Close"), (object)this.UniqueId);
                        })
                    {
                        Caption = CoreResource.GetString("Common_Message_Title"),
                        Button = MessageBoxButton.OK,
                        Icon = MessageBoxImage.Hand
                    };
                }

                Messenger.Default.Send(message, this.UniqueId);
            }
        }

        /// <summary>
        /// Quantity dynamical set.
        /// </summary>
        /// <param name="quantity"></param>
        public void SetQuickNumbers(long quantity)
        {
            // The list is always cleared first. The "全部" entry holds the full quantity. Each
            // fraction is rounded down to whole lots through integer division. For example, with a
            // quantity of 1500 and a unit of 100, 1/2 gives 750/100*100 = 700, 1/3 gives 500 and
            // 1/4 gives 375/100*100 = 300.
            this.QuickNumbers.Clear();
            if (string.IsNullOrEmpty(this.NumIncrement))
            {
                return;
            }

            // int.Parse throws if NumIncrement is not a whole number.
            int unit = int.Parse(this.NumIncrement);
            this.QuickNumbers.Add(new QuickNumber { ShortKey = "A", Name = "全部", Value = quantity });
            // A unit of 0 would make the divisions throw, so only the full-amount entry is kept.
            if (unit == 0)
            {
                return;
            }

            this.QuickNumbers.Add(new QuickNumber { ShortKey = "1", Name = "1/2", Value = quantity / 2 / unit * unit });
            this.QuickNumbers.Add(new QuickNumber { ShortKey = "2", Name = "1/3", Value = quantity / 3 / unit * unit });
            this.QuickNumbers.Add(new QuickNumber { ShortKey = "3", Name = "1/4", Value = quantity / 4 / unit * unit });
            this.QuickNumbers.Add(new QuickNumber { ShortKey = "4", Name = "1/5", Value = quantity / 5 / unit * unit });
            this.QuickNumbers.Add(new QuickNumber { ShortKey = "5", Name = "1/6", Value = quantity / 6 / unit * unit });
            this.QuickNumbers.Add(new QuickNumber { ShortKey = "6", Name = "1/7", Value = quantity / 7 / unit * unit });
            this.QuickNumbers.Add(new QuickNumber { ShortKey = "7", Name = "1/8", Value = quantity / 8 / unit * unit });
            this.QuickNumbers.Add(new QuickNumber { ShortKey = "8", Name = "1/9", Value = quantity / 9 / unit * unit });
            this.QuickNumbers.Add(new QuickNumber { ShortKey = "9", Name = "1/10", Value = quantity / 10 / unit * unit });
        }

        /// <summary>
        /// Price options dynamic set.
        /// </summary>
        /// <param name="security">Security instance.</param>
        public void SetQuickPrices(Ralrorio.Base.Common.Security security)
        {
            // The list is refilled only for the security whose Code matches the current Symbol and
            // that has a tick, with 17 entries on keys A, 1 to 9, 0 and B to G. In order, they are
            // the latest price, sell levels five down to one, buy levels one to five, the upper
            // and lower limits, the open, the previous close, the high and the low.
            this.QuickPrices.Clear();
            if (security != null && security.Code == this.Symbol && security.CurrentTick != null)
            {
                this.QuickPrices.Add(new QuickPrice { ShortKey = "A", Name = "最新", Value = security.CurrentTick.NewPrice });
                this.QuickPrices.Add(new QuickPrice { ShortKey = "1", Name = "卖五", Value = security.CurrentTick.SellPrice5 });
                this.QuickPrices.Add(new QuickPrice { ShortKey = "2", Name = "卖四", Value = security.CurrentTick.SellPrice4 });
                this.QuickPrices.Add(new QuickPrice { ShortKey = "3", Name = "卖三", Value = security.CurrentTick.SellPrice3 });
                this.QuickPrices.Add(new QuickPrice { ShortKey = "4", Name = "卖二", Value = security.CurrentTick.SellPrice2 });
                this.QuickPrices.Add(new QuickPrice { ShortKey = "5", Name = "卖一", Value = security.CurrentTick.SellPrice1 });
                this.QuickPrices.Add(new QuickPrice { ShortKey = "6", Name = "买一", Value = security.CurrentTick.BuyPrice1 });
                this.QuickPrices.Add(new QuickPrice { ShortKey = "7", Name = "买二", Value = security.CurrentTick.BuyPrice2 });
                this.QuickPrices.Add(new QuickPrice { ShortKey = "8", Name = "买三", Value = security.CurrentTick.BuyPrice3 });
                this.QuickPrices.Add(new QuickPrice { ShortKey = "9", Name = "买四", Value = security.CurrentTick.BuyPrice4 });
                this.QuickPrices.Add(new QuickPrice { ShortKey = "0", Name = "买五", Value = security.CurrentTick.BuyPrice5 });
                this.QuickPrices.Add(new QuickPrice { ShortKey = "B", Name = "涨停", Value = security.UpPrice });
                this.QuickPrices.Add(new QuickPrice { ShortKey = "C", Name = "跌停", Value = security.DownPrice });
                this.QuickPrices.Add(new QuickPrice { ShortKey = "D", Name = "今开", Value = security.CurrentTick.Open });
                this.QuickPrices.Add(new QuickPrice { ShortKey = "E", Name = "昨收", Value = security.PrevClose });
                this.QuickPrices.Add(new QuickPrice { ShortKey = "F", Name = "最高", Value = security.CurrentTick.MaxPrice });
                this.QuickPrices.Add(new QuickPrice { ShortKey = "G", Name = "最低", Value = security.CurrentTick.MinPrice });
            }
        }
    }
}
