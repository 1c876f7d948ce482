/*
 * Drives a contract intent subscribe/redeem form through a chain of server requests, each tagged
 * with this view model's Identifier. A caller sets CfCode and TradeType and then calls
 * SendRequestItemQuery. The item-query reply fills CfName and, depending on TradeType, requests
 * either available funds or the enable amount, whose replies fill MoneyAvailable or
 * CfEnableNumber. The buy and sell methods ask the user to confirm before submitting a trade
 * tagged with Identifier plus a buy or sell suffix. The trade reply uses that suffix to pick which
 * close command to broadcast, and then broadcasts a RefreshCurQueryCf message.
 */
using Ralrorio.Base.Common;
using Ralrorio.Base.Core;
using Ralrorio.Base.Util;
using Ralrorio.Client.Core;
using Ralrorio.Client.ViewModel.Base;
using Ralrorio.Expression;
using Ralrorio.Expression.Controls;
using System.Windows;

namespace Ralrorio.Client.ViewModel
{
    /// <summary>
    /// 合约意向申购/赎回视图模型
    /// </summary>
    public class CfIntentTradeViewModel : CommonViewModel
    {
        /// <summary>
        /// 交易类型
        /// </summary>
        private int _tradeType;

        /// <summary>
        /// 合约代码
        /// </summary>
        private string _cfCode;
        /// <summary>
        /// 合约名称
        /// </summary>
        private string _cfName;

        /// <summary>
        /// 可用资金
        /// </summary>
        private string _moneyAvailable;

        /// <summary>
        /// 可申购数量
        /// </summary>
        private string _cfEnableNumber;

