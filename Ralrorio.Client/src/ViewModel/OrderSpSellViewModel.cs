/*
 * Backs a sell-order form for one security. Entering a symbol runs SymbolInputDone, which looks
 * the code up in the quote cache, adapts price format, step and lot size to it, fills the
 * quick-price list, may default the price, and asks the server for the available quantity. The
 * server's answers come back through ResSpSellAvailable and ResSpOrderInsert. OrderInsert asks for
 * confirmation before sending, and CanOrderInsert blocks a second send until the insert reply
 * arrives. Dialogs and notifications go through the MVVM Light Messenger under UniqueId, so only
 * the view registered with that token reacts.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows.Input;
using System.Windows;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Ralrorio.Base.Common;
using Ralrorio.Base.Core;
using Ralrorio.Base.Util;
using Ralrorio.Client.Core;
using Ralrorio.Quote.Core;
using Ralrorio.Client.ViewModel.Model;

namespace Ralrorio.Client.ViewModel
{
    /// <summary>
    /// Adds the price, lot and quick-list rules for this order screen on top of OrderSellViewModel,
    /// and overrides its commands and server callbacks.
    /// </summary>
    public class OrderSpSellViewModel : OrderSellViewModel
    {
        /// <summary>
        /// A .NET numeric format such as "F3". AdjustByMarketType derives it from the security's
        /// decimal count.
        /// </summary>
        private string _priceFormatString;

        private string _priceIncrement;

        /// <summary>
        /// Kept as text. CanSubmit compares it with "0", and OrderInsert passes it through
        /// int.Parse as the rounding digits, so it must hold an integer.
        /// </summary>
        private string _priceDecimals;

        /// <summary>
        /// Lot size used by SetQuickNumbers. It must parse to a nonzero int, since the fractions
        /// are divided by it.
        /// </summary>
        private string _numIncrement;

        public string PriceFormatString
        {
            get
            {
                return this._priceFormatString;
            }
            set
            {
                this._priceFormatString = value;
                base.RaisePropertyChanged("PriceFormatString");
            }
        }

        public string PriceIncrement
        {
            get
            {
                return this._priceIncrement;
            }
            set
            {
                this._priceIncrement = value;
                base.RaisePropertyChanged("PriceIncrement");
            }
        }

        public string PriceDecimals
        {
            get
            {
                return this._priceDecimals;
            }
            set
            {
                this._priceDecimals = value;
                base.RaisePropertyChanged("PriceDecimals");
            }
        }

        public string NumIncrement
        {
            get
            {
                return this._numIncrement;
            }
            set
            {
                this._numIncrement = value;
                base.RaisePropertyChanged("NumIncrement");
            }
        }

        /// <summary>
        /// Set to false once the user confirms an order, and back to true when ResSpOrderInsert
        /// runs. While false, OrderInsert does nothing.
        /// </summary>
        public bool CanOrderInsert { get; set; }

        public OrderSpSellViewModel()
        {
            base.EntrustProps = new ObservableCollection<EntrustProp>
            {
                new EntrustProp
                {
                    Name = CoreResource.GetString("建仓买入"),
                    Value = "0"
                },
                new EntrustProp
                {
                    Name = CoreResource.GetString("备兑开仓"),
                    Value = "3"
                },
                new EntrustProp
                {
                    Name = CoreResource.GetString("备兑平仓"),
                    Value = "O"
                }
            };
            // The view's order-type box starts on its first item.
            base.SelectedProp = base.EntrustProps[0];
            // These defaults hold until AdjustByMarketType sees a security. The last three stay in
            // force for any code missing from PriceUnitList.
            this.PriceFormatString = "F3";
            this.PriceIncrement = "0.001";
            this.PriceDecimals = "3";
            this.NumIncrement = "10000";
            // Left empty until a security with an entry in PriceUnitList supplies a step.
            base.PriceStep = "";
            this.CanOrderInsert = true;
        }

        /// <summary>
        /// Derives display and step settings from the security. With Decimals 2, the format becomes
        /// "F2" and PriceDecimals becomes "2".
        /// </summary>
        private void AdjustByMarketType(Security security)
        {
            this.PriceFormatString = "F" + security.Decimals;
            this.PriceDecimals = security.Decimals.ToString(CultureInfo.InvariantCulture);
            // Codes without a unit entry keep the increment and lot size they already had, from
            // the constructor or from an earlier symbol.
            if (CoreCache.Instance().PriceUnitList.ContainsKey(security.Code))
            {
                PriceUnitModel priceUnitModel = (PriceUnitModel)CoreCache.Instance().PriceUnitList[security.Code];
                // The stored step is divided by 1000. A PriceStep of "5" gives an increment of
                // 0.005, which is copied to the base PriceStep as well.
                this.PriceIncrement = (double.Parse(priceUnitModel.PriceStep) / 1000.0).ToString(CultureInfo.InvariantCulture);
                base.PriceStep = this.PriceIncrement;
                this.NumIncrement = priceUnitModel.SellUnit;
            }
        }

        /// <summary>
        /// Checks the grid only for zero-decimal securities. Any other decimal count returns true
        /// whatever the price.
        /// </summary>
        public bool CanSubmit()
        {
            if (this.PriceDecimals == "0")
            {
                double? num = this.Price;
                double num2 = double.Parse(this.PriceIncrement);
                // A null price fails. With increment "1", price 12 passes and 12.5 fails because
                // 12.5 % 1 is 0.5.
                return num != null && num.Value % num2 == 0.0;
            }
            return true;
        }

        /// <summary>
        /// Each read builds a new RelayCommand over the current state. Only symbols found in
        /// AllSecurities reach the lookup, default-price and request steps.
        /// </summary>
        public override ICommand SymbolInputDone
        {
            get
            {
                return new RelayCommand(delegate
                {
                    if (QuoteCacheInstance.Instance().AllSecurities.ContainsKey(base.Symbol))
                    {
                        Security security = QuoteCacheInstance.Instance().AllSecurities[base.Symbol];
                        this.AdjustByMarketType(security);
                        base.SymbolName = security.StockName;
                        this.SetQuickPrices(security);
                        // With no TradeField, the flag stays true and the trend message is sent. A
                        // TradeField with an empty price skips that message but goes on. A
                        // TradeField with a price returns at once, with no default price and no
                        // quantity request.
                        bool flag = true;
                        if (base.TradeField != null)
                        {
                            if (string.IsNullOrEmpty(base.TradeField.Value.Price))
                            {
                                flag = false;
                            }
                            else
                            {
                                return;
                            }
                        }
                        if (flag)
                        {
                            // Sends the security's code through MessageCenter as a ForwardTrend
                            // message.
                            MessageCenter.Instance().GotMessage(CtrlMessage.CreateMessage(MessageType.ForwardTrend, new SymbolField
                            {
                                Symbol = security.Code
                            }));
                        }
                        // A default price is filled only for the "0" order type, or with no type
                        // selected, and only when the price is unset or zero.
                        if (base.SelectedProp == null || base.SelectedProp.Value == "0")
                        {
                            double? price = this.Price;
                            if (security.CurrentTick != null && (price == null || price.Value == 0.0))
                            {
                                double value;
                                // Falls back from BuyPrice1 to NewPrice to PrevClose, taking the
                                // first that is nonzero. With BuyPrice1 0 and NewPrice 1.234,
                                // 1.234 is used.
                                if (security.CurrentTick.BuyPrice1 != 0.0)
                                {
                                    value = security.CurrentTick.BuyPrice1;
                                }
                                else if (security.CurrentTick.NewPrice != 0.0)
                                {
                                    value = security.CurrentTick.NewPrice;
                                }
                                else
                                {
                                    value = security.PrevClose;
                                }
                                // Formatted with 2 as the digit count through
                                // CommonUtil.FormatPriceDouble, not with PriceDecimals.
                                base.Price = new double?(CommonUtil.FormatPriceDouble(value, 2));
                            }
                        }
                        // Passing Symbol as the code makes the request token UniqueId + Symbol.
                        // ResSpSellAvailable compares against that token before the view sets
                        // the default quantity.
                        ReqSellAvailable.Execute(base.Symbol);
                        return;
                    }
                    // An unknown symbol clears the name and, since SetQuickPrices gets null,
                    // empties the quick prices.
                    base.SymbolName = "";
                    this.SetQuickPrices(null);
                });
            }
        }

        /// <summary>
        /// The parameter only feeds the request token. The security requested is always
        /// base.Symbol, and nothing is sent while Symbol is empty.
        /// </summary>
        public override ICommand ReqSellAvailable
        {
            get
            {
                return new RelayCommand<string>(delegate(string code)
                {
                    if (!string.IsNullOrEmpty(base.Symbol))
                    {
                        // The token is UniqueId with the code appended. UniqueId "W1" and code
                        // "510050" give "W1510050".
                        CoreComm.Instance().ReqSpSellAvailable(base.Symbol, base.UniqueId + code);
                    }
                });
            }
        }

        /// <summary>
        /// Needs both Price and Quantity, and reads SelectedProp.Value, so an order type must be
        /// selected. The order is sent only after the user confirms.
        /// </summary>
        public override ICommand OrderInsert
        {
            get
            {
                return new RelayCommand(delegate
                {
                    if (this.CanOrderInsert && base.Price != null && base.Quantity != null)
                    {
                        // Price and quantity are fixed here, when the command runs, and captured
                        // by the dialog callback. Symbol and SelectedProp are read again when the
                        // user answers.
                        double price = CommonUtil.FormatPriceDouble(base.Price.Value, int.Parse(this.PriceDecimals));
                        int quantity = (int)CommonUtil.FormatPriceDouble(base.Quantity.Value, 0);
                        string message = string.Concat(new string[]
                        {
                            "确定要用备兑证券",
                            base.Symbol,
                            " ",
                            base.SymbolName,
                            " 开仓下单吗?"
                        });
                        // For order type "0" the confirmation text shows the numeric price. For
                        // any other type it shows the type's name in place of the price.
                        if (base.SelectedProp.Value == "0")
                        {
                            message = message + " 价格:" + price + " 委托数量:" + quantity + "?";
                        }
                        else
                        {
                            message = message + " 价格:" + base.SelectedProp.Name + " 委托数量:" + quantity + "?";
                        }
                        DialogMessage message2 = new DialogMessage(message, delegate(MessageBoxResult result)
                        {
                            if (result == MessageBoxResult.OK || result == MessageBoxResult.Yes)
                            {
                                // Sending with UniqueId as the token lets ResSpOrderInsert accept
                                // the reply. Cancelling leaves CanOrderInsert true, so the user
                                // can try again.
                                CoreComm.Instance().ReqSpOrderInsert(this.Symbol, price, quantity, "2", this.SelectedProp.Value, this.UniqueId);
                                this.CanOrderInsert = false;
                            }
                        })
                        {
                            Caption = CoreResource.GetString("注意"),
                            Button = MessageBoxButton.OKCancel,
                            Icon = MessageBoxImage.Question
                        };
                        // Sent under UniqueId, so only the view registered with that token shows
                        // the dialog and returns the user's choice to the callback.
                        Messenger.Default.Send<DialogMessage>(message2, base.UniqueId);
                    }
                });
            }
        }

        /// <summary>
        /// A failed return code blanks Available, and an empty result sets it to "0". Otherwise the
        /// first row whose TRD_CODE equals the current Symbol sets it. If no row matches, Available
        /// keeps its previous value.
        /// </summary>
        public override void ResSpSellAvailable(WfDataSet dataset)
        {
            if (dataset.ReturnCode == 0)
            {
                if (dataset.Value.Count == 0)
                {
                    base.Available = "0";
                    return;
                }
                foreach (Dictionary<string, string> current in dataset.Value)
                {
                    if (current["TRD_CODE"] == base.Symbol)
                    {
                        base.Available = current["USABLE_QTY"];
                        // The default quantity is set only for the answer to the request sent
                        // with UniqueId + Symbol, which is the one issued from SymbolInputDone.
                        if (dataset.Token.CtrlToken == base.UniqueId + base.Symbol)
                        {
                            Messenger.Default.Send<NotificationMessage>(new NotificationMessage("OrderReenter"), base.UniqueId);
                        }
                        break;
                    }
                }
                return;
            }
            base.Available = string.Empty;
        }

        /// <summary>
        /// CanOrderInsert is reset before the token check, so a reply carrying another view's token
        /// also re-enables ordering. A reply with no token is handled as this view's own.
        /// </summary>
        public override void ResSpOrderInsert(WfDataSet dataset)
        {
            this.CanOrderInsert = true;
            if (dataset.Token != null && dataset.Token.CtrlToken != base.UniqueId)
            {
                return;
            }
            DialogMessage dialogMessage;
            if (dataset.ReturnCode == 0)
            {
                // A missing ENTRUST_LI, or a value of "0", takes the success branch. Any other
                // value shows RESULT_MSG as an error. The order number is the reply's ENTRUST_NO.
                if (dataset.Value != null && (!dataset.Value[0].ContainsKey("ENTRUST_LI") || dataset.Value[0]["ENTRUST_LI"] == "0"))
                {
                    // The order number is read through CommonUtil.GetDicValueByKey rather than the
                    // dictionary indexer.
                    dialogMessage = new DialogMessage(CoreResource.GetString("委托已经成功, 委托编号为#") + CommonUtil.GetDicValueByKey(dataset.Value[0], Ralrorio.Base.Config.ReadBackValue.ENTRUST_NO), delegate(MessageBoxResult result)
                    {
                        // After the user closes the success dialog, the position query is
                        // refreshed and focus returns to the order form. The refresh is sent
                        // without a token, so it reaches every CtrlMessage listener on the default
                        // token.
                        Messenger.Default.Send<CtrlMessage>(CtrlMessage.CreateMessage(MessageType.RefreshCurQuerySp, null));
                        Messenger.Default.Send<NotificationMessage>(new NotificationMessage("FocusOrderOk"), this.UniqueId);
                    })
                    {
                        Caption = CoreResource.GetString("提示"),
                        Button = MessageBoxButton.OK,
                        Icon = MessageBoxImage.Asterisk
                    };
                }
                else
                {
                    dialogMessage = new DialogMessage(dataset.Value[0]["RESULT_MSG"], delegate(MessageBoxResult result)
                    {
                        Messenger.Default.Send<NotificationMessage>(new NotificationMessage("FocusReset"), this.UniqueId);
                    })
                    {
                        Caption = CoreResource.GetString("错误"),
                        Button = MessageBoxButton.OK,
                        Icon = MessageBoxImage.Hand
                    };
                }
                // Runs only when the return code is 0, for both the success and the RESULT_MSG
                // branch. Invoke blocks until the form is cleared on the UI thread, so the
                // clearing happens before the dialog below is sent.
                Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Send, new Action(delegate
                {
                    this.ResetExceptSymbol.Execute(null);
                }));
            }
            else
            {
                // A nonzero return code shows ErrorInfo and leaves the form's fields in place.
                dialogMessage = new DialogMessage(dataset.ErrorInfo, delegate(MessageBoxResult result)
                {
                    Messenger.Default.Send<NotificationMessage>(new NotificationMessage("FocusReset"), this.UniqueId);
                })
                {
                    Caption = CoreResource.GetString("错误"),
                    Button = MessageBoxButton.OK,
                    Icon = MessageBoxImage.Hand
                };
            }
            Messenger.Default.Send<DialogMessage>(dialogMessage, base.UniqueId);
        }

        /// <summary>
        /// Builds the quick quantities from a total. "T" keeps the full amount, and each fraction
        /// is rounded down to a whole multiple of NumIncrement.
        /// </summary>
        public override void SetQuickNumbers(long quantity)
        {
            // Clearing first means an empty NumIncrement leaves the list empty rather than holding
            // stale entries.
            base.QuickNumbers.Clear();
            if (string.IsNullOrEmpty(this.NumIncrement))
            {
                return;
            }
            int num = int.Parse(this.NumIncrement);
            base.QuickNumbers.Add(new QuickNumber
            {
                ShortKey = "T",
                Name = "全部",
                Value = quantity
            });
            // Integer division truncates. With 35000 and a lot of 10000, half is 17500, which
            // becomes 10000, and a quarter is 8750, which becomes 0.
            base.QuickNumbers.Add(new QuickNumber
            {
                ShortKey = "Y",
                Name = "半仓",
                Value = quantity / 2L / (long)num * (long)num
            });
            base.QuickNumbers.Add(new QuickNumber
            {
                ShortKey = "I",
                Name = "三分之一",
                Value = quantity / 3L / (long)num * (long)num
            });
            base.QuickNumbers.Add(new QuickNumber
            {
                ShortKey = "F",
                Name = "四分之一",
                Value = quantity / 4L / (long)num * (long)num
            });
            base.QuickNumbers.Add(new QuickNumber
            {
                ShortKey = "J",
                Name = "五分之一",
                Value = quantity / 5L / (long)num * (long)num
            });
            base.QuickNumbers.Add(new QuickNumber
            {
                ShortKey = "N",
                Name = "六分之一",
                Value = quantity / 6L / (long)num * (long)num
            });
            base.QuickNumbers.Add(new QuickNumber
            {
                ShortKey = "C",
                Name = "七分之一",
                Value = quantity / 7L / (long)num * (long)num
            });
            base.QuickNumbers.Add(new QuickNumber
            {
                ShortKey = "M",
                Name = "八分之一",
                Value = quantity / 8L / (long)num * (long)num
            });
            base.QuickNumbers.Add(new QuickNumber
            {
                ShortKey = "G",
                Name = "九分之一",
                Value = quantity / 9L / (long)num * (long)num
            });
            base.QuickNumbers.Add(new QuickNumber
            {
                ShortKey = "L",
                Name = "十分之一",
                Value = quantity / 10L / (long)num * (long)num
            });
        }

        /// <summary>
        /// The list is filled only when the security is the one currently in Symbol and has a tick.
        /// Otherwise, including for null, it stays empty.
        /// </summary>
        public override void SetQuickPrices(Security security)
        {
            base.QuickPrices.Clear();
            if (security != null && security.Code == base.Symbol && security.CurrentTick != null)
            {
                // Adds 17 entries in a fixed order: NewPrice; the five ask prices from level 5
                // down to 1; the five bid prices from level 1 up to 5; the up and down limits; the
                // open and previous close; then the high and low.
                base.QuickPrices.Add(new QuickPrice
                {
                    ShortKey = "T",
                    Name = "最新",
                    Value = security.CurrentTick.NewPrice
                });
                base.QuickPrices.Add(new QuickPrice
                {
                    ShortKey = "L",
                    Name = "卖五",
                    Value = security.CurrentTick.SellPrice5
                });
                base.QuickPrices.Add(new QuickPrice
                {
                    ShortKey = "M",
                    Name = "卖四",
                    Value = security.CurrentTick.SellPrice4
                });
                base.QuickPrices.Add(new QuickPrice
                {
                    ShortKey = "M",
                    Name = "卖三",
                    Value = security.CurrentTick.SellPrice3
                });
                base.QuickPrices.Add(new QuickPrice
                {
                    ShortKey = "C",
                    Name = "卖二",
                    Value = security.CurrentTick.SellPrice2
                });
                base.QuickPrices.Add(new QuickPrice
                {
                    ShortKey = "N",
                    Name = "卖一",
                    Value = security.CurrentTick.SellPrice1
                });
                base.QuickPrices.Add(new QuickPrice
                {
                    ShortKey = "N",
                    Name = "买一",
                    Value = security.CurrentTick.BuyPrice1
                });
                base.QuickPrices.Add(new QuickPrice
                {
                    ShortKey = "C",
                    Name = "买二",
                    Value = security.CurrentTick.BuyPrice2
                });
                base.QuickPrices.Add(new QuickPrice
                {
                    ShortKey = "Z",
                    Name = "买三",
                    Value = security.CurrentTick.BuyPrice3
                });
                base.QuickPrices.Add(new QuickPrice
                {
                    ShortKey = "Q",
                    Name = "买四",
                    Value = security.CurrentTick.BuyPrice4
                });
                base.QuickPrices.Add(new QuickPrice
                {
                    ShortKey = "B",
                    Name = "买五",
                    Value = security.CurrentTick.BuyPrice5
                });
                base.QuickPrices.Add(new QuickPrice
                {
                    ShortKey = "Y",
                    Name = "涨停",
                    Value = security.UpPrice
                });
                base.QuickPrices.Add(new QuickPrice
                {
                    ShortKey = "I",
                    Name = "跌停",
                    Value = security.DownPrice
                });
                base.QuickPrices.Add(new QuickPrice
                {
                    ShortKey = "J",
                    Name = "今开",
                    Value = security.CurrentTick.Open
                });
                base.QuickPrices.Add(new QuickPrice
                {
                    ShortKey = "F",
                    Name = "昨收",
                    Value = security.PrevClose
                });
                base.QuickPrices.Add(new QuickPrice
                {
                    ShortKey = "G",
                    Name = "最高",
                    Value = security.CurrentTick.MaxPrice
                });
                base.QuickPrices.Add(new QuickPrice
                {
                    ShortKey = "H",
                    Name = "最低",
                    Value = security.CurrentTick.MinPrice
                });
            }
        }
    }
}
