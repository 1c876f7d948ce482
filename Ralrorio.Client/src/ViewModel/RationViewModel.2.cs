/*
 * Drives a 配股 view: it loads the records the account can take up and asks for confirmation before
 * sending a take-up request. RequestRationQuery, and RequestRationBuy once confirmed, send
 * requests through CoreComm. Their results come back through the ResRationQuery and ResRationBuy
 * overrides, which touch the UI only through the dispatcher. A successful buy triggers a new
 * query, so RationQueryCollection is reloaded after each one. The confirmation dialog travels on
 * the messenger under UniqueId, so that value must be set to the token the owning view listens on
 * before a buy is requested.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using Ralrorio.Base.Common;
using Ralrorio.Base.Core;
using Ralrorio.Base.Util;
using Ralrorio.Client.Common;
using Ralrorio.Client.Core;
using Ralrorio.Client.ViewModel.Base;
using Ralrorio.Client.ViewModel.Model;
using Ralrorio.Expression;
using Ralrorio.Expression.Controls;

using System.Windows;

namespace Ralrorio.Client.ViewModel
{
    public class RationViewModel :CommonViewModel
    {
        public RationViewModel()
        {
            // The collection is created once here; ResRationQuery clears and refills this same
            // instance rather than replacing it.
            RationQueryCollection = new ObservableCollection<RationQueryModel>();
        }

        public ObservableCollection<RationQueryModel> RationQueryCollection { get; set; }

        /// <summary>
        /// Used as the messenger token for the confirmation dialog; only a recipient registered for
        /// DialogMessage with the same token receives it.
        /// </summary>
        public string UniqueId { get; set; }

        /// <summary>
        /// 请求配股可申购数量
        /// </summary>
        public void RequestRationQuery(string senderId = "")
        {
            // The rows for this request arrive later in ResRationQuery, which rebuilds the list.
            CoreComm.Instance().ReqRationQuery(null);
        }

        /// <summary>
        /// 请求配股
        /// </summary>
        public void RequestRationBuy(string stockCode, string stockName, string rationNo, string buyAmount)
        {
            // The prompt joins code, name, ration number and amount with spaces. For example,
            // 600000, X, 700001 and 1000 give 确认要 承配 600000 X 700001 1000 股吗？. The request itself
            // is sent only from the callback.
            DialogMessage dialogMessage = new DialogMessage("确认要" + " 承配 " + stockCode + " " + stockName + " " + rationNo + " " + buyAmount + " 股吗？",
                result =>
                {
                    // Only OK or Yes sends the buy; Cancel or any other result leaves nothing
                    // sent, and the dialog offers only OK and Cancel.
                    if (result == MessageBoxResult.OK || result == MessageBoxResult.Yes)
                    {
                        CoreComm.Instance().ReqRationBuy(rationNo, buyAmount);
                    }
                })
            { Caption = "配股承配", Button = MessageBoxButton.OKCancel, Icon = MessageBoxImage.Question };
            // Nothing is sent to the server here; the buy waits on the user's answer in the
            // callback above.
            Messenger.Default.Send(dialogMessage, UniqueId);
        }

        /// <summary>
        /// 接收配售
        /// </summary>
        public override void ResRationBuy(WfDataSet dataset)
        {
            // Both branches show their message through the dispatcher, so the message box always
            // opens on the UI thread.
            if (dataset.ReturnCode == 0)
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    FXMessageManager.Instance().Show("配售成功", "提示", MessageBoxButton.OK);
                    // After the success message is shown, the list is requested again so that its
                    // amounts follow the completed buy.
                    RequestRationQuery();
                });
            }
            else
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    FXMessageManager.Instance().Show(dataset.ErrorInfo, CoreResource.GetString("BtnError"), MessageBoxButton.OK, MessageBoxImage.Error);
                });
            }
        }

        public override void ResRationQuery(WfDataSet dataset)
        {
            if (dataset.ReturnCode == 0)
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                                                          {
                                                              // Clearing first makes the list show exactly the
                                                              // returned rows, with no rows left from an earlier
                                                              // query.
                                                              RationQueryCollection.Clear();
                                                              // Index starts at 1 and is post-incremented once per
                                                              // row, so three rows get 1, 2 and 3.
                                                              int index = 1;
                                                              dataset.Value.ForEach(dict =>
                                                                                        {
                                                                                            // Each response field fills the model property of
                                                                                            // the same name, such as TGTSL_AMOUNT to
                                                                                            // TgtslAmount and TGTSL_END_DATE to TgtslEndDate;
                                                                                            // change these pairs together with the model and
                                                                                            // view.
                                                                                            RationQueryModel model = new RationQueryModel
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
                                                                                                    TgtslSource = CommonUtil.GetDicValueByKey(dict, "TGTSL_SOURCE").ParseName<EnumTgtslSource>(),
                                                                                                    JoinSerialNo = CommonUtil.GetDicValueByKey(dict, "JOIN_SERIAL_NO"),
                                                                                                    TgtslStatus = CommonUtil.GetDicValueByKey(dict, "TGTSL_STATUS").ParseName<EnumTgtslStatus>(),
                                                                                                    FrozenDays = CommonUtil.GetDicValueByKey(dict, "FROZEN_DAYS"),
                                                                                                    DaysType = CommonUtil.GetDicValueByKey(dict, "DAYS_TYPE").ParseName<EnumPeriodDayType>(),
                                                                                                    TgtslEndDate = CommonUtil.GetDicValueByKey(dict, "TGTSL_END_DATE"),
                                                                                                    OperationVisible = true
                                                                                                };
                                                                                            RationQueryCollection.Add(model);
                                                                                        });
                                                          });
            }
            else
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    // On failure the current rows stay as they are, and the error text shows in an
                    // error box titled with the BtnError resource string.
                    FXMessageManager.Instance().Show(dataset.ErrorInfo, CoreResource.GetString("BtnError"), MessageBoxButton.OK, MessageBoxImage.Error);
                });
            }
        }
        /// <summary>
        /// Returns 去申购 only when offerStatus is 1 and applyStatus is 0 or 3; any other pair, null
        /// included, gives an empty string.
        /// </summary>
        private string GetOperationText(string offerStatus,string applyStatus)
        {
            if (offerStatus == "1")
            {
               
                if (applyStatus == "0" || applyStatus== "3")
                {
                    return "去申购";
                }
            }
            return "";
        }

        /// <summary>
        /// Uses the same condition as GetOperationText, so the operation is visible exactly when
        /// that text is non-empty; change the two together.
        /// </summary>
        private Visibility GetOperationVisible(string offerStatus,string applyStatus)
        {
            if (offerStatus == "1")
            {
                if (applyStatus == "0" || applyStatus == "3")
                {
                    return Visibility.Visible;
                }
            }
            return Visibility.Collapsed;
        }

        /// <summary>
        /// Maps offer status codes 0, 1, 2 and 3 to display text; any other code, null included,
        /// gives an empty string. Code 1 is the one that GetOperationText and GetOperationVisible
        /// require.
        /// </summary>
        private string GetOfferStatus(string offerStatus)
        {
            if (offerStatus == "0")
            {
                return "等待发行";
            }
            if (offerStatus == "3")
            {
                return "增发中";
            }
            if (offerStatus == "1")
            {
                return "发行中";
            }
            if (offerStatus == "2")
            {
                return "发行完";
            }
            return "";
        }

        /// <summary>
        /// Maps offer type codes 1 to 4 to display names; any unknown code gives an empty string.
        /// </summary>
        private string GetOfferType(string offerType)
        {
            if (offerType == "3")
            {
                return "配股";
            }
            if (offerType == "1")
            {
                return "增发";
            }
            if (offerType == "2")
            {
                return "新股";
            }
            if (offerType == "4")
            {
                return "权证";
            }
            return "";
        }

        /// <summary>
        /// Maps apply status 0 to a dash pair, 1 to 已报, 2 to 已成 and 3 to 已撤, with an empty string
        /// for anything else. Codes 0 and 3 are the two that GetOperationText and
        /// GetOperationVisible accept.
        /// </summary>
        private string GetApplyStatus(string applyStatus)
        {
            if (applyStatus == "0")
            {
                return "--";
            }
            if (applyStatus == "3")
            {
                return "已撤";
            }
            if (applyStatus == "1")
            {
                return "已报";
            }
            if (applyStatus == "2")
            {
                return "已成";
            }
            return "";
        }

        /// <summary>
        /// Subtracts actual from total after parsing each as an int, and text that fails to parse
        /// counts as 0. So 1000 and 300 give 700, 1000 and an empty string give 1000, and an empty
        /// string and 300 give -300. The result is formatted with InvariantCulture.
        /// </summary>
        private string GetSurplusOfferAmount(string total,string actual)
        {
            int iTotal;
            if (int.TryParse(total, out iTotal) == false)
            {
                iTotal = 0;
            }
            int iActual;
            if (int.TryParse(actual, out iActual) == false)
            {
                iActual = 0;
            }
            return (iTotal - iActual).ToString(CultureInfo.InvariantCulture);
        }
    }
}
