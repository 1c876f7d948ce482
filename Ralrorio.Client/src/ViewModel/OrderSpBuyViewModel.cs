/*
 * Acts as the view model for a buy order ticket, built on OrderBuyViewModel with its own price and
 * quantity rules, order-type choices and server calls. Entering a symbol runs SymbolInputDone,
 * which looks the security up in the quote cache, applies its rules through AdjustByMarketType,
 * fills the quick prices, may seed a price, and asks CoreComm for the cash balance and the buyable
 * quantity. Requests carry UniqueId, sometimes with the symbol appended, and each Res* handler
 * drops replies whose non-null control token matches neither. OrderInsert asks for confirmation
 * through the Messenger, sends the order and blocks further inserts until ResSpOrderInsert
 * arrives. LastPrice, guarded by Locker, keeps ReqBuyAvailable from sending a repeat query for an
 * unchanged price or order type.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Ralrorio.Base.Common;
using Ralrorio.Base.Core;
using Ralrorio.Base.Util;
using Ralrorio.Client.Core;
using Ralrorio.Client.ViewModel.Model;
using Ralrorio.Quote.Core;

namespace Ralrorio.Client.ViewModel
{
    public class OrderSpBuyViewModel : OrderBuyViewModel
    {

        /// <summary>
        /// Numeric format string built as "D" plus the security's decimal count, so a three-decimal
        /// security gives "D3". It starts as "D6".
        /// </summary>
        private string _priceFormatString;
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

        private string _priceIncrement;//买入价格增量
        /// <summary>
        /// Kept as text. CanSubmit parses it with decimal.Parse, so it must hold a plain number
        /// such as "0.01".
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

        private string _priceDecimals;//买入价格小数点位
        /// <summary>
        /// Held as text. OrderInsert passes int.Parse of it as the digit count for the order price,
        /// and CanSubmit compares it with "1".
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

        private string _numIncrement;//买入数量增量
        /// <summary>
        /// Lot size that SetQuickNumbers uses to round each fraction down to whole lots.
        /// AdjustByMarketType replaces the default of 100 with the cached buy unit.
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

        private bool _canOrderInsert;
        /// <summary>
        /// Gate read only by OrderInsert. It is cleared once a confirmed order is sent and set
        /// again by ResSpOrderInsert, so a second order can't go out while one awaits its reply.
        /// Its setter raises no change notification.
        /// </summary>
        public bool CanOrderInsert
        {
            get
            {
                return _canOrderInsert;
            }
            set
            {
                _canOrderInsert = value;
            }
        }

        public OrderSpBuyViewModel()
        {
            // Code everywhere tells the three order types apart by Value. With "1" the typed price
            // is used. With "2" or "3", ReqBuyAvailable queries with UpPrice, and OrderInsert
            // shows the type's name instead of a price.
            EntrustProps = new ObservableCollection<EntrustProp>() { new EntrustProp(){Name = CoreResource.GetString("CONDITION_PRICE"),Value = "1"},
            new EntrustProp(){Name = CoreResource.GetString("CONDITION_UP"),Value = "2"},
            new EntrustProp(){Name = CoreResource.GetString("CONDITION_DOWN"),Value = "3"}};
            // The view's order-type box starts on its first item.
            SelectedProp = EntrustProps[0];

            // These defaults hold until a symbol is entered. PriceStep stays empty until
            // AdjustByMarketType finds a cached price unit for the code.
            PriceFormatString = "D6";
            PriceIncrement = "0.001";
            PriceDecimals = "2";
            NumIncrement = "100";
            PriceStep = "";
            CanOrderInsert = true;
        }

        /// <summary>
        /// Decimals are always applied. The increment and lot size change only when CoreCache holds
        /// a price-unit entry for the code; otherwise the previous values stay. The cached step is
        /// divided by 1000, so a PriceStep of "10" gives 0.01 for both PriceIncrement and
        /// PriceStep.
        /// </summary>
        private void AdjustByMarketType(Security security)
        {
            PriceFormatString = "D" + security.Decimals;
            PriceDecimals = security.Decimals.ToString(CultureInfo.InvariantCulture);

            if (CoreCache.Instance().PriceUnitList.ContainsKey(security.Code))
            {
                var priceUnitModel = CoreCache.Instance().PriceUnitList[security.Code] as PriceUnitModel;
                PriceIncrement = (double.Parse(priceUnitModel.PriceStep) / 1000.0).ToString(CultureInfo.InvariantCulture);
                PriceStep = PriceIncrement;
                NumIncrement = priceUnitModel.BuyUnit;
            }
        }

        public bool CanSubmit()
        {
            // Only one-decimal prices are checked against the increment; all others pass. A null
            // Price gives a null remainder, which counts as non-zero and fails. Example: 10.5 with
            // increment 0.5 leaves 0 and passes; the remainder is taken in decimal, so 10.3 with
            // increment 0.1 leaves 0 too.
            if (PriceDecimals == "1")
            {
                decimal? priceStep = (decimal?)Price % decimal.Parse(PriceIncrement);
                if (priceStep != 0)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Re-queries cash, then sets LastPrice to -999, which none of the checks in
        /// ReqBuyAvailable match, so the buyable query is sent again even if price and order type
        /// are unchanged. The code passed is null, so the token is UniqueId alone and the reply
        /// sends no SetFixCount.
        /// </summary>
        public override ICommand Refresh
        {
            get
            {
                return new RelayCommand(() =>
                {
                    ReqQueryAsset.Execute(null);
                    LastPrice = -999;
                    ReqBuyAvailable.Execute(null);
                });
            }
        }

        public override ICommand SymbolInputDone
        {
            get
            {
                return new RelayCommand(() =>
                {
                    // Only symbols found in AllSecurities are handled. Any other input clears the
                    // name and the quick-price list.
                    if (QuoteCacheInstance.Instance().AllSecurities.ContainsKey(Symbol))
                    {
                        // The buyable query at the end of this branch passes Symbol as its code.
                        // Its reply token is therefore UniqueId plus Symbol, and ResSpBuyAvailable
                        // then asks the view for SetFixCount.
                        var security = QuoteCacheInstance.Instance().AllSecurities[Symbol];

                        AdjustByMarketType(security);
                        SymbolName = security.StockName;
                        UpPrice = security.UpPrice;
                        SetQuickPrices(security);

                        // A TradeField that carries a price ends the branch here. That price is
                        // kept, and neither the cash nor the buyable-quantity query is sent.
                        if (TradeField.HasValue && !string.IsNullOrEmpty(TradeField.Value.Price))
                            return;

                        // Without a TradeField, the security's code is broadcast as a ForwardTrend
                        // message through MessageCenter.
                        if (!TradeField.HasValue)
                            MessageCenter.Instance().GotMessage(CtrlMessage.CreateMessage(MessageType.ForwardTrend, new SymbolField() {Symbol = security.Code}));

                        if (SelectedProp == null || SelectedProp.Value == "1")//条件单当前价格为市场价格
                        {
                            // Only an empty or zero price is seeded, and only for order type "1"
                            // or no selection. The seed is the first non-zero of SellPrice1,
                            // NewPrice and PrevClose. With SellPrice1 at 0 and NewPrice at 12.34,
                            // 12.34 is passed to FormatPriceDouble with 2.
                            if (security.CurrentTick != null && (Price == null || Price == 0))
                            {
                                double price = security.CurrentTick.SellPrice1 != 0
                                    ? security.CurrentTick.SellPrice1
                                    : (security.CurrentTick.NewPrice != 0
                                        ? security.CurrentTick.NewPrice
                                        : security.PrevClose);
                                Price = price.FormatPriceDouble(2);
                            }
                        }
                        // 查询资金余额
                        ReqQueryAsset.Execute(null);
                        // 查询最大可买
                        ReqBuyAvailable.Execute(Symbol);
                    }
                    else
                    {
                        // SetQuickPrices with null only clears the list.
                        SymbolName = "";
                        SetQuickPrices(null);
                    }
                });
            }
        }

        public override ICommand ReqQueryAsset
        {
            get
            {
                return new RelayCommand(() =>
                {

                    // Replies arrive in ResSpQueryAsset, which accepts a null token or UniqueId.
                    CoreComm.Instance().ReqSpQueryAsset(UniqueId);
                });
            }
        }

        public override ICommand ReqBuyAvailable
        {
            get
            {
                return new RelayCommand<string>((code) =>
                {
                    // Nothing is sent when no symbol is set, whatever code was passed; the code
                    // only tags the request token.
                    if (string.IsNullOrEmpty(Symbol))
                        return;
                    // Locker serialises the read, compare and write of LastPrice, which doubles as
                    // a marker: the last price sent for type "1", -1 for "2" and -2 for "3". A
                    // request goes out only when the marker would change. Entering 10.5 twice
                    // sends once, and switching from "2" to "3" sends again.
                    lock (Locker)
                    {
                        if (SelectedProp == null || SelectedProp.Value == "1")
                        {
                            // A null price sends nothing and leaves LastPrice untouched.
                            if (Price != null && Price != LastPrice)
                            {
                                var price = Price.Value.FormatPriceDouble(2);
                                CoreComm.Instance().ReqSpBuyAvailable(Symbol, price, UniqueId + code);
                                LastPrice = (double)Price;
                                System.Console.WriteLine("price:" + LastPrice);
                            }
                        }
                        else if (SelectedProp.Value == "2")
                        {
                            if (LastPrice != -1)
                            {
                                // Types "2" and "3" both query with UpPrice rather than the typed
                                // price; only the marker differs.
                                CoreComm.Instance().ReqSpBuyAvailable(Symbol, UpPrice, UniqueId + code);
                                LastPrice = -1;
                                System.Console.WriteLine("price:" + LastPrice);
                            }
                        }
                        else if (SelectedProp.Value == "3")
                        {
                            if (LastPrice != -2)
                            {
                                CoreComm.Instance().ReqSpBuyAvailable(Symbol, UpPrice, UniqueId + code);
                                LastPrice = -2;
                                System.Console.WriteLine("price:" + LastPrice);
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
                    // Returns silently while an earlier order awaits ResSpOrderInsert.
                    if(!CanOrderInsert)
                        return;

                    // Nothing happens unless both price and quantity are set.
                    if (Price != null && Quantity != null)
                    {
                        // Price digits follow PriceDecimals, for example "3" for a three-decimal
                        // security. Quantity goes through FormatPriceDouble with 0 and is cast to
                        // int for both the message and the request.
                        var price = Price.Value.FormatPriceDouble(int.Parse(PriceDecimals));
                        var quantity = (int)Quantity.Value.FormatPriceDouble(0);
                        var content = "确认买入" + Symbol + " " + SymbolName + "吗？";
                        // For type "1" the confirmation shows the price. The other types show the
                        // type's name, yet the formatted price is still sent with the order.
                        if (SelectedProp.Value == "1")
                            content += "委托价格：" + price + "，委托数量：" + quantity + "股";
                        else
                            content += "委托价格：" + SelectedProp.Name + "，委托数量：" + quantity + "股";

                        // The callback runs when the view answers. OK or Yes sends the order with
                        // "1" and the order type's Value, then closes the gate.
                        var msgBuy = new DialogMessage(content, result =>
                        {
                            if (result == MessageBoxResult.OK || result == MessageBoxResult.Yes)
                            {
                                CoreComm.Instance().ReqSpOrderInsert(Symbol, price, quantity, "1",
                                    SelectedProp.Value, UniqueId);
                                CanOrderInsert = false;
                            }
                        })
                        {
                            Caption = CoreResource.GetString("CAPTION_CONFIRM"),
                            Button = MessageBoxButton.OKCancel,
                            Icon = MessageBoxImage.Question
                        };
                        // Sent with UniqueId as the token, so only recipients registered with that
                        // token get the dialog.
                        Messenger.Default.Send(msgBuy, UniqueId);
                    }
                });
            }
        }

        public override void ResSpQueryAsset(WfDataSet dataset)
        {
            // A null token passes; any other token must equal UniqueId.
            if(dataset.Token != null && dataset.Token.CtrlToken != UniqueId)
                return;
            if (dataset.ReturnCode == 0)
            {
                // Only the first row's money_available is used. An empty result leaves
                // MoneyAvailable as it was.
                if (dataset.Value.Count > 0)
                {
                    MoneyAvailable = dataset.Value[0]["money_available"];
                }
            }
        }

        public override void ResSpBuyAvailable(WfDataSet dataset)
        {
            // Accepts a null token, UniqueId from the Refresh path, or UniqueId plus the current
            // Symbol. A reply tagged with an earlier symbol is dropped once Symbol has changed.
            if (dataset.Token != null && dataset.Token.CtrlToken != UniqueId && dataset.Token.CtrlToken != UniqueId + Symbol)
                return;
            // A non-zero return code clears Available instead of keeping the old figure.
            Available = dataset.ReturnCode == 0 ? dataset.Value[0]["quantity_available"] : String.Empty;
            // Only queries tagged with the symbol ask the view to set the default quantity.
            if (dataset.Token != null && dataset.Token.CtrlToken == UniqueId + Symbol)
            {
                Messenger.Default.Send(new NotificationMessage("SetFixCount"), UniqueId);
            }
        }

        public override void ResSpOrderInsert(WfDataSet dataset)
        {
            // The gate reopens before the token filter, for any order-insert reply that reaches
            // this handler.
            CanOrderInsert = true;
            if (dataset.Token != null && dataset.Token.CtrlToken != UniqueId)
                return;
            DialogMessage msg;
            if (dataset.ReturnCode == 0)
            {
                // With return code 0, the order counts as accepted when errs_code is absent or
                // "1"; any other errs_code shows errs_msg as an error.
                if (dataset.Value != null
                    && (!dataset.Value[0].ContainsKey("errs_code") || dataset.Value[0]["errs_code"] == "1"))
                {
                    msg = new DialogMessage(
                        CoreResource.GetString("ORDER_INSERT_SUCCESS") + dataset.Value[0]["errs_msg"],
                        result =>
                        {
                            // After the success dialog closes, the current query is asked to
                            // refresh through a broadcast without a token, and focus returns to
                            // the symbol.
                            Messenger.Default.Send(CtrlMessage.CreateMessage(MessageType.RefreshCurQuerySp, null));
                            Messenger.Default.Send(new NotificationMessage("FocusSymbol"), UniqueId);
                        })
                    {
                        Caption = CoreResource.GetString("WF_TFE1183"),
                        Button = MessageBoxButton.OK,
                        Icon = MessageBoxImage.Asterisk
                    };
                }
                else
                    msg = new DialogMessage(
                        dataset.Value[0]["errs_msg"], 
                        result =>
                        {
                            Messenger.Default.Send(new NotificationMessage("FocusToPrice"), UniqueId);
                        })
                    {
                        Caption = CoreResource.GetString("SYS_WARN"),
                        Button = MessageBoxButton.OK,
                        Icon = MessageBoxImage.Error
                    };

                // With return code 0, both outcomes reset the form except the symbol,
                // synchronously on the UI thread at Send priority. A non-zero return code leaves
                // the form as it was.
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Send,
                         new Action(() =>
                         {
                             ResetExceptSymbol.Execute(null);
                         }));
            }
            else
            {
                // A non-zero return code shows ErrorInfo, and closing the dialog sends focus back
                // to the price.
                msg = new DialogMessage(
                    dataset.ErrorInfo, 
                    result =>
                    {
                        Messenger.Default.Send(new NotificationMessage("FocusToPrice"), UniqueId);
                    })
                {
                    Caption = CoreResource.GetString("SYS_WARN"),
                    Button = MessageBoxButton.OK,
                    Icon = MessageBoxImage.Error
                };
            }

            // Each path past the token filter ends by sending exactly one dialog to this ticket's
            // view.
            Messenger.Default.Send(msg, UniqueId);
        }

        /// <summary>
        /// Builds ten presets: the full quantity and its halves through tenths, each rounded down
        /// to whole lots by integer division. With quantity 1050 and lot size 100, /2 gives 525 and
        /// then 500, /3 gives 350 and then 300, and /10 gives 105 and then 100. The list is cleared
        /// first, so an empty NumIncrement leaves it empty.
        /// </summary>
        public override void SetQuickNumbers(long quantity)
        {
            QuickNumbers.Clear();
            if (string.IsNullOrEmpty(NumIncrement))
                return;
            int increment = int.Parse(NumIncrement);
            QuickNumbers.Add(new QuickNumber() {ShortKey = "1", Name = "", Value = quantity});
            QuickNumbers.Add(new QuickNumber(){ShortKey = "2",Name = "/2", Value = quantity/2/increment*increment});
            QuickNumbers.Add(new QuickNumber() { ShortKey = "3", Name = "/3", Value = quantity / 3 / increment * increment });
            QuickNumbers.Add(new QuickNumber() { ShortKey = "0", Name = "/4", Value = quantity / 4 / increment * increment });
            QuickNumbers.Add(new QuickNumber() { ShortKey = "5", Name = "/5", Value = quantity / 5 / increment * increment });
            QuickNumbers.Add(new QuickNumber() { ShortKey = "6", Name = "/6", Value = quantity / 6 / increment * increment });
            QuickNumbers.Add(new QuickNumber() { ShortKey = "7", Name = "/7", Value = quantity / 7 / increment * increment });
            QuickNumbers.Add(new QuickNumber() { ShortKey = "8", Name = "/8", Value = quantity / 8 / increment * increment });
            QuickNumbers.Add(new QuickNumber() { ShortKey = "9", Name = "/9", Value = quantity / 9 / increment * increment });
            QuickNumbers.Add(new QuickNumber() { ShortKey = ".", Name = "/10", Value = quantity / 10 / increment * increment });
        }

        public override void SetQuickPrices(Security security)
        {
            QuickPrices.Clear();

            // The list is filled only for the security matching the current Symbol and only when
            // it has a tick; otherwise it stays empty. Entries run NewPrice, SellPrice5 down to
            // SellPrice1, then BuyPrice1 to BuyPrice5, then UpPrice, DownPrice, Open, PrevClose,
            // MaxPrice and MinPrice.
            if(security == null || security.Code != Symbol || security.CurrentTick == null)
                return;

            QuickPrices.Add(new QuickPrice() { ShortKey="1", Name = "当前价", Value = security.CurrentTick.NewPrice});
            QuickPrices.Add(new QuickPrice() { ShortKey = "-", Name = "卖五", Value = security.CurrentTick.SellPrice5 });
            QuickPrices.Add(new QuickPrice() { ShortKey = ",", Name = "卖四", Value = security.CurrentTick.SellPrice4 });
            QuickPrices.Add(new QuickPrice() { ShortKey = "3", Name = "卖三", Value = security.CurrentTick.SellPrice3 });
            QuickPrices.Add(new QuickPrice() { ShortKey = "2", Name = "卖二", Value = security.CurrentTick.SellPrice2 });
            QuickPrices.Add(new QuickPrice() { ShortKey = "0", Name = "卖一", Value = security.CurrentTick.SellPrice1 });
            QuickPrices.Add(new QuickPrice() { ShortKey = "=", Name = "买一", Value = security.CurrentTick.BuyPrice1 });
            QuickPrices.Add(new QuickPrice() { ShortKey = "6", Name = "买二", Value = security.CurrentTick.BuyPrice2 });
            QuickPrices.Add(new QuickPrice() { ShortKey = "b", Name = "买三", Value = security.CurrentTick.BuyPrice3 });
            QuickPrices.Add(new QuickPrice() { ShortKey = "8", Name = "买四", Value = security.CurrentTick.BuyPrice4 });
            QuickPrices.Add(new QuickPrice() { ShortKey = "9", Name = "买五", Value = security.CurrentTick.BuyPrice5 });

            QuickPrices.Add(new QuickPrice() { ShortKey = "1", Name = "涨停价", Value = security.UpPrice });
            QuickPrices.Add(new QuickPrice() { ShortKey = "2", Name = "跌停价", Value = security.DownPrice });

            QuickPrices.Add(new QuickPrice() { ShortKey = "3", Name = "开盘价", Value = security.CurrentTick.Open });
            QuickPrices.Add(new QuickPrice() { ShortKey = "1", Name = "昨收价", Value = security.PrevClose });

            QuickPrices.Add(new QuickPrice() { ShortKey = "5", Name = "最高价", Value = security.CurrentTick.MaxPrice });
            QuickPrices.Add(new QuickPrice() { ShortKey = "7", Name = "最低价", Value = security.CurrentTick.MinPrice });
        }
    }
}
