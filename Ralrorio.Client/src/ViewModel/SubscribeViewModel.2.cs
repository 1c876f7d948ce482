/*
 * Holds a new-share subscription form as bindable string properties and runs its request and
 * response cycle with the trading core. A SubscribeGoodQuery message sets StockCode.
 * SendReqSpQuerySubscribeInfo then asks the core for the issue details, and ResQuerySubscribeInfo
 * copies the first returned row into the properties before it issues an asset query.
 * ResSpQueryAsset combines those details with the available money to compute how many shares can
 * be subscribed, so it relies on the issue details being filled first. The query handlers ignore
 * responses whose token names another control by comparing it with UniqueId, which also routes the
 * confirmation dialog sent by SendReqSpNewSubscribe.
 */
using System;
using System.Collections.Generic;
using GalaSoft.MvvmLight;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using Ralrorio.Client.ViewModel.Model;
using GalaSoft.MvvmLight.Messaging;
using Ralrorio.Base.ClientPredefine.Cooperation;
using Ralrorio.Client.Core;
using System.Windows;
using Ralrorio.Base.Common;
using Ralrorio.Client.ViewModel.Base;
using System.Windows.Threading;
using Ralrorio.Quote.Core;
using Ralrorio.Update.Component.InnerEvent.Events;
using Xceed.Wpf.Toolkit;
using GalaSoft.MvvmLight.Threading;
using System.Globalization;
using Ralrorio.Base.Util;
using Ralrorio.Base.Core;
using Ralrorio.Expression;
using Ralrorio.Expression.Controls;

namespace Ralrorio.Client.ViewModel
{
    /// <summary>
    /// 新股申购视图模型
    /// </summary>
    public class SubscribeViewModel : CommonViewModel
    {
        #region 成员变量

        /// <summary>
        /// Every field stores a server value as text. The numeric ones are parsed only when
        /// ResSpQueryAsset computes the subscribable quantity.
        /// </summary>
        private string _lotteryUnit;

        private string _allocateDate;

        private string _marketDate;

        /// <summary>
        /// Backs MarketPrice and is filled from the LssuePrice column of the subscription info row.
        /// </summary>
        private string _lssuePrice;

        /// <summary>
        /// Parsed as an upper bound on Available. An empty or unparsable value parses to 0, and
        /// because the check accepts 0, it caps any positive Available at 0.
        /// </summary>
        private string _maxSubscribeNum;

        /// <summary>
        /// A second upper bound on Available, checked after MaxSubscribeNum. It follows the same
        /// rule of parsing to 0 on failure.
        /// </summary>
        private string _userMaxSubscribeNum;

        /// <summary>
        /// A lower bound. When it is positive and the computed quantity falls below it, Available
        /// becomes 0 rather than being raised to it.
        /// </summary>
        private string _minSubscribeNum;

        private string _stockCode;

        private string _stockName;

        private string _subscribDate;

        private string _subscribEndDate;

        private string _totalShares;

        private string _yaoHaoDate;

        private string _moneyAvailable;

        private string _available;

        /// <summary>
        /// Starts at "1" and is reset to "1". After a successful info query that returns a row, it
        /// copies LotteryUnit.
        /// </summary>
        private string _numIncrement;

        /// <summary>
        /// Parsed as a fraction added to the price in ResSpQueryAsset. Unparsable text counts as no
        /// fee.
        /// </summary>
        private string _preOrderFeeRate;

        #endregion

        #region 公有属性
        /// <summary>
        /// 股票代码
        /// </summary>
        public string StockCode
        {
            get
            {
                return _stockCode;
            }
            set
            {
                _stockCode = value;
                RaisePropertyChanged("StockCode");
            }
        }
        /// <summary>
        /// 股票名称
        /// </summary>
        public string StockName
        {
            get
            {
                return _stockName;
            }
            set
            {
                _stockName = value;
                RaisePropertyChanged("StockName");
            }
        }

        /// <summary>
        /// 最低申购量
        /// </summary>
        public string MinSubscribeNum
        {
            get
            {
                return _minSubscribeNum;
            }
            set
            {
                _minSubscribeNum = value;
                RaisePropertyChanged("MinSubscribeNum");
            }
        }

