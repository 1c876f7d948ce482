/*
 * Runs the buy or sell intent-trade screen for one contract. SendRequestItemQuery asks for the
 * contract's details, and ResCfItemQuery stores CfName and then chains a second query chosen by
 * TradeType: an asset query that fills MoneyAvailable for a buy (0), or a rights query that fills
 * CfEnableNumber for a sell (1). Trade requests show a confirmation first and are tagged with
 * Identifier plus "_Buy" or "_Sell". Each response handler drops datasets whose token belongs to
 * another caller. Set CfCode and TradeType before SendRequestItemQuery, because both the request
 * and the chained query read them.
 */
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using Ralrorio.Base.Common;
using Ralrorio.Base.Core;
using Ralrorio.Base.Util;
using Ralrorio.Client.Core;
using Ralrorio.Client.ViewModel.Base;
using Ralrorio.Expression;
using Ralrorio.Expression.Controls;
using System.Runtime.CompilerServices;
using System.Windows;

/**
 * Date:2017/12/08
 * Des：合约意向交易界面
 */
namespace Ralrorio.Client.ViewModel
{
    public class CfIntentTradeViewModel : CommonViewModel
    {
        private string _cfCode;

        private string _cfName;

        private string _moneyAvailable;

        private string _cfEnableNumber;
        /// <summary>
        /// Each setter stores the value and then raises PropertyChanged with the property's own
        /// name; the string has to match the property name exactly or bound views won't refresh.
        /// </summary>
        public string CfCode
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _cfCode; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _cfCode = value;
                RaisePropertyChanged("CfCode");
            }
        }

        public string CfName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _cfName; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _cfName = value;
                RaisePropertyChanged("CfName");
            }
        }

        /// <summary>
        /// Set only on the buy path, from the M_ENABLE column of the asset response.
        /// </summary>
        public string MoneyAvailable
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _moneyAvailable; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _moneyAvailable = value;
                RaisePropertyChanged("MoneyAvailable");
            }
        }

        /// <summary>
        /// Set only on the sell path, from the M_ENABLE_NUM column of the rights response.
        /// </summary>
        public string CfEnableNumber
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _cfEnableNumber; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _cfEnableNumber = value;
                RaisePropertyChanged("CfEnableNumber");
            }
        }

        /**
         * 交易类型：买：0  卖：1
         */
        private int _tradeType;
        /// <summary>
        /// The setter raises no change notification. The value is only read in ResCfItemQuery, and
        /// any value other than 0 or 1 sends neither follow-up query.
        /// </summary>
        public int TradeType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _tradeType; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _tradeType = value; }
        }

        /**
         * 查询合约信息
         */
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SendRequestItemQuery()
        {
            // The plain Identifier token is what ResCfItemQuery, ResSpQueryAsset and
            // ResCfRightsAndInterestsQuery test for, so their replies are accepted here.
            CoreComm.Instance().ReqCfItemQuery(CfCode, Identifier);
        }

        /**
         * 查询资金账户资产
         */
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SendRequestQueryAsset()
        {
            CoreComm.Instance().ReqSpQueryAsset(Identifier);
        }

        /**
         * 查询合约权益信息
         */
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SendRequestEnableAmount()
        {
            CoreComm.Instance().ReqCfRightsAndInterestsQuery(CfCode, Identifier);
        }

        /**
         * 合约意向交易 买
         */
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SendRequestIntentTradeBuy(string entrustAmount, string entrustBalance)
        {
            // The quantity and price strings are shown and sent exactly as given, with no parsing
            // or validation in this method.
            string msg = "您确定要意向买入 " + CfCode + " " + CfName + "\n委托数量 " + entrustAmount + "\n委托价格 " + entrustBalance + "\n吗？";
            var result = FXMessageManager.Instance().Show(msg, "委托交易", System.Windows.MessageBoxButton.OKCancel, MessageBoxImage.Question, MsgDirection.None);
            // Both Yes and OK count as confirmation, and Cancel or closing the box sends nothing.
            // The "_Buy" suffix on the token is how ResCfIntentTrade tells which side succeeded.
            if (result == MessageBoxResult.Yes || result == MessageBoxResult.OK)
                CoreComm.Instance().ReqCfIntentTrade(CfCode, entrustAmount, entrustBalance, PlatFormConst.Direction_Buy, Identifier + "_Buy");
        }

        /**
         * 合约意向交易 卖
         */
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SendRequestIntentTradeSell(string entrustAmount, string entrustBalance)
        {
            // Same as the buy path except for the Direction_Sell constant and the "_Sell" token
            // suffix.
            string msg = "您确定要意向卖出 " + CfCode + " " + CfName + "\n委托数量 " + entrustAmount + "\n委托价格 " + entrustBalance + "\n吗？";
            var result = FXMessageManager.Instance().Show(msg, "委托交易", System.Windows.MessageBoxButton.OKCancel, MessageBoxImage.Question, MsgDirection.None);
            if (result == MessageBoxResult.Yes || result == MessageBoxResult.OK)
                CoreComm.Instance().ReqCfIntentTrade(CfCode, entrustAmount, entrustBalance, PlatFormConst.Direction_Sell, Identifier + "_Sell");
        }

        /**
         * 处理合约信息查询响应
         */
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ResCfItemQuery(WfDataSet dataset)
        {
            // Only a non-null token with another CtrlToken is rejected; a dataset with a null
            // token gets through and is handled.
            if (null != dataset.Token && dataset.Token.CtrlToken != Identifier)
                return;

            if (dataset.ReturnCode == 0)
            {
                // Only the first row is read, and an empty result leaves CfName as it was while
                // still starting the follow-up query.
                if (dataset.Value.Count > 0)
                {
                    CfName = CommonUtil.GetDicValueByKey(dataset.Value[0], LbConst.M_CF_NAME);
                }

                // Chains the second query only after a successful contract lookup, so a failed
                // lookup loads neither the funds nor the available quantity.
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

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ResSpQueryAsset(WfDataSet dataset)
        {
            if (null != dataset.Token && dataset.Token.CtrlToken != Identifier)
                return;

            if (dataset.ReturnCode == 0 &&
                dataset.Value.Count > 0)
            {
                // Reads the first row's M_ENABLE entry directly from the dictionary.
                MoneyAvailable = dataset.Value[0][LbConst.M_ENABLE];
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ResCfRightsAndInterestsQuery(WfDataSet dataset)
        {
            if (null != dataset.Token && dataset.Token.CtrlToken != Identifier)
                return;

            if (dataset.ReturnCode == 0 &&
                dataset.Value.Count > 0)
            {
                CfEnableNumber = CommonUtil.GetDicValueByKey(dataset.Value[0], LbConst.M_ENABLE_NUM);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ResCfIntentTrade(WfDataSet dataset)
        {
            // Accepts either side's token, since both trade requests share this one response
            // handler.
            if (null != dataset.Token && 
                dataset.Token.CtrlToken != Identifier + "_Buy" && dataset.Token.CtrlToken != Identifier + "_Sell")
                return;

            if (dataset.ReturnCode == 0)
            {
                // CheckBeginInvokeOnUI runs the delegate at once when already on the UI thread and
                // otherwise queues it to the dispatcher, so the dialog and messages are handled on
                // the UI thread.
                DispatcherHelper.CheckBeginInvokeOnUI(delegate 
                {
                    MessageBoxResult result = FXMessageManager.Instance().Show("意向交易成功", "温馨提示", System.Windows.MessageBoxButton.OK, MessageBoxImage.Question, MsgDirection.None);
                    if (result == MessageBoxResult.Yes || result == MessageBoxResult.OK)
                    {
                        // The token is tested for null again because a null token gets through the
                        // filter above. In that case neither side message is sent, but the refresh
                        // below still is.
                        if (null != dataset.Token && dataset.Token.CtrlToken == Identifier + "_Buy")
                        {
                            Messenger.Default.Send(new NotificationMessage("CfIntentTradeBuy"), this);
                        }
                        else if (null != dataset.Token && dataset.Token.CtrlToken == Identifier + "_Sell")
                        {
                            Messenger.Default.Send(new NotificationMessage("CfIntentTradeSell"), this);
                        }
                        // A refresh message goes out after every confirmed success, whether it was
                        // a buy or a sell.
                        Messenger.Default.Send(CtrlMessage.CreateMessage(MessageType.RefreshCurQueryCf, null));
                    }
                });
            }
            else
            {
                DispatcherHelper.CheckBeginInvokeOnUI(delegate 
                {
                    // The server's ErrorInfo is the dialog body, and the title comes from the
                    // TreatyMarket_IntentTrade_Failed resource.
                    FXMessageManager.Instance().Show(dataset.ErrorInfo, CoreResource.GetString("TreatyMarket_IntentTrade_Failed"), System.Windows.MessageBoxButton.OK, MessageBoxImage.Error, MsgDirection.None);
                });
            }
        }
    }
}
