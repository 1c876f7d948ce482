/*
 * A view model for new-share subscription that sends subscription, cancel, pay and query requests
 * through the CoreComm singleton and turns its responses into UI state. Submit, cancel and pay
 * first send a confirmation DialogMessage over the Messenger, tagged with UniqueId. The request
 * goes out only from that dialog's callback. The overridden Res* handlers move their work onto the
 * UI dispatcher. There, the two query handlers rebuild the bound collections, and the submit,
 * cancel and pay handlers show a result box and broadcast a refresh message that triggers a new
 * query.
 */
using System;
using System.Linq;
using System.Text;
using System.Collections.ObjectModel;
using GalaSoft.MvvmLight.Threading;
using GalaSoft.MvvmLight.Messaging;
using Ralrorio.Client.ViewModel.Model;
using System.Windows;
using Ralrorio.Client.ViewModel.Base;
using Ralrorio.Comm;
using Ralrorio.Client.Core;
using Ralrorio.Base.Util;
using Ralrorio.Expression.Controls;
using Ralrorio.Expression;
using Ralrorio.Base.Common;
using Ralrorio.Base.Core;
using static Ralrorio.Base.Common.OriginalSaleProtocol;

namespace Ralrorio.Client.ViewModel
{
    /// <summary>
    /// Holds two collections that are cleared and refilled in place by the query responses, plus
    /// the token used to route confirmation dialogs to one view.
    /// </summary>
    public class OriginalSaleViewModel : CommonViewModel
    {
        #region Properties & Fields
        private ObservableCollection<OriginalSaleFashouModel> _faShouItemCollection;
        /// <summary>
        /// Filled only by ResOriginalSaleRegistInfoQuery. The setter raises no change notification,
        /// so bindings keep pointing at whatever instance they first read.
        /// </summary>
        public ObservableCollection<OriginalSaleFashouModel> FaShouItemCollection
        {
            get { return _faShouItemCollection; }
            set { _faShouItemCollection = value; }
        }

        private ObservableCollection<OriginalSaleApplyModel> _applyItemCollection;
        /// <summary>
        /// Filled only by ResOriginalSaleInfoQuery, with one row per subscription record. Like the
        /// other collection, its setter raises no change notification.
        /// </summary>
        public ObservableCollection<OriginalSaleApplyModel> ApplyItemCollection
        {
            get { return _applyItemCollection; }
            set { _applyItemCollection = value; }
        }

