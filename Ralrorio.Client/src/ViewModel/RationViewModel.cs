/*
 * Lists ration offers and places ration purchases. RequestRationQuery sends a query through
 * CoreComm, and ResRationQuery turns each returned dictionary into a numbered RationQueryModel on
 * the UI thread. RequestRationBuy asks the user to confirm through a DialogMessage sent under
 * UniqueId, and only a confirmed answer sends ReqRationBuy. ResRationBuy then reports the outcome
 * and, on success, starts a fresh query so the list is reloaded. A failed reply of either kind
 * shows its ErrorInfo in an error message box, and the private helpers at the end turn status and
 * type codes into display text.
 */
using System;
using System.Collections.ObjectModel;
using System.Text;
using System.Runtime.CompilerServices;
using Ralrorio.Base.Common;
using GalaSoft.MvvmLight.Ioc;
using Ralrorio.Client.ViewModel.Base;
using Ralrorio.Client.ViewModel.Model;
using GalaSoft.MvvmLight.Command;
using Ralrorio.Base.Util;
using Ralrorio.Base.Core;
using Ralrorio.Expression.Controls;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using Ralrorio.Expression;
using System.Windows.Threading;
using System.Windows;
using Ralrorio.Client.Core;
using Ralrorio.Client.Common;
using System.Data;
using System.Globalization;
using System.Timers;
using System.Windows.Interop;
using EnumApplyStatus = Ralrorio.Base.Common.RationApplyStatus;
using Ralrorio.Client.ViewModel;

namespace Ralrorio.Client.ViewModel
{
    public class RationViewModel : CommonViewModel
    {
        #region 私有变量

        private ObservableCollection<RationQueryModel> _rationQueryCollection;
        /// <summary>
        /// Messenger token for the purchase confirmation dialog; only a recipient registered on the
        /// default messenger with this same value receives the dialog, so the view must register
        /// with it.
        /// </summary>
        private string _uniqueId;

        #endregion

        #region 構造関数

        public RationViewModel()
        {
            // The collection is made once here; the view follows later refills through the
            // collection's own add and clear notifications, because neither property setter below
            // raises a change notification.
            RationQueryCollection = new ObservableCollection<RationQueryModel>();
        }

        #endregion

        #region 公开属性

        public ObservableCollection<RationQueryModel> RationQueryCollection
        {
            get { return _rationQueryCollection; }
            set { _rationQueryCollection = value; }
        }

        public string UniqueId
        {
            get { return _uniqueId; }
            set { _uniqueId = value; } 
        }
        #endregion

        #region 方法

        /// <summary>
        /// 配股查询
        /// </summary>
        public void RequestRationQuery(string senderId = "")
        {
            // Sends null and an empty string; the resulting rows arrive later through
            // ResRationQuery, not as a return value.
            CoreComm.Instance().ReqRationQuery(null, "");
        }

        /// <summary>
        /// 配股请求
        /// </summary>
        /// <param name="stockCode">证券编码</param>
        /// <param name="rationNo">配股单号</param>
        /// <param name="buyAmount">配售数量</param>
        public void RequestRationBuy(String stockCode, String stockName, String rationNo, String buyAmount)
        {
            // The prompt puts code, name and ration number on the first line, the amount on the
            // second and the question on the third; for example code A, name B, number C and
            // amount 100 give "您选中了：A B C", then "配售数量： 100", then the question.
            DialogMessage dialog = new DialogMessage("您选中了：" + stockCode + " " + stockName + " " + rationNo + "\r\n配售数量： " + buyAmount + "\r\n是否确认?", delegate(System.Windows.MessageBoxResult result)
            {
                // Both OK and Yes count as confirmation, so the callback works whichever of those
                // buttons the dialog shows; Cancel or any other result sends nothing.
                if (result == MessageBoxResult.OK || result == MessageBoxResult.Yes)
                {
                    CoreComm.Instance().ReqRationBuy(rationNo, buyAmount, "");
                }

            });
            dialog.Caption = "配股购买";
            dialog.Button = MessageBoxButton.OKCancel;
            dialog.Icon = MessageBoxImage.Question;
            // Delivered under the UniqueId token, so only the view registered with that token
            // shows the question and invokes the callback.
            Messenger.Default.Send<DialogMessage>(dialog, UniqueId);
        }
        #endregion

