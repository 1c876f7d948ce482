/*
 * Holds the state of a new-share subscription form and runs its request and response cycle with
 * the trading core. A SubscribeGoodQuery message sets StockCode, and SendReqSpQuerySubscribeInfo
 * asks for the issue details. ResQuerySubscribeInfo copies the first returned row into the bound
 * properties and then fires ReqQueryAsset, whose two replies fill MoneyAvailable and Available.
 * SendReqSpNewSubscribe asks the view for confirmation before ReqSubscribe goes out, and
 * ResSubscribe reports the outcome, broadcasts a refresh and queries assets again. UniqueId goes
 * with every request, and the info, asset and availability handlers drop replies whose token names
 * another instance.
 */
namespace Ralrorio.Client.ViewModel
{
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
    using Ralrorio.Expression;
    using Ralrorio.Expression.Controls;
    using Ralrorio.Quote.Core;
    using System;
    using System.Collections.Generic;
    using System.Text;
    using System.Windows;
    using System.Windows.Input;
    /// <summary>
    /// Every property is a string that raises PropertyChanged on each set, even when the new value
    /// equals the old one, so bound views refresh on every assignment.
    /// </summary>
    public class SubscribeViewModel : CommonViewModel
    {
        public string StockCode
        {
            get { return _stockCode; }
            set
            {
                _stockCode = value;
                this.RaisePropertyChanged("StockCode");
            }
        }
        public string StockName
        {
            get { return _stockName; }
            set
            {
                _stockName = value;
                this.RaisePropertyChanged("StockName");
            }
        }
        public string MinSubscribeNum
        {
            get { return _minSubscribeNum; }
            set
            {
                _minSubscribeNum = value;
                this.RaisePropertyChanged("MinSubscribeNum");
            }
        }
        public string MaxSubscribeNum
        {
            get { return _maxSubscribeNum; }
            set
            {
                _maxSubscribeNum = value;
                this.RaisePropertyChanged("MaxSubscribeNum");
            }
        }
        public string UserMaxSubscribeNum
        {
            get { return _userMaxSubscribeNum; }
            set
            {
                _userMaxSubscribeNum = value;
                this.RaisePropertyChanged("UserMaxSubscribeNum");
            }
        }
        public string TotalShares
        {
            get { return _totalShares; }
            set
            {
                _totalShares = value;
                this.RaisePropertyChanged("TotalShares");
            }
        }
        public string SubscribDate
        {
            get { return _subscribDate; }
            set
            {
                _subscribDate = value;
                this.RaisePropertyChanged("SubscribDate");
            }
        }
        public string SubscribEndDate
        {
            get { return _subscribEndDate; }
            set
            {
                _subscribEndDate = value;
                this.RaisePropertyChanged("SubscribEndDate");
            }
        }
        public string YaoHaoDate
        {
            get { return _yaoHaoDate; }
            set
            {
                _yaoHaoDate = value;
                this.RaisePropertyChanged("YaoHaoDate");
            }
        }
        public string AllocateDate
        {
            get { return _allocateDate; }
            set
            {
                _allocateDate = value;
                this.RaisePropertyChanged("AllocateDate");
            }
        }
        public string LotteryUnit
        {
            get { return _lotteryUnit; }
            set
            {
                _lotteryUnit = value;
                this.RaisePropertyChanged("LotteryUnit");
            }
        }
        public string MarketDate
        {
            get { return _marketDate; }
            set
            {
                _marketDate = value;
                this.RaisePropertyChanged("MarketDate");
            }
        }
        /// <summary>
        /// Backed by _lssuePrice and filled from the IssuePrice column of the info response; this
        /// is the price shown in the confirmation text and sent with ReqSubscribe.
        /// </summary>
        public string MarketPrice
        {
            get { return _lssuePrice; }
            set
            {
                _lssuePrice = value;
                this.RaisePropertyChanged("MarketPrice");
            }
        }
        public string MoneyAvailable
        {
            get { return _moneyAvailable; }
            set
            {
                _moneyAvailable = value;
                this.RaisePropertyChanged("MoneyAvailable");
            }
        }
        public string Available
        {
            get { return _available; }
            set
            {
                _available = value;
                this.RaisePropertyChanged("Available");
            }
        }
        /// <summary>
        /// Step size for the subscribe quantity: it starts at "100", goes back to "100" on reset
        /// and takes the LotteryUnit value once subscription info arrives.
        /// </summary>
        public string NumIncrement
        {
            get { return _numIncrement; }
            set
            {
                _numIncrement = value;
                this.RaisePropertyChanged("NumIncrement");
            }
        }
        private string _lotteryUnit;
        private string _allocateDate;
        private string _marketDate;
        private string _lssuePrice;
        private string _maxSubscribeNum;
        private string _userMaxSubscribeNum;
        private string _minSubscribeNum;
        private string _stockCode;
        private string _stockName;
        private string _subscribDate;
        private string _subscribEndDate;
        private string _totalShares;
        private string _yaoHaoDate;
        private string _moneyAvailable;
        private string _available;
        private string _numIncrement;
        /// <summary>
        /// Passed with every CoreComm request and compared with dataset.Token.CtrlToken by the
        /// query handlers; it also serves as the Messenger token for the confirmation dialog.
        /// </summary>
        public string UniqueId { get; set; }
        public SubscribeViewModel()
        {
            NumIncrement = "100";
            // Registered without a token, so every SubscribeGoodQuery broadcast reaches every live
            // instance; only StockCode changes, and the other fields keep their old values until a
            // reset or a new info response.
            Messenger.Default.Register<SubscribeGoodQuery>(this, subscribeGoodQuery =>
            {
                StockCode = subscribeGoodQuery.StockCode;
            });
        }
        #region 命令
        /// <summary>
        ///重设<股票代码>以外的字段
        /// </summary>
        public ICommand ResetExceptSymbol
        {
            get
            {
                // Each get builds a fresh RelayCommand with no CanExecute, so the command is
                // always enabled; it clears every shown field except StockCode and returns
                // NumIncrement to "100".
                return new RelayCommand(() =>
                {
                    StockName = string.Empty;
                    MarketPrice = string.Empty;
                    MoneyAvailable = string.Empty;
                    Available = string.Empty;
                    NumIncrement = "100";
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
                });
            }
        }
        /// <summary>
        /// 发送请求查询资产(新股申购 和 配售申购使用)
        /// </summary>
        public ICommand ReqQueryAsset
        {
            get
            {
                // Sends two separate requests; each reply is handled on its own, ResSpQueryAsset
                // filling MoneyAvailable and ResQuerySubscribeAvailable filling Available.
                return new RelayCommand(() =>
                {
                    CoreComm.Instance().ReqSpQueryAsset(UniqueId);
                    CoreComm.Instance().ReqQuerySubscribeAvailable(StockCode, UniqueId);
                });
            }
        }
        #endregion
        public void SendReqSpQuerySubscribeInfo()
        {
            // An empty code, or one missing from the quote cache's AllSecurities, puts the error
            // text into StockName, where the bound view shows it.
            if (String.IsNullOrEmpty(StockCode) || !QuoteCacheInstance.Instance().AllSecurities.ContainsKey(StockCode))
            {
                StockName = "股票代码不正确";
            }
            CoreComm.Instance().ReqQuerySubscribeInfo(StockCode, UniqueId);
        }
        public void SendReqSpNewSubscribe(string applyAmount)
        {
            // The question is built from the values held at call time, so code, name and price
            // must already be filled by an info response for the text and the later ReqSubscribe
            // to carry them.
            DialogMessage message = new DialogMessage("确认申购" + StockCode + "、股票名称" + StockName + "、申购价格" +
                MarketPrice + "、申购数量" + applyAmount + "之股份?", result =>
                {
                    // Only OK or Yes from the view's reply sends the subscription; because the
                    // buttons are OKCancel, Cancel or a closed dialog sends nothing.
                    if (result == MessageBoxResult.OK || result == MessageBoxResult.Yes)
                    {
                        CoreComm.Instance().ReqSubscribe(StockCode, MarketPrice, applyAmount,UniqueId);
                    }
                })
            {
                Caption = "新股认购",
                Button = MessageBoxButton.OKCancel,
                Icon = MessageBoxImage.Question
            };
            // Sent with UniqueId as token, so only a recipient registered under this instance's
            // token shows the dialog and calls back.
            Messenger.Default.Send<DialogMessage>(message, UniqueId);
        }
        #region 返回
        /// <summary>
        /// 返回查询申购信息返回数据
        /// </summary>
        /// <param name="dataset"></param>
        public override void ResQuerySubscribeInfo(WfDataSet dataset)
        {
            // A null token is accepted; a token that belongs to another instance ends the call
            // with no change.
            if (dataset.Token != null && !dataset.Token.CtrlToken.Equals(UniqueId))
                return;

            if (dataset.ReturnCode == 0)
            {
                // Only the first row is read; an empty result leaves the fields as they were but
                // still starts the asset query below.
                if (dataset.Value.Count > 0)
                {
                    StockName = CommonUtil.GetValue(dataset.Value[0], "StockName");
                    MinSubscribeNum = CommonUtil.GetValue(dataset.Value[0], "MinSubscirbeNum");
                    MaxSubscribeNum = CommonUtil.GetValue(dataset.Value[0], "MaxSubscribeNum");
                    UserMaxSubscribeNum = CommonUtil.GetValue(dataset.Value[0], "UserMaxSubscribeNum");
                    TotalShares = CommonUtil.GetValue(dataset.Value[0], "TotalShares");
                    SubscribDate = CommonUtil.GetValue(dataset.Value[0], "SubscribDate");
                    SubscribEndDate = CommonUtil.GetValue(dataset.Value[0], "SubscribEndDate");
                    YaoHaoDate = CommonUtil.GetValue(dataset.Value[0], "YaoHaoDate");
                    AllocateDate = CommonUtil.GetValue(dataset.Value[0], "AllocateDate");
                    LotteryUnit = CommonUtil.GetValue(dataset.Value[0], "LotteryUnit");
                    MarketDate = CommonUtil.GetValue(dataset.Value[0], "MarketDate");
                    MarketPrice = CommonUtil.GetValue(dataset.Value[0], "IssuePrice");
                    NumIncrement = LotteryUnit;
                }
                // Reading the property builds a new RelayCommand that runs at once, so every
                // successful info response is followed by the asset and availability requests.
                ReqQueryAsset.Execute(null);
            }
            else
            {
                // CheckBeginInvokeOnUI runs the box at once when already on the UI thread and
                // otherwise queues it on the dispatcher, so this handler works from any thread.
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    FXMessageManager.Instance().Show(dataset.ErrorInfo, CoreResource.GetString("Lable_Error"),
                                                     MessageBoxButton.OK, MessageBoxImage.Error);
                });
            }
        }
        private string GetDicValue(Dictionary<string, string> dic, string key)
        {
            if (dic.ContainsKey(key))
                return dic[key];
            return "";
        }
        /// <summary>
        /// 返回申购成功与否
        /// </summary>
        /// <param name="dataset"></param>
        public override void ResSubscribe(WfDataSet dataset)
        {
            // Unlike the query handlers, this one does not compare the response token with
            // UniqueId.
            if (dataset.ReturnCode == 0)
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    FXMessageManager.Instance().Show("新股认购提交成功", "提示",
                                                     MessageBoxButton.OK, MessageBoxImage.Information);
                });
                //刷新配售申购查询
                Messenger.Default.Send(CtrlMessage.CreateMessage(MessageType.RefreshCurQuerySpSubscribe));
                // Asks again for money and availability, so the form shows the figures that hold
                // after the subscription.
                ReqQueryAsset.Execute(null);
            }
            else
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    FXMessageManager.Instance().Show(dataset.ErrorInfo, CoreResource.GetString("Lable_Error"),
                                                     MessageBoxButton.OK, MessageBoxImage.Error);
                });
            }
        }
        /// <summary>
        /// 配售申购查询资产
        /// </summary>
        /// <param name="dataset"></param>
        public override void ResSpQueryAsset(WfDataSet dataset)
        {
            // Same token filter as the other query handlers: a null token passes, and another
            // instance's token is ignored.
            if (dataset.Token != null && dataset.Token.CtrlToken != UniqueId)
                return;

            if (dataset.ReturnCode == 0 && dataset.Value.Count > 0)
            {
                // The first row's D60 entry is read by direct index rather than through
                // CommonUtil.GetValue; a failed or empty reply leaves MoneyAvailable unchanged.
                MoneyAvailable = dataset.Value[0]["D60"];
            }
        }
        /// <summary>
        /// 查询配号
        /// </summary>
        /// <param name="dataset"></param>
        public override void ResQuerySubscribeAvailable(WfDataSet dataset)
        {
            if (dataset.Token != null && dataset.Token.CtrlToken != UniqueId)
                return;

            // A failed or empty reply leaves Available as it was and shows no error, unlike the
            // info and subscribe handlers.
            if (dataset.ReturnCode == 0 && dataset.Value.Count > 0)
            {
                string available = CommonUtil.GetValue(dataset.Value[0], "Available");
                Available = available;
            }
        }
        #endregion
    }
}
