/*
 * Backs a buy or sell order form for the code in CfCode. It queries the available funds and the
 * tradable quantity, shows a confirmation box, and then sends the trade. Each request carries
 * Identifier. On trade requests, the Buy or Sell suffix added to it is how ResCfDealTrade tells
 * which window to close. Query replies fill MoneyAvailable and CfEnableNumber. Trade replies show
 * a result box on the UI thread and, after success, broadcast a refresh message.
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
using System;
using System.Windows;

namespace Ralrorio.Client.ViewModel
{
    public class CfDealTradeViewModel : CommonViewModel
    {
        private String _cfCode;
        private String _cfName;
        private String _moneyAvailable;
        private String _cfEnableNumber;


        public String CfCode { set { _cfCode = value; RaisePropertyChanged("CfCode"); } get { return _cfCode; } }

        public String CfName { set { _cfName = value; RaisePropertyChanged("CfName"); } get { return _cfName; } }

        public String MoneyAvailable { set { _moneyAvailable = value; RaisePropertyChanged("MoneyAvailable"); } get { return _moneyAvailable; } }

        public String CfEnableNumber { set { _cfEnableNumber = value; RaisePropertyChanged("CfEnableNumber"); } get { return _cfEnableNumber; } }


        /// <summary>
        /// EntrustAmount, EntrustBalance and EntrustNum are plain auto-properties that raise no
        /// change notification. They are read only when a trade request is built.
        /// </summary>
        public String EntrustAmount { set; get; }

        public String EntrustBalance { set; get; }

        public String EntrustNum { set; get; }


        public void SendRequestQueryAsset()
        {
            CoreComm.Instance().ReqSpQueryAsset(Identifier);
        }

        public void SendRequestEnableAmount()
        {
            // Needs CfCode set first; the reply is handled by ResCfRightsAndInterestsQuery.
            CoreComm.Instance().ReqCfRightsAndInterestsQuery(CfCode, Identifier);
        }

        public void SendRequestDealTradeBuy()
        {

            // The confirmation text lists the code, the name and the three entry fields. The order
            // is sent only if the box returns OK or Yes, so Cancel drops it.
            String msg = "\n证券代码: " + CfCode + "\n证券名称: " + CfName + "\n价格: " + EntrustAmount + "\n金额 " + EntrustBalance + "\n数量: " + EntrustNum + "\n";
            MessageBoxResult result = FXMessageManager.Instance().Show(msg, "买入确认", System.Windows.MessageBoxButton.OKCancel, System.Windows.MessageBoxImage.Question, MsgDirection.None);

            if (result == System.Windows.MessageBoxResult.Yes || result == System.Windows.MessageBoxResult.OK)
            {
                // The buy path sends side value "1". The Buy suffix on the token lets
                // ResCfDealTrade close the buy window.
                CoreComm.Instance().ReqCfDealTrade(CfCode, EntrustAmount, EntrustBalance, "1", EntrustNum, Identifier + "Buy");
            }
        }

        public void SendRequestDealTradeSell()
        {
            // The labels differ from the buy text, but the same three properties fill them in the
            // same order.
            String msg = "\n证券代码: " + CfCode + "\n证券名称: " + CfName + "\n成交数量: " + EntrustAmount + "\n成交价格 " + EntrustBalance + "\n数量: " + EntrustNum + "\n";
            MessageBoxResult result = FXMessageManager.Instance().Show(msg, "卖出确认", System.Windows.MessageBoxButton.OKCancel, System.Windows.MessageBoxImage.Question, MsgDirection.None);

            if (result == System.Windows.MessageBoxResult.Yes || result == System.Windows.MessageBoxResult.OK)
            {
                // Sends side value "2" with the Sell suffix; otherwise the same as the buy
                // request.
                CoreComm.Instance().ReqCfDealTrade(CfCode, EntrustAmount, EntrustBalance, "2", EntrustNum, Identifier + "Sell");
            }
        }

        public override void ResSpQueryAsset(WfDataSet dataset)
        {
            // Foreign tokens are dropped and a missing token is accepted, as in the other
            // handlers.
            if (dataset.Token != null && dataset.Token.CtrlToken != Identifier)
            {
                return;
            }

            // Only the first row is read. An empty or failed result leaves the previous
            // MoneyAvailable unchanged.
            if(dataset.ReturnCode == 0 && dataset.Value.Count > 0)
            {
                MoneyAvailable = dataset.Value[0]["KTBZJ"];
            }
           
        }

        public override void ResCfRightsAndInterestsQuery(WfDataSet dataset)
        {
            if (dataset.Token != null && dataset.Token.CtrlToken != Identifier)
            {
                return;
            }

            if (dataset.ReturnCode == 0 && dataset.Value.Count > 0)
            {
                // Read through CommonUtil.GetDicValueByKey rather than the indexer used in
                // ResSpQueryAsset.
                CfEnableNumber = CommonUtil.GetDicValueByKey(dataset.Value[0], "BM_KKYSL");
            }
        }

        public override void ResCfDealTrade(WfDataSet dataset)
        {
            // Only the two suffixed tokens are accepted. A reply tagged with the bare Identifier
            // is ignored. A reply with no token passes this check, but closes neither window
            // in the success path.
            if (dataset.Token != null && dataset.Token.CtrlToken != Identifier + "Buy" && dataset.Token.CtrlToken != Identifier + "Sell")
            {
                return;
            }
            if (dataset.ReturnCode == 0)
            {
                // CheckBeginInvokeOnUI runs this block on the UI thread: directly if already
                // there, otherwise queued to the dispatcher.
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    MessageBoxResult result = FXMessageManager.Instance().Show("委托成功", "提示", MessageBoxButton.OK, MessageBoxImage.Question, MsgDirection.None);
                    if (result == System.Windows.MessageBoxResult.Yes || result == System.Windows.MessageBoxResult.OK)
                    {
                        if (dataset.Token != null && dataset.Token.CtrlToken == Identifier + "Buy")
                        {
                            // Sent with this instance as the messenger token, so only recipients
                            // registered for that token receive it.
                            Messenger.Default.Send(new NotificationMessage("CloseBuyWindow"), this);
                        }
                        else if (dataset.Token != null && dataset.Token.CtrlToken == Identifier + "Sell")
                        {
                            Messenger.Default.Send(new NotificationMessage("CloseSellWindow"), this);
                        }
                        // Sent without a token, so any recipient registered for this message type
                        // gets the refresh, after buys and sells alike.
                        Messenger.Default.Send(CtrlMessage.CreateMessage(MessageType.RefreshCurQueryCf, null));
                    }
                });
            }
            else
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    // On failure, shows the reply's ErrorInfo with a localized title and closes no
                    // window.
                    FXMessageManager.Instance().Show(dataset.ErrorInfo, CoreResource.GetString("Error"), MessageBoxButton.OK, MessageBoxImage.Error, MsgDirection.None);
                });
            }
           
        }
    }
}
