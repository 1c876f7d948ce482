/*
 * Runs a securities sell-order entry form, where 普通卖出 is an ordinary sell and 融资融券卖出 is a
 * margin-financing sell. When a symbol is entered, it looks the security up in the quote cache and
 * adapts price format, price step and lot size to it. It then fills the quick-price shortcuts, may
 * suggest a default price and requests the sellable quantity. OrderInsert asks for confirmation
 * through a DialogMessage, sends the order and closes the CanOrderInsert gate until
 * ResSpOrderInsert reopens it. Server replies arrive through ResSpSellAvailable and
 * ResSpOrderInsert and are matched to this form by tokens built from UniqueId.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using System.Windows;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Command;
using System.Windows.Input;
using Ralrorio.Client.Core;
using Ralrorio.Base;
using Ralrorio.Base.Util;
using Ralrorio.Base.Common;
using Ralrorio.Base.Core;
using Ralrorio.Client.ViewModel.Model;
using System.Globalization;
using Ralrorio.Quote.Core;

namespace Ralrorio.Client.ViewModel
{
    /// <summary>
    /// 普通卖出，融资融券卖出
    /// </summary>
    public class OrderSpSellViewModel : OrderSellViewModel
    {
        /// <summary>
        /// Numeric format string for prices, such as "N4" for four decimals; AdjustByMarketType
        /// rebuilds it from the security's Decimals.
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
                this.RaisePropertyChanged("PriceFormatString");
            }
        }

        /// <summary>
        /// Price step as invariant-culture text; it starts at "0.0001" and is replaced by the
        /// cached PriceStep divided by 1000 when the security has an entry in PriceUnitList.
        /// </summary>
        private string _priceIncrement;
        public string PriceIncrement
        {
            get
            {
                return _priceIncrement;
            }
            set
            {
                _priceIncrement = value;
                this.RaisePropertyChanged("PriceIncrement");
            }
        }

        /// <summary>
        /// Price decimal count kept as text; OrderInsert parses it with int.Parse to round the
        /// price, and CanSubmit checks for "0".
        /// </summary>
        private string _priceDecimals;
        public string PriceDecimals
        {
            get
            {
                return _priceDecimals;
            }
            set
            {
                _priceDecimals = value;
                this.RaisePropertyChanged("PriceDecimals");
            }
        }

        /// <summary>
        /// Lot size as text; SetQuickNumbers parses it with int.Parse, so it must be integer text
        /// or empty.
        /// </summary>
        private string _numIncrement;
        public string NumIncrement
        {
            get
            {
                return _numIncrement;
            }
            set
            {
                _numIncrement = value;
                this.RaisePropertyChanged("NumIncrement");
            }
        }

        /// <summary>
        /// Submission gate: it is set false once an order is confirmed and sent, and back to true
        /// when any insert response arrives, so a second order cannot be sent while one is pending.
        /// </summary>
        private bool _canOrderInsert = false;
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



        /// <summary>
        /// 构造函数
        /// </summary>
        public OrderSpSellViewModel()
        {
            // None of these options has Value "1"; the symbol and submit code treat that value the
            // same as no selection and use the typed price.
            EntrustProps = new ObservableCollection<EntrustProp>(){
                new EntrustProp()
                {
                    Name=CoreResource.GetString("EntrustProp_12"),
                    Value="2"
                },
                new EntrustProp()
                {
                    Name=CoreResource.GetString("EntrustProp_13"),
                    Value="3"
                },
                new EntrustProp()
                {
                    Name=CoreResource.GetString("EntrustProp_14"),
                    Value="4"
                }
            };

            // Four-decimal defaults apply until a symbol resolves and AdjustByMarketType replaces
            // them.
            PriceFormatString = "N4";
            PriceIncrement = "0.0001";
            PriceDecimals = "4";
            NumIncrement = "1";
            PriceStep = "";
            CanOrderInsert = true;
        }

        /// <summary>
        /// 各种市场调整
        /// </summary>
        /// <param name="security"></param>
        private void AdjustByMarketType(Security security)
        {
            // A security with Decimals 3 gives "N3" and "3".
            PriceFormatString = "N" + security.Decimals;
            PriceDecimals = security.Decimals.ToString(CultureInfo.InvariantCulture);

            //调整报价和数量步长
            if (CoreCache.Instance().PriceUnitList.ContainsKey(security.Code))
            {
                // With PriceStep "10", the increment becomes 10 / 1000 = 0.01, written as "0.01"
                // in invariant culture. If the code is absent from PriceUnitList, the step and lot
                // size keep their earlier values, from the defaults or a previous symbol.
                PriceUnitModel model = (PriceUnitModel)CoreCache.Instance().PriceUnitList[security.Code];
                PriceIncrement = (double.Parse(model.PriceStep) / 1000).ToString(CultureInfo.InvariantCulture);
                PriceStep = PriceIncrement;
                // The sell unit becomes the lot size that SetQuickNumbers rounds to.
                NumIncrement = model.SellUnit;
            }
        }

        /// <summary>
        /// 是否可以提交
        /// 根据小数位数判断报价
        /// </summary>
        /// <returns></returns>
        public bool CanSubmit()
        {
            // The price is only checked against the step when the price has no decimals. With
            // increment "5", a price of 12 leaves 12 % 5 = 2 and is rejected, while 15 passes. Any
            // other decimal count always passes.
            if (PriceDecimals == "0")
            {
                if (Price % double.Parse(PriceIncrement) != 0) return false;
            }
            return true;
        }

        /// <summary>
        /// 标的代码对象
        /// </summary>
        public override ICommand SymbolInputDone
        {
            get
            {
                // Each read of the property builds a fresh command, so nothing is cached between
                // reads.
                return new RelayCommand(() =>
                {
                    // Unknown symbols take the else branch and show an invalid-symbol label.
                    if (QuoteCacheInstance.Instance().AllSecurities.ContainsKey(Symbol))
                    {
                        Security security = QuoteCacheInstance.Instance().AllSecurities[Symbol];
                        //调整市场设置
                        AdjustByMarketType(security);
                        SymbolName = security.StockName;

                        //修改可用标的快捷价格
                        SetQuickPrices(security);

                        // If a trade field already carries a price, the handler stops here: no
                        // default price is set and no sellable-quantity request goes out. With no
                        // trade field, the code is forwarded as a ForwardTrend message first.
                        if (TradeField != null)
                        {
                            if (!string.IsNullOrEmpty(TradeField.Value.Price))
                            {
                                return;
                            }
                        }
                        else
                        {
                            Ralrorio.Base.Core.MessageCenter.Instance().GotMessage(CtrlMessage.CreateMessage(MessageType.ForwardTrend, new SymbolField()
                            {
                                Symbol = security.Code
                            }));
                        }

                        // A default price is set only with no option selected or the "1" option,
                        // and only when the price is empty or zero. It falls back from buy price
                        // 1, to the last price, to the previous close, taking the first that is
                        // non-zero, and passes it to FormatPriceDouble with 2 decimals.
                        if (SelectedProp == null || SelectedProp.Value == "1")
                        {
                            if (security.CurrentTick != null)
                            {
                                if (!Price.HasValue || Price == 0)
                                {
                                    Price = CommonUtil.FormatPriceDouble(
                                        security.CurrentTick.BuyPrice1 != 0 ? security.CurrentTick.BuyPrice1 :
                                        security.CurrentTick.NewPrice != 0 ? security.CurrentTick.NewPrice :
                                        security.PrevClose, 2);
                                }
                            }
                        }
                        // Passing Symbol as the code makes the token UniqueId + Symbol, which
                        // ResSpSellAvailable recognises to move focus after the reply.
                        ReqSellAvailable.Execute(Symbol);
                    }
                    else
                    {
                        // Passing null empties the quick-price list.
                        SymbolName = "证券代码(无效)";
                        SetQuickPrices(null);
                    }
                });
            }
        }

        /// <summary>
        /// 可卖数量
        /// </summary>
        public override ICommand ReqSellAvailable
        {
            get
            {
                return new RelayCommand<string>((code) =>
                {
                    // The guard tests Symbol rather than the code argument, and the request goes
                    // out with token UniqueId + code.
                    if (!string.IsNullOrEmpty(Symbol))
                    {
                        CoreComm.Instance().ReqSpSellAvailable(Symbol, UniqueId + code);
                    }
                });
            }
        }

        public override ICommand OrderInsert
        {
            get
            {
                return new RelayCommand(() =>
                {
                    // Nothing happens, and no message is shown, unless the gate is open and both
                    // price and quantity are present.
                    if (CanOrderInsert)
                    {
                        if (Price.HasValue)
                        {
                            if (Quantity.HasValue)
                            {
                                // The price is rounded to PriceDecimals and the quantity to 0
                                // decimals before the cast, so the confirmation text and the
                                // request use the same numbers.
                                double price = CommonUtil.FormatPriceDouble((double)Price.Value, int.Parse(PriceDecimals));
                                int quantity = (int)CommonUtil.FormatPriceDouble((double)Quantity.Value, 0);

                                string content = "您确认要委托卖出:\n" + Symbol + "[" + SymbolName + "]" + " 报价:";
                                // The confirmation text shows the numeric price for no option or
                                // the "1" option, and otherwise the option's name.
                                if (SelectedProp == null || SelectedProp.Value == "1")
                                {
                                    content += price + " 数量:" + quantity + " 份吗？";
                                }
                                else
                                {
                                    content += SelectedProp.Name + " 数量:" + quantity + " 份吗？";
                                }

                                DialogMessage baseMsg = new DialogMessage(content, result =>
                                {
                                    if (result == MessageBoxResult.OK
                                        || result == MessageBoxResult.Yes)
                                    {
                                        // The gate closes only after OK or Yes; Cancel leaves it
                                        // open. With no option selected, "1" is sent as the option
                                        // value.
                                        CoreComm.Instance().ReqSpOrderInsert(Symbol, price, quantity, "4", SelectedProp == null ? "1" : SelectedProp.Value, UniqueId);
                                        CanOrderInsert = false;
                                    }
                                })
                                {
                                    Caption = CoreResource.GetString("确认委托"),
                                    Button = MessageBoxButton.OKCancel,
                                    Icon = MessageBoxImage.Question
                                };
                                // Sending with the UniqueId token targets only recipients
                                // registered for this instance.
                                Messenger.Default.Send<DialogMessage>(baseMsg, UniqueId);
                            }
                        }
                    }
                });
            }
        }

        /// <summary>
        /// 可卖数量响应
        /// </summary>
        /// <param name="dataset"></param>
        public override void ResSpSellAvailable(WfDataSet dataset)
        {
            // On success, an empty result sets Available to "0". Otherwise the rows are scanned
            // and the first one matching Symbol sets Available. If no row matches, Available keeps
            // its old value. Focus moves only when the request came from symbol entry, because
            // only then is the token UniqueId + Symbol. A non-zero return code clears Available.
            if (dataset.ReturnCode == 0)
            {
                if (dataset.Value.Count == 0) { Available = "0"; return; }

                foreach (Dictionary<string, string> pair in dataset.Value)
                {
                    if (pair[TAG_SYMBOL] == Symbol)
                    {
                        Available = pair[TAG_TRADE_AMOUNT];

                        if (dataset.Token.CtrlToken == UniqueId + Symbol)
                        {
                            Messenger.Default.Send<NotificationMessage>(new NotificationMessage(MSG_SETFOCUS), UniqueId);
                        }
                        break;
                    }
                }
            }
            else
            {
                Available = string.Empty;
            }
        }

        /// <summary>
        /// 委托响应
        /// </summary>
        /// <param name="dataset"></param>
        public override void ResSpOrderInsert(WfDataSet dataset)
        {
            // The gate reopens before the token check, so any insert response, including one for
            // another form, reopens it.
            CanOrderInsert = true;

            // A response with a null token is not filtered and is handled by this form.
            if (dataset.Token != null)
            {
                if (dataset.Token.CtrlToken != UniqueId)
                {
                    return;
                }
            }
            DialogMessage baseMsg;
            if (dataset.ReturnCode == 0)
            {
                // The order counts as accepted when the first row has no error tag or has error
                // number "0". The dialog then shows the entrust number, and closing it refreshes
                // the current query and returns focus.
                if (dataset.Value != null
                    && (!dataset.Value[0].ContainsKey(TAG_ERROR_NO) || dataset.Value[0][TAG_ERROR_NO] == "0"))
                {
                    baseMsg = new DialogMessage(CoreResource.GetString("Entrust_NO") + dataset.Value[0][TAG_ENTRUST_NO], delegate(MessageBoxResult result)
                    {
                        Messenger.Default.Send<CtrlMessage>(CtrlMessage.CreateMessage(MessageType.RefreshCurQuerySp, null));
                        Messenger.Default.Send<NotificationMessage>(new NotificationMessage(MSG_SETFOCUS), UniqueId);
                    })
                    {
                        Caption = CoreResource.GetString("Title_Tip"),
                        Button = MessageBoxButton.OK,
                        Icon = MessageBoxImage.Asterisk
                    };
                }
                else
                {
                    // An order rejected by the server shows the first row's error text.
                    baseMsg = new DialogMessage(dataset.Value[0][TAG_ERROR_INFO], delegate(MessageBoxResult result)
                    {
                        Messenger.Default.Send<NotificationMessage>(new NotificationMessage(MSG_SETFOCUS), UniqueId);
                    })
                    {
                        Caption = CoreResource.GetString("Title_Error"),
                        Button = MessageBoxButton.OK,
                        Icon = MessageBoxImage.Error
                    };
                }
                // On return code 0, whether accepted or rejected, the form is reset through the UI
                // dispatcher synchronously at Send priority; ResetExceptSymbol keeps the symbol.
                System.Windows.Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Send, (Action)(() =>
                {
                    ResetExceptSymbol.Execute(null);
                }));
            }
            else
            {
                // A non-zero return code shows the dataset's own error text and does not reset the
                // form.
                baseMsg = new DialogMessage(dataset.ErrorInfo, delegate(MessageBoxResult result)
                {
                    Messenger.Default.Send<NotificationMessage>(new NotificationMessage(MSG_SETFOCUS), UniqueId);
                })
                {
                    Caption = CoreResource.GetString("Title_Error"),
                    Button = MessageBoxButton.OK,
                    Icon = MessageBoxImage.Error
                };
            }
            Messenger.Default.Send<DialogMessage>(baseMsg, UniqueId);
        }

        /// <summary>
        /// The list is cleared first, so an empty NumIncrement leaves it empty.
        /// </summary>
        public override void SetQuickNumbers(long quantity)
        {
            QuickNumbers.Clear();

            if (string.IsNullOrEmpty(NumIncrement))
            {
                return;
            }
            int increment = int.Parse(NumIncrement);

            // The maximum is the raw quantity; only the fractions below are rounded.
            QuickNumbers.Add(new QuickNumber() { ShortKey = "F2", Name = "最大可用", Value = quantity });
            // Integer division rounds each fraction down to a whole lot. With quantity 1050 and
            // increment 100, half is 525 and becomes 500, and a third is 350 and becomes 300.
            QuickNumbers.Add(new QuickNumber() { ShortKey = "F3", Name = "1/2可用量", Value = (quantity / 2) / increment * increment });
            QuickNumbers.Add(new QuickNumber() { ShortKey = "F4", Name = "1/3可用量", Value = (quantity / 3) / increment * increment });
            QuickNumbers.Add(new QuickNumber() { ShortKey = "F5", Name = "1/4可用量", Value = (quantity / 4) / increment * increment });
            QuickNumbers.Add(new QuickNumber() { ShortKey = "F6", Name = "1/5可用量", Value = (quantity / 5) / increment * increment });
            QuickNumbers.Add(new QuickNumber() { ShortKey = "F7", Name = "1/6可用量", Value = (quantity / 6) / increment * increment });
            QuickNumbers.Add(new QuickNumber() { ShortKey = "F8", Name = "1/7可用量", Value = (quantity / 7) / increment * increment });
            QuickNumbers.Add(new QuickNumber() { ShortKey = "F9", Name = "1/8可用量", Value = (quantity / 8) / increment * increment });
            QuickNumbers.Add(new QuickNumber() { ShortKey = "F10", Name = "1/9可用量", Value = (quantity / 9) / increment * increment });
            QuickNumbers.Add(new QuickNumber() { ShortKey = "F11", Name = "1/10可用量", Value = (quantity / 10) / increment * increment });
        }

        /// <summary>
        /// The list is cleared and filled only when the security matches the current symbol and has
        /// a tick; otherwise it stays empty.
        /// </summary>
        public override void SetQuickPrices(Security security)
        {
            QuickPrices.Clear();
            if (security != null)
            {
                if (security.Code == Symbol)
                {
                    if (security.CurrentTick != null)
                    {
                        // The entries come in this order: last price, sell levels five down to
                        // one, buy levels one to five, then limit up, limit down, open, previous
                        // close, high and low.
                        QuickPrices.Add(new QuickPrice { ShortKey = "F2", Name = "市价", Value = security.CurrentTick.NewPrice });
                        QuickPrices.Add(new QuickPrice { ShortKey = "F3", Name = "卖五", Value = security.CurrentTick.SellPrice5 });
                        QuickPrices.Add(new QuickPrice { ShortKey = "F4", Name = "卖四", Value = security.CurrentTick.SellPrice4 });
                        QuickPrices.Add(new QuickPrice { ShortKey = "F5", Name = "卖三", Value = security.CurrentTick.SellPrice3 });
                        QuickPrices.Add(new QuickPrice { ShortKey = "F6", Name = "卖二", Value = security.CurrentTick.SellPrice2 });
                        QuickPrices.Add(new QuickPrice { ShortKey = "F7", Name = "卖一", Value = security.CurrentTick.SellPrice1 });
                        QuickPrices.Add(new QuickPrice { ShortKey = "F8", Name = "买一", Value = security.CurrentTick.BuyPrice1 });
                        QuickPrices.Add(new QuickPrice { ShortKey = "F9", Name = "买二", Value = security.CurrentTick.BuyPrice2 });
                        QuickPrices.Add(new QuickPrice { ShortKey = "F10", Name = "买三", Value = security.CurrentTick.BuyPrice3 });
                        QuickPrices.Add(new QuickPrice { ShortKey = "F11", Name = "买四", Value = security.CurrentTick.BuyPrice4 });
                        QuickPrices.Add(new QuickPrice { ShortKey = "F12", Name = "买五", Value = security.CurrentTick.BuyPrice5 });
                        QuickPrices.Add(new QuickPrice { ShortKey = "F3", Name = "涨", Value = security.UpPrice });
                        QuickPrices.Add(new QuickPrice { ShortKey = "F4", Name = "跌", Value = security.DownPrice });
                        QuickPrices.Add(new QuickPrice { ShortKey = "F5", Name = "开", Value = security.CurrentTick.Open });
                        QuickPrices.Add(new QuickPrice { ShortKey = "F6", Name = "收", Value = security.PrevClose });
                        QuickPrices.Add(new QuickPrice { ShortKey = "F7", Name = "高", Value = security.CurrentTick.MaxPrice });
                        QuickPrices.Add(new QuickPrice { ShortKey = "F8", Name = "低", Value = security.CurrentTick.MinPrice });
                    }
                }
            }
        }
    }
}
