/*
 * Backs a screen for original-share subscriptions. It sends registration-info, application-info,
 * submit, cancel and pay requests through CoreComm, and fills two observable collections from the
 * datasets handed to its Res overrides. Submit, cancel and pay first send a DialogMessage over the
 * MVVM Light Messenger tagged with UniqueId, and only the OK or Yes callback issues the request.
 * Every reply is handled on the UI thread through DispatcherHelper. A zero ReturnCode either
 * rebuilds a collection or shows a success message and broadcasts RefreshCurOriginalSaleQuery,
 * while any other code shows dataset.ErrorInfo in an error box.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using Ralrorio.Base.Common;
using Ralrorio.Base.Core;
using Ralrorio.Expression;
using Ralrorio.Expression.Controls;
using Ralrorio.Client.Core;
using Ralrorio.Client.ViewModel.Base;
using Ralrorio.Client.ViewModel.Model;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Threading;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Ralrorio.Base.Util;

namespace Ralrorio.Client.ViewModel
{
    /// <summary>
    /// Holds two lists: FaShouItemCollection, rebuilt from registration-info replies, and
    /// ApplyItemCollection, rebuilt from application-info replies. The lookup methods read from
    /// these and see whatever the latest successful reply left in them.
    /// </summary>
    public class OriginalSaleViewModel : CommonViewModel
    {
        private ObservableCollection<OriginalSaleFashouModel> _faShouItemCollection;
        private ObservableCollection<OriginalSaleApplyModel> _applyItemCollection;
        /// <summary>
        /// Token for the Messenger sends below. A confirmation dialog reaches only recipients
        /// registered with this same token, so the hosting view has to set UniqueId to the token it
        /// listens on before submit, cancel or pay can show anything.
        /// </summary>
        private string uid;
        public ObservableCollection<OriginalSaleFashouModel> FaShouItemCollection
        {
            get { return _faShouItemCollection; }
            set { _faShouItemCollection = value; }
        }
        public ObservableCollection<OriginalSaleApplyModel> ApplyItemCollection
        {
            get { return _applyItemCollection; }
            set { _applyItemCollection = value; }
        }
        public string UniqueId
        {
            get { return uid; }
            set { uid = value; }
        }

        /// <summary>
        /// Both collections start empty, so bindings and lookups work before any reply arrives: the
        /// code lookup returns null and the index lookup throws.
        /// </summary>
        public OriginalSaleViewModel()
        {
            this.ApplyItemCollection = new ObservableCollection<OriginalSaleApplyModel>();
            this.FaShouItemCollection = new ObservableCollection<OriginalSaleFashouModel>();
        }

        /// <summary>
        /// Returns the first row whose StockCode equals code under exact, case-sensitive string
        /// equality. It returns null when nothing matches, including before any reply has filled
        /// the list.
        /// </summary>
        public OriginalSaleFashouModel GetFashouModelByCode(string code)
        {
            return this.FaShouItemCollection.Where(model => model.StockCode == code).FirstOrDefault();
        }

        /// <summary>
        /// Indexes the collection directly, so index is zero-based while the model's Index property
        /// starts at 1: the row showing Index 3 sits at position 2. An index outside 0..Count-1
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        public OriginalSaleApplyModel GetApplyModelByIndex(int index)
        {
            return this.ApplyItemCollection[index];
        }

        /// <summary>
        /// A null stockCode (the default) is forwarded unchanged. This method does not touch
        /// FaShouItemCollection; that list changes only in ResOriginalSaleRegistInfoQuery.
        /// </summary>
        public void SendRequestOriginalSaleRegistInfoQuery(string stockCode = null)
        {
            CoreComm.Instance().ReqOriginalSaleRegistInfoQuery(stockCode, "");
        }

        public void SendRequestOriginalSaleSubmit(string stockCode, string stockName, string applyAmount, string applyBalance, string applyFee)
        {
            // The amounts are concatenated exactly as given, with no formatting or validation, so
            // the user confirms the same strings that are later sent in the request.
            DialogMessage msg = new DialogMessage("你确定以：\n\n" + stockCode + " " + stockName
                + " " + applyAmount + " 股，" + applyBalance + " 元，"
                + applyFee + " 手续费申购此原始股吗？",
                (result) =>
                {
                    // Button is OKCancel, so in practice only OK leads here, and Cancel or closing
                    // the dialog sends nothing. Accepting Yes as well keeps the check working if
                    // Button is switched to a Yes/No set.
                    if (result == MessageBoxResult.OK || result == MessageBoxResult.Yes)
                    {
                        CoreComm.Instance().ReqOriginalSaleSubmit(stockCode, applyAmount, applyBalance, applyFee, "");
                    }
                })
            {
                Caption = "原始股申购",
                Button = MessageBoxButton.OKCancel,
                Icon = MessageBoxImage.Question
            };

            // Nothing goes to the server at this point. The request is sent only if a recipient
            // for this token shows the dialog and invokes the callback with OK or Yes.
            Messenger.Default.Send<DialogMessage>(msg, UniqueId);
        }

        /// <summary>
        /// id is passed straight to ReqOriginalSaleCancel. Within this class, the only id values
        /// held are OriginalSaleApplyModel.Id from application-info replies.
        /// </summary>
        public void SendRequestOriginalSaleCancel(string id)
        {
            DialogMessage msg = new DialogMessage("你确定撤销此次原始股申购吗？",
                (result) =>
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

            Messenger.Default.Send<DialogMessage>(msg, UniqueId);
        }

        /// <summary>
        /// Both filters default to null and are forwarded as they are. ApplyItemCollection is
        /// replaced only when the reply reaches ResOriginalSaleInfoQuery.
        /// </summary>
        public void SendRequestOriginalSaleInfoQuery(string stockCode = null, string applyStatus = null)
        {
            CoreComm.Instance().ReqOriginalSaleInfoQuery(stockCode, applyStatus, "");
        }

        /// <summary>
        /// Follows the same confirm-then-send pattern as submit, but id names the existing
        /// application being paid, and the actual amount, balance and fee are sent instead of the
        /// applied ones.
        /// </summary>
        public void SendRequestOriginalSalePay(string id, string stockCode, string stockName, string actualAmount, string actualBalance, string actualFee, string senderId = "")
        {
            DialogMessage msg = new DialogMessage("你确定以：\n\n" + stockCode + " " + stockName
                + " " + actualAmount + " 股，" + actualBalance + " 元，"
                + actualFee + " 手续费缴纳此原始股申购款项吗？",
                (result) =>
                {
                    if (result == MessageBoxResult.OK || result == MessageBoxResult.Yes)
                    {
                        CoreComm.Instance().ReqOriginalSalePay(id, stockCode, actualAmount, actualBalance, actualFee, "");
                    }
                })
            {
                Caption = "原始股/基金缴款",
                Button = MessageBoxButton.OKCancel,
                Icon = MessageBoxImage.Question
            };

            Messenger.Default.Send<DialogMessage>(msg, UniqueId);
        }
        
        /// <summary>
        /// On success the list is cleared and rebuilt inside one UI-thread callback, so bound views
        /// never see rows from two replies mixed. An empty dataset leaves the list empty. On
        /// failure the previous rows stay untouched.
        /// </summary>
        public override void ResOriginalSaleRegistInfoQuery(WfDataSet dataset)
        {
            if (dataset.ReturnCode == 0)
            {
                DispatcherHelper.CheckBeginInvokeOnUI(
                () =>
                {
                    this.FaShouItemCollection.Clear();
                    // The counter is captured by the lambda and post-incremented, so rows are
                    // numbered in dataset order: a reply with three entries yields Index values 1,
                    // 2 and 3.
                    int index = 1;
                    dataset.Value.ForEach(
                        (dict) =>
                        {
                            // Each field is read by key from the row dictionary through
                            // CommonUtil.GetDicValueByKey. Values stay strings; none are parsed or
                            // checked here.
                            OriginalSaleFashouModel model = new OriginalSaleFashouModel
                            {
                                Index = index++,
                                StockCode = CommonUtil.GetDicValueByKey(dict, AppStringUtil.FL_STOCK_CODE),
                                StockName = CommonUtil.GetDicValueByKey(dict, AppStringUtil.FL_STOCK_NAME),
                                BuyUnit = CommonUtil.GetDicValueByKey(dict, AppStringUtil.FL_BUY_UNIT),
                                IpoAmount = CommonUtil.GetDicValueByKey(dict, AppStringUtil.FL_IPO_AMOUNT),
                                IpoPrice = CommonUtil.GetDicValueByKey(dict, AppStringUtil.FL_IPO_PRICE),
                                IpoFeeRate = CommonUtil.GetDicValueByKey(dict, AppStringUtil.FL_IPO_FEE_RATE),
                                ApplyTotalAmount = CommonUtil.GetDicValueByKey(dict, AppStringUtil.FL_APPLY_TOTAL_AMOUNT),
                                ApplyTotalBalance = CommonUtil.GetDicValueByKey(dict, AppStringUtil.FL_APPLY_TOTAL_BALANCE),
                                ApplyTotalFee = CommonUtil.GetDicValueByKey(dict, AppStringUtil.FL_APPLY_TOTAL_FEE),
                                ActualTotalAmount = CommonUtil.GetDicValueByKey(dict, AppStringUtil.FL_ACTUAL_TOTAL_AMOUNT),
                                ActualTotalBalance = CommonUtil.GetDicValueByKey(dict, AppStringUtil.FL_ACTUAL_TOTAL_BALANCE),
                                ActualTotalFee = CommonUtil.GetDicValueByKey(dict, AppStringUtil.FL_ACTUAL_TOTAL_FEE),
                                ApplyBeginDate = CommonUtil.GetDicValueByKey(dict, AppStringUtil.FL_APPLY_BEGIN_DATE),
                                ApplyEndDate = CommonUtil.GetDicValueByKey(dict, AppStringUtil.FL_APPLY_END_DATE),
                                ApplyAuditDate = CommonUtil.GetDicValueByKey(dict, AppStringUtil.FL_APPLY_AUDIT_DATE),
                                PayConfirmDate = CommonUtil.GetDicValueByKey(dict, AppStringUtil.FL_PAY_CONFIRM_DATE),
                                TransferDate = CommonUtil.GetDicValueByKey(dict, AppStringUtil.FL_TRANSFER_DATE)
                            };
                            this.FaShouItemCollection.Add(model);
                        });
                });
            }
            else
            {
                DispatcherHelper.CheckBeginInvokeOnUI(
                () =>
                {
                    FXMessageManager.Instance().Show(dataset.ErrorInfo, CoreResource.GetString(ResourceStringConstantsDef.KEY_OPERATION_FAIL_TIP), MessageBoxButton.OK, MessageBoxImage.Error);//业务操作失败提示内容
                });
            }
        }

        /// <summary>
        /// Success changes no collection. It shows a confirmation and then broadcasts
        /// RefreshCurOriginalSaleQuery with a null payload. That message is sent without a token,
        /// unlike the dialogs, so it is not limited to the UniqueId listener.
        /// </summary>
        public override void ResOriginalSaleSubmit(WfDataSet dataset)
        {
            if (dataset.ReturnCode == 0)
            {
                DispatcherHelper.CheckBeginInvokeOnUI(
                () =>
                {
                    FXMessageManager.Instance().Show(AppStringUtil.FL_APPLY_SUCCESS, AppStringUtil.MSG_INDICATOR_CAPTION, MessageBoxButton.OK);
                    Messenger.Default.Send<CtrlMessage>(CtrlMessage.CreateMessage(MessageType.RefreshCurOriginalSaleQuery, null));
                });
            }
            else
            {
                DispatcherHelper.CheckBeginInvokeOnUI(
                () =>
                {
                    FXMessageManager.Instance().Show(dataset.ErrorInfo, CoreResource.GetString(ResourceStringConstantsDef.KEY_OPERATION_FAIL_TIP), MessageBoxButton.OK, MessageBoxImage.Error);//业务操作失败提示内容
                });
            }
        }

        /// <summary>
        /// Same shape as ResOriginalSaleSubmit; only the success text differs.
        /// </summary>
        public override void ResOriginalSaleCancel(WfDataSet dataset)
        {
            if (dataset.ReturnCode == 0)
            {
                DispatcherHelper.CheckBeginInvokeOnUI(
                () =>
                {
                    FXMessageManager.Instance().Show(AppStringUtil.FL_CANCEL_SUCCESS, AppStringUtil.MSG_INDICATOR_CAPTION, MessageBoxButton.OK);
                    Messenger.Default.Send<CtrlMessage>(CtrlMessage.CreateMessage(MessageType.RefreshCurOriginalSaleQuery, null));
                });
            }
            else
            {
                DispatcherHelper.CheckBeginInvokeOnUI(
                () =>
                {
                    FXMessageManager.Instance().Show(dataset.ErrorInfo, CoreResource.GetString(ResourceStringConstantsDef.KEY_OPERATION_FAIL_TIP), MessageBoxButton.OK, MessageBoxImage.Error);//业务操作失败提示内容
                });
            }
        }

        /// <summary>
        /// Rebuilds ApplyItemCollection the same way the registration handler rebuilds its list.
        /// The status code is read separately for each derived field and turned into display text,
        /// an operation label and button visibility by the three helpers at the end.
        /// </summary>
        public override void ResOriginalSaleInfoQuery(WfDataSet dataset)
        {
            if (dataset.ReturnCode == 0)
            {
                DispatcherHelper.CheckBeginInvokeOnUI(
                () =>
                {
                    this.ApplyItemCollection.Clear();
                    int index = 1;
                    dataset.Value.ForEach(
                        (dict) =>
                        {
                            // The keys here differ from the registration rows: ApplyTotalAmount,
                            // ApplyTotalBalance and ApplyTotalFee come from the FL_TOTAL_* keys,
                            // and ApplyDate comes from FL_APPLY_FINISH_DATE. For a status equal to
                            // FL_PAY_AUDIT, the row gets ApplyStatusText 待缴款, OperationText 缴款 and
                            // a Visible operation button.
                            OriginalSaleApplyModel model = new OriginalSaleApplyModel
                            {
                                Index = index++,
                                Id = CommonUtil.GetDicValueByKey(dict, AppStringUtil.FL_ID),
                                StockCode = CommonUtil.GetDicValueByKey(dict, AppStringUtil.FL_STOCK_CODE),
                                BuyUnit = CommonUtil.GetDicValueByKey(dict, AppStringUtil.FL_BUY_UNIT),
                                ApplyTotalAmount = CommonUtil.GetDicValueByKey(dict, AppStringUtil.FL_TOTAL_AMOUNT),
                                ApplyTotalBalance = CommonUtil.GetDicValueByKey(dict, AppStringUtil.FL_TOTAL_BALANCE),
                                ApplyTotalFee = CommonUtil.GetDicValueByKey(dict, AppStringUtil.FL_TOTAL_FEE),
                                IpoAmount = CommonUtil.GetDicValueByKey(dict, AppStringUtil.FL_IPO_AMOUNT),
                                IpoPrice = CommonUtil.GetDicValueByKey(dict, AppStringUtil.FL_IPO_PRICE),
                                IpoFeeRate = CommonUtil.GetDicValueByKey(dict, AppStringUtil.FL_IPO_FEE_RATE),
                                ApplyStatus = CommonUtil.GetDicValueByKey(dict, AppStringUtil.FL_PROCESS_STATUS),
                                ApplyStatusText = this.GetApplyStatus(CommonUtil.GetDicValueByKey(dict, AppStringUtil.FL_PROCESS_STATUS)),
                                ApplyDate = CommonUtil.GetDicValueByKey(dict, AppStringUtil.FL_APPLY_FINISH_DATE),
                                OperationText = this.GetOperationText(CommonUtil.GetDicValueByKey(dict, AppStringUtil.FL_PROCESS_STATUS)),
                                OperationVisible = this.GetOperationVisible(CommonUtil.GetDicValueByKey(dict, AppStringUtil.FL_PROCESS_STATUS))
                            };
                            this.ApplyItemCollection.Add(model);
                        });
                });
            }
            else
            {
                DispatcherHelper.CheckBeginInvokeOnUI(
                () =>
                {
                    FXMessageManager.Instance().Show(dataset.ErrorInfo, CoreResource.GetString(ResourceStringConstantsDef.KEY_OPERATION_FAIL_TIP), MessageBoxButton.OK, MessageBoxImage.Error);//业务操作失败提示内容
                });
            }
        }

        /// <summary>
        /// Same shape as the submit and cancel handlers, with FL_PAY_AUDIT_SUCCESS as the success
        /// text.
        /// </summary>
        public override void ResOriginalSalePay(WfDataSet dataset)
        {
            if (dataset.ReturnCode == 0)
            {
                DispatcherHelper.CheckBeginInvokeOnUI(
                () =>
                {
                    FXMessageManager.Instance().Show(AppStringUtil.FL_PAY_AUDIT_SUCCESS, AppStringUtil.MSG_INDICATOR_CAPTION, MessageBoxButton.OK);
                    Messenger.Default.Send<CtrlMessage>(CtrlMessage.CreateMessage(MessageType.RefreshCurOriginalSaleQuery, null));
                });
            }
            else
            {
                DispatcherHelper.CheckBeginInvokeOnUI(
                () =>
                {
                    FXMessageManager.Instance().Show(dataset.ErrorInfo, CoreResource.GetString(ResourceStringConstantsDef.KEY_OPERATION_FAIL_TIP), MessageBoxButton.OK, MessageBoxImage.Error);//业务操作失败提示内容
                });
            }
        }

        /// <summary>
        /// Only two statuses get an action label, the same two that GetOperationVisible shows. Any
        /// other code, including null, yields an empty string. Keep these two methods in step so a
        /// visible button never carries an empty label.
        /// </summary>
        private string GetOperationText(string applyStatus)
        {
            if (applyStatus == AppStringUtil.FL_WAIT_CANCEL)
            {
                return "撤销";
            }
            else if (applyStatus == AppStringUtil.FL_PAY_AUDIT)
            {
                return "缴款";
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Returns Collapsed rather than Hidden, so rows without an action reserve no layout space
        /// for the button.
        /// </summary>
        private Visibility GetOperationVisible(string applyStatus)
        {
            if (applyStatus == AppStringUtil.FL_WAIT_CANCEL || applyStatus == AppStringUtil.FL_PAY_AUDIT)
            {
                return Visibility.Visible;
            }
            else
            {
                return Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Matching uses string ==, so it is exact and case-sensitive. An unknown or null status
        /// yields an empty string rather than an error. Of the five mapped codes, only
        /// FL_WAIT_CANCEL and FL_PAY_AUDIT also get an operation from the two helpers above.
        /// </summary>
        private string GetApplyStatus(string applyStatus)
        {
            if (applyStatus == AppStringUtil.FL_WAIT_CANCEL)
            {
                return "待审核";
            }
            else if (applyStatus == AppStringUtil.FL_ACCEPT_REJECT)
            {
                return "审核未通过";
            }
            else if (applyStatus == AppStringUtil.FL_PAY_AUDIT)
            {
                return "待缴款";
            }
            else if (applyStatus == AppStringUtil.FL_WAIT_TRANSFER)
            {
                return "待中登处理";
            }
            else if (applyStatus == AppStringUtil.FL_TRANS_FINISH)
            {
                return "中登处理完毕";
            }
            else
            {
                return "";
            }
        }
    }
}