        /// <summary>
        /// 最高申购量
        /// </summary>
        public string MaxSubscribeNum
        {
            get
            {
                return _maxSubscribeNum;
            }
            set
            {
                _maxSubscribeNum = value;
                RaisePropertyChanged("MaxSubscribeNum");
            }
        }
        /// <summary>
        /// 用户最高申购量
        /// </summary>
        public string UserMaxSubscribeNum
        {
            get
            {
                return _userMaxSubscribeNum;
            }
            set
            {
                _userMaxSubscribeNum = value;
                RaisePropertyChanged("UserMaxSubscribeNum");
            }
        }
        /// <summary>
        /// 公开发行数额
        /// </summary>
        public string TotalShares
        {
            get
            {
                return _totalShares;
            }
            set
            {
                _totalShares = value;
                RaisePropertyChanged("TotalShares");
            }
        }

        /// <summary>
        /// 申购日
        /// </summary>
        public string SubscribDate
        {
            get
            {
                return _subscribDate;
            }
            set
            {
                _subscribDate = value;
                RaisePropertyChanged("SubscribDate");
            }
        }

        /// <summary>
        /// 申购截至日
        /// </summary>
        public string SubscribEndDate
        {
            get
            {
                return _subscribEndDate;
            }
            set
            {
                _subscribEndDate = value;
                RaisePropertyChanged("SubscribEndDate");
            }
        }

        /// <summary>
        /// 摇号日
        /// </summary>
        public string YaoHaoDate
        {
            get
            {
                return _yaoHaoDate;
            }
            set
            {
                _yaoHaoDate = value;
                RaisePropertyChanged("YaoHaoDate");
            }
        }

        /// <summary>
        /// 配号日
        /// </summary>
        public string AllocateDate
        {
            get
            {
                return _allocateDate;
            }
            set
            {
                _allocateDate = value;
                RaisePropertyChanged("AllocateDate");
            }
        }

        /// <summary>
        /// 申购单位
        /// </summary>
        public string LotteryUnit
        {
            get
            {
                return _lotteryUnit;
            }
            set
            {
                _lotteryUnit = value;
                RaisePropertyChanged("LotteryUnit");
            }
        }

        /// <summary>
        /// 上市日
        /// </summary>
        public string MarketDate
        {
            get
            {
                return _marketDate;
            }
            set
            {
                _marketDate = value;
                RaisePropertyChanged("MarketDate");
            }
        }

        /// <summary>
        /// 预缴购买费率
        /// </summary>
        public string PreOrderFeeRate
        {
            get
            {
                return _preOrderFeeRate;
            }
            set
            {
                _preOrderFeeRate = value;
                RaisePropertyChanged("PreOrderFeeRate");
            }
        }

        /// <summary>
        /// 发行价
        /// </summary>
        public string MarketPrice
        {
            get
            {
                return _lssuePrice;
            }
            set
            {
                _lssuePrice = value;
                RaisePropertyChanged("MarketPrice");
            }
        }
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
        /// 可申购量
        /// </summary>
        public string Available
        {
            get
            {
                return _available;
            }
            set
            {
                _available = value;
                RaisePropertyChanged("Available");
            }
        }
        /// <summary>
        /// 数量基数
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
        /// 当前控件唯一ID
        /// </summary>
        public string UniqueId
        {
            // Token that ties this instance to its own traffic. Every request and the dialog
            // message carry it, and query responses with a different CtrlToken are dropped.
            get;
            set;
        }

        #region ICommands
        /// <summary>
        /// 重置
        /// </summary>
        /// <value>The reset except symbol.</value>
        public ICommand ResetExceptSymbol
        {
            get
            {
                // A fresh command is built on every read. It clears all issue and asset fields
                // except StockCode and puts NumIncrement back to its default of "1".
                return new RelayCommand(() =>
                {
                    StockName = string.Empty;
                    MarketPrice = string.Empty;
                    MoneyAvailable = string.Empty;
                    Available = string.Empty;
                    NumIncrement = "1";
                    MinSubscribeNum = string.Empty;
                    MaxSubscribeNum = string.Empty;
                    UserMaxSubscribeNum = string.Empty;
                    TotalShares = string.Empty;
                    SubscribDate = string.Empty;
                    SubscribEndDate = string.Empty;
                    YaoHaoDate = string.Empty;
                    AllocateDate = string.Empty;
                    LotteryUnit = string.Empty;
                    MarketDate = string.Empty;
                    MarketPrice = string.Empty;
                    PreOrderFeeRate = string.Empty;
                });
            }
        }

        /// <summary>
        /// 查询资金
        /// </summary>
        public ICommand ReqQueryAsset
        {
            get
            {
                // Each read returns a new command. Executing it asks the core for assets under
                // this instance's token, and the answer is handled in ResSpQueryAsset. Both
                // response handlers below call it after a success so that Available is recomputed.
                return new RelayCommand(() => CoreComm.Instance().ReqSpQueryAsset(UniqueId));
            }
        }

