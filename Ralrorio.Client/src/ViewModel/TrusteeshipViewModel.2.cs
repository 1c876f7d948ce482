/*
 * Keeps two observable lists, one for trust subscription plans and one for applications, and fills
 * them from server replies. Requests go out through the shared CoreComm instance. Submit and
 * cancel first send a DialogMessage through the MvvmLight Messenger under the UniqueId token, and
 * the request is sent only if a recipient invokes its callback with OK or Yes. Each overridden
 * response handler moves its work onto the UI thread with DispatcherHelper. A zero ReturnCode
 * rebuilds a list, or shows a success notice and broadcasts RefreshCurTrusteeshipQuery, while any
 * other code shows the dataset's ErrorInfo.
 */
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using Ralrorio.Base.Common;
using Ralrorio.Base.Core;
using Ralrorio.Base.Util;
using Ralrorio.Client.Core;
using Ralrorio.Client.ViewModel.Base;
using Ralrorio.Client.ViewModel.Model;
using Ralrorio.Comm;
using Ralrorio.Expression;
using Ralrorio.Expression.Controls;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;

namespace Ralrorio.Client.ViewModel
{
    /// <summary>
    /// 信托委托VIewModel
    /// </summary>
    public class TrusteeshipViewModel : CommonViewModel
    {
        #region 构造函数

        /// <summary>
        /// 构造函数
        /// </summary>
        public TrusteeshipViewModel() : base()
        {
            // Both lists are created once here and later emptied and refilled in place by the
            // response handlers, so anything bound to these instances keeps seeing the updates.
            PlanItemCollection = new ObservableCollection<TrusteeshipPlanModel>();
            ApplyItemCollection = new ObservableCollection<TrusteeshipApplyModel>();
        }

        #endregion

        #region 属性

        /// <summary>
        /// 认购计划列表
        /// </summary>
        public ObservableCollection<TrusteeshipPlanModel> PlanItemCollection { get; set; }

        /// <summary>
        /// 认购申请列表
        /// </summary>
        public ObservableCollection<TrusteeshipApplyModel> ApplyItemCollection { get; set; }

        /// <summary>
        /// ID
        /// </summary>
        public string UniqueId { get; set; }

        #endregion

        #region 公开函数

        /// <summary>
        /// 根据股票代码获取认购计划项
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public TrusteeshipPlanModel GetPlanModelByCode(string code)
        {
            // Matches with string equality, which is case-sensitive, and returns the first hit; it
            // returns null when nothing matches, including when no plan reply has arrived yet and
            // the list is empty.
            return PlanItemCollection.FirstOrDefault<TrusteeshipPlanModel>(model => model.StockCode == code);
        }

        /// <summary>
        /// 根据索引获取认购计划项
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public TrusteeshipPlanModel GetPlanModelByIndex(int index)
        {
            // The index is the zero-based list position, not the one-based Index property given to
            // each row: the row showing Index 1 sits at position 0. An index outside the list
            // throws ArgumentOutOfRangeException.
            return PlanItemCollection[index];
        }

        /// <summary>
        /// 根据索引获取认购申请项
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public TrusteeshipApplyModel GetApplyModelByIndex(int index)
        {
            // Same zero-based rule as the plan getter, so the row with Index 3 is at position 2;
            // an index outside the list throws.
            return ApplyItemCollection[index];
        }

        /// <summary>
        /// 发送信托计划查询请求
        /// </summary>
        /// <param name="stockCode"></param>
        /// <param name="planName"></param>
        /// <param name="planCode"></param>
        public void SendRequestTrusteeshipPlanQuery(string stockCode = null, string planName = null, string planCode = null)
        {
            // Nothing is returned here; the reply arrives later through ResTrusteeshipPlanQuery,
            // which replaces PlanItemCollection. Null arguments are passed on unchanged.
            CoreComm.Instance().ReqTrusteeshipPlanQuery(stockCode, planName, planCode, "");
        }

