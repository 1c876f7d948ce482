/*
 * Backs a crowd-funding subscription form. Entering CfCode drives an item query whose reply fills
 * name, issue price and minimum and maximum amounts. That reply then sends a balance query, and
 * the balance reply computes how many units can be subscribed. Each bound property raises a change
 * notification when set. SendRequestSubscribe asks the user to confirm before sending. Its reply
 * shows a success or error box on the UI thread and, on success, broadcasts RefreshCurQueryCf.
 */
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Threading;
using Ralrorio.Base.Common;
using Ralrorio.Base.Core;
using Ralrorio.Base.Util;
using Ralrorio.Client.Core;
using Ralrorio.Client.ViewModel.Base;
using Ralrorio.Expression.Controls;
using System.Globalization;
using System.Windows;
using System.Windows.Input;

namespace Ralrorio.Client.ViewModel
{
    /// <summary>
    /// Overrides CommonViewModel callbacks for the item, balance and subscribe replies.
    /// </summary>
    public class CfSubscribeViewModel : CommonViewModel
    {
        private string _cfCode;

        private string _cfName;

        private string _moneyAvailable;

        /// <summary>
        /// Holds the value exposed as IssuePrice.
        /// </summary>
        private string _lssuePrice;

        private string _available;

        private string _minSubscribeNum;

        private string _maxSubscribeNum;

        #region 页面绑定属性

        /// <summary>
        /// 代码
        /// </summary>
        public string CfCode
        {
            get { return _cfCode; }
            // The value is stored before the notification is raised, so bound controls read the
            // new value.
            set { _cfCode = value; RaisePropertyChanged(fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(18710)); }
        }

        /// <summary>
        /// 名称
        /// </summary>
        public string CfName
        {
            get { return _cfName; }
            set { _cfName = value; RaisePropertyChanged(fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(18726)); }
        }

        /// <summary>
        /// 可用资金
        /// </summary>
        public string MoneyAvailable
        {
            get { return _moneyAvailable; }
            set { _moneyAvailable = value; RaisePropertyChanged(fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(18742)); }
        }

        /// <summary>
        /// 发行价
        /// </summary>
        public string IssuePrice
        {
            get { return _lssuePrice; }
            set { _lssuePrice = value; RaisePropertyChanged(fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(19126)); }
        }

        /// <summary>
        /// 可申购
        /// </summary>
        public string Available
        {
            get { return _available; }
            set { _available = value; RaisePropertyChanged(fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(19152)); }
        }

        /// <summary>
        /// 最小申购数量
        /// </summary>
        public string MinSubscribeNum
        {
            get { return _minSubscribeNum; }
            set { _minSubscribeNum = value; RaisePropertyChanged(fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(19174)); }
        }

        /// <summary>
        /// 最大申购数量
        /// </summary>
        public string MaxSubscribeNum
        {
            get { return _maxSubscribeNum; }
            set { _maxSubscribeNum = value; RaisePropertyChanged(fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(19208)); }
        }

        public ICommand ResetExceptSymbol
        {
            // Each read builds a new RelayCommand around _resetExceptSymbol.
            get { return new RelayCommand(_resetExceptSymbol); }
        }

        /// <summary>
        /// Clears every displayed field except CfCode, so the entered code stays in place for the
        /// next lookup.
        /// </summary>
        private void _resetExceptSymbol()
        {
            CfName = string.Empty;
            IssuePrice = string.Empty;
            MoneyAvailable = string.Empty;
            Available = string.Empty;
            MinSubscribeNum = string.Empty;
            MaxSubscribeNum = string.Empty;
            IssuePrice = string.Empty;
        }

        #endregion 页面绑定属性

        /// <summary>
        /// 发送资金余额查询请求
        /// </summary>
        public void SendRequestQueryAsset()
        {
            CoreComm.Instance().ReqSpQueryAsset(Identifier);
        }

        /// <summary>
        /// 发送申购代码查询
        /// </summary>
        public void SendRequestItemQuery()
        {
            // Sends the current CfCode; ResCfItemQuery handles the reply and then starts the
            // balance query.
            CoreComm.Instance().ReqCfItemQuery(CfCode, Identifier);
        }

