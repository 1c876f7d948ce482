/*
 * Backs a view that lists trusteeship placement plans and the user's placement applications, and
 * lets the user submit or cancel an application. Public methods send requests through the CoreComm
 * singleton. Submit and cancel first send a confirmation DialogMessage through the MVVM Light
 * Messenger, using UniqueId as the token, and only call CoreComm if the user accepts. Replies
 * arrive through the overridden Res* handlers from CommonViewModel. Each handler moves to the UI
 * thread, then either rebuilds one of the two observable collections or shows the error text from
 * the dataset.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using Ralrorio.Base.Common;
using Ralrorio.Base.Core;
using Ralrorio.Base.Util;
using Ralrorio.Client.Core;
using Ralrorio.Client.ViewModel.Base;
using Ralrorio.Client.ViewModel.Model;
using System.Windows;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using Ralrorio.Expression.Controls;
using Ralrorio.Expression;

namespace Ralrorio.Client.ViewModel
{
    /// <summary>
    /// Its only shared state is the two collections and UniqueId. Once the constructor has run, the
    /// collections change only inside dispatcher callbacks queued by the response handlers.
    /// </summary>
    public class TrusteeshipViewModel : CommonViewModel
    {
        public TrusteeshipViewModel()
        {
            // The collections are created empty up front so view bindings and the lookup methods
            // have a non-null list before the first query response arrives.
            this.PlanItemCollection = new ObservableCollection<TrusteeshipPlanModel>();
            this.ApplyItemCollection = new ObservableCollection<TrusteeshipApplyModel>();
        }

        #region 属性

        /// <summary>
        /// 配售计划项集合
        /// </summary>
        public ObservableCollection<TrusteeshipPlanModel> PlanItemCollection { get; set; }
        /// <summary>
        /// 配售申请项集合
        /// </summary>
        public ObservableCollection<TrusteeshipApplyModel> ApplyItemCollection { get; set; }
        /// <summary>
        /// 窗口ID
        /// </summary>
        public string UniqueId { get; set; }

        #endregion

        #region 外部方法

        /// <summary>
        /// 据代码获取配售计划
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public TrusteeshipPlanModel GetPlanModelByCode(string code)
        {
            // Returns the first plan whose StockCode equals the code exactly, or null when none
            // matches or the list is still empty. If the server sends duplicate codes, the row
            // that came earlier wins.
            return this.PlanItemCollection.FirstOrDefault(model => model.StockCode == code);
        }

        /// <summary>
        /// 据序号获取配售计划
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public TrusteeshipPlanModel GetPlanModelByIndex(int index)
        {
            // Takes a zero-based position, unlike the model's Index property, which starts at 1.
            // For example, the plan showing Index 3 sits at position 2. A position outside the
            // list throws ArgumentOutOfRangeException.
            return this.PlanItemCollection[index];
        }

        /// <summary>
        /// 据序号获取配售申请
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public TrusteeshipApplyModel GetApplyModelByIndex(int index)
        {
            // Same zero-based rule as GetPlanModelByIndex, applied to the application list.
            return this.ApplyItemCollection[index];
        }

        /// <summary>
        /// 请求配售计划查询
        /// </summary>
        /// <param name="stockCode"></param>
        /// <param name="planName"></param>
        /// <param name="planCode"></param>
        public void SendRequestTrusteeshipPlanQuery(string stockCode = null, string planName = null, string planCode = null)
        {
            // Filters left null are passed through unchanged. Nothing is returned here; the rows
            // arrive later through ResTrusteeshipPlanQuery, which replaces PlanItemCollection.
            CoreComm.Instance().ReqTrusteeshipPlanQuery(stockCode, planName, planCode, "");
        }

        /// <summary>
        /// 发送委托确认(发布消息到View层要求用户确认进行委托申请提交)
        /// </summary>
        /// <param name="stockCode"></param>
        /// <param name="stockName"></param>
        /// <param name="applyAmount"></param>
        /// <param name="senderId"></param>
        public void SendRequestTrusteeshipSubmit(string stockCode, string stockName, string applyAmount, string senderId = "")
        {
            // The prompt text embeds the code, name and amount by string concatenation. The
            // callback runs only when the view that handles this message closes the dialog and
            // reports the button pressed.
            DialogMessage dialogMessage = new DialogMessage("预配售申请股票代码 " + stockCode + "，股票名称 " + stockName + "，申请数量 " + applyAmount + "，确认申请?", result =>
            {
                // Only OK or Yes sends the request; Cancel or any other result drops it without
                // feedback.
                if (result == MessageBoxResult.OK || result == MessageBoxResult.Yes)
                {
                    CoreComm.Instance().ReqTrusteeshipSubmit(stockCode, applyAmount, "");
                }
            }) { Caption = "预配售申请", Button = MessageBoxButton.OKCancel, Icon = MessageBoxImage.Question };
            // Sent with UniqueId as the token, so only a recipient registered under the same token
            // shows the dialog. UniqueId should therefore be set before this method is called.
            Messenger.Default.Send(dialogMessage, this.UniqueId);
        }

        /// <summary>
        /// 发送撤单确认(发布消息到View层要求用户确认进行申请撤单操作)
        /// </summary>
        /// <param name="id"></param>
        /// <param name="senderId"></param>
        public void SendRequestTrusteeshipCancel(string id, string senderId = "")
        {
            // Same confirm-then-send pattern as SendRequestTrusteeshipSubmit, but the confirmed
            // action is a cancel request for the given id.
            DialogMessage dialogMessage = new DialogMessage("确定进行配售委托申请撤单操作?.", result =>
            {
                if (result == MessageBoxResult.OK || result == MessageBoxResult.Yes)
                {
                    CoreComm.Instance().ReqTrusteeshipCancel(id, "");
                }
            }) { Caption = "配售申请撤单", Button = MessageBoxButton.OKCancel, Icon = MessageBoxImage.Question };
            Messenger.Default.Send(dialogMessage, this.UniqueId);
        }

        /// <summary>
        /// 请求预配售申请查询
        /// </summary>
        /// <param name="stockCode"></param>
        /// <param name="senderId"></param>
        public void SendRequestTrusteeshipApplicationQuery(string stockCode = null, string senderId = "")
        {
            // Results come back through ResTrusteeshipApplicationQuery, which rebuilds
            // ApplyItemCollection.
            CoreComm.Instance().ReqTrusteeshipApplicationQuery(stockCode, "");
        }

        #endregion

        #region 重载CommonViewModel

        /// <summary>
        /// A ReturnCode of 0 takes the success path; any other value shows dataset.ErrorInfo and
        /// leaves the current plan list untouched.
        /// </summary>
        public override void ResTrusteeshipPlanQuery(WfDataSet dataset)
        {
            if (dataset.ReturnCode == 0)
            {
                // CheckBeginInvokeOnUI runs the action at once on the UI thread, or queues it
                // there from any other thread. The collection is bound to the view, so it must
                // change on the dispatcher thread.
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    // Clearing before refilling makes each response replace the whole list. A
                    // response with no rows leaves the list empty.
                    this.PlanItemCollection.Clear();
                    // 转换并缓存数据
                    int index = 1;
                    // The lambda captures index and increments it once per row, so rows are
                    // numbered 1, 2, 3 in the order the server returned them.
                    dataset.Value.ForEach(dict =>
                    {
                        TrusteeshipPlanModel model = new TrusteeshipPlanModel()
                        {
                            Index = index++,
                            StockCode = CommonUtil.GetValue(dict, KeyWordHelper.ListedCode),            //股票代码
                            StockName = CommonUtil.GetValue(dict, KeyWordHelper.StockName),              //证券名称
                            PlanName = CommonUtil.GetValue(dict, KeyWordHelper.PlanNo),             //配售计划
                            PlanNum = CommonUtil.GetValue(dict, "PlanNum"),              //计划编码
                            TrustAmount = CommonUtil.GetValue(dict, KeyWordHelper.TrustInAmount),         //委托数量
                            WhName = CommonUtil.GetValue(dict, KeyWordHelper.WhName),               //配售团队
                            UnitTrustFee = CommonUtil.GetValue(dict, KeyWordHelper.TrustFee),          //单股预估配售佣金
                            UnitHangFee = CommonUtil.GetValue(dict, KeyWordHelper.HangFee),            //单股预估挂钩费
                            HangGuidePrice = CommonUtil.GetValue(dict, KeyWordHelper.HangGuidePrice),       //挂钩指导价
                            OnlineOfferRatio = CommonUtil.GetValue(dict, KeyWordHelper.OnlineOfferRatio),     //网上申购比例
                            IpoOfferRatio = CommonUtil.GetValue(dict, KeyWordHelper.IpoOfferRatio),        //网下申购比例
                            BeginDate = CommonUtil.GetValue(dict, KeyWordHelper.TrustBeginDateTime),         //配售开始时间
                            EndDate = CommonUtil.GetValue(dict, KeyWordHelper.TrustEndDateTime),           //配售终止时间
                        };

                        this.PlanItemCollection.Add(model);
                    });
                });
            }
            else
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    // The caption is looked up through CoreResource, while the message body is the
                    // server's error text as received.
                    FXMessageManager.Instance().Show(dataset.ErrorInfo, CoreResource.GetString("错误"), MessageBoxButton.OK, MessageBoxImage.Error);
                });
            }
        }

        /// <summary>
        /// Handles the reply to a confirmed submit. Success only means the request was accepted, so
        /// the user is told to wait for the result.
        /// </summary>
        public override void ResTrusteeshipSubmit(WfDataSet dataset)
        {
            if (dataset.ReturnCode == 0)
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    FXMessageManager.Instance().Show("委托申请成功，请等待结果返回.", "提示", MessageBoxButton.OK, MessageBoxImage.Information);
                    // This refresh message is sent without a token, so any recipient registered
                    // for CtrlMessage under the default token receives it.
                    Messenger.Default.Send(CtrlMessage.CreateMessage(MessageType.RefreshCurTrusteeshipQuery));
                });
            }
            else
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    FXMessageManager.Instance().Show(dataset.ErrorInfo, CoreResource.GetString("错误"), MessageBoxButton.OK, MessageBoxImage.Error);
                });
            }
        }

        /// <summary>
        /// Mirrors ResTrusteeshipSubmit for cancel replies: a notice and a refresh broadcast on
        /// success, the error text otherwise.
        /// </summary>
        public override void ResTrusteeshipCancel(WfDataSet dataset)
        {
            if (dataset.ReturnCode == 0)
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    FXMessageManager.Instance().Show("撤单委托申请成功，请等待结果返回.", "提示", MessageBoxButton.OK, MessageBoxImage.Information);
                    Messenger.Default.Send(CtrlMessage.CreateMessage(MessageType.RefreshCurTrusteeshipQuery));
                });
            }
            else
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    FXMessageManager.Instance().Show(dataset.ErrorInfo, CoreResource.GetString("错误"), MessageBoxButton.OK, MessageBoxImage.Error);
                });
            }
        }

        /// <summary>
        /// Same clear-and-rebuild flow as ResTrusteeshipPlanQuery, applied to the application rows.
        /// </summary>
        public override void ResTrusteeshipApplicationQuery(WfDataSet dataset)
        {
            if (dataset.ReturnCode == 0)
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    this.ApplyItemCollection.Clear();
                    // 转换并缓存数据
                    int index = 1;
                    dataset.Value.ForEach(dict =>
                    {
                        // The raw audit status is read three times and passed through three
                        // helpers. For example, "0" gives the submitted label, the cancel text and
                        // a visible action. "1" gives its label, empty action text and a hidden
                        // action.
                        TrusteeshipApplyModel model = new TrusteeshipApplyModel()
                        {
                            Index = index++,
                            Id = CommonUtil.GetValue(dict, KeyWordHelper.TrusteeshipId),                  //配售申请ID
                            StockCode = CommonUtil.GetValue(dict, KeyWordHelper.ListedCode),          //股票代码
                            StockName = CommonUtil.GetValue(dict, KeyWordHelper.StockName),            //证券名称
                            ApplyNum = CommonUtil.GetValue(dict, KeyWordHelper.TrustInAmount),             //委托数量
                            TrustInAmount = CommonUtil.GetValue(dict, KeyWordHelper.TrustInAmount),          //申购数量
                            WhName = CommonUtil.GetValue(dict, KeyWordHelper.WhName),             //配售团队
                            HangFee = CommonUtil.GetValue(dict, KeyWordHelper.HangFee),         //挂钩费总计
                            TrustFee = CommonUtil.GetValue(dict, KeyWordHelper.TrustFee),              //配售佣金
                            AuditStatus = GetAuditStatus(CommonUtil.GetValue(dict, KeyWordHelper.AuditStatus)),         //审核状态
                            ApplyDate = CommonUtil.GetValue(dict, KeyWordHelper.TrustDate),            //委托日期
                            TrustBeginDate = CommonUtil.GetValue(dict, KeyWordHelper.TrustBeginDateTime),         //委托开始时间
                            TrustEndDate = CommonUtil.GetValue(dict, KeyWordHelper.TrustEndDateTime),            //委托终止时间
                            AppleBeginDate = CommonUtil.GetValue(dict, KeyWordHelper.ReceiveBeginDateTime),             //领款开始时间
                            AppleEndDate = CommonUtil.GetValue(dict, KeyWordHelper.ReceiveEndDateTime),               //领款终止时间
                            OperationText = GetOperationText(CommonUtil.GetValue(dict, KeyWordHelper.AuditStatus)),           //操作
                            OperationVisible = GetOperationVisible(CommonUtil.GetValue(dict, KeyWordHelper.AuditStatus))             //操作列可见
                        };

                        this.ApplyItemCollection.Add(model);
                    });
                });
            }
            else
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    FXMessageManager.Instance().Show(dataset.ErrorInfo, CoreResource.GetString("错误"), MessageBoxButton.OK, MessageBoxImage.Error);
                });
            }
        }

        #endregion

        #region 私有方法

        /// <summary>
        /// 获取操作
        /// </summary>
        /// <param name="auditStatus"></param>
        /// <returns></returns>
        private string GetOperationText(string auditStatus)
        {
            // Only status "0" offers an action; every other value, including null, gives empty
            // text.
            if (auditStatus == "0")
            {
                return "撤单";
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// 获取操作可见性
        /// </summary>
        /// <param name="auditStatus"></param>
        /// <returns></returns>
        private bool GetOperationVisible(string auditStatus)
        {
            // Must stay in step with GetOperationText so the action column is shown exactly when
            // it has text.
            if (auditStatus == "0")
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 获取审核状态
        /// </summary>
        /// <param name="auditStatus"></param>
        /// <returns></returns>
        private string GetAuditStatus(string auditStatus)
        {
            // Comparisons are exact and case-sensitive, so a lowercase "a" does not match "A". Any
            // unlisted or null status falls through to an empty label.
            if (auditStatus == "0") return "已提交";
            if (auditStatus == "1") return "成功";
            if (auditStatus == "A") return "审核失败";
            if (auditStatus == "8") return "确认成功";
            if (auditStatus == "H") return "解冻失败";
            if (auditStatus == "G") return "确认失败";
            if (auditStatus == "K") return "取消成功";
            if (auditStatus == "Z") return "提交待确认";

            return "";
        }

        #endregion
    }

}