        #region 重载方法
        /// <summary>
        /// 配股请求应答
        /// </summary>
        /// <param name="dataset"></param>
        public override void ResRationBuy(WfDataSet dataset)
        {
            // Both branches marshal to the UI thread before showing a message box, because the
            // reply may arrive off the UI thread.
            if (dataset.ReturnCode == 0)
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    FXMessageManager.Instance().Show("委托成功", "提示", MessageBoxButton.OK);
                    // Starts a new query so the list is rebuilt from fresh data after the order;
                    // those rows come back through ResRationQuery.
                    RequestRationQuery();
                });
            }
            else
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    FXMessageManager.Instance().Show(dataset.ErrorInfo, CoreResource.GetString("MessageBoxCaption"), MessageBoxButton.OK, MessageBoxImage.Error);
                });
            }
        }
        #endregion

        #region 应答

        public override void ResRationQuery(WfDataSet dataset)
        {
            if (dataset.ReturnCode == 0)
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    // Clearing before refilling leaves only this reply's rows in the list.
                    RationQueryCollection.Clear();
                    int index = 1;
                    dataset.Value.ForEach(dict =>
                    {
                        // Index uses post-increment, so rows are numbered 1, 2, 3 in the order the
                        // dataset lists them. Text fields are copied by key, the three enum-typed
                        // fields are parsed by name, and every row gets OperationVisible true
                        // whatever its status.
                        RationQueryModel model = new RationQueryModel()
                        {
                            Index = index++,
                            TgtslNo = CommonUtil.GetDicValueByKey(dict, "TGTSL_NO"),
                            InitDate = CommonUtil.GetDicValueByKey(dict, "INIT_DATE"),
                            StockCode = CommonUtil.GetDicValueByKey(dict, "STOCK_CODE"),
                            StockName = CommonUtil.GetDicValueByKey(dict, "STOCK_NAME"),
                            ClientId = CommonUtil.GetDicValueByKey(dict, "CLIENT_ID"),
                            BuyUnit = CommonUtil.GetDicValueByKey(dict, "BUY_UNIT"),
                            TgtslAmount = CommonUtil.GetDicValueByKey(dict, "TGTSL_AMOUNT"),
                            DealAmount = CommonUtil.GetDicValueByKey(dict, "DEAL_AMOUNT"),
                            TgtslPrice = CommonUtil.GetDicValueByKey(dict, "TGTSL_PRICE"),
                            RemainAmount = CommonUtil.GetDicValueByKey(dict, "REMAIN_AMOUNT"),
                            TgtslDttm = CommonUtil.GetDicValueByKey(dict, "TGTSL_DTTM"),
                            TgtslSource = EnumExtensions.ParseName<EnumTgtslSource>(CommonUtil.GetDicValueByKey(dict, "TGTSL_SOURCE")),
                            JoinSerialNo = CommonUtil.GetDicValueByKey(dict, "JOIN_SERIAL_NO"),
                            TgtslStatus = EnumExtensions.ParseName<EnumTgtslStatus>(CommonUtil.GetDicValueByKey(dict, "TGTSL_STATUS")),
                            FrozenDays = CommonUtil.GetDicValueByKey(dict, "FROZEN_DAYS"),
                            DaysType = EnumExtensions.ParseName<EnumPeriodDayType>(CommonUtil.GetDicValueByKey(dict, "DAYS_TYPE")),
                            TgtslEndDate = CommonUtil.GetDicValueByKey(dict, "TGTSL_END_DATE"),
                            OperationVisible = true,
                        };
                        RationQueryCollection.Add(model);
                    });
                });
            }
            else
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    FXMessageManager.Instance().Show(dataset.ErrorInfo, CoreResource.GetString("MessageBoxCaption"), MessageBoxButton.OK, MessageBoxImage.Error);
                });
            }
        }
        #endregion

        #region 工具
        /// <summary>
        /// 配售方式
        /// </summary>
        /// <param name="offerStatus"></param>
        /// <param name="applyStatus"></param>
        /// <returns></returns>
        private string GetOperationText(string offerStatus, string applyStatus)
        {
            // An action label appears only when the offer status is USABLE and the apply status is
            // UNAPPLIED or ALLOW; every other pairing, null included, gives an empty string. The
            // string comparisons are by value.
            if (offerStatus == EnumOfferStatus.USABLE)
            {
                if (applyStatus == EnumApplyStatus.UNAPPLIED || applyStatus == EnumApplyStatus.ALLOW)
                {
                    return "配售申购";
                }
            }
            return "";
        }
        /// <summary>
        /// 配售操作是否可见
        /// </summary>
        /// <param name="offerStatus"></param>
        /// <param name="applyStatus"></param>
        /// <returns></returns>
        private Visibility GetOperationVisible(string offerStatus, string applyStatus)
        {
            // Applies the same rule as GetOperationText, expressed as a visibility. Collapsed is
            // used rather than Hidden, so a hidden action takes no layout space.
            if (offerStatus == EnumOfferStatus.USABLE)
            {
                if (applyStatus == EnumApplyStatus.UNAPPLIED || applyStatus == EnumApplyStatus.ALLOW)
                {
                    return Visibility.Visible;
                }
            }
            return Visibility.Collapsed;
        }
        private string GetOfferStatus(string offerStatus)
        {
            // Maps the four offer status codes to display labels in this order; an unknown or null
            // code gives an empty string.
            if (offerStatus == EnumOfferStatus.REVOKE)
            {
                return "撤销";
            }
            if (offerStatus == EnumOfferStatus.EXPIRED)
            {
                return "过期";
            }
            if (offerStatus == EnumOfferStatus.USABLE)
            {
                return "可操作";
            }
            if (offerStatus == EnumOfferStatus.DONE)
            {
                return "结束";
            }
            return "";
        }
        private string GetOfferType(string offerType)
        {
            // Checks the offer type against four constants in this order and returns the label of
            // the first match; an unmatched code gives an empty string.
            if (offerType == EnumOfferType.EXPIRED)
            {
                return "配股";
            }
            if (offerType == EnumOfferType.USABLE)
            {
                return "普通股红";
            }
            if (offerType == EnumOfferType.DONE)
            {
                return "分红";
            }
            if (offerType == EnumOfferType.FUND)
            {
                return "基金红";
            }
            return "";
        }
        private string GetApplyStatus(string applyStatus)
        {
            // Maps the four apply status codes to labels; anything else gives an empty string.
            if (applyStatus == EnumApplyStatus.UNAPPLIED)
            {
                return "未配售";
            }
            if (applyStatus == EnumApplyStatus.ALLOW)
            {
                return "允许配售";
            }
            if (applyStatus == EnumApplyStatus.NOALLOW)
            {
                return "符合条件但不允许配售";
            }
            if (applyStatus == EnumApplyStatus.NOT)
            {
                return "不符合条件";
            }

            return "";
        }
        private string GetSurplusOfferAmount(string total, string actual)
        {
            // Unparsable, null or empty input counts as 0, so "100" and "30" give "70", while
            // "abc" and "30" give "-30".
            int totalValue;
            if (!int.TryParse(total, out totalValue))
                totalValue = 0;
            int actualValue;
            if (!int.TryParse(actual, out actualValue))
                actualValue = 0;
            // Invariant culture keeps the digits and the minus sign independent of the user's
            // locale.
            return (totalValue - actualValue).ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
        #endregion
    }
}