        /// <summary>
        /// 发送信托委托办理请求
        /// </summary>
        /// <param name="stockCode"></param>
        /// <param name="stockName"></param>
        /// <param name="applyAmount"></param>
        /// <param name="senderId"></param>
        public void SendRequestTrusteeshipSubmit(string stockCode, string stockName, string applyAmount, string senderId = "")
        {
            // The values are joined as given, so stockCode "000001", stockName "A" and applyAmount
            // "10" appear in the question as "000001、A、10".
            string msg = "您确定要申购" + stockCode + "、" + stockName + "、" + applyAmount + "份信托单元吗？";
            // The request is sent only inside this callback, and only for OK or Yes; Cancel or any
            // other result does nothing.
            Action<MessageBoxResult> action = new Action<MessageBoxResult>(result =>
            {
                if (result == MessageBoxResult.OK || result == MessageBoxResult.Yes)
                {
                    // stockName is used only in the confirmation text; the request carries just
                    // the code and the amount, and its outcome comes back through
                    // ResTrusteeshipSubmit.
                    CoreComm.Instance().ReqTrusteeshipSubmit(stockCode, applyAmount, "");
                }
            });
            DialogMessage dialog = new DialogMessage(
                       msg, action)
            {
                Caption = "信托委托办理",
                Button = MessageBoxButton.OKCancel,
                Icon = MessageBoxImage.Question
            };

            // Only recipients registered with the same UniqueId token get the dialog, so if none
            // is registered, nothing is shown and no request is sent.
            Messenger.Default.Send<DialogMessage>(dialog, UniqueId);
        }

        /// <summary>
        /// 发送信托委托撤单请求
        /// </summary>
        /// <param name="id"></param>
        /// <param name="senderId"></param>
        public void SendRequestTrusteeshipCancel(string id, string senderId = "")
        {
            // The record id is shown exactly as passed so the user can check which application is
            // being withdrawn.
            string msg = "您确定要撤销记录号" + id + "吗？";
            Action<MessageBoxResult> action = new Action<MessageBoxResult>(result =>
            {
                if (result == MessageBoxResult.OK || result == MessageBoxResult.Yes)
                {
                    // As with submit, the cancel request leaves only after confirmation, and its
                    // result comes back through ResTrusteeshipCancel.
                    CoreComm.Instance().ReqTrusteeshipCancel(id, "");
                }
            });
            DialogMessage dialog = new DialogMessage(
                       msg, action)
            {
                Caption = "信托委托撤单",
                Button = MessageBoxButton.OKCancel,
                Icon = MessageBoxImage.Question
            };

            // Uses the same UniqueId token routing as the submit dialog.
            Messenger.Default.Send<DialogMessage>(dialog, UniqueId);
        }

        /// <summary>
        /// 发送信托申请查询请求
        /// </summary>
        /// <param name="stockCode"></param>
        /// <param name="senderId"></param>
        public void SendRequestTrusteeshipApplicationQuery(string stockCode = null, string senderId = "")
        {
            // The reply comes back through ResTrusteeshipApplicationQuery, which rebuilds
            // ApplyItemCollection.
            CoreComm.Instance().ReqTrusteeshipApplicationQuery(stockCode, "");
        }