        /// <summary>
        /// 发送申购
        /// </summary>
        /// <param name="applyAmount"></param>
        public void SendRequestSubscribe(string applyAmount)
        {
            // Builds the confirmation text from code, name, issue price and the requested amount.
            var str = fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(19242) + CfCode
                + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(19256) + CfName
                + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(19272) + IssuePrice
                + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(19288) + applyAmount + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(18900);
            var result = FXMessageManager.Instance().Show(str, fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(19304), MessageBoxButton.OKCancel, MessageBoxImage.Question);
            // Only Yes or OK sends the request; Cancel or closing the box sends nothing.
            if (result == MessageBoxResult.Yes || result == MessageBoxResult.OK)
            {
                // Sends the displayed IssuePrice as the price along with the amount the user
                // confirmed.
                CoreComm.Instance().ReqCfSubscribe(CfCode, applyAmount, fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(4306), IssuePrice, Identifier);
            }
        }

        #region Notification

        public override void ResSpQueryAsset(WfDataSet dataset)
        {
            if (dataset.Token != null && dataset.Token.CtrlToken != Identifier)
                return;

            // Reads only the first row, and does nothing when the reply has no rows.
            if (dataset.ReturnCode == 0 && dataset.Value.Count > 0)
            {
                MoneyAvailable = dataset.Value[0][fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(17636)];
                // Without an issue price the unit count cannot be derived, so Available keeps its
                // old value.
                if (!string.IsNullOrEmpty(IssuePrice))
                {
                    double dIssuePrice;
                    // A failed parse leaves 0, and a zero price skips the calculation through the
                    // check below.
                    double.TryParse(IssuePrice, out dIssuePrice);
                    double dMoneyAvailable;
                    double.TryParse(MoneyAvailable, out dMoneyAvailable);

                    int nMiniDecSubScribeNum;
                    int.TryParse(MinSubscribeNum, out nMiniDecSubScribeNum);

                    if (dIssuePrice > 0)
                    {
                        // The count is truncated to whole units, so 1050 available at a price of
                        // 10 gives 105.
                        var available = (int)(dMoneyAvailable / dIssuePrice);
                        if (nMiniDecSubScribeNum > 0)
                        {
                            // Rounds down to a multiple of the minimum, so 105 with a minimum of
                            // 20 becomes 100.
                            available = available / nMiniDecSubScribeNum * nMiniDecSubScribeNum;
                        }
                        // A result below the minimum is forced to 0. With 150 available at a price
                        // of 10 and a minimum of 20, the steps give 15, then 0, so Available is
                        // "0".
                        if (nMiniDecSubScribeNum > 0 && available < nMiniDecSubScribeNum)
                        {
                            available = 0;
                        }
                        Available = available.ToString(CultureInfo.InvariantCulture);
                    }
                }
            }
        }

        public override void ResCfItemQuery(WfDataSet dataset)
        {
            if (dataset.Token != null && dataset.Token.CtrlToken != Identifier)
                return;

            if (dataset.ReturnCode == 0)
            {
                // An empty reply keeps the previous name and price but still sends the balance
                // query.
                if (dataset.Value.Count > 0)
                {
                    CfName = dataset.Value[0].GetDicValueByKey(fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(19090));
                    IssuePrice = dataset.Value[0].GetDicValueByKey(fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(19316));
                    MinSubscribeNum = dataset.Value[0].GetDicValueByKey(fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(19344));
                    MaxSubscribeNum = dataset.Value[0].GetDicValueByKey(fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(19382));
                }

                // The balance query is sent only after the price and minimum are set, so
                // ResSpQueryAsset can compute Available.
                SendRequestQueryAsset();
            }
        }

        public override void ResCfSubscribe(WfDataSet dataset)
        {
            // This handler has no token check, so a subscribe reply from any request will show a
            // box here.
            if (dataset.ReturnCode == 0)
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    FXMessageManager.Instance().Show(fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(33598), fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(33334), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                });

                // Broadcasts RefreshCurQueryCf so other views can reload their crowd-funding
                // queries after a successful subscription.
                GalaSoft.MvvmLight.Messaging.Messenger.Default.Send(CtrlMessage.CreateMessage(Ralrorio.Base.Common.MessageType.RefreshCurQueryCf, null));
            }
            else
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    // Shows the server's ErrorInfo text with a title taken from CoreResource.
                    FXMessageManager.Instance().Show(dataset.ErrorInfo, CoreResource.GetString(fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(6112)), MessageBoxButton.OK, MessageBoxImage.Error);
                });
            }
        }

        #endregion Notification
    }
}