        #endregion
        #endregion
        /// <summary>
        /// Sets the default quantity step, then registers this instance for list-click messages.
        /// The handler only changes StockCode and sends no query itself.
        /// </summary>
        public SubscribeViewModel()
        {
            NumIncrement = "1";
            //接收新股申购列表点击更新的消息
            Messenger.Default.Register<SubscribeGoodQuery>(this, (subscribeGoodQuery) =>
            {
                StockCode = subscribeGoodQuery.StockCode;
            });
        }
        /// <summary>
        /// 发送新股申购信息查询
        /// </summary>
        public void SendReqSpQuerySubscribeInfo()
        {
            // A null or empty code short-circuits before the cache lookup. An unknown code only
            // marks the name as "--": the request is still sent, and a successful response with a
            // row overwrites StockName.
            if (string.IsNullOrEmpty(StockCode) || !QuoteCacheInstance.Instance().AllSecurities.ContainsKey(StockCode))
            {
                StockName = "--";
            }
            CoreComm.Instance().ReqQuerySubscribeInfo(StockCode, UniqueId);
        }
        /// <summary>
        /// 发送新股申购
        /// </summary>
        /// <param name="applyAmount"></param>
        public void SendReqSpNewSubscribe(string applyAmount)
        {
            //发送"确认弹出窗口"的消息
            var dialogMessage = new DialogMessage("即将申购以下股票：\n" +
                "申购代码：" + StockCode + "\n申购简称：" + StockName + "\n申购价格：" + MarketPrice + "\n申购数量：" + applyAmount + "\n以上   确认\n以下   返回"
                        , result =>
                        {
                            // The callback reads StockCode and MarketPrice when the user answers,
                            // not when the dialog text was built. applyAmount is the value
                            // captured when this method was called.
                            if (result == MessageBoxResult.OK || result == MessageBoxResult.Yes)
                            {
                                //这句话是真正向服务器发送"新股申购请求"的命令方法
                                CoreComm.Instance().ReqSubscribe(StockCode, MarketPrice, applyAmount, UniqueId);
                            }
                        })
            {
                // With OKCancel, a Cancel answer fails the check above, so no request is sent.
                Caption = "提示",
                Button = MessageBoxButton.OKCancel,
                Icon = MessageBoxImage.Question
            };

            // Sent with UniqueId as the messenger token, so only receivers registered under the
            // same token get this dialog.
            Messenger.Default.Send(dialogMessage, UniqueId);
        }

        /// <summary>
        /// 处理新股申购信息查询返回的数据
        /// </summary>
        /// <param name="dataset"></param>
        public override void ResQuerySubscribeInfo(WfDataSet dataset)
        {
            // A response with a null token is accepted by every instance. Otherwise only the
            // instance whose UniqueId equals CtrlToken continues.
            if (dataset.Token != null && !(dataset.Token.CtrlToken.Equals(UniqueId)))
            {
                return;
            }
            if (dataset.ReturnCode == 0)
            {
                // Only the first row is read. An empty result keeps the previous values but still
                // triggers the asset query below.
                if (dataset.Value.Count > 0)
                {
                    StockName = CommonUtil.GetValue(dataset.Value[0], "StockName");
                    MinSubscribeNum = CommonUtil.GetValue(dataset.Value[0], "MinQty");
                    MaxSubscribeNum = CommonUtil.GetValue(dataset.Value[0], "MaxQty");
                    UserMaxSubscribeNum = CommonUtil.GetValue(dataset.Value[0], "UserMaxQty");
                    TotalShares = CommonUtil.GetValue(dataset.Value[0], "TotalShares");
                    SubscribDate = CommonUtil.GetValue(dataset.Value[0], "PaymentStartDate");
                    SubscribEndDate = CommonUtil.GetValue(dataset.Value[0], "PaymentEndDate");
                    YaoHaoDate = CommonUtil.GetValue(dataset.Value[0], "DrawLotDate");
                    AllocateDate = CommonUtil.GetValue(dataset.Value[0], "AllotmentDate");
                    LotteryUnit = CommonUtil.GetValue(dataset.Value[0], "LotteryUnit");
                    MarketDate = CommonUtil.GetValue(dataset.Value[0], "MarketDate");
                    MarketPrice = CommonUtil.GetValue(dataset.Value[0], "LssuePrice");
                    PreOrderFeeRate = CommonUtil.GetValue(dataset.Value[0], "PreOrderFeeRate");
                    // The quantity step follows the lot unit returned by the server. The default
                    // of "1" therefore applies only until a row arrives.
                    NumIncrement = LotteryUnit;
                }

                // Issued after the fields are filled, because ResSpQueryAsset needs MarketPrice,
                // LotteryUnit, the bounds and the fee rate to compute Available.
                ReqQueryAsset.Execute(null);
            }
            else
            {
                // CheckBeginInvokeOnUI shows the box directly when already on the UI thread and
                // otherwise queues it onto that thread.
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                FXMessageManager.Instance().Show(dataset.ErrorInfo, CoreResource.GetString("cap_Info"), MessageBoxButton.OK, MessageBoxImage.Error));
            }
        }