        private string _uniqueId;
        /// <summary>
        /// Messenger token for the confirmation dialogs. Only recipients registered with the same
        /// token receive them, so it has to match the token the owning view registered with.
        /// </summary>
        public string UniqueId
        {
            get { return _uniqueId; }
            set { _uniqueId = value; }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Both collections are created here and never replaced by this class. The response
        /// handlers clear and refill these same instances.
        /// </summary>
        public OriginalSaleViewModel()
        {
            ApplyItemCollection = new ObservableCollection<OriginalSaleApplyModel>();
            FaShouItemCollection = new ObservableCollection<OriginalSaleFashouModel>();
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Linear search by StockCode. It returns the first match when codes repeat, or null when
        /// nothing matches or before any query response has arrived.
        /// </summary>
        public OriginalSaleFashouModel GetFashouModelByCode(string code)
        {
            return FaShouItemCollection.FirstOrDefault(model => model.StockCode == code);
        }

        /// <summary>
        /// Takes a zero-based position in the collection, not the model's Index property, which
        /// starts at 1. Right after a load, position 0 holds the row with Index 1. An index outside
        /// the collection throws ArgumentOutOfRangeException.
        /// </summary>
        public OriginalSaleApplyModel GetApplyModelByIndex(int index)
        {
            return ApplyItemCollection[index];
        }
        #endregion

        #region 申购行为
        /// <summary>
        /// Sends the query without confirmation, and a null stockCode is passed through unchanged.
        /// The result comes back later through ResOriginalSaleRegistInfoQuery.
        /// </summary>
        public void SendRequestOriginalSaleRegistInfoQuery(string stockCode = null)
        {
            CoreComm.Instance().ReqOriginalSaleRegistInfoQuery(stockCode, "");
        }
        #endregion

        #region 新股申购提交
        /// <summary>
        /// Nothing is sent here directly. The dialog's callback runs ReqOriginalSaleSubmit only
        /// when the user answers OK or Yes, so Cancel, or no recipient for the token, means no
        /// request.
        /// </summary>
        public void SendRequestOriginalSaleSubmit(string stockCode, string stockName, string applyAmount, string applyBalance, string applyFee)
        {
            var dialogMsg = new DialogMessage(
                String.Format("您确认申购 {0}（{1}）{2} 股吗？¥{3} + ¥{4}", stockCode, stockName, applyAmount, applyBalance, applyFee),
                result =>
                {
                    if (result == MessageBoxResult.OK || result == MessageBoxResult.Yes)
                    {
                        CoreComm.Instance().ReqOriginalSaleSubmit(stockCode, applyAmount, applyBalance, applyFee, "");
                    }
                })
            {
                Caption = "提示",
                Button = MessageBoxButton.OKCancel,
                Icon = MessageBoxImage.Question
            };
            // Sent with UniqueId as the token, so the dialog reaches only the view registered
            // under that token.
            Messenger.Default.Send(dialogMsg, UniqueId);
        }
        #endregion

        #region 新股申购撤单
        /// <summary>
        /// Same confirm-then-send pattern as submit, keyed only by the record id. The response
        /// arrives in ResOriginalSaleCancel.
        /// </summary>
        public void SendRequestOriginalSaleCancel(string id)
        {
            var dialogMsg = new DialogMessage("您确认撤单吗？",
                result =>
                {
                    if (result == MessageBoxResult.OK || result == MessageBoxResult.Yes)
                    {
                        CoreComm.Instance().ReqOriginalSaleCancel(id, "");
                    }
                })
            {
                Caption = "撤单",
                Button = MessageBoxButton.OKCancel,
                Icon = MessageBoxImage.Question
            };
            Messenger.Default.Send(dialogMsg, UniqueId);
        }
        #endregion

        #region 新股申购查询
        /// <summary>
        /// Both filters default to null and are forwarded as is. The response replaces the whole
        /// ApplyItemCollection.
        /// </summary>
        public void SendRequestOriginalSaleInfoQuery(string stockCode = null, string applyStatus = null)
        {
            CoreComm.Instance().ReqOriginalSaleInfoQuery(stockCode, applyStatus, "");
        }
        #endregion

        #region 申购缴款
        /// <summary>
        /// The confirmation text shows the code, name, allotted amount, balance and fee.
        /// ReqOriginalSalePay receives the id, code, amount, balance and fee, but not the name.
        /// </summary>
        public void SendRequestOriginalSalePay(string id, string stockCode, string stockName, string actualAmount, string actualBalance, string actualFee, string senderId = "")
        {
            var dialogMsg = new DialogMessage(
                String.Format("您确认缴款吗？申购股数 {0}（{1}）中签 {2} 股，金额¥{3} + ¥{4}", stockCode, stockName, actualAmount, actualBalance, actualFee),
                result =>
                {
                    if (result == MessageBoxResult.OK || result == MessageBoxResult.Yes)
                    {
                        CoreComm.Instance().ReqOriginalSalePay(id, stockCode, actualAmount, actualBalance, actualFee, "");
                    }
                })
            {
                Caption = "缴款",
                Button = MessageBoxButton.OKCancel,
                Icon = MessageBoxImage.Question
            };
            Messenger.Default.Send(dialogMsg, UniqueId);
        }
        #endregion

        #region 发行福收
        /// <summary>
        /// A ReturnCode of 0 means success, and any other value shows ErrorInfo in an error box and
        /// leaves the existing rows as they are.
        /// </summary>
        public override void ResOriginalSaleRegistInfoQuery(WfDataSet dataset)
        {
            if (dataset.ReturnCode == 0)
            {
                // Rebuilding runs through the dispatcher helper, so the bound ObservableCollection
                // is changed on the UI thread whichever thread delivers the response.
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    // Cleared before refilling, so each response fully replaces the list, and an
                    // empty result leaves it empty.
                    FaShouItemCollection.Clear();

                    // Index is a 1-based display number that restarts at each response and follows
                    // the order of dataset.Value. For example, three records get 1, 2 and 3.
                    int index = 1;
                    // Each dictionary becomes one model, with fields looked up by protocol key
                    // through CommonUtil.GetDicValueByKey.
                    dataset.Value.ForEach(dict =>
                    {
                        OriginalSaleFashouModel model = new OriginalSaleFashouModel
                        {
                            Index = index++,
                            StockCode = CommonUtil.GetDicValueByKey(dict, PROT_KX_WTMRZQDM),
                            StockName = CommonUtil.GetDicValueByKey(dict, PROT_KX_ZQDMMC),
                            BuyUnit = CommonUtil.GetDicValueByKey(dict, PROT_ZDGM_WT),
                            IpoAmount = CommonUtil.GetDicValueByKey(dict, PROT_KX_FXSL),
                            IpoPrice = CommonUtil.GetDicValueByKey(dict, PROT_KX_FXJ),
                            IpoFeeRate = CommonUtil.GetDicValueByKey(dict, PROT_KX_SXFL),
                            ApplyTotalAmount = CommonUtil.GetDicValueByKey(dict, PROT_KX_SGSLS),
                            ApplyTotalBalance = CommonUtil.GetDicValueByKey(dict, PROT_KX_SGJES),
                            ApplyTotalFee = CommonUtil.GetDicValueByKey(dict, PROT_KX_SGSXFS),
                            ActualTotalAmount = CommonUtil.GetDicValueByKey(dict, PROT_KX_ZQSLS),
                            ActualTotalBalance = CommonUtil.GetDicValueByKey(dict, PROT_KX_ZQJES),
                            ActualTotalFee = CommonUtil.GetDicValueByKey(dict, PROT_KX_ZQSXFS),
                            ApplyBeginDate = CommonUtil.GetDicValueByKey(dict, PROT_KX_SGKSRQ),
                            ApplyEndDate = CommonUtil.GetDicValueByKey(dict, PROT_KX_SGZZR),
                            ApplyAuditDate = CommonUtil.GetDicValueByKey(dict, PROT_KX_MZRQ),
                            PayConfirmDate = CommonUtil.GetDicValueByKey(dict, PROT_KX_JTRQ),
                            TransferDate = CommonUtil.GetDicValueByKey(dict,PROT_KX_JSRQ)
                        };
                        FaShouItemCollection.Add(model);
                    });
                });
            }
            else
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    // The caption comes from the "RizheError" resource, and the text is the
                    // server's ErrorInfo as it stands.
                    FXMessageManager.Instance().Show(dataset.ErrorInfo, CoreResource.GetString("RizheError"), MessageBoxButton.OK, MessageBoxImage.Hand, MsgDirection.None, null);
                });
            }
        }

        /// <summary>
        /// 新股申购提交相应
        /// </summary>
        /// <param name="dataset"></param>
        /// <seealso cref="CoreComm.ReqOriginalSaleSubmit"/>
        public override void ResOriginalSaleSubmit(WfDataSet dataset)
        {
            // On success, the broadcast below lets listeners reissue the subscription query so the
            // new record appears.
            if (dataset.ReturnCode == 0)
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        FXMessageManager.Instance().Show("申购成功！", "提示", MessageBoxButton.OK);
                        // Sent without a token, so it reaches every recipient registered for this
                        // message type, not only the view bound to UniqueId.
                        Messenger.Default.Send(CtrlMessage.CreateMessage(MessageType.RefreshCurOriginalSaleQuery, null));
                    });
            }
            else
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    FXMessageManager.Instance().Show(dataset.ErrorInfo, CoreResource.GetString("RizheError"), MessageBoxButton.OK, MessageBoxImage.Hand, MsgDirection.None, null);
                });
            }
        }
        #endregion

        #region 发行申购撤单
        /// <summary>
        /// 新股申购撤单响应
        /// </summary>
        /// <param name="dataset"></param>
        /// <seealso cref="CoreComm.ReqOriginalSaleCancel"/>
        public override void ResOriginalSaleCancel(WfDataSet dataset)
        {
            // Mirrors the submit response: a success box plus a refresh broadcast, or an error box
            // on a nonzero ReturnCode.
            if (dataset.ReturnCode == 0)
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    FXMessageManager.Instance().Show("撤单成功！", "提示", MessageBoxButton.OK);
                    // The refresh is needed so the cancelled record's status, and with it the
                    // action button, update in ApplyItemCollection.
                    Messenger.Default.Send(CtrlMessage.CreateMessage(MessageType.RefreshCurOriginalSaleQuery, null));
                });
            }
            else
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    FXMessageManager.Instance().Show(dataset.ErrorInfo, CoreResource.GetString("RizheError"), MessageBoxButton.OK, MessageBoxImage.Hand, MsgDirection.None, null);
                });
            }
        }
        #endregion

        #region 发行申购单查询
        /// <summary>
        /// 查询申购单相应
        /// </summary>
        /// <param name="dataset"></param>
        /// <seealso cref="CoreComm.ReqOriginalSaleInfoQuery"/>
        public override void ResOriginalSaleInfoQuery(WfDataSet dataset)
        {
            // Like the other query handler, it clears and rebuilds ApplyItemCollection on the UI
            // thread only when ReturnCode is 0.
            if (dataset.ReturnCode == 0)
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    ApplyItemCollection.Clear();

                    // The 1-based display counter restarts at each response and follows server
                    // order.
                    int index = 1;
                    dataset.Value.ForEach(dict =>
                    {
                        // The status value is read once for the raw ApplyStatus and again for each
                        // of the three helpers. Those helpers derive the status text, the action
                        // text and the action button's visibility from it.
                        OriginalSaleApplyModel model = new OriginalSaleApplyModel
                        {
                            Id = CommonUtil.GetDicValueByKey(dict, PROT_KX_ID),
                            Index = index++,
                            StockCode = CommonUtil.GetDicValueByKey(dict, PROT_KX_WTMRZQDM),
                            BuyUnit = CommonUtil.GetDicValueByKey(dict, PROT_ZDGM_WT),
                            ApplyTotalAmount = CommonUtil.GetDicValueByKey(dict, PROT_KX_SGSL),
                            ApplyTotalBalance = CommonUtil.GetDicValueByKey(dict, PROT_KX_SGJE),
                            ApplyTotalFee = CommonUtil.GetDicValueByKey(dict, PROT_KX_SGSXF),
                            IpoAmount = CommonUtil.GetDicValueByKey(dict, PROT_KX_FXSL),
                            IpoPrice = CommonUtil.GetDicValueByKey(dict, PROT_KX_FXJ),
                            IpoFeeRate = CommonUtil.GetDicValueByKey(dict, PROT_KX_SXFL),
                            ApplyStatus = CommonUtil.GetDicValueByKey(dict, PROT_KX_SGZT),
                            ApplyStatusText = GetApplyStatus(CommonUtil.GetDicValueByKey(dict, PROT_KX_SGZT)),
                            ApplyDate = CommonUtil.GetDicValueByKey(dict, PROT_KX_SGRQ),
                            OperationText = GetOperationText(CommonUtil.GetDicValueByKey(dict, PROT_KX_SGZT)),
                            OperationVisible = GetOperationVisible(CommonUtil.GetDicValueByKey(dict, PROT_KX_SGZT))
                        };
                        ApplyItemCollection.Add(model);
                    });
                });
            }
            else
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    FXMessageManager.Instance().Show(dataset.ErrorInfo, CoreResource.GetString("RizheError"), MessageBoxButton.OK, MessageBoxImage.Hand, MsgDirection.None, null);
                });
            }
        }
        #endregion

        #region 中签缴款
        /// <summary>
        /// 申购缴款相应
        /// </summary>
        /// <param name="dataset"></param>
        /// <seealso cref="CoreComm.ReqOriginalSalePay"/>
        public override void ResOriginalSalePay(WfDataSet dataset)
        {
            // After a successful payment, the refresh broadcast reloads the records so the paid
            // one no longer offers the pay action.
            if (dataset.ReturnCode == 0)
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    FXMessageManager.Instance().Show("缴款成功", "提示", MessageBoxButton.OK);
                    Messenger.Default.Send(CtrlMessage.CreateMessage(MessageType.RefreshCurOriginalSaleQuery, null));
                });
            }
            else
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    FXMessageManager.Instance().Show(dataset.ErrorInfo, CoreResource.GetString("RizheError"), MessageBoxButton.OK, MessageBoxImage.Hand, MsgDirection.None, null);
                });
            }
        }
        #endregion

        #region Helper
        /// <summary>
        /// Maps a status to the action offered for that row: one text for the DAISHENGOU status and
        /// another for DAIJIAOKUAN. Every other status gets an empty string.
        /// </summary>
        private string GetOperationText(string applyStatus)
        {
            if (applyStatus == PROT_VALUE_KX_SGZT_DAISHENGOU)
            {
                return "撤单";
            }
            if (applyStatus == PROT_VALUE_KX_SGZT_DAIJIAOKUAN)
            {
                return "缴款";
            }
            return "";
        }

        /// <summary>
        /// Shows the action only for the two statuses that GetOperationText gives text for. Both
        /// methods must change together, or a button would show with an empty label or stay hidden
        /// with a label.
        /// </summary>
        private Visibility GetOperationVisible(string applyStatus)
        {
            if (applyStatus == PROT_VALUE_KX_SGZT_DAISHENGOU || applyStatus == PROT_VALUE_KX_SGZT_DAIJIAOKUAN)
            {
                return Visibility.Visible;
            }
            return Visibility.Collapsed;
        }

        /// <summary>
        /// Turns the five known status values into display text, checked in order. An unrecognized
        /// or missing status yields an empty string rather than an exception.
        /// </summary>
        private string GetApplyStatus(string applyStatus)
        {
            if (applyStatus == PROT_VALUE_KX_SGZT_DAISHENGOU)
            {
                return "待申购";
            }
            if (applyStatus == PROT_VALUE_KX_SGZT_SHENGOU_CHENGGONG)
            {
                return "申购成功";
            }
            if (applyStatus == PROT_VALUE_KX_SGZT_DAIJIAOKUAN)
            {
                return "待缴款";
            }
            if (applyStatus == PROT_VALUE_KX_SGZT_YIJIAOKUAN)
            {
                return "已缴款";
            }
            if (applyStatus == PROT_VALUE_KX_SGZT_DAIBO)
            {
                return "待配号";
            }
            return "";
        }
        #endregion
    }
}
