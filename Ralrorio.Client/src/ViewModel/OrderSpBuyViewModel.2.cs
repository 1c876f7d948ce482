/*
 * Drives a buy-order window. Entering a symbol looks the security up in the quote cache, adapts
 * the price format, price step and quantity step, fills the quick-price list and a default price,
 * then asks the backend for funds and for the buyable quantity. Backend replies come back through
 * the Res* methods and are filtered by a control token built from UniqueId. Submitting shows a
 * confirmation dialog through the Messenger. Confirming sends the order and blocks further
 * submissions until ResSpOrderInsert runs. LastPrice is shared by Refresh and ReqBuyAvailable so
 * that a repeat request for the same price is skipped.
 */
using System;
using System.Text;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Command;
using Ralrorio.Client.ViewModel.Model;
using Ralrorio.Base.Core;
using Ralrorio.Client.Core;
using Ralrorio.Base.Common;
using System.Globalization;
using System.Collections.ObjectModel;
using Ralrorio.Quote.Core;
using System.Windows;
using Ralrorio.Base.Util;
using System.Windows.Threading;
using Xceed.Wpf.Toolkit;
using System.Xml;

namespace Ralrorio.Client.ViewModel
{
    /// <summary>
    /// 券商买入委托
    /// </summary>
    public class OrderSpBuyViewModel : OrderBuyViewModel
    {
        private string _priceFormatString;//价格的显示样式，显示几位小数主要是靠这个
        public string PriceFormatString
        {
            get { return _priceFormatString; }
            set { _priceFormatString = value; RaisePropertyChanged("PriceFormatString"); }
        }

        private string _priceIncrement;//报价步进值（涨跌价单位）
        public string PriceIncrement
        {
            get { return _priceIncrement; }
            set { _priceIncrement = value; RaisePropertyChanged("PriceIncrement"); }
        }