        /// <summary>
        /// Returns the value for key, or an empty string when the key is absent, where the
        /// dictionary indexer would throw.
        /// </summary>
        private string GetDicValue(Dictionary<string, string> dic, string key)
        {
            if (dic.ContainsKey(key))
                return dic[key];
            return "";
        }

        /// <summary>
        /// Handles the answer to ReqSubscribe without any token filter. On success it confirms to
        /// the user, asks listeners of RefreshCurQuerySpSubscribe to reload, and re-queries assets
        /// so that Available is recomputed.
        /// </summary>
        public override void ResSubscribe(WfDataSet dataset)
        {
            if (dataset.ReturnCode == 0)
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
               FXMessageManager.Instance().Show("申购委托成功", "提示信息", MessageBoxButton.OK, MessageBoxImage.Information));
                Messenger.Default.Send(CtrlMessage.CreateMessage(MessageType.RefreshCurQuerySpSubscribe, null));
                ReqQueryAsset.Execute(null);
            }
            else
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                FXMessageManager.Instance().Show(dataset.ErrorInfo, CoreResource.GetString("cap_Info"), MessageBoxButton.OK, MessageBoxImage.Error));
            }
        }

        public override void ResSpQueryAsset(WfDataSet dataset)
        {
            // Same filter as ResQuerySubscribeInfo: a null token passes, and a different CtrlToken
            // returns early.
            if (dataset.Token != null)
            {
                if (dataset.Token.CtrlToken != UniqueId)
                {
                    return;
                }
            }
            if (dataset.ReturnCode == 0)
            {
                if (dataset.Value.Count > 0)
                {
                    // Stored even when no issue is loaded. The quantity below is computed only
                    // once MarketPrice is non-empty.
                    MoneyAvailable = dataset.Value[0]["AMTAVA"];
                    if (!string.IsNullOrEmpty(MarketPrice))
                    {
                        // Each TryParse leaves 0 on failure. An unparsable fee rate therefore
                        // means no fee, and an unparsable lot unit skips the rounding step.
                        double price, money, rate;
                        double.TryParse(MarketPrice, out price);
                        double.TryParse(MoneyAvailable, out money);
                        double.TryParse(PreOrderFeeRate, out rate);
                        int increment;
                        int.TryParse(LotteryUnit, out increment);
                        int minNum;
                        int.TryParse(MinSubscribeNum, out minNum);
                        int maxNum;
                        int.TryParse(MaxSubscribeNum, out maxNum);
                        int userMaxNum;
                        int.TryParse(UserMaxSubscribeNum, out userMaxNum);
                        // A price of 0, or a price that fails to parse, leaves Available as it
                        // was.
                        if (price > 0)
                        {
                            // Computes the shares affordable with the fee added to the price,
                            // truncated toward zero. Example: money 10000, price 10 and rate 0.001
                            // give 10000 / 10.01 = 999.0..., so 999. With a lot unit of 500 this
                            // rounds down to 500, which passes a minimum of 500 and maximums of
                            // 1000 and 800, giving "500".
                            int available = (int)(money / (price * (1 + rate)));
                            if (increment > 0)
                            {
                                // Integer division rounds down to a whole number of lots, for
                                // example 999 / 500 * 500 = 500.
                                available = (available / increment) * increment;
                            }
                            // The result is never rounded up to the minimum. For example, 499
                            // against a minimum of 500 becomes 0.
                            if (minNum > 0 && available < minNum)
                            {
                                available = 0;
                            }
                            // Because the two caps run one after the other, the smaller of
                            // MaxSubscribeNum and UserMaxSubscribeNum ends up limiting the result.
                            if (maxNum >= 0 && available > maxNum)
                            {
                                available = maxNum;
                            }
                            if (userMaxNum >= 0 && available > userMaxNum)
                            {
                                available = userMaxNum;
                            }
                            // Formatted with the invariant culture so that the text does not
                            // depend on the UI locale.
                            Available = available.ToString(CultureInfo.InvariantCulture);
                        }
                    }
                }
            }
        }
    }
}
