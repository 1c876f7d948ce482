/*
 * Backs a pick-up screen: it holds the user's position list, a pick-up form (stock, amount,
 * address and contact fields) and the list of existing pick-up applications, and turns user
 * actions into requests on CoreComm.Instance(). Results come back as WfDataSet objects to the
 * overriding Res* handlers, which check ReturnCode and then rebuild the bound
 * ObservableCollections or fill form fields on the UI thread through DispatcherHelper. Submitting
 * or cancelling an application first sends a confirmation DialogMessage through the MvvmLight
 * Messenger keyed by UniqueId, and the request goes out only on an OK or Yes answer. A successful
 * submit or cancel reissues the application query so the list shows the change.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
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

namespace Ralrorio.Client.ViewModel
{
    /// <summary>
    /// View model whose bindable properties raise change notifications by name, so each string
    /// passed to RaisePropertyChanged must match its property name exactly or the view will not
    /// refresh.
    /// </summary>
    public class PickUpViewModel : CommonViewModel
    {
        #region 属性、变量

        private string _address;
        private string _contact;
        private string _pickUpAmount;
        private bool _isEnableBtn;
        private string _moreBtnText;
        private string _postCode;
        private string _productCode;
        private string _searchCode;
        private string _searchProductCode;
        private string _searchProductName;
        private string _stockCode;
        private string _stockName;
        private string _telephone;
        private string _csDtlId;
        /// <summary>
        /// Fixed at 30 in the constructor and passed unchanged as the count argument of every
        /// ReqQueryGoodsInfoNoStandard call made by the paging and search actions.
        /// </summary>
        private readonly int limitNum;
        private string _remark;
        private string _uniqueId;
        /// <summary>
        /// Rows bound to the position grid; cleared and refilled by ResPositionDetail and cleared
        /// by the refresh and search actions.
        /// </summary>
        private ObservableCollection<PositionDetailModel> _positionDetailCollection;
        /// <summary>
        /// Rows bound to the pick-up application grid; cleared and refilled by ResPickUpApplyQuery.
        /// </summary>
        private ObservableCollection<PickUpApplyQueryModel> _pickUpApplyQueryCollection;
        private bool _isAllProduct;
        /// <summary>
        /// Reset to 1 by the first-page, refresh and search actions before each goods query.
        /// </summary>
        private int _itemIndex;

        public PickUpViewModel()
        {
            limitNum = 30;
            // Both collections are created here and never null afterwards, so the handlers can
            // call Clear and Add on them without checks.
            _positionDetailCollection = new ObservableCollection<PositionDetailModel>();
            _pickUpApplyQueryCollection = new ObservableCollection<PickUpApplyQueryModel>();

            // The form starts with IsAllProduct true and its button enabled.
            IsAllProduct = true;
            IsEnableBtn = true;
        }

        public string StockCode
        {
            get { return _stockCode; }
            set
            {
                _stockCode = value;
                RaisePropertyChanged("StockCode");
            }
        }

        public string StockName
        {
            get { return _stockName; }
            set
            {
                _stockName = value;
                RaisePropertyChanged("StockName");
            }
        }

        public string ProductCode
        {
            get { return _productCode; }
            set
            {
                _productCode = value;
                RaisePropertyChanged("ProductCode");
            }
        }

        public string PickUpAmount
        {
            get { return _pickUpAmount; }
            set
            {
                _pickUpAmount = value;
                RaisePropertyChanged("PickUpAmount");
            }
        }

        public string Address
        {
            get { return _address; }
            set
            {
                _address = value;
                RaisePropertyChanged("Address");
            }
        }

        public string PostCode
        {
            get { return _postCode; }
            set
            {
                _postCode = value;
                RaisePropertyChanged("PostCode");
            }
        }

        public string Contact
        {
            get { return _contact; }
            set
            {
                _contact = value;
                RaisePropertyChanged("Contact");
            }
        }

        public string Telephone
        {
            get { return _telephone; }
            set
            {
                _telephone = value;
                RaisePropertyChanged("Telephone");
            }
        }

        public string CsDtlId
        {
            get { return _csDtlId; }
            set
            {
                _csDtlId = value;
                RaisePropertyChanged("CsDtlId");
            }
        }

        public string Remark
        {
            get { return _remark; }
            set
            {
                _remark = value;
                RaisePropertyChanged("Remark");
            }
        }

        /// <summary>
        /// Token used for every Messenger.Default.Send in this class, so only recipients registered
        /// with the same token get the dialogs; it raises no change notification and must be set
        /// before any dialog is sent.
        /// </summary>
        public string UniqueId
        {
            get { return _uniqueId; }
            set { _uniqueId = value; }
        }

        /// <summary>
        /// The setter raises no change notification, so a view bound to the old instance keeps
        /// showing it; code should change the contents rather than assign a new collection.
        /// </summary>
        public ObservableCollection<PositionDetailModel> PositionDetailCollection
        {
            get { return _positionDetailCollection; }
            set { _positionDetailCollection = value; }
        }

        /// <summary>
        /// Same as PositionDetailCollection: replacing the instance is not announced to bindings.
        /// </summary>
        public ObservableCollection<PickUpApplyQueryModel> PickUpApplyQueryCollection
        {
            get { return _pickUpApplyQueryCollection; }
            set { _pickUpApplyQueryCollection = value; }
        }

        /// <summary>
        /// Holds either "更多" (More) or "收起" (Collapse); the next-page actions compare against the
        /// exact "更多" text, so the two strings must stay identical here and there.
        /// </summary>
        public string MoreBtnText
        {
            get { return _moreBtnText; }
            set
            {
                _moreBtnText = value;
                RaisePropertyChanged("MoreBtnText");
            }
        }

        /// <summary>
        /// Raises no change notification, unlike most of the other properties.
        /// </summary>
        public bool IsAllProduct
        {
            get { return _isAllProduct; }
            set { _isAllProduct = value; }
        }

        public string SearchCode
        {
            get { return _searchCode; }
            set
            {
                _searchCode = value;
                RaisePropertyChanged("SearchCode");
            }
        }

        public string SearchProductCode
        {
            get { return _searchProductCode; }
            set
            {
                _searchProductCode = value;
                RaisePropertyChanged("SearchProductCode");
            }
        }

        public string SearchProductName
        {
            get { return _searchProductName; }
            set
            {
                _searchProductName = value;
                RaisePropertyChanged("SearchProductName");
            }
        }

        public bool IsEnableBtn
        {
            get { return _isEnableBtn; }
            set
            {
                _isEnableBtn = value;
                RaisePropertyChanged("IsEnableBtn");
            }
        }

        /// <summary>
        /// Private and only written by the query actions.
        /// </summary>
        private int ItemIndex
        {
            get { return _itemIndex; }
            set { _itemIndex = value; }
        }

        public DeliveryNsModel GetModel(int index)
        {
            return null;
        }

        #endregion

        #region 查询命令

        /// <summary>
        /// 首页命令
        /// </summary>
        public ICommand FirstPageCmd
        {
            // Each read of the property builds a new RelayCommand, so a binding gets a fresh
            // instance every time it reads it; none of these commands has a CanExecute check.
            get { return new RelayCommand(FirstPageAction); }
        }

        /// <summary>
        /// 刷新命令
        /// </summary>
        public ICommand RefreshPageCmd
        {
            get { return new RelayCommand(RefreshPageAction); }
        }

        /// <summary>
        /// 下页命令
        /// </summary>
        public ICommand NextPageCmd
        {
            get { return new RelayCommand(NextPageAction); }
        }

        /// <summary>
        /// 查询命令
        /// </summary>
        public ICommand SearchPageCmd
        {
            get { return new RelayCommand(SearchPageAction); }
        }

        /// <summary>
        /// 查询下页命令
        /// </summary>
        public ICommand SearchNextPageCmd
        {
            get { return new RelayCommand(SearchNextPageAction); }
        }

        #endregion

        #region 请求方法

        /// <summary>
        /// 请求查询持仓
        /// </summary>
        public void RequestPositionDetail()
        {
            // Sends an empty argument and returns nothing; the position list changes only when
            // ResPositionDetail runs with a result set.
            CoreComm.Instance()
                    .ReqPositionDetail("");
        }

        /// <summary>
        /// 请求提货申请
        /// </summary>
        public void RequestPickUpApply()
        {
            // The callback passed to the dialog sends the actual request, so nothing is submitted
            // until the user answers the dialog.
            var dlg = new DialogMessage("确定要发起提货吗？"
                                        , (result) => { OnPickUpApplyMsgResult(result); })
                      {
                          Caption = "提示",
                          Button = MessageBoxButton.OKCancel,
                          Icon = MessageBoxImage.Question
                      };
            // The dialog is only published here; showing it depends on a recipient registered for
            // DialogMessage with this UniqueId token.
            Messenger.Default.Send(dlg, UniqueId);
        }

        /// <summary>
        /// 请求查询提货申请
        /// </summary>
        public void RequestPickUpApplyQuery()
        {
            // Both arguments are empty strings; ResPickUpApply and ResPickUpApplyCancel call this
            // after a success so the application list is reloaded.
            CoreComm.Instance()
                    .ReqPickUpApplyQuery("", "");
        }

        /// <summary>
        /// 请求提货申请撤单
        /// </summary>
        public void RequestPickUpApplyCancel(string takeApplyId)
        {
            // takeApplyId is captured by the lambda, so the cancel request uses the id passed in
            // even though it is sent later, when the user answers.
            var dlg = new DialogMessage("确定要提货申请撤单吗？"
                                        , (result) =>
                                          {
                                              // OK and Yes both count as confirmation, so the
                                              // check still works if the button set is changed to
                                              // YesNo; Cancel, No or closing the dialog sends
                                              // nothing.
                                              if (result == MessageBoxResult.OK || result == MessageBoxResult.Yes)
                                              {
                                                  CoreComm.Instance()
                                                          .ReqPickUpApplyCancel(takeApplyId, "");
                                              }
                                          })
                      {
                          Caption = "提示",
                          Button = MessageBoxButton.OKCancel,
                          Icon = MessageBoxImage.Question
                      };
            Messenger.Default.Send(dlg, UniqueId);
        }

        #endregion

        #region 响应方法

        public override void ResQueryUserInfo(WfDataSet dataset)
        {
            // The base handling runs first; the form fields below are only filled when ReturnCode
            // is 0, and there is no error message here for other codes.
            base.ResQueryUserInfo(dataset);

            if (dataset.ReturnCode == 0)
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                                                      {
                                                          // Only the first row is read; when Value is null or
                                                          // empty the contact fields keep their previous
                                                          // values instead of being cleared.
                                                          if (dataset.Value != null && dataset.Value.Count > 0)
                                                          {
                                                              // These four values prefill the delivery form, so
                                                              // OnPickUpApplyMsgResult later sends whatever came
                                                              // from the user info unless the user edits it.
                                                              Contact = CommonUtil.GetDicValueByKey(dataset.Value[0], "CONTACTS");
                                                              Telephone = CommonUtil.GetDicValueByKey(dataset.Value[0], "TELEPHONE");
                                                              PostCode = CommonUtil.GetDicValueByKey(dataset.Value[0], "POSTCODE");
                                                              Address = CommonUtil.GetDicValueByKey(dataset.Value[0], "ADDRESS");
                                                          }
                                                      });
            }
        }

        public override void ResPositionDetail(WfDataSet dataset)
        {
            if (dataset.ReturnCode == 0)
            {
                // The collection is bound to the view, so it is cleared and filled inside
                // CheckBeginInvokeOnUI, which runs the action on the UI thread.
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                                                      {
                                                          // Clearing first makes each response replace the
                                                          // list rather than append to it, so repeated queries
                                                          // do not duplicate rows.
                                                          PositionDetailCollection.Clear();
                                                          // The counter is captured by the lambda and
                                                          // incremented once per row, so three rows get Index
                                                          // 1, 2 and 3 in the order the result set lists them.
                                                          int index = 1;
                                                          dataset.Value.ForEach(dict =>
                                                                                {
                                                                                    // Every position row gets OperationVisible true,
                                                                                    // unlike application rows, where it depends on the
                                                                                    // status.
                                                                                    var model = new PositionDetailModel
                                                                                                {
                                                                                                    Index = index++,
                                                                                                    CsDtlId = CommonUtil.GetDicValueByKey(dict, "CS_DTL_ID"),
                                                                                                    StockCode = CommonUtil.GetDicValueByKey(dict, "STOCK_CODE"),
                                                                                                    StockName = CommonUtil.GetDicValueByKey(dict, "STOCK_NAME"),
                                                                                                    BusinessPrice = CommonUtil.GetDicValueByKey(dict, "BUSINESS_PRICE"),
                                                                                                    BusinessAmount = CommonUtil.GetDicValueByKey(dict, "BUSINESS_AMOUNT"),
                                                                                                    BeginAmount = CommonUtil.GetDicValueByKey(dict, "BEGIN_AMOUNT"),
                                                                                                    CurrentAmount = CommonUtil.GetDicValueByKey(dict, "CURRENT_AMOUNT"),
                                                                                                    EnableAmount = CommonUtil.GetDicValueByKey(dict, "ENABLE_AMOUNT"),
                                                                                                    FetchAmount = CommonUtil.GetDicValueByKey(dict, "FETCH_AMOUNT"),
                                                                                                    FrozenAmount = CommonUtil.GetDicValueByKey(dict, "FROZEN_AMOUNT"),
                                                                                                    LastPrice = CommonUtil.GetDicValueByKey(dict, "LAST_PRICE"),
                                                                                                    MarketValue = CommonUtil.GetDicValueByKey(dict, "MARKET_VALUE"),
                                                                                                    IncomeBalance = CommonUtil.GetDicValueByKey(dict, "INCOME_BALANCE"),
                                                                                                    BusinessDttm = CommonUtil.GetDicValueByKey(dict, "BUSINESS_DTTM"),
                                                                                                    BusinessFlag = CommonUtil.GetDicValueByKey(dict, "BUSINESS_FLAG"),
                                                                                                    OperationVisible = true
                                                                                                };
                                                                                    PositionDetailCollection.Add(model);
                                                                                });
                                                      });
            }
            else
            {
                // On a non-zero ReturnCode the existing list is left untouched and only the
                // server's ErrorInfo is shown.
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                                                      {
                                                          FXMessageManager.Instance()
                                                                          .Show(dataset.ErrorInfo, CoreResource.GetString("mb_Error"), MessageBoxButton.OK, MessageBoxImage.Error, MsgDirection.None, null);
                                                      });
            }
        }

        public override void ResPickUpApply(WfDataSet dataset)
        {
            // One dialog variable is filled by either branch so that a single Send at the end
            // reports both outcomes.
            DialogMessage dlg;
            if (dataset.ReturnCode == 0)
            {
                dlg = new DialogMessage("提货申请成功", null)
                      {
                          Caption = CoreResource.GetString("mb_Title"),
                          Button = MessageBoxButton.OK,
                          Icon = MessageBoxImage.Information
                      };
                // After success the stock, amount and position id are cleared so the same pick-up
                // is not resubmitted, while address and contact fields are kept for the next
                // application.
                StockCode = string.Empty;
                PickUpAmount = string.Empty;
                CsDtlId = string.Empty;

                // Reloads the application list so the new application appears; its rows are
                // replaced when ResPickUpApplyQuery runs.
                RequestPickUpApplyQuery();
            }
            else
            {
                dlg = new DialogMessage(dataset.ErrorInfo, null)
                      {
                          Caption = CoreResource.GetString("mb_Error"),
                          Button = MessageBoxButton.OK,
                          Icon = MessageBoxImage.Error
                      };
            }
            // Unlike the list handlers, this sends the dialog and sets the properties without
            // going through DispatcherHelper.
            Messenger.Default.Send(dlg, UniqueId);
        }


        public override void ResPickUpApplyQuery(WfDataSet dataset)
        {
            if (dataset.ReturnCode == 0)
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                                                      {
                                                          // Same clear-then-refill pattern as the position
                                                          // list, so each query result fully replaces the
                                                          // application rows.
                                                          PickUpApplyQueryCollection.Clear();
                                                          int index = 1;
                                                          dataset.Value.ForEach(dict =>
                                                                                {
                                                                                    // TakeWay and TakeStatus are converted from raw
                                                                                    // strings with ParseName, while OperationVisible
                                                                                    // compares the raw TAKE_STATUS string with the value
                                                                                    // GetValue gives for ApplyPendding, so only pending
                                                                                    // applications show the cancel operation.
                                                                                    var model = new PickUpApplyQueryModel
                                                                                                {
                                                                                                    Index = index++,
                                                                                                    TakeApplyId = CommonUtil.GetDicValueByKey(dict, "TAKE_APPLY_ID"),
                                                                                                    InitDate = CommonUtil.GetDicValueByKey(dict, "INIT_DATE"),
                                                                                                    StockCode = CommonUtil.GetDicValueByKey(dict, "STOCK_CODE"),
                                                                                                    StockName = CommonUtil.GetDicValueByKey(dict, "STOCK_NAME"),
                                                                                                    ClientId = CommonUtil.GetDicValueByKey(dict, "CLIENT_ID"),
                                                                                                    TakeWay = CommonUtil.GetDicValueByKey(dict, "TAKE_WAY").ParseName<EnumPickUpWay>(),
                                                                                                    Contacts = CommonUtil.GetDicValueByKey(dict, "CONTACTS"),
                                                                                                    ContactsMobile = CommonUtil.GetDicValueByKey(dict, "CONTACTS_MOBILE"),
                                                                                                    ContactsAddress = CommonUtil.GetDicValueByKey(dict, "CONTACTS_ADDRESS"),
                                                                                                    ContactsZipcode = CommonUtil.GetDicValueByKey(dict, "CONTACTS_ZIPCODE"),
                                                                                                    TakeAmount = CommonUtil.GetDicValueByKey(dict, "TAKE_AMOUNT"),
                                                                                                    TakeFare0 = CommonUtil.GetDicValueByKey(dict, "TAKE_FARE0"),
                                                                                                    TakeExpCost = CommonUtil.GetDicValueByKey(dict, "TAKE_EXP_COST"),
                                                                                                    TakeStatus = CommonUtil.GetDicValueByKey(dict, "TAKE_STATUS").ParseName<EnumPickUpStatus>(),
                                                                                                    ApplyDttm = CommonUtil.GetDicValueByKey(dict, "APPLY_DTTM"),
                                                                                                    Remark = CommonUtil.GetDicValueByKey(dict, "REMARK"),
                                                                                                    OperationVisible = EnumPickUpStatus.ApplyPendding.GetValue().Equals(CommonUtil.GetDicValueByKey(dict, "TAKE_STATUS"))
                                                                                                };
                                                                                    PickUpApplyQueryCollection.Add(model);
                                                                                });
                                                      });
            }
            else
            {
                // A failed query shows ErrorInfo and leaves the previous application rows in
                // place.
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                                                      {
                                                          FXMessageManager.Instance()
                                                                          .Show(dataset.ErrorInfo, CoreResource.GetString("mb_Error"), MessageBoxButton.OK, MessageBoxImage.Error, MsgDirection.None, null);
                                                      });
            }
        }

        public override void ResPickUpApplyCancel(WfDataSet dataset)
        {
            // Mirrors ResPickUpApply: one dialog for either outcome, sent once at the end with the
            // UniqueId token.
            DialogMessage dlg;
            if (dataset.ReturnCode == 0)
            {
                dlg = new DialogMessage("提货撤单申请成功", null)
                      {
                          Caption = CoreResource.GetString("mb_Title"),
                          Button = MessageBoxButton.OK,
                          Icon = MessageBoxImage.Information
                      };
                // A successful cancel changes an application's status, so the list is reloaded to
                // update its status and hide its cancel operation.
                RequestPickUpApplyQuery();
            }
            else
            {
                dlg = new DialogMessage(dataset.ErrorInfo, null)
                      {
                          Caption = CoreResource.GetString("mb_Error"),
                          Button = MessageBoxButton.OK,
                          Icon = MessageBoxImage.Error
                      };
            }
            Messenger.Default.Send(dlg, UniqueId);
        }

        #endregion

        #region 工具方法


        /// <summary>
        /// 转换订单状态的显示为界面显示中文文本
        /// </summary>
        private string GetValidStatus(string status)
        {
            // Maps a one-character status code to display text as written here: "1", "2", "4", "0"
            // and "3" each have their own text, while "A", null and any other code all give an
            // empty string.
            if (status == "1")
            {
                return "待开市";
            }
            else if (status == "2")
            {
                return "未成交";
            }
            else if (status == "4")
            {
                return "已成交";
            }
            else if (status == "0")
            {
                return "撤单";
            }
            else if (status == "A")
            {
                return "";
            }
            else if (status == "3")
            {
                return "部成";
            }
            return "";
        }

        /// <summary>
        /// 设置操作内容的显示
        /// </summary>
        private Visibility GetOperationStatus(string status)
        {
            // Only status "1" makes the operation visible; null and every other value collapse it.
            if (status == "1")
            {
                return Visibility.Visible;
            }
            else
            {
                return Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 设置相关属性
        /// </summary>
        private void SetStatus(string status, DeliveryNsModel model)
        {
            // Status is stored first and every branch then tests model.Status, so the branch
            // follows the argument; an unmatched code stores the status and leaves every other
            // display property as it was.
            model.Status = status;
            if (model.Status == "1")
            {
                model.State = "已申报";
                model.OperationVisible = Visibility.Visible;
                model.OperationText = "撤委";
                model.StateTextColor = "#313131";
                model.OperationColor = "#313131";
            }
            else if (model.Status == "2")
            {
                model.State = "已成交";
                model.OperationVisible = Visibility.Collapsed;
                model.StateTextColor = "#313131";
                model.OperationColor = "#313131";
            }
            else if (model.Status == "4")
            {
                model.State = "部成";
                model.OperationVisible = Visibility.Visible;
                model.OperationText = "撤委";
                model.StateTextColor = "#313131";
                model.OperationColor = "#313131";
            }
            else if (model.Status == "0")
            {
                // This branch does not set OperationVisible, so the model keeps whatever
                // visibility it already had while its text changes to "修改".
                model.State = "待开市";
                model.OperationText = "修改";
                model.StateTextColor = "#0C6CDC";
                model.OperationColor = "#0C6CDC";
            }
            else if (model.Status == "A")
            {
                // Here StateTextColor differs from OperationColor, while most other branches give
                // both the same value.
                model.State = "已撤单";
                model.OperationVisible = Visibility.Collapsed;
                model.StateTextColor = "#A1A1A1";
                model.OperationColor = "#313131";
            }
            else if (model.Status == "3")
            {
                model.State = "拒绝";
                model.OperationVisible = Visibility.Collapsed;
                model.StateTextColor = "#313131";
                model.OperationColor = "#313131";
            }
        }

        #region 查询操作方法

        private void FirstPageAction()
        {
            // Sends the query only while the position list is empty, so the first load runs once
            // and later calls change nothing while rows exist.
            if (PositionDetailCollection.Count == 0)
            {
                ItemIndex = 1;
                MoreBtnText = "更多";
                CoreComm.Instance()
                        .ReqQueryGoodsInfoNoStandard("J0", limitNum, "", "", "", "");
            }
        }

        private void RefreshPageAction()
        {
            ItemIndex = 1;
            MoreBtnText = "更多";
            // Unlike FirstPageAction, this clears the list and always requests again, with empty
            // filter arguments.
            PositionDetailCollection.Clear();
            CoreComm.Instance()
                    .ReqQueryGoodsInfoNoStandard("J0", limitNum, "", "", "", "");
        }

        private void NextPageAction()
        {
            // Sends no request: with rows present it only switches the button text from "更多" to
            // "收起", and once it reads "收起" further calls do nothing.
            if (PositionDetailCollection.Count > 0)
            {
                if (MoreBtnText == "更多")
                {
                    MoreBtnText = "收起";
                }
            }
        }

        private void SearchPageAction()
        {
            // Same reset as a refresh, but the current search fields are passed as the filter
            // arguments, so empty or null fields are sent as they are.
            ItemIndex = 1;
            MoreBtnText = "更多";
            PositionDetailCollection.Clear();
            CoreComm.Instance()
                    .ReqQueryGoodsInfoNoStandard("J0", limitNum, SearchCode, SearchProductCode, SearchProductName, "");
        }

        private void SearchNextPageAction()
        {
            // Behaves exactly like NextPageAction: a text toggle on a non-empty list, with no new
            // query.
            if (PositionDetailCollection.Count > 0)
            {
                if (MoreBtnText == "更多")
                {
                    MoreBtnText = "收起";
                }
            }
        }

        #endregion

        #region 响应回调

        private void OnPickUpApplyMsgResult(MessageBoxResult result)
        {
            // OK and Yes both confirm; any other answer leaves the form as it is and sends
            // nothing.
            if (result == MessageBoxResult.OK || result == MessageBoxResult.Yes)
            {
                // The request takes the form properties as they are when the user confirms, not
                // when the dialog was opened, and the pick-up way is always EnumPickUpWay.Post.
                CoreComm.Instance()
                        .ReqPickUpApply(StockCode, EnumPickUpWay.Post.GetValue(), PickUpAmount, CsDtlId, Address, PostCode, Contact, Telephone, Remark, "");
            }
        }

        #endregion

        #endregion
    }

}