        /// <summary>
        /// OnResTrusteeshipPlanQuery
        /// </summary>
        public override void ResTrusteeshipPlanQuery(WfDataSet dataset)
        {
            // Only ReturnCode 0 counts as success; any other value falls through to the error box.
            if (dataset.ReturnCode == 0)
            {
                // CheckBeginInvokeOnUI runs the action at once when already on the UI thread and
                // queues it otherwise. The UI-bound collection must only be changed on that
                // thread.
                DispatcherHelper.CheckBeginInvokeOnUI(new Action(() =>
                {
                    // The list is cleared first so each reply replaces the rows instead of
                    // appending, and an empty Value leaves the list empty.
                    PlanItemCollection.Clear();
                    // The lambda captures this counter and increments it once per row, so three
                    // dictionaries in Value get Index 1, 2 and 3 in their received order.
                    int index = 1;
                    dataset.Value.ForEach(new Action<Dictionary<string, string>>(dict =>
                    {
                        // Every value is read with CommonUtil.GetValue and kept as a string with
                        // no conversion. Several property names differ from their keys: StockCode
                        // comes from Code, PlanNum from PlanId and WhName from DoorName.
                        TrusteeshipPlanModel model = new TrusteeshipPlanModel()
                        {
                            Index = index++,
                            StockCode = CommonUtil.GetValue(dict, Field.Code),
                            StockName = CommonUtil.GetValue(dict, Field.Name),
                            PlanName = CommonUtil.GetValue(dict, Field.PlanName),
                            PlanNum = CommonUtil.GetValue(dict, Field.PlanId),
                            TrustAmount = CommonUtil.GetValue(dict, Field.TrustInAmount),
                            WhName = CommonUtil.GetValue(dict, Field.DoorName), 
                            UnitTrustFee = CommonUtil.GetValue(dict, Field.UnitTrustFee),
                            UnitHangFee = CommonUtil.GetValue(dict, Field.UnitHangFee), 
                            HangGuidePrice = CommonUtil.GetValue(dict, Field.GuideHangPrice), 
                            OnlineOfferRatio = CommonUtil.GetValue(dict, Field.OnlineOfferRatio), 
                            IpoOfferRatio = CommonUtil.GetValue(dict, Field.IpoOfferRatio), 
                            BeginDate = CommonUtil.GetValue(dict, Field.TrustBeginDate), 
                            EndDate = CommonUtil.GetValue(dict, Field.TrustEndDate)
                        };
                        PlanItemCollection.Add(model);
                    }));
                }));
                // Returning here stops the error box below from also being queued after a
                // successful reply.
                return;
            }
            DispatcherHelper.CheckBeginInvokeOnUI(new Action(() =>
            {
                // Failures show the server's ErrorInfo under the default client title with the
                // Hand icon.
                FXMessageManager.Instance().Show(dataset.ErrorInfo, CoreResource.GetString(CoreKey.Client_Default_Title), MessageBoxButton.OK, MessageBoxImage.Hand, MsgDirection.None, null);
            }));
        }

        /// <summary>
        /// OnResTrusteeshipSubmit
        /// </summary>
        public override void ResTrusteeshipSubmit(WfDataSet dataset)
        {
            if (dataset.ReturnCode == 0)
            {
                DispatcherHelper.CheckBeginInvokeOnUI(new Action(() =>
                {
                    FXMessageManager.Instance().Show("委托信托办理成功", "提醒", MessageBoxButton.OK, MessageBoxImage.Asterisk, MsgDirection.None, null);
                    // The success notice does not touch the lists here; the untokened
                    // RefreshCurTrusteeshipQuery broadcast lets listeners query again and show the
                    // new application.
                    Messenger.Default.Send<CtrlMessage>(CtrlMessage.CreateMessage(MessageType.RefreshCurTrusteeshipQuery, null));
                }));
                return;
            }
            DispatcherHelper.CheckBeginInvokeOnUI(new Action(() =>
            {
                FXMessageManager.Instance().Show(dataset.ErrorInfo, CoreResource.GetString(CoreKey.Client_Default_Title), MessageBoxButton.OK, MessageBoxImage.Hand, MsgDirection.None, null);
            }));
        }

        /// <summary>
        /// OnResTrusteeshipCancel
        /// </summary>
        public override void ResTrusteeshipCancel(WfDataSet dataset)
        {
            if (dataset.ReturnCode == 0)
            {
                DispatcherHelper.CheckBeginInvokeOnUI(new Action(() =>
                {
                    FXMessageManager.Instance().Show("委托信托办理撤单成功", "提醒", MessageBoxButton.OK, MessageBoxImage.Asterisk, MsgDirection.None, null);
                    // After a successful cancel, the row's status changes only when the refresh
                    // broadcast leads to a new application query.
                    Messenger.Default.Send<CtrlMessage>(CtrlMessage.CreateMessage(MessageType.RefreshCurTrusteeshipQuery, null));
                }));
                return;
            }
            DispatcherHelper.CheckBeginInvokeOnUI(new Action(() =>
            {
                FXMessageManager.Instance().Show(dataset.ErrorInfo, CoreResource.GetString(CoreKey.Client_Default_Title), MessageBoxButton.OK, MessageBoxImage.Hand, MsgDirection.None, null);
            }));
        }

