/*
 * Drives a WPF buy-order entry form: it looks up a typed symbol, fills in defaults and quick-pick
 * lists, asks the server for cash and buyable quantity, and sends a confirmed order request.
 * SymbolInputDone starts the chain. It reads the security from the quote cache, adjusts price
 * format, tick and lot from the price-unit cache, fills QuickPrices, may pick a default price, and
 * then fires ReqQueryAsset and ReqBuyAvailable. Replies come back through the overridden Res*
 * handlers, which drop tokens meant for other views. The Available setter then rebuilds
 * QuickNumbers on the UI thread. OrderInsert sends a confirmation dialog over the Messenger keyed
 * by UniqueId and blocks new inserts until ResEntrustPresetAdd answers.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Ralrorio.Base.Common;
using Ralrorio.Base.Core;
using Ralrorio.Base.Util;
using Ralrorio.Client.Core;
using Ralrorio.Client.ViewModel.Base;
using Ralrorio.Client.ViewModel.Model;
using Ralrorio.Quote.Core;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;

namespace Ralrorio.Client.ViewModel.Preset
{
    /// <summary>
    /// Bound form state, plus IDataErrorInfo checks for Symbol, Price and Quantity that return
    /// resource keys rather than display text.
    /// </summary>
    public class PresetBuyViewModel : CommonViewModel, IDataErrorInfo
    {
        /// <summary>
        /// Sets up a three-choice order-type list and two-decimal price defaults with a lot of 100,
        /// which AdjustByMarketType overwrites once a known security is entered.
        /// </summary>
        public PresetBuyViewModel()
        {
            // Empty rather than null, so the first empty assignment to Available counts as no
            // change and skips the quick-number rebuild.
            _symbol = string.Empty;
            _symbolName = string.Empty;
            _available = string.Empty;
            // Serializes ReqBuyAvailable's compare-and-update of LastPrice when the command runs
            // more than once at a time.
            Locker = new object();
            // The Value strings are the order-type codes that ReqBuyAvailable, SymbolInputDone and
            // OrderInsert compare against, and that ReqEntrustPresetAdd receives as they are; "0"
            // is the fixed-price choice that uses the typed Price.
            EntrustProps = new ObservableCollection<EntrustProp>
                               {
                                   new EntrustProp
                                       {
                                           Name = CoreResource.GetString("pre_fixedprice") , Value = "0"
                                       },
                                   new EntrustProp
                                       {
                                           Name = CoreResource.GetString("pre_takesellbuy") ,
                                           Value = "878"
                                       },
                                   new EntrustProp
                                       {
                                           Name = CoreResource.GetString("pre_secprior") , Value = "846"
                                       },
                               };
            // The view's order-type box starts on its first item.
            SelectedProp = EntrustProps[0];
            // Both quick-pick collections are cleared and refilled in place by SetQuickPrices and
            // SetQuickNumbers, so bindings keep the same instance.
            QuickPrices = new ObservableCollection<QuickPrice>();
            QuickNumbers = new ObservableCollection<QuickNumber>();

            // Defaults for a two-decimal price and a lot of 100; a security with no price-unit
            // entry keeps whatever values are current.
            PriceFormatString = "0.00";
            PriceIncrement = "0.01";
            PriceDecimals = "2";
            NumIncrement = "100";

            // Empty until AdjustByMarketType finds a price unit for the security.
            PriceStep = "";
            // Starts true so the first order can be sent; OrderInsert clears it after confirmation
            // and ResEntrustPresetAdd sets it again.
            CanOrderInsert = true;
        }

        /// <summary>
        /// 返回及心跳
        /// </summary>
        public string UniqueId { get; set; }

        /// <summary>
        /// Typing a different symbol clears Price so the old security's price is not carried over.
        /// Assigning the same symbol keeps the price but still raises the change notice.
        /// </summary>
        public string Symbol
        {
            get
            {
                return _symbol;
            }
            set
            {
                if (_symbol != value)
                {
                    Price = null;
                }
                _symbol = value;
                RaisePropertyChanged("Symbol");
            }
        }

        /// <summary>
        /// 属性选项
        /// </summary>
        public ObservableCollection<EntrustProp> EntrustProps { get; set; }

        /// <summary>
        /// ReqBuyAvailable and SymbolInputDone treat a null choice like the fixed-price type "0".
        /// </summary>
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

        /// <summary>
        /// 快速价格
        /// </summary>
        public ObservableCollection<QuickPrice> QuickPrices { get; set; }

        /// <summary>
        /// 快速数量
        /// </summary>
        public ObservableCollection<QuickNumber> QuickNumbers { get; set; }

        /// <summary>
        /// Null means no price entered, which ValidatePrice reports. Zero is a valid value here,
        /// and notification is raised only on a real change.
        /// </summary>
        public double? Price
        {
            get
            {
                return _price;
            }
            set
            {
                if (_price != value)
                {
                    _price = value;
                    RaisePropertyChanged("Price");
                }
            }
        }

        /// <summary>
        /// Mirrors PriceIncrement after AdjustByMarketType; ResetExceptSymbol clears it.
        /// </summary>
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

        /// <summary>
        /// 证券名称
        /// </summary>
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

        /// <summary>
        /// Stays unrounded until OrderInsert rounds it to a whole number; null fails
        /// ValidateQuantity.
        /// </summary>
        public double? Quantity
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
        /// 获取适用资金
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
        /// 获取适用数量
        /// </summary>
        public string Available
        {
            // Holds the server's buyable quantity as text, as ResSpBuyAvailable stores it.
            get
            {
                return _available;
            }
            set
            {
                // Only a real change rebuilds the quick quantities, so repeated identical replies
                // cost nothing.
                if (_available != value)
                {
                    _available = value;
                    RaisePropertyChanged("Available");
                    // The rebuild runs on the UI thread because QuickNumbers is a bound collection
                    // and replies may arrive on another thread.
                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        // The text is parsed as a double and truncated, so "1234.0" gives 1234 and
                        // an empty string gives 0, which fills every quick quantity with 0.
                        long quantity = string.IsNullOrEmpty(_available) ? 0 : (long)double.Parse(_available);
                        SetQuickNumbers(quantity);
                    });
                }
            }
        }

        /// <summary>
        /// 选择快速价格
        /// </summary>
        public object SelectedQuickPrice
        {
            // Always null, so the binding never shows a lasting selection; picking an item just
            // copies its price into Price.
            get
            {
                return null;
            }
            set
            {
                if (value != null)
                {
                    // Anything that is not a QuickPrice is ignored.
                    QuickPrice item = value as QuickPrice;

                    if (item != null)
                    {
                        Price = item.Value;
                    }
                }
            }
        }

        /// <summary>
        /// // 选择快速数量
        /// </summary>
        public object SelectedQuickNumber
        {
            // Always null as well; each pick copies the item's value into Quantity.
            get
            {
                return null;
            }
            set
            {
                if (value != null)
                {
                    QuickNumber item = value as QuickNumber;

                    if (item != null)
                    {
                        Quantity = item.Value;
                    }
                }
            }
        }

        /// <summary>
        /// The price of the last buyable-quantity request, used by ReqBuyAvailable to skip repeats.
        /// The values -1 and -2 mark requests made for the "878" and "846" types, -999 (Refresh)
        /// and 0 (ResetExceptSymbol) force the next request.
        /// </summary>
        public double LastPrice { get; set; }

        /// <summary>
        /// A one-click trade handed in from outside; FlashBuy consumes it, and while it carries a
        /// price SymbolInputDone stops before picking a price or sending requests.
        /// </summary>
        public FlashTradeField? TradeField { get; set; }
        /// <summary>
        /// Taken from the security in SymbolInputDone and used as the request price for the
        /// non-fixed order types in ReqBuyAvailable.
        /// </summary>
        public double UpPrice { get; set; }

        /// <summary>
        /// The three radio flags are only cleared here, by ResetExceptSymbol.
        /// </summary>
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
        /// Rebuilt from the security's decimal count in AdjustByMarketType.
        /// </summary>
        public string PriceFormatString
        {
            get
            {
                return _priceFormatString;
            }
            set
            {
                _priceFormatString = value;
                RaisePropertyChanged("PriceFormatString");
            }
        }

        /// <summary>
        /// Kept as text; CanSubmit parses it as the tick size.
        /// </summary>
        public string PriceIncrement
        {
            get
            {
                return _priceIncrement;
            }
            set
            {
                _priceIncrement = value;
                RaisePropertyChanged("PriceIncrement");
            }
        }

        /// <summary>
        /// Decimal count as text. OrderInsert parses it with int.Parse to round the price, and
        /// CanSubmit checks it for "0".
        /// </summary>
        public string PriceDecimals
        {
            get
            {
                return _priceDecimals;
            }
            set
            {
                _priceDecimals = value;
                RaisePropertyChanged("PriceDecimals");
            }
        }

        /// <summary>
        /// Lot size as text; an empty value makes SetQuickNumbers leave the list empty.
        /// </summary>
        public string NumIncrement
        {
            get
            {
                return _numIncrement;
            }
            set
            {
                _numIncrement = value;
                RaisePropertyChanged("NumIncrement");
            }
        }

        /// <summary>
        /// 申报控制
        /// </summary>
        public bool CanOrderInsert { get; set; }

        /// <summary>
        /// 根据市场类型进行数值等调整
        /// </summary>
        /// <param name="security"></param>
        private void AdjustByMarketType(Security security)
        {
            // Format and decimal count always follow the security, while tick and lot below change
            // only when the price-unit cache has an entry.
            PriceFormatString = "0.";
            PriceFormatString += security.Decimals;
            PriceDecimals = security.Decimals.ToString(CultureInfo.InvariantCulture);

            if (CoreCache.Instance().PriceUnitList.ContainsKey(security.Code))
            {
                var unit = (PriceUnitModel)CoreCache.Instance().PriceUnitList[security.Code];
                // The cached step is divided by 1000, so a step of "10" becomes an increment of
                // 0.01 and "1000" becomes 1.
                PriceIncrement = (double.Parse(unit.PriceStep) / 1000).ToString(CultureInfo.InvariantCulture);
                PriceStep = PriceIncrement;
                // Without a cache entry, PriceIncrement, PriceStep and NumIncrement keep the
                // previous security's values or the constructor defaults.
                NumIncrement = unit.BuyUnit;
            }
        }

        /// <summary>
        /// Checks tick alignment only for zero-decimal securities. With increment 1, a price of 12
        /// gives remainder 0 and passes, and 12.5 gives 0.5 and fails.
        /// </summary>
        public bool CanSubmit()
        {
            if (PriceDecimals == "0")
            {
                // A null Price makes the remainder null, and null == 0 is false, so the result is
                // false.
                return ((double?)Price % double.Parse(PriceIncrement)) == 0;
            }

            // Securities with decimals always pass, whatever the price.
            return true;
        }

        /// <summary>
        /// 重置除证券外的文本内容
        /// </summary>
        public ICommand ResetExceptSymbol
        {
            // Each read builds a new command; it clears everything the last order filled in but
            // leaves Symbol.
            get
            {
                return new RelayCommand(() =>
                {
                    SymbolName = string.Empty;
                    MoneyAvailable = string.Empty;
                    // Setting an empty string after a non-empty one rebuilds QuickNumbers with all
                    // zeros.
                    Available = string.Empty;

                    SelectedProp = EntrustProps[0];
                    // Price and Quantity become 0 rather than null, so their validation does not
                    // report errors after a reset.
                    Price = 0;
                    PriceStep = string.Empty;
                    Quantity = 0;

                    // With LastPrice at 0, the next fixed-price availability request at any
                    // non-zero price goes out.
                    LastPrice = 0;

                    Radio1Check = false;
                    Radio2Check = false;
                    Radio3Check = false;
                });
            }
        }

        /// <summary>
        /// 一键买入
        /// </summary>
        public ICommand FlashBuy
        {
            // Only a buy-direction TradeField sets the symbol and price; a parse failure leaves
            // Price as it was, or null if the symbol changed.
            get
            {
                return new RelayCommand(() =>
                        {
                            if (TradeField.HasValue)
                            {
                                if (TradeField.Value.Direction == DirectionType.BUY)
                                {
                                    // Changing the symbol here clears Price through the Symbol
                                    // setter before any new price is set.
                                    Symbol = TradeField.Value.Symbol;

                                    if (string.IsNullOrEmpty(TradeField.Value.Price))
                                    {
                                        // SymbolInputDone sees a TradeField without a price, skips
                                        // the ForwardTrend message, picks a default price and
                                        // sends both requests itself. The early return leaves
                                        // TradeField set.
                                        SymbolInputDone.Execute(null); // 如果没有传入价格则switch to fiveEntrust里再显示最优价格
                                        return;
                                    }
                                    else
                                    {
                                        double price;
                                        if (double.TryParse(TradeField.Value.Price, out price))
                                        {
                                            // When a price is given, SymbolInputDone is not
                                            // called, so SymbolName, quick prices and increments
                                            // are not refreshed on this path.
                                            Price = price;
                                        }
                                    }
                                }
                                // Any TradeField, including one with another direction, still
                                // refreshes cash and buyable quantity. Passing Symbol as code
                                // makes the reply token UniqueId + Symbol, which fires
                                // ResetFixCount.
                                ReqQueryAsset.Execute(null);
                                ReqBuyAvailable.Execute(Symbol);
                                // Clearing it lets later SymbolInputDone calls send ForwardTrend
                                // and pick prices normally.
                                TradeField = null;
                            }
                        });
            }
        }

        /// <summary>
        /// WPF's validation hook; any column other than the three listed throws, so only those
        /// properties may use binding validation.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                var result = columnName switch
                {
                    "Symbol" => ValidateSymbol(),
                    "Price" => ValidatePrice(),
                    "Quantity" => ValidateQuantity(),
                    _ => throw new ApplicationException("IDataErrorInfo getter : unaccepted columnName!")
                };
                // Asks WPF to re-evaluate command states after each validation pass.
                CommandManager.InvalidateRequerySuggested();
                return result;
            }
        }

        public string Error
        {
            // No object-level error; all errors are reported per property.
            get { return string.Empty; }
        }

        /// <summary>
        /// Checks presence and a length of exactly 6 characters, so "60000" returns
        /// "pre_enregsymbol"; it does not check that the security exists.
        /// </summary>
        private string ValidateSymbol()
        {
            if (string.IsNullOrEmpty(Symbol))
            {
                return "pre_enesymbol";
            }
            if (Symbol.Length != 6)
            {
                return "pre_enregsymbol";
            }

            return string.Empty;
        }

        /// <summary>
        /// Only null fails, so a price of 0 passes.
        /// </summary>
        private string ValidatePrice()
        {
            if (Price == null)
            {
                return "pre_enevalidprice";
            }

            return string.Empty;
        }

        /// <summary>
        /// Only null fails, so a quantity of 0 passes.
        /// </summary>
        private string ValidateQuantity()
        {
            if (Quantity == null)
            {
                return "pre_enevalidnum";
            }

            return string.Empty;
        }

        public ICommand Refresh
        {
            get
            {
                // Asks for both values again, even at an unchanged price.
                return new RelayCommand(() =>
                        {
                            ReqQueryAsset.Execute(null);
                            // -999 matches no real price and neither type marker, so the following
                            // ReqBuyAvailable always sends a request.
                            LastPrice = -999;
                            // A null code makes the reply token plain UniqueId, so this refresh
                            // does not fire ResetFixCount.
                            ReqBuyAvailable.Execute(null);
                        });
            }
        }

        public ICommand SymbolInputDone
        {
            get
            {
                return new RelayCommand(() =>
                {
                    // An unknown symbol only shows the not-found text and clears the quick prices,
                    // leaving the other fields as they are.
                    if (QuoteCacheInstance.Instance().AllSecurities.ContainsKey(Symbol))
                    {
                        Security security = QuoteCacheInstance.Instance().AllSecurities[Symbol];
                        // Must run before SetQuickPrices and the requests so that increments and
                        // the lot size match the new security.
                        AdjustByMarketType(security);

                        SymbolName = security.StockName;
                        UpPrice = security.UpPrice;

                        SetQuickPrices(security);

                        // With no TradeField, ForwardTrend is sent. A TradeField with a price
                        // returns here, since FlashBuy sends the requests. A TradeField without a
                        // price skips ForwardTrend but goes on.
                        bool reqForwardTrend = true;
                        if (TradeField.HasValue)
                        {
                            if (!string.IsNullOrEmpty(TradeField.Value.Price))
                            {
                                return;
                            }
                            reqForwardTrend = false;
                        }

                        if (reqForwardTrend)
                        {
                            MessageCenter.Instance().GotMessage(
                                CtrlMessage.CreateMessage(MessageType.ForwardTrend, new SymbolField { Symbol = security.Code }));
                        }

                        // A default price is chosen only for the fixed-price type, only when a
                        // tick exists, and only when no price has been entered yet.
                        if (SelectedProp == null || SelectedProp.Value == "0")
                        {
                            if (security.CurrentTick != null)
                            {
                                if (Price == null || Price == 0)
                                {
                                    double price;
                                    // Takes the first non-zero of ask 1, last price and previous
                                    // close. For example, ask 1 at 0 and last at 10.5 gives 10.5.
                                    // It is passed through FormatPriceDouble with 2 places,
                                    // whatever the security's decimals.
                                    if (security.CurrentTick.SellPrice1 != 0)
                                    {
                                        price = security.CurrentTick.SellPrice1;
                                    }
                                    else if (security.CurrentTick.NewPrice != 0)
                                    {
                                        price = security.CurrentTick.NewPrice;
                                    }
                                    else
                                    {
                                        price = security.PrevClose;
                                    }
                                    Price = CommonUtil.FormatPriceDouble(price, 2);
                                }
                            }
                        }

                        ReqQueryAsset.Execute(null);
                        // Passing Symbol makes the reply token UniqueId + Symbol, so the reply
                        // also fires ResetFixCount.
                        ReqBuyAvailable.Execute(Symbol);
                    }
                    else
                    {
                        SymbolName = CoreResource.GetString("pre_stockINotExist");
                        SetQuickPrices(null);
                    }
                });
            }
        }

        /// <summary>
        /// 快速价格
        /// </summary>
        /// <param name="security"></param>
        public void SetQuickPrices(Security security)
        {
            // Cleared first. The list is filled only when the security matches the current Symbol
            // and has a tick, so a stale or null security leaves it empty.
            QuickPrices.Clear();
            if (security != null && security.Code == Symbol && security.CurrentTick != null)
            {
                // Seventeen entries keyed A to Q. Ask levels run from 5 down to 1 and bid levels
                // from 1 up to 5, followed by limit up, limit down, open, previous close, high and
                // low. Each Name is a resource key, with a circled digit added for the book
                // levels.
                QuickPrices.Add(new QuickPrice { ShortKey = "A", Name = "pre_new", Value = security.CurrentTick.NewPrice });
                QuickPrices.Add(new QuickPrice { ShortKey = "B", Name = "pre_sell" + "⑤", Value = security.CurrentTick.SellPrice5 });
                QuickPrices.Add(new QuickPrice { ShortKey = "C", Name = "pre_sell" + "④", Value = security.CurrentTick.SellPrice4 });
                QuickPrices.Add(new QuickPrice { ShortKey = "D", Name = "pre_sell" + "③", Value = security.CurrentTick.SellPrice3 });
                QuickPrices.Add(new QuickPrice { ShortKey = "E", Name = "pre_sell" + "②", Value = security.CurrentTick.SellPrice2 });
                QuickPrices.Add(new QuickPrice { ShortKey = "F", Name = "pre_sell" + "①", Value = security.CurrentTick.SellPrice1 });
                QuickPrices.Add(new QuickPrice { ShortKey = "G", Name = "pre_buy" + "①", Value = security.CurrentTick.BuyPrice1 });
                QuickPrices.Add(new QuickPrice { ShortKey = "H", Name = "pre_buy" + "②", Value = security.CurrentTick.BuyPrice2 });
                QuickPrices.Add(new QuickPrice { ShortKey = "I", Name = "pre_buy" + "③", Value = security.CurrentTick.BuyPrice3 });
                QuickPrices.Add(new QuickPrice { ShortKey = "J", Name = "pre_buy" + "④", Value = security.CurrentTick.BuyPrice4 });
                QuickPrices.Add(new QuickPrice { ShortKey = "K", Name = "pre_buy" + "⑤", Value = security.CurrentTick.BuyPrice5 });
                QuickPrices.Add(new QuickPrice { ShortKey = "L", Name = "pre_limitup", Value = security.UpPrice });
                QuickPrices.Add(new QuickPrice { ShortKey = "M", Name = "pre_limitdown", Value = security.DownPrice });
                QuickPrices.Add(new QuickPrice { ShortKey = "N", Name = "pre_openPrice", Value = security.CurrentTick.Open });
                QuickPrices.Add(new QuickPrice { ShortKey = "O", Name = "pre_PriorClose", Value = security.PrevClose });
                QuickPrices.Add(new QuickPrice { ShortKey = "P", Name = "pre_highPrice", Value = security.CurrentTick.MaxPrice });
                QuickPrices.Add(new QuickPrice { ShortKey = "Q", Name = "pre_lowPrice", Value = security.CurrentTick.MinPrice });
            }
        }

        /// <summary>
        /// 快速数量
        /// </summary>
        /// <param name="quantity"></param>
        public void SetQuickNumbers(long quantity)
        {
            // Cleared first; without a lot size, no quick quantities are shown.
            QuickNumbers.Clear();
            if (string.IsNullOrEmpty(NumIncrement))
            {
                return;
            }
            // int.Parse expects a whole-number lot, such as "100".
            var inc = int.Parse(NumIncrement);
            // "All" is the buyable quantity as given, not rounded to a lot.
            QuickNumbers.Add(new QuickNumber { ShortKey = "A", Name = "pre_all", Value = quantity });
            // Integer division rounds each share down to a whole lot. With 1250 and a lot of 100,
            // the half gives 625 and then 600, the third gives 416 and then 400, and the tenth
            // gives 125 and then 100.
            QuickNumbers.Add(new QuickNumber { ShortKey = "Q", Name = "pre_rate50", Value = quantity / 2 / inc * inc });
            QuickNumbers.Add(new QuickNumber { ShortKey = "W", Name = "pre_rate33", Value = quantity / 3 / inc * inc });
            QuickNumbers.Add(new QuickNumber { ShortKey = "1", Name = "pre_25per", Value = quantity / 4 / inc * inc });
            QuickNumbers.Add(new QuickNumber { ShortKey = "2", Name = "pre_20per", Value = quantity / 5 / inc * inc });
            QuickNumbers.Add(new QuickNumber { ShortKey = "3", Name = "pre_16per", Value = quantity / 6 / inc * inc });
            QuickNumbers.Add(new QuickNumber { ShortKey = "4", Name = "pre_14per", Value = quantity / 7 / inc * inc });
            QuickNumbers.Add(new QuickNumber { ShortKey = "5", Name = "pre_12per", Value = quantity / 8 / inc * inc });
            QuickNumbers.Add(new QuickNumber { ShortKey = "6", Name = "pre_11per", Value = quantity / 9 / inc * inc });
            QuickNumbers.Add(new QuickNumber { ShortKey = "7", Name = "pre_1per", Value = quantity / 10 / inc * inc });
        }

        /// <summary>
        /// 获取资金可用
        /// </summary>
        public ICommand ReqQueryAsset
        {
            get
            {
                return new RelayCommand(() =>
                        {
                            // Tagged with UniqueId; ResSpQueryAsset drops replies with any other
                            // token.
                            CoreComm.Instance().ReqSpQueryAsset(UniqueId);
                        });
            }
        }

        public ICommand ReqBuyAvailable
        {
            get
            {
                // The command parameter is appended to UniqueId to form the reply token; null and
                // a symbol lead to different reply handling.
                return new RelayCommand<string>(code =>
                    {
                        // Nothing is requested until a symbol is entered.
                        if (string.IsNullOrEmpty(Symbol))
                        {
                            return;
                        }

                        // The compare and the LastPrice update happen together under the lock, so
                        // two runs do not both send for the same price.
                        lock (Locker)
                        {
                            // For fixed price, a request goes out only when Price is set and
                            // differs from the last requested price; 10.5 requested twice sends
                            // once.
                            if (SelectedProp == null || SelectedProp.Value == "0")
                            {
                                if (Price != null && Price != LastPrice)
                                {
                                    // The request uses the price rounded to 2 places, while
                                    // LastPrice keeps the unrounded Price.
                                    var lastPrice = CommonUtil.FormatPriceDouble((double)Price, 2);
                                    // The token is UniqueId + code. A null code gives plain
                                    // UniqueId, so the reply updates Available without the
                                    // ResetFixCount notice.
                                    CoreComm.Instance().ReqSpBuyAvailable(Symbol, lastPrice, UniqueId + code);
                                    LastPrice = (double)Price;
                                    Console.WriteLine("请求数量是：" + LastPrice);
                                }
                            }
                            else if (SelectedProp.Value  == "878")
                            {
                                // The non-fixed types use UpPrice and a type marker, so each type
                                // is asked once until LastPrice changes. Switching from "878" to
                                // "846" sends again because -1 differs from -2, and an unlisted
                                // code sends nothing.
                                if (LastPrice != -1)
                                {
                                    CoreComm.Instance().ReqSpBuyAvailable(Symbol, UpPrice, UniqueId + code);
                                    LastPrice = -1;
                                    Console.WriteLine("请求数量是：" + LastPrice);
                                }
                            }
                            else if (SelectedProp.Value == "846")
                            {
                                if (LastPrice != -2)
                                {
                                    CoreComm.Instance().ReqSpBuyAvailable(Symbol, UpPrice, UniqueId + code);
                                    LastPrice = -2;
                                    Console.WriteLine("请求数量是：" + LastPrice);
                                }
                            }
                        }
                    });
            }
        }

        public ICommand OrderInsert
        {
            get
            {
                return new RelayCommand(() =>
                {
                    // The guard stays shut from confirmation until the order reply arrives, which
                    // blocks double submits.
                    if (!CanOrderInsert)
                    {
                        return;
                    }
                    if (!Price.HasValue)
                    {
                        return;
                    }
                    if (!Quantity.HasValue)
                    {
                        return;
                    }

                    // Price and quantity are fixed when the button is pressed, not when the dialog
                    // is confirmed; the price is rounded to PriceDecimals and the quantity to a
                    // whole number.
                    double price = CommonUtil.FormatPriceDouble((double)Price, int.Parse(PriceDecimals));
                    int quantity = (int)CommonUtil.FormatPriceDouble((double)Quantity, 0);

                    var message = CoreResource.GetString("btn_Buy") + ":" + Symbol + "(" + SymbolName + ")";
                    // The fixed-price type shows the price in the prompt; the other types show
                    // their display name instead.
                    if (SelectedProp.Value == "0")
                    {
                        message = message + ",[" + price + CoreResource.GetString("pre_tip17") + quantity + CoreResource.GetString("pre_tip18");
                    }
                    else
                    {
                        message = message + ",[" + SelectedProp.Name + CoreResource.GetString("pre_tip17") + quantity + CoreResource.GetString("pre_tip18");
                    }
                    var dialogMessage = new DialogMessage(message, result =>
                                                                        {
                                                                            // Cancel sends nothing and leaves CanOrderInsert
                                                                            // true.
                                                                            if (result == MessageBoxResult.OK || result == MessageBoxResult.Yes)
                                                                            {
                                                                                CoreComm.Instance().ReqEntrustPresetAdd(Symbol, SelectedProp.Value, "1", price, quantity, UniqueId);
                                                                                CanOrderInsert = false;
                                                                            }
                                                                        })
                    {
                        Caption = CoreResource.GetString("pub_pleaseconfirm"),
                        Button = MessageBoxButton.OKCancel,
                        Icon = MessageBoxImage.Question
                    };
                    // The UniqueId token delivers the dialog only to the listener of this
                    // instance.
                    Messenger.Default.Send(dialogMessage, UniqueId);
                });
            }
        }

        public override void ResSpQueryAsset(WfDataSet dataset)
        {
            // A reply with a null token is accepted; one tagged for another view is ignored.
            if (dataset.Token != null && dataset.Token.CtrlToken != UniqueId)
            {
                return;
            }

            // MoneyAvailable changes only on success with at least one row; otherwise it keeps its
            // old value.
            if (dataset.ReturnCode == 0 && dataset.Value.Count > 0)
            {
                MoneyAvailable = dataset.Value[0]["available"];
            }
        }

        public override void ResSpBuyAvailable(WfDataSet dataset)
        {
            // Both token forms built by ReqBuyAvailable are accepted. A reply tagged with an
            // earlier symbol is dropped once Symbol has changed.
            if (dataset.Token != null && dataset.Token.CtrlToken != UniqueId && dataset.Token.CtrlToken != UniqueId + Symbol)
            {
                return;
            }

            // A failure sets Available to empty, and the setter then fills QuickNumbers with
            // zeros.
            Available = dataset.ReturnCode == 0 ? CommonUtil.GetValue(dataset.Value[0],"qty") : string.Empty;

            // Only a request tagged with the symbol, from FlashBuy or SymbolInputDone, asks the
            // view to set the default quantity.
            if (dataset.Token != null && dataset.Token.CtrlToken == UniqueId + Symbol)
            {
                Messenger.Default.Send(new NotificationMessage("ResetFixCount"), UniqueId);
            }
        }

        public override void ResEntrustPresetAdd(WfDataSet dataset)
        {
            // Re-enabled before the token check, so any reply, even one meant for another view,
            // unblocks inserts here.
            CanOrderInsert = true;

            if (dataset.Token != null && dataset.Token.CtrlToken != UniqueId)
            {
                return;
            }

            DialogMessage message;
            if (dataset.ReturnCode == 0)
            {
                // Success needs return code 0 plus an "fdcode" that is missing or "0"; otherwise
                // the row's "fderrMesg" is shown as an error.
                if (dataset.Value != null && (!dataset.Value[0].ContainsKey("fdcode") || dataset.Value[0]["fdcode"] == "0"))
                {
                    message = new DialogMessage(CoreResource.GetString("pre_entrSucesscontno") + dataset.Value[0]["ctrctno"], result =>
                    {
                        // Closing the success dialog broadcasts RefreshPreset to all listeners and
                        // sends OrderInsertBuyReset to this view.
                        Messenger.Default.Send(MessageType.RefreshPreset);
                        Messenger.Default.Send(new NotificationMessage("OrderInsertBuyReset"), UniqueId);
                    })
                    {
                        Caption = CoreResource.GetString("pub_tip"),
                        Button = MessageBoxButton.OK,
                        Icon = MessageBoxImage.Asterisk
                    };
                }
                else
                {
                    message = new DialogMessage(dataset.Value[0]["fderrMesg"], result => Messenger.Default.Send(new NotificationMessage("OrderBuyReset"), UniqueId))
                    {
                        Caption = CoreResource.GetString("pub_error"),
                        Button = MessageBoxButton.OK,
                        Icon = MessageBoxImage.Error
                    };
                }
                // For return code 0, fields are reset on the UI thread at Send priority before the
                // dialog goes out, so the form is already cleared when the dialog appears.
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Send, new Action(() =>
                {
                    ResetExceptSymbol.Execute(null);
                }));
            }
            else
            {
                // A non-zero return code shows ErrorInfo and keeps the entered fields so they can
                // be corrected.
                message = new DialogMessage(dataset.ErrorInfo, result => Messenger.Default.Send(new NotificationMessage("OrderBuyReset"), UniqueId))
                {
                    Caption = CoreResource.GetString("pub_error"),
                    Button = MessageBoxButton.OK,
                    Icon = MessageBoxImage.Error
                };
            }

            // All three outcomes send their dialog through the same UniqueId-keyed channel as the
            // confirmation.
            Messenger.Default.Send(message, UniqueId);
        }
        #region 字段
        private string _symbol;
        private string _symbolName;
        private double? _price;
        private double? _quantity;
        private string _available;
        private EntrustProp _selectedProp;
        /// <summary>
        /// Protected, so subclasses can lock on the same object as ReqBuyAvailable.
        /// </summary>
        protected readonly object Locker;
        private string _moneyAvailable;
        private bool _radio1Check;
        private bool _radio2Check;
        private bool _radio3Check;
        private string _numIncrement;
        private string _priceDecimals;
        private string _priceFormatString;
        private string _priceIncrement;
        private string _priceStep;
        #endregion
    }
}