        private string _priceDecimals;//报价小数精度
        public string PriceDecimals
        {
            get { return _priceDecimals; }
            set { _priceDecimals = value; RaisePropertyChanged("PriceDecimals"); }
        }
        private string _numIncrement;//数量跳数
        public string NumIncrement
        {
            get { return _numIncrement; }
            set { _numIncrement = value; RaisePropertyChanged("NumIncrement"); }
        }
        /// <summary>
        /// Set to false in the confirmation callback of OrderInsert when an order is sent, and back
        /// to true at the start of every ResSpOrderInsert. The setter raises no PropertyChanged, so
        /// bound controls are not told when it changes.
        /// </summary>
        private bool _bCanOrderInsert;
        public bool CanOrderInsert
        {
            get
            {
                return this._bCanOrderInsert;
            }
            set
            {
                this._bCanOrderInsert = value;
            }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public OrderSpBuyViewModel()
        {
            //显示属性菜单
            this.EntrustProps = new ObservableCollection<EntrustProp>()
            { new EntrustProp(){Name=CoreResource.GetString("CE_E000147"),Value="0"},
              new EntrustProp(){Name=CoreResource.GetString("CE_E000148"),Value="D"},
             new EntrustProp(){Name=CoreResource.GetString("CE_E000149"),Value="F"}
            };


            // These defaults (three decimals, step 0.001, quantity step 10) apply until
            // AdjustByMarketType replaces them for an entered symbol.
            PriceFormatString = "#0.000";//价格的显示样式，显示几位小数主要是靠这个
            PriceIncrement = "0.001";//报价步进值（涨跌价单位）
            PriceDecimals = "3";//报价小数精度
            NumIncrement = "10";//委托数量增量
            // PriceStep stays empty unless the price-unit cache has an entry for the security's
            // code.
            PriceStep = "";

            this.CanOrderInsert = true;//按钮是否可以按
        }
        /// <summary>
        /// 按不同品种调整界面显示
        /// </summary>
        /// <param name="security"></param>
        private void AdjustByMarketType(Security security)
        {
            // The format gets one zero per decimal: Decimals 2 gives "#0.00", and Decimals 0 gives
            // "#0." with no fraction digits.
            this.PriceFormatString = "#0." + new string('0', Convert.ToInt32(security.Decimals, CultureInfo.InvariantCulture));
            this.PriceDecimals = security.Decimals.ToString(CultureInfo.InvariantCulture);

            // Without a cache entry, PriceIncrement, PriceStep and NumIncrement keep their
            // previous values, which may come from an earlier symbol.
            if(CoreCache.Instance().PriceUnitList.ContainsKey(security.Code))
            {
                PriceUnitModel priceUnit = (PriceUnitModel)CoreCache.Instance().PriceUnitList[security.Code];
                // The cached step is divided by 1000. For example, PriceStep "10" gives
                // PriceIncrement "0.01", and that string is also copied into PriceStep.
                this.PriceIncrement = (Double.Parse(priceUnit.PriceStep)/1000).ToString(CultureInfo.InvariantCulture);
                this.PriceStep = this.PriceIncrement;
                this.NumIncrement = priceUnit.BuyUnit;
            }
            
        }

        /// <summary>
        /// Checks the step only when prices have no decimals. Price is nullable, so a null price
        /// makes the remainder null, which does not equal 0 and returns false. Example: Price 7
        /// with increment "2" leaves 1 and returns false, while Price 8 returns true.
        /// </summary>
        public bool CanSubmit()
        {
            if (this.PriceDecimals == "0")
            {
                double? nPriceInc = Price % double.Parse(PriceIncrement);
                return (nPriceInc == 0);
            }
            return true;
        }
        /// <summary>
        /// 刷新显示命令
        /// </summary>
        public override ICommand Refresh
        {
            get
            {
                
                return new RelayCommand(
                    () =>
                    {
                        // The buyable-quantity request runs with a null code, so its token is
                        // UniqueId alone, and the reply will not trigger the
                        // fillInMaxEntrustQuantity notification.
                        this.ReqQueryAsset.Execute(null);
                        // -999 makes sure the following ReqBuyAvailable call does not match the
                        // last requested price, so it always sends a fresh request.
                        this.LastPrice = -999;
                        this.ReqBuyAvailable.Execute(null);
                       
                    });
            }
        }
        /// <summary>
        /// 代码框输入完毕命令
        /// </summary>
        public override ICommand SymbolInputDone
        {
            get
            {
                return new RelayCommand(
                    () =>
                    {
                        if (QuoteCacheInstance.Instance().AllSecurities.ContainsKey(Symbol))
                        {
                            Security security = QuoteCacheInstance.Instance().AllSecurities[Symbol];
                            //按窗口不同调整显示
                            AdjustByMarketType(security);

                            SymbolName = security.StockName;
                            UpPrice = security.UpPrice;
                            this.SetQuickPrices(security);

                            // When TradeField already carries a price, the method stops here. It
                            // skips the default price and both backend queries and keeps the
                            // preset value.
                            if (TradeField != null)
                            {
                                if (!string.IsNullOrEmpty(TradeField.Value.Price))
                                {
                                    return;
                                }
                            }
                            else
                            {
                                //简化代码格式的发送方法，框外输入Symbol变化后，发送FT
                                MessageCenter.Instance().GotMessage(CtrlMessage.CreateMessage(MessageType.ForwardTrend, new SymbolField { Symbol = security.Code }));
                            }


                            // A default price is filled only for property "0" (or none) and only
                            // when no non-zero price is already entered. It uses sell price 1,
                            // then the new price if that is 0, then the previous close.
                            // FormatPriceDouble is called with 2 as the decimals argument, not
                            // with PriceDecimals.
                            if (SelectedProp == null || SelectedProp.Value == "0")
                            {//若未选择属性
                                if (security.CurrentTick != null)
                                {
                                    if (Price == null || Price == 0)
                                    {
                                        double dbPrice = (security.CurrentTick.SellPrice1 != 0) ? security.CurrentTick.SellPrice1 : ((security.CurrentTick.NewPrice != 0) ? security.CurrentTick.NewPrice : security.PrevClose);
                                        Price = CommonUtil.FormatPriceDouble((dbPrice), 2);
                                    }
                                    
                                }
                            }

                            this.ReqQueryAsset.Execute(null);
                            // Passing Symbol makes the token UniqueId+Symbol. ResSpBuyAvailable
                            // recognises that token and asks the view to fill in the maximum
                            // quantity.
                            this.ReqBuyAvailable.Execute(Symbol);

                        }
                        else
                        {
                            // For an unknown code, SymbolName is set to the resource key string
                            // itself and the quick-price list is emptied.
                            SymbolName = "CE_E000150";
                            this.SetQuickPrices(null);
                        }
                    });
            }
        }

        /// <summary>
        /// 刷新资金明细命令
        /// </summary>
        public override ICommand ReqQueryAsset
        {
            get
            {
                return new RelayCommand(
                    () =>
                    {
                        
                        // The reply is expected in ResSpQueryAsset, which accepts it only if its
                        // token is null or equals UniqueId.
                        CoreComm.Instance().ReqSpQueryAsset(this.UniqueId);
                    });
            }
        }
        /// <summary>
        /// 资金可用查询命令
        /// </summary>
        public override ICommand ReqBuyAvailable
        {
            get
            {
                // The code parameter is appended to UniqueId to form the request token. Null gives
                // UniqueId alone, and Symbol gives UniqueId+Symbol.
                return new RelayCommand<string>(
                    (code) =>
                    {

                        if (string.IsNullOrEmpty(Symbol))
                        {
                            return;
                        }

                        // The lock keeps the check of LastPrice and its update together, so that
                        // two calls cannot both pass the check for the same price.
                        lock (this.Locker)//加锁
                        {
                            if (SelectedProp == null || SelectedProp.Value == "0")
                            {
                                // With no property selected, a request is sent only for a non-null
                                // price that differs from LastPrice. Example: after a request at
                                // 10.5, typing 10.5 again sends nothing, while 10.6 sends again.
                                if (Price != null && Price != LastPrice)
                                {
                                    // The price is passed through FormatPriceDouble with 2
                                    // decimals, whatever PriceDecimals is.
                                    double dbPrice = CommonUtil.FormatPriceDouble((double)Price, 2);
                                    CoreComm.Instance().ReqSpBuyAvailable(Symbol, dbPrice, UniqueId + code);
                                    LastPrice = (double)Price;
                                    Console.WriteLine("委托买入可买数量：" + (LastPrice));
                                }

                            }
                            else if (SelectedProp.Value == "D")
                            {
                                // For "D" and "F" the request uses UpPrice instead of the entered
                                // price. LastPrice holds -1 or -2 as a marker, so each property is
                                // queried once until the property or LastPrice changes.
                                if (LastPrice != -1)
                                {
                                    CoreComm.Instance().ReqSpBuyAvailable(Symbol, UpPrice, UniqueId + code);
                                    LastPrice = -1;
                                    Console.WriteLine("委托买入可买数量：" + (LastPrice));
                                }
                            }
                            else if (SelectedProp.Value == "F")
                            {
                                if (LastPrice != -2)
                                {
                                    CoreComm.Instance().ReqSpBuyAvailable(Symbol, UpPrice, UniqueId + code);
                                    LastPrice = -2;
                                    Console.WriteLine("委托买入可买数量：" + (LastPrice));
                                }
                            }
                        }//解锁
                    });
            }
        }
        /// <summary>
        /// 报单提交命令
        /// </summary>
        public ICommand OrderInsert
        {
            get
            {
                return new RelayCommand(
                    () =>
                    {
                        
                        // An order can be sent only while no earlier insert is waiting for its
                        // response, and only when both price and quantity are filled in.
                        if (this.CanOrderInsert == true )
                        {
                            if (Price != null && Quantity != null)
                            {
                                
                                // The price is passed through FormatPriceDouble with the symbol's
                                // decimal count. The quantity is passed through it with 0 decimals
                                // and then cast to int.
                                double price = CommonUtil.FormatPriceDouble((double)Price, Int32.Parse(PriceDecimals));
                                int quantity = (int)CommonUtil.FormatPriceDouble((double)Quantity, 0);
                                
                                string contentMsg = "CE_E000130" + this.Symbol + "CE_E000151" + this.SymbolName + "CE_E000152";
                                // With property "0" the confirmation text shows the numeric price;
                                // for other properties it shows the property's display name
                                // instead.
                                if (SelectedProp.Value == "0")
                                {

                                    contentMsg += "CE_E000153" + price + "CE_E000154" + quantity + "CE_E000155";
                                }
                                else
                                {
                                    contentMsg += "CE_E000153" + SelectedProp.Name + "CE_E000154" + quantity + "CE_E000155";
                                }

                                DialogMessage dialog = new DialogMessage(
                                    contentMsg,
                                    (result) =>
                                    {
                                        // Only OK or Yes sends the order; any other dialog result
                                        // leaves CanOrderInsert true.
                                        if (result == MessageBoxResult.OK || result == MessageBoxResult.Yes)
                                        {
                                           
                                            // The order is sent with the fixed value "F" and the
                                            // selected property's value, and UniqueId serves as
                                            // the token that ResSpOrderInsert later checks.
                                            CoreComm.Instance().ReqSpOrderInsert(this.Symbol, price, quantity, "F", this.SelectedProp.Value, this.UniqueId);
                                            this.CanOrderInsert = false;
                                        }

                                    }
                                )
                                {
                                    Caption = CoreResource.GetString("CE_E000156"),
                                    Button = MessageBoxButton.OKCancel,
                                    Icon = MessageBoxImage.Question
                                };
                                // Sending with UniqueId as the Messenger token delivers the dialog
                                // only to recipients registered with that token.
                                Messenger.Default.Send(dialog, this.UniqueId);


                            }
                        }
                    });
            }
        }
        /// <summary>
        /// 响应其它功能查询资金明细
        /// </summary>
        /// <param name="dataset"></param>
        public override void ResSpQueryAsset(WfDataSet dataset)
        {
            // A null token is accepted. A reply whose token belongs to another window is ignored.
            if (dataset.Token != null &&
                dataset.Token.CtrlToken != this.UniqueId)
            {
                return;
            }
            // MoneyAvailable is updated only on return code 0 with at least one row. Otherwise the
            // old value stays.
            if (dataset.ReturnCode == 0 && dataset.Value.Count > 0)
            {
                MoneyAvailable = dataset.Value[0]["val002"];
            }
        }
        /// <summary>
        /// 响应可买数量查询
        /// </summary>
        /// <param name="dataset"></param>
        public override void ResSpBuyAvailable(WfDataSet dataset)
        {
            // Three tokens are accepted: null, UniqueId (from Refresh), and UniqueId+Symbol (from
            // symbol entry). If Symbol has changed since the request, a UniqueId+oldSymbol reply
            // is dropped.
            if (dataset.Token != null &&
                dataset.Token.CtrlToken != this.UniqueId &&
                dataset.Token.CtrlToken != this.UniqueId + this.Symbol)
            {
                return;
            }
            // Any failure, null row list or empty row list clears Available to an empty string
            // instead of keeping the old value.
            this.Available = (dataset.ReturnCode == 0 && dataset.Value != null && dataset.Value.Count > 0) ? dataset.Value[0]["val004"] : string.Empty;

            if (dataset.Token != null && dataset.Token.CtrlToken == this.UniqueId + this.Symbol)
            {//按钮3000请求时响应
                Messenger.Default.Send(new NotificationMessage("fillInMaxEntrustQuantity"), this.UniqueId);
            }
        }
        /// <summary>
        /// 委托关闭命令响应
        /// </summary>
        /// <param name="dataset"></param>
        public override void ResSpOrderInsert(WfDataSet dataset)
        {
            // CanOrderInsert is restored before the token check, so a reply carrying another
            // window's token also unblocks this window.
            this.CanOrderInsert = true;
            if (dataset.Token != null &&
                dataset.Token.CtrlToken != this.UniqueId)
            {
                return;
            }
            DialogMessage dialog;
            if (dataset.ReturnCode == 0)// 委托成功 
            {
                // Success needs return code 0, a non-null row list, and a first row that either
                // lacks a "code" key or has code "0". Return code 0 with a null row list falls
                // through to the error dialog, which then shows ErrorInfo.
                if (dataset.Value != null &&
                    (!dataset.Value[0].ContainsKey("code") ||//key值不存在时
                     dataset.Value[0]["code"] == "0"))//定义委托成功的code值
                {

                    dialog = new DialogMessage(
                        CoreResource.GetString("CE_E000157") + dataset.Value[0]["val002"],
                        (result) =>
                        {
                            // Closing the success dialog broadcasts RefreshCurQuerySp to every
                            // listener and sends QuerySpOpenOrder only to this window's token.
                            Messenger.Default.Send(CtrlMessage.CreateMessage(MessageType.RefreshCurQuerySp, null));
                            Messenger.Default.Send(new NotificationMessage("QuerySpOpenOrder"), this.UniqueId);
                        }
                    )
                    {
                        Caption = CoreResource.GetString("CE_E000003"),
                        Button = MessageBoxButton.OK,
                        Icon = MessageBoxImage.Asterisk
                    };
                }
                else//委托成功返回code值不为0
                {
                    dialog = new DialogMessage(
                        dataset.Value != null ? dataset.Value[0]["value"] : dataset.ErrorInfo,
                        (result) =>
                        {
                            Messenger.Default.Send(new NotificationMessage("QuerySpEntrustFailure"), this.UniqueId);
                        }
                    )
                    {
                        Caption = CoreResource.GetString("CE_E000004"),
                        Button = MessageBoxButton.OK,
                        Icon = MessageBoxImage.Hand
                    };
                }
                // The form reset runs synchronously on the UI thread at Send priority, and only
                // when the return code is 0, even if the reply's code reported a failure. On the
                // failure path the entered fields are kept.
                System.Windows.Application.Current.Dispatcher.Invoke(
                        System.Windows.Threading.DispatcherPriority.Send,
                        new Action(() =>
                                {
                                    ResetExceptSymbol.Execute(null);
                                }));

            }
            else// 委托失败
            {
                dialog = new DialogMessage(
                    dataset.ErrorInfo,
                    (result) =>
                    {
                        Messenger.Default.Send(new NotificationMessage("QuerySpEntrustFailure"), this.UniqueId);

                    }
                )
                {
                    Caption = CoreResource.GetString("CE_E000004"),
                    Button = MessageBoxButton.OK,
                    Icon = MessageBoxImage.Hand
                };
            }
            // The single dialog built by whichever branch ran is sent once, scoped to this window.
            Messenger.Default.Send(dialog, this.UniqueId);
        }
        

        /// <summary>
        /// 根据手续费设置快捷数量
        /// </summary>
        /// <param name="quantity"></param>
        public override void SetQuickNumbers(Int64 quantity)
        {
            // The list is always emptied first, so an empty NumIncrement leaves it empty.
            this.QuickNumbers.Clear();
            if (string.IsNullOrEmpty(NumIncrement))
            { return; }
            int num = int.Parse(NumIncrement);
            // Alt+0 carries the full quantity unrounded. The other entries use integer division to
            // round a fraction of it down to a multiple of NumIncrement.
            this.QuickNumbers.Add(new QuickNumber() { ShortKey = "Alt+0", Name = "CE_E000158", Value = quantity });
            // Example: quantity 1000 and NumIncrement 100 give 1000/2 = 500, then 500/100 = 5,
            // then 5*100 = 500. For a third: 1000/3 = 333, then 3, then 300.
            this.QuickNumbers.Add(new QuickNumber() { ShortKey = "Alt+1", Name = "CE_E000159", Value = quantity / 2 / num * num });
            this.QuickNumbers.Add(new QuickNumber() { ShortKey = "Alt+2", Name = "CE_E000160", Value = quantity / 3 / num * num });
            this.QuickNumbers.Add(new QuickNumber() { ShortKey = "Alt+3", Name = "CE_E000132", Value = quantity / 4 / num * num });
            this.QuickNumbers.Add(new QuickNumber() { ShortKey = "Alt+4", Name = "CE_E000161", Value = quantity / 5 / num * num });
            this.QuickNumbers.Add(new QuickNumber() { ShortKey = "Alt+5", Name = "CE_E000162", Value = quantity / 6 / num * num });
            this.QuickNumbers.Add(new QuickNumber() { ShortKey = "Alt+6", Name = "CE_E000163", Value = quantity / 7 / num * num });
            this.QuickNumbers.Add(new QuickNumber() { ShortKey = "Alt+7", Name = "CE_E000164", Value = quantity / 8 / num * num });
            this.QuickNumbers.Add(new QuickNumber() { ShortKey = "Alt+8", Name = "CE_E000165", Value = quantity / 9 / num * num });
            this.QuickNumbers.Add(new QuickNumber() { ShortKey = "Alt+9", Name = "CE_E000166", Value = quantity / 10 / num * num });
        }
        /// <summary>
        /// 设置不同价格的快捷显示
        /// </summary>
        /// <param name="security"></param>
        public override void SetQuickPrices(Security security)
        {
            this.QuickPrices.Clear();
            // Prices are filled only if the security is still the current Symbol and has a tick. A
            // security without a tick, or a stale one, leaves the list empty.
            if (security != null && security.Code == this.Symbol && security.CurrentTick != null)
            {
                // Entries run from the new price through sell prices 5 down to 1, then buy prices
                // 1 to 5. After that come the up and down prices, the open, the previous close,
                // and the tick's maximum and minimum.
                this.QuickPrices.Add(new QuickPrice() { ShortKey = "Alt+0", Name = "CE_E000167", Value = security.CurrentTick.NewPrice });
                this.QuickPrices.Add(new QuickPrice() { ShortKey = "Alt+1", Name = "CE_E000168", Value = security.CurrentTick.SellPrice5 });
                this.QuickPrices.Add(new QuickPrice() { ShortKey = "Alt+2", Name = "CE_E000169", Value = security.CurrentTick.SellPrice4 });
                this.QuickPrices.Add(new QuickPrice() { ShortKey = "Alt+3", Name = "CE_E000170", Value = security.CurrentTick.SellPrice3 });
                this.QuickPrices.Add(new QuickPrice() { ShortKey = "Alt+4", Name = "CE_E000171", Value = security.CurrentTick.SellPrice2 });
                this.QuickPrices.Add(new QuickPrice() { ShortKey = "Alt+5", Name = "CE_E000172", Value = security.CurrentTick.SellPrice1 });
                this.QuickPrices.Add(new QuickPrice() { ShortKey = "Alt+6", Name = "CE_E000173", Value = security.CurrentTick.BuyPrice1 });
                this.QuickPrices.Add(new QuickPrice() { ShortKey = "Alt+7", Name = "CE_E000174", Value = security.CurrentTick.BuyPrice2 });
                this.QuickPrices.Add(new QuickPrice() { ShortKey = "Alt+8", Name = "CE_E000175", Value = security.CurrentTick.BuyPrice3 });
                this.QuickPrices.Add(new QuickPrice() { ShortKey = "Alt+9", Name = "CE_E000176", Value = security.CurrentTick.BuyPrice4 });
                this.QuickPrices.Add(new QuickPrice() { ShortKey = "Alt+A", Name = "CE_E000177", Value = security.CurrentTick.BuyPrice5 });
                this.QuickPrices.Add(new QuickPrice() { ShortKey = "Alt+1", Name = "CE_E000178", Value = security.UpPrice });
                this.QuickPrices.Add(new QuickPrice() { ShortKey = "Alt+2", Name = "CE_E000179", Value = security.DownPrice });
                this.QuickPrices.Add(new QuickPrice() { ShortKey = "Alt+3", Name = "CE_E000180", Value = security.CurrentTick.Open });
                this.QuickPrices.Add(new QuickPrice() { ShortKey = "Alt+4", Name = "CE_E000181", Value = security.PrevClose });
                this.QuickPrices.Add(new QuickPrice() { ShortKey = "Alt+7", Name = "CE_E000182", Value = security.CurrentTick.MaxPrice });
                this.QuickPrices.Add(new QuickPrice() { ShortKey = "Alt+8", Name = "CE_E000183", Value = security.CurrentTick.MinPrice });
            }
        }
    }
}