        /// <summary>
        /// OnResTrusteeshipApplicationQuery
        /// </summary>
        public override void ResTrusteeshipApplicationQuery(WfDataSet dataset)
        {
            // Uses if/else instead of an early return, with the same effect as the other handlers.
            if (dataset.ReturnCode == 0)
            {
                DispatcherHelper.CheckBeginInvokeOnUI(new Action(() =>
                {
                    // Clears the list so the reply replaces the previous rows.
                    ApplyItemCollection.Clear();
                    // Rows are numbered from 1 here, the same way as the plan list.
                    int index = 1;
                    dataset.Value.ForEach(new Action<Dictionary<string, string>>(dict =>
                    {
                        // ChkStatus is read three times and passed to three helpers. "P" gives
                        // status "待审核", operation text "撤单" and a visible action; "0" gives "成功",
                        // empty text and no action.
                        TrusteeshipApplyModel model = new TrusteeshipApplyModel()
                        {
                            Index = index++,
                            Id = CommonUtil.GetValue(dict, Field.RecordId),
                            StockCode = CommonUtil.GetValue(dict, Field.Code),
                            StockName = CommonUtil.GetValue(dict, Field.Name),
                            ApplyNum = CommonUtil.GetValue(dict, Field.TrustInUnit),
                            TrustInAmount = CommonUtil.GetValue(dict, Field.TrustInAmount),
                            WhName = CommonUtil.GetValue(dict, Field.DoorName), 
                            HangFee = CommonUtil.GetValue(dict, Field.ConcreteHangFee),
                            TrustFee = CommonUtil.GetValue(dict, Field.ConcreteTrustFee), 
                            AuditStatus = GetAuditStatus(CommonUtil.GetValue(dict, Field.ChkStatus)), 
                            ApplyDate = CommonUtil.GetValue(dict, Field.Date), 
                            TrustBeginDate = CommonUtil.GetValue(dict, Field.TrustBeginDate),
                            TrustEndDate = CommonUtil.GetValue(dict, Field.TrustEndDate), 
                            AppleBeginDate = CommonUtil.GetValue(dict, Field.AppleBeginDate),
                            AppleEndDate = CommonUtil.GetValue(dict, Field.AppleEndDate),
                            OperationText = GetOperationText(CommonUtil.GetValue(dict, Field.ChkStatus)),
                            OperationVisible = GetOperationVisible(CommonUtil.GetValue(dict, Field.ChkStatus))
                        };
                        ApplyItemCollection.Add(model);
                    }));
                }));
            }
            else
            {
                DispatcherHelper.CheckBeginInvokeOnUI(new Action(() =>
                {
                    FXMessageManager.Instance().Show(dataset.ErrorInfo, CoreResource.GetString(CoreKey.Client_Default_Title), MessageBoxButton.OK, MessageBoxImage.Hand, MsgDirection.None, null);
                }));
            }
        }

        #endregion

        #region 私有函数


        /// <summary>
        /// Only "P" gets the cancel text, matched exactly and case-sensitively; every other code,
        /// null included, gets an empty string.
        /// </summary>
        private string GetOperationText(string auditStatus)
        {
            if (auditStatus == "P")
            {
                return "撤单";
            }
            return "";
        }

        /// <summary>
        /// Mirrors GetOperationText, so the cancel action is shown on exactly the rows that have
        /// its text, the "P" rows.
        /// </summary>
        private bool GetOperationVisible(string auditStatus)
        {
            if (auditStatus == "P")
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Maps each known code to its label by exact string match. "7", "E" and "O" all map to
        /// different cancellation labels, so they must be kept as separate branches.
        /// </summary>
        private string GetAuditStatus(string auditStatus)
        {
            if (auditStatus == "P")
            {
                return "待审核";
            }
            else if (auditStatus == "0")
            {
                return "成功";
            }
            else if (auditStatus == "6")
            {
                return "失败";
            }
            else if (auditStatus == "7")
            {
                return "撤单";
            }
            else if (auditStatus == "8")
            {
                return "额度不足";
            }
            else if (auditStatus == "50")
            {
                return "非法委托";
            }
            else if (auditStatus == "E")
            {
                return "内部撤单";
            }
            else if (auditStatus == "O")
            {
                return "自动撤单";
            }
            // Unknown codes, empty strings and null all fall through to an empty label, so a new
            // server code shows a blank status until a branch is added for it.
            return "";
        }

        #endregion
    }
}
