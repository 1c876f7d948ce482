/*
 * A view model for one-key buying and selling of a Cf code, which shows available funds and the
 * sellable amount and asks for confirmation before it sends a deal request. The fund and
 * sellable-amount queries are tagged with Identifier, and their handlers skip replies tagged for
 * anyone else. Buy requests are tagged Identifier plus "-一键下单" and sell requests Identifier plus
 * "-一键卖出". ResCfDealTrade accepts only those two tags and uses the suffix to decide which
 * notification to send. Its result dialogs are marshalled to the UI thread.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using Ralrorio.Base;
using Ralrorio.Base.Common;
using Ralrorio.Client.ViewModel.Base;
using Ralrorio.Expression.Controls;
using System.Text;
using System.Windows;
using Ralrorio.Base.Util;
using Ralrorio.Base.Core;
using Ralrorio.Client.Core;

namespace Ralrorio.Client.ViewModel
{
    public class CfDealTradeViewModel : CommonViewModel
    {
        //委托量
        public string EntrustAmount
        {
            // Like EntrustBalance and EntrustNum, this has no change notification; the text is
            // placed in the confirmation message and sent unconverted in the deal request.
            get;
            set;
        }
        //委托金额
        public string EntrustBalance
        {
            get;
            set;
        }

        /// <summary>
        /// 股票代码
        /// </summary>
        private string _cfCode;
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
        /// 股票简称
        /// </summary>
        private string _cfName;
        public string CfName
        {
            get { return _cfName; }
            set
            {
                _cfName = value;
                RaisePropertyChanged("CfName");
            }
        }

        //可用金额
        private string _moneyAvailable;

        /// <summary>
        /// Filled only from the CAN_USE column of a successful asset reply.
        /// </summary>
        public string MoneyAvailable
        {
            get { return _moneyAvailable; }
            set
            {
                _moneyAvailable = value;
                RaisePropertyChanged("MoneyAvailable");
            }
        }

        private string _cfEnableNumber;
        /// <summary>
        /// Filled from CAN_APPLY_AMOUNT_SELL through CommonUtil.GetDicValueByKey rather than a
        /// direct indexer.
        /// </summary>
        public string CfEnableNumber
        {
            get { return _cfEnableNumber; }
            set
            {
                _cfEnableNumber = value;
                RaisePropertyChanged("CfEnableNumber");
            }
        }

        //委托数量
        public string EntrustNum
        {
            get;
            set;
        }

        #region 发送的消息
        /// <summary>
        /// 查询资金余额
        /// </summary>
        public void SendRequestQueryAsset()
        {
            // The reply is handled in ResSpQueryAsset, which matches it by Identifier.
            CoreComm.Instance().ReqSpQueryAsset(Identifier);
        }
        /// <summary>
        /// 可用的股票数
        /// </summary>
        public void SendRequestEnableAmount()
        {
            // Uses whatever CfCode holds at call time, so the code must be set before this query
            // is sent.
            CoreComm.Instance().ReqCfRightsAndInterestsQuery(CfCode, Identifier);
        }
        /// <summary>
        /// 发送委托买入的请求
        /// </summary>
        public void SendRequestDealTradeBuy()
        {
            // The dialog lists the order fields; EntrustNum is shown under the 委托方式 label.
            string msg = "股票代码：" + CfCode + "\n股票简称：" + CfName + "\n委托数量：" + EntrustAmount + "\n委托金额：" + EntrustBalance + "\n委托方式：" + EntrustNum + "\n是否确认买入？";
            MessageBoxResult result = FXMessageManager.Instance().Show(msg, "买入", MessageBoxButton.OKCancel, MessageBoxImage.Question, Expression.MsgDirection.None, null);
            // Yes or OK both count as confirmation; Cancel or closing the dialog sends nothing.
            if (result == MessageBoxResult.Yes || result == MessageBoxResult.OK)
            {
                // The "-一键下单" suffix lets ResCfDealTrade tell this buy reply apart from a sell.
                CoreComm.Instance().ReqCfDealTrade(
                    CfCode, EntrustAmount, EntrustBalance,
                    CfDealTradeType.CF_BUY.GetValue(),
                    EntrustNum, Identifier + "-一键下单");
            }
        }
        /// <summary>
        /// 发送委托卖出的请求
        /// </summary>
        public void SendRequestDealTradeSell()
        {
            string msg = "股票代码：" + CfCode + "\n股票简称：" + CfName + "\n委托数量：" + EntrustAmount + "\n委托金额：" + EntrustBalance + "\n委托方式：" + EntrustNum + "\n是否确认卖出？";
            MessageBoxResult result = FXMessageManager.Instance().Show(msg, "卖出", MessageBoxButton.OKCancel, MessageBoxImage.Question, Expression.MsgDirection.None, null);
            if (result == MessageBoxResult.Yes || result == MessageBoxResult.OK)
            {
                // The "-一键卖出" suffix marks a sell, and the success handler then sends
                // OneKeyShareSell.
                CoreComm.Instance().ReqCfDealTrade(
                  CfCode, EntrustAmount, EntrustBalance,
                  CfDealTradeType.CF_SELL.GetValue(),
                  EntrustNum, Identifier + "-一键卖出");
            }
        }


        #endregion
        #region 响应消息
        /// <summary>
        /// 查询资金余额响应消息
        /// </summary>
        /// <param name="dataset"></param>
        public override void ResSpQueryAsset(WfDataSet dataset)
        {
            // A reply with no Token is processed; one tagged for another view model is ignored.
            if (dataset.Token != null && dataset.Token.CtrlToken != Identifier)
            {
                return;
            }
            // Only the first row is read; on an error code or an empty result MoneyAvailable keeps
            // its previous value.
            if (dataset.ReturnCode == 0 && dataset.Value.Count > 0)
            {
                MoneyAvailable = dataset.Value[0]["CAN_USE"]; 
            }
        }
        /// <summary>
        /// 股票权利限制查询响应消息
        /// </summary>
        /// <param name="dataset"></param>
        public override void ResCfRightsAndInterestsQuery(WfDataSet dataset)
        {
            if (dataset.Token != null && dataset.Token.CtrlToken != Identifier)
            {
                return;
            }
            // An error or an empty result leaves CfEnableNumber unchanged.
            if (dataset.ReturnCode == 0 && dataset.Value.Count > 0)
            {
                CfEnableNumber = CommonUtil.GetDicValueByKey(dataset.Value[0], "CAN_APPLY_AMOUNT_SELL"); 
            }
        }

        /// <summary>
        /// 股票委托响应消息
        /// </summary>
        /// <param name="dataset"></param>
        public override void ResCfDealTrade(WfDataSet dataset)
        {
            // The plain Identifier tag used by the two queries is not accepted here; only the buy
            // or sell suffixes, or no token, get through.
            if (dataset.Token != null && dataset.Token.CtrlToken != Identifier + "-一键下单" && dataset.Token.CtrlToken != Identifier + "-一键卖出")
            {
                return;
            }
            if (dataset.ReturnCode == 0)
            {
                // CheckBeginInvokeOnUI runs the dialog on the UI thread even when the reply
                // arrives on another thread.
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                         MessageBoxResult result = FXMessageManager.Instance().Show("委托提交成功！", "委托成功", MessageBoxButton.OK, MessageBoxImage.Question,Expression.MsgDirection.None, null);
                    if (result == MessageBoxResult.Yes || result == MessageBoxResult.OK)
                    {
                        if (dataset.Token.CtrlToken == Identifier + "-一键下单")
                        {
                            // The notifications are sent only after the user presses OK: a buy
                            // sends OneKeyShareQuery with this as sender, a sell sends
                            // OneKeyShareSell, and either one is followed by a RefreshCurQueryCf
                            // control message with a null payload.
                            Messenger.Default.Send<NotificationMessage>(new NotificationMessage("OneKeyShareQuery"), this);
                        }
                        else if (dataset.Token.CtrlToken == Identifier + "-一键卖出")
                        {
                            Messenger.Default.Send<NotificationMessage>(new NotificationMessage("OneKeyShareSell"), this);
                        }
                        //刷新查询列表
                        Messenger.Default.Send<CtrlMessage>(CtrlMessage.CreateMessage(MessageType.RefreshCurQueryCf, null));   
                    }
                        
                    });
                
            }
            else
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        // A failure only shows ErrorInfo under the localized error title; no
                        // refresh or notification is sent.
                        FXMessageManager.Instance().Show(dataset.ErrorInfo, CoreResource.GetString(ResourceKey.MessageError), MessageBoxButton.OK, MessageBoxImage.Error, Expression.MsgDirection.None, null);
                    });
            }
        }
        
        #endregion
    }

}