        /// <summary>
        /// 合约代码
        /// </summary>
        public string CfCode
        {
            get { return _cfCode; }
            set
            {
                _cfCode = value;
                RaisePropertyChanged("CfCode");
            }
        }
        /// <summary>
        /// 合约名称
        /// </summary>
        public string CfName
        {
            get
            {
                return _cfName;
            }
            set
            {
                _cfName = value;
                RaisePropertyChanged("CfName");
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
        /// 可申购数量
        /// </summary>
        public string CfEnableNumber
        {
            get
            {
                return _cfEnableNumber;
            }
            set
            {
                _cfEnableNumber = value;
                RaisePropertyChanged("CfEnableNumber");
            }
        }
        /// <summary>
        /// 交易类型 0-证券购买；1-证券赎回
        /// </summary>
        public int TradeType
        {
            get
            {
                return _tradeType;
            }
            set
            {
                // Unlike the other properties, this raises no change notification; ResCfItemQuery
                // reads it to choose the follow-up query.
                _tradeType = value;
            }
        }
        /// <summary>
        /// 发送查询请求
        /// </summary>
        public void SendRequestItemQuery()
        {
            // Tagged with the bare Identifier so that ResCfItemQuery can ignore replies meant for
            // other instances; CfCode should already be set.
            CoreComm.Instance().ReqCfItemQuery(CfCode, Identifier);
        }
        /// <summary>
        /// 发送资金账户查询请求
        /// </summary>
        public void SendRequestQueryAsset()
        {
            // The reply is matched in ResSpQueryAsset by the same bare Identifier token.
            CoreComm.Instance().ReqSpQueryAsset(Identifier);
        }
        /// <summary>
        /// 发送请求可申购数量查询
        /// </summary>
        public void SendRequestEnableAmount()
        {
            // Asks for the enable amount of CfCode; ResCfRightsAndInterestsQuery handles the
            // reply.
            CoreComm.Instance().ReqCfRightsAndInterestsQuery(CfCode, Identifier);
        }
        /// <summary>
        /// 发送意向买入请求
        /// </summary>
        /// <param name="entrustAmount">委托数量</param>
        /// <param name="entrustBalance">委托金额</param>
        public void SendRequestIntentTradeBuy(string entrustAmount, string entrustBalance)
        {
            // The confirmation text joins localized fragments with code, name, amount and balance;
            // if the item-query reply has not arrived yet, CfName is null and concatenates as an
            // empty string.
            var msgContent = Lang.CfWarning1 + CfCode + Lang.SpWarning2 + CfName + Lang.CfWarning3 + entrustAmount + Lang.CfWarning4 + entrustBalance + Lang.CfWarning5;
            var result = FXMessageManager.Instance().Show(msgContent, @Lang.CfWarning6, MessageBoxButton.OKCancel,
                MessageBoxImage.Question);
            // Yes is accepted as well as OK; Cancel or any other result sends nothing.
            if (result == MessageBoxResult.Yes || result == MessageBoxResult.OK)
            {
                // CoreConfig.IntentSubscribe marks the direction on the request, while the
                // CfIntentTradeBuy suffix on the token lets ResCfIntentTrade tell a buy reply from
                // a sell reply.
                CoreComm.Instance().ReqCfIntentTrade(CfCode, entrustAmount, entrustBalance, CoreConfig.IntentSubscribe,
                    Identifier + AppConstants.CfIntentTradeBuy);
            }
        }
        /// <summary>
        /// 发送意向赎回请求
        /// </summary>
        /// <param name="entrustAmount">委托数量</param>
        /// <param name="entrustBalance">委托金额</param>
        public void SendRequestIntentTradeSell(string entrustAmount, string entrustBalance)
        {
            // Same shape as the buy prompt, but built from the redeem fragments.
            var msgContent = Lang.CfWarning7 + CfCode + Lang.SpWarning2 + CfName + Lang.SpWarning4 + entrustAmount + Lang.SpWarning5 + entrustBalance + Lang.CfWarning5;
            var result = FXMessageManager.Instance().Show(msgContent, @Lang.CfWarning8, MessageBoxButton.OKCancel,
                MessageBoxImage.Question);
            if (result == MessageBoxResult.Yes || result == MessageBoxResult.OK)
            {
                // Redeem counterpart of the buy request, using CoreConfig.IntentRedeem and the
                // CfIntentTradeSell token suffix.
                CoreComm.Instance()
                    .ReqCfIntentTrade(CfCode, entrustAmount, entrustBalance, CoreConfig.IntentRedeem,
                        Identifier + AppConstants.CfIntentTradeSell);
            }
        }
        /// <summary>
        /// 处理合约品种查询请求
        /// </summary>
        public override void ResCfItemQuery(WfDataSet dataset)
        {
            //根据反馈的信息来判断是否需要刷新数据
            if (dataset.Token != null)
            {
                // A reply with a null Token passes this filter and is processed as if it belonged
                // to this instance.
                if (dataset.Token.CtrlToken != Identifier)
                {
                    return;
                }
            }
            // A nonzero return code is dropped silently, so no follow-up query is sent.
            if (dataset.ReturnCode == 0)
            {
                if (dataset.Value.Count > 0)
                {
                    // Only the first row is read; an empty result leaves CfName unchanged, but the
                    // follow-up query still runs.
                    CfName = CommonUtil.GetDicValueByKey(dataset.Value[0], AppConstants.CfName);
                }
                // TradeType 0 (purchase) needs available funds and 1 (redeem) needs the enable
                // amount; any other value sends no follow-up.
                if (TradeType == 0)
                {
                    SendRequestQueryAsset();
                }
                else if (TradeType == 1)
                {
                    SendRequestEnableAmount();
                }
            }
        }
        /// <summary>
        /// 处理股票资金账户查询结果
        /// </summary>
        public override void ResSpQueryAsset(WfDataSet dataset)
        {
            //根据反馈的信息来判断是否需要刷新数据
            if (dataset.Token != null)
            {
                if (dataset.Token.CtrlToken != Identifier)
                {
                    return;
                }
            }
            if (dataset.ReturnCode == 0 && dataset.Value.Count > 0)
            {
                // Takes the funds figure from the first returned row only.
                MoneyAvailable = dataset.Value[0][AppConstants.MoneyAvailable];
            }
        }
        /// <summary>
        /// 处理查询申购赎回可用余额的响应
        /// </summary>
        public override void ResCfRightsAndInterestsQuery(WfDataSet dataset)
        {
            //根据反馈的信息来判断是否需要刷新数据
            if (dataset.Token != null)
            {
                if (dataset.Token.CtrlToken != Identifier)
                {
                    return;
                }
            }
            if (dataset.ReturnCode == 0 && dataset.Value.Count > 0)
            {
                // Takes the amount from the first row only, read through GetDicValueByKey rather
                // than by direct indexing.
                CfEnableNumber = CommonUtil.GetDicValueByKey(dataset.Value[0], AppConstants.CfAmount);
            }
        }
        /// <summary>
        /// 处理合约意向买入/赎回交易响应
        /// </summary>
        public override void ResCfIntentTrade(WfDataSet dataset)
        {
            //根据反馈的信息来判断是否需要刷新数据
            if (dataset.Token != null)
            {
                // Both suffixes are accepted because one instance can send either a buy or a sell
                // request.
                if (dataset.Token.CtrlToken != Identifier + AppConstants.CfIntentTradeBuy && dataset.Token.CtrlToken != Identifier + AppConstants.CfIntentTradeSell)
                {
                    return;
                }
            }
            if (dataset.ReturnCode == 0)
            {
                // Runs the dialog on the UI thread: MvvmLight's CheckBeginInvokeOnUI executes
                // directly if already there, otherwise it queues the delegate asynchronously.
                GalaSoft.MvvmLight.Threading.DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    var result = FXMessageManager.Instance().Show(Lang.SpMsg17, @Lang.Modify, MessageBoxButton.OK,
                        MessageBoxImage.Question);
                    if (result == MessageBoxResult.Yes || result == MessageBoxResult.OK)
                    {

                        // The token suffix selects the close command; for example, Identifier plus
                        // CfIntentTradeBuy sends COMMAND_CLOSE_CF_INTENT_BUY.
                        if (dataset.Token.CtrlToken == Identifier + AppConstants.CfIntentTradeBuy)
                        {
                            // Passing this as the Messenger token limits delivery to recipients
                            // registered with this same instance as their token.
                            GalaSoft.MvvmLight.Messaging.Messenger.Default.Send(new GalaSoft.MvvmLight.Messaging.NotificationMessage(
                                AppConstants.COMMAND_CLOSE_CF_INTENT_BUY), this);
                        }
                        else if (dataset.Token.CtrlToken == Identifier + AppConstants.CfIntentTradeSell)
                        {
                            GalaSoft.MvvmLight.Messaging.Messenger.Default.Send(new GalaSoft.MvvmLight.Messaging.NotificationMessage(
                                AppConstants.COMMAND_CLOSE_CF_INTENT_SELL), this);
                        }
                        //刷新所有的合约查询
                        GalaSoft.MvvmLight.Messaging.Messenger.Default.Send(CtrlMessage.CreateMessage(MessageType.RefreshCurQueryCf, null));
                    }
                });
            }
            else
            {
                GalaSoft.MvvmLight.Threading.DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    // On failure the server's ErrorInfo is shown under the window title, and no
                    // close or refresh message is sent.
                    FXMessageManager.Instance().Show(dataset.ErrorInfo, CoreResource.GetString(AppConstants.WindowTitle), MessageBoxButton.OK,
                        MessageBoxImage.Error);
                });
            }
        }
    }
}
