/*
 * Backs a delivery screen with two grids: a paged list of single-product positions, and a list of
 * delivery applications. Query and paging commands call CoreComm with a position cursor and
 * optional search filters. The matching Res* overrides fill the bound collections on the UI
 * thread. Apply and cancel requests first ask for confirmation through an MVVM Light DialogMessage
 * sent under the UniqueId token, and run only on OK or Yes. A successful apply or cancel clears
 * the entered codes, reloads the position list by either the all-products path or the search path,
 * and sends a result dialog.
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
using Ralrorio.Client.Core;
using Ralrorio.Client.ViewModel.Base;
using Ralrorio.Client.ViewModel.Model;
using Ralrorio.Expression;
using Ralrorio.Expression.Controls;

namespace Ralrorio.Client.ViewModel
{
    public class DeliveryViewModel : CommonViewModel
    {
        /// <summary>
        /// Page size sent with every position query. The response handler also compares the
        /// returned row count against it to decide whether another page may be requested.
        /// </summary>
        private readonly int limitNum = 100;

        /// <summary>
        /// Position rows in server order. The paging methods read the last row's PositionStr from
        /// this collection as the cursor, so it must only be cleared or appended to.
        /// </summary>
        private ObservableCollection<DeliveryModel> _deliveryItemCollection;
        /// <summary>
        /// Delivery application rows. Each successful ResSpQueryDeliveryApply clears and rebuilds
        /// this whole collection, so it is never paged.
        /// </summary>
        private ObservableCollection<DeliveryApplyModel> _deliveryApplyItemCollection;

        public ObservableCollection<DeliveryModel> DeliveryItemCollection
        {
            get { return _deliveryItemCollection; }
            set { _deliveryItemCollection = value; }
        }

        public ObservableCollection<DeliveryApplyModel> DeliveryApplyItemCollection
        {
            get { return _deliveryApplyItemCollection; }
            set { _deliveryApplyItemCollection = value; }
        }

        /// <summary>
        /// Reads straight through the collection indexer, so an index outside 0..Count-1 throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public DeliveryModel GetModel(int index)
        {
            return DeliveryItemCollection[index];
        }

        private string _stockCode;

        /// <summary>
        /// 股东代码
        /// </summary>
        public string StockCode
        {
            get { return _stockCode; }
            set
            {
                _stockCode = value;
                this.RaisePropertyChanged(ViewModel.Base.CommonPropertyName.STOCK_CODE);
            }
        }

        private string _productCode;

        /// <summary>
        /// 产品代码
        /// </summary>
        public string ProductCode
        {
            get { return _productCode; }
            set
            {
                _productCode = value;
                this.RaisePropertyChanged(ViewModel.Base.CommonPropertyName.PRODUCT_CODE);
            }
        }

        private string _address;

        /// <summary>
        /// 地址
        /// </summary>
        public string Address
        {
            get { return _address; }
            set
            {
                _address = value;
                this.RaisePropertyChanged(ViewModel.Base.CommonPropertyName.ADDRESS_1);
            }
        }

        private string _postCode;

        /// <summary>
        /// 邮编
        /// </summary>
        public string PostCode
        {
            get { return _postCode; }
            set
            {
                _postCode = value;
                this.RaisePropertyChanged(ViewModel.Base.CommonPropertyName.POSTCODE);
            }
        }

        private string _contact;

        /// <summary>
        /// 联系人
        /// </summary>
        public string Contact
        {
            get { return _contact; }
            set
            {
                _contact = value;
                this.RaisePropertyChanged(ViewModel.Base.CommonPropertyName.CONTACT_PERSON);
            }
        }

        private string _telephone;

        /// <summary>
        /// 联系电话
        /// </summary>
        public string Telephone
        {
            get { return _telephone; }
            set
            {
                _telephone = value;
                this.RaisePropertyChanged(ViewModel.Base.CommonPropertyName.TELEPHONE2);
            }
        }

        /// <summary>
        /// Doubles as a paging latch. A next-page request only goes out while this equals
        /// MORE_BTN_NORMAL_TEXT. Sending the request switches it to MORE_BTN_ENABLE_TEXT, and only
        /// a response holding a full page switches it back.
        /// </summary>
        private string _moreBtnText;

        /// <summary>
        /// 查看更多按钮的文本
        /// </summary>
        public string MoreBtnText
        {
            get { return _moreBtnText; }
            set
            {
                _moreBtnText = value;
                this.RaisePropertyChanged(ViewModel.Base.CommonPropertyName.MORE_BTN_TEXT);
            }
        }

        /// <summary>
        /// Chooses how a successful apply or cancel reloads the position list: RefreshPageCmd when
        /// true, SearchPageCmd when false. The property raises no change notification.
        /// </summary>
        private bool _isAllProduct;  // 是否查询全部产品

        public bool IsAllProduct
        {
            get { return _isAllProduct; }
            set { _isAllProduct = value; }
        }

        private string _searchCode;

        /// <summary>
        /// 查询股东代码
        /// </summary>
        public string SearchCode
        {
            get { return _searchCode; }
            set
            {
                _searchCode = value;
                this.RaisePropertyChanged(ViewModel.Base.CommonPropertyName.SEARCH_CODE);
            }
        }

        private string _searchProductCode;

        /// <summary>
        /// 查询产品代码
        /// </summary>
        public string SearchProductCode
        {
            get { return _searchProductCode; }
            set
            {
                _searchProductCode = value;
                this.RaisePropertyChanged(ViewModel.Base.CommonPropertyName.SEARCH_PRODUCT_CODE);
            }
        }

        private string _searchProductName;

        /// <summary>
        /// 查询产品名称
        /// </summary>
        public string SearchProductName
        {
            get { return _searchProductName; }
            set
            {
                _searchProductName = value;
                this.RaisePropertyChanged(ViewModel.Base.CommonPropertyName.SEARCH_PRODUCT_NAME);
            }
        }

        /// <summary>
        /// Reset to true at the start of every position-query response, whether the query succeeded
        /// or failed.
        /// </summary>
        private bool _isEnableBtn;

        /// <summary>
        /// 按钮是否可用
        /// </summary>
        public bool IsEnableBtn
        {
            get { return _isEnableBtn; }
            set
            {
                _isEnableBtn = value;
                this.RaisePropertyChanged(ViewModel.Base.CommonPropertyName.IS_ENABLE_BTN);
            }
        }

        /// <summary>
        /// Token passed to every Messenger.Default.Send in this class. Only recipients registered
        /// under the same token receive these dialogs.
        /// </summary>
        string uniqueId;

        public string UniqueId
        {
            get { return uniqueId; }
            set { uniqueId = value; }
        }

        /// <summary>
        /// Running row number shared across pages. The first, refresh and search methods reset it
        /// to 1, and each row added by the response takes the current value and then increments it.
        /// For example, a first page of 100 rows is numbered 1 to 100, and the next page starts at
        /// 101.
        /// </summary>
        int itemIndex;

        /// <summary>
        /// Creates both collections here so the paging and response methods can use Count and Add
        /// without null checks. Starts in all-products mode with the button enabled.
        /// </summary>
        public DeliveryViewModel()
        {
            DeliveryItemCollection = new ObservableCollection<DeliveryModel>();
            DeliveryApplyItemCollection = new ObservableCollection<DeliveryApplyModel>();

            IsAllProduct = true;
            IsEnableBtn = true;
        }

        private int ItemIndex
        {
            get { return itemIndex; }
            set { itemIndex = value; }
        }
        #region ICommand
        /// <summary>
        /// Each getter returns a new RelayCommand. That lets the response handlers call
        /// RefreshPageCmd.Execute or SearchPageCmd.Execute to reuse the reload logic.
        /// </summary>
        public ICommand FirstPageCmd
        {
            get { return new RelayCommand(FirstPageMethod); }
        }

        public ICommand RefreshPageCmd
        {
            get { return new RelayCommand(RefreshPageMethod); }
        }

        public ICommand NextPageCmd
        {
            get { return new RelayCommand(NextPageMethod); }
        }

        public ICommand SearchPageCmd
        {
            get { return new RelayCommand(SearchPageMethod); }
        }

        public ICommand SearchNextPageCmd
        {
            get { return new RelayCommand(SearchNextPageMethod); }
        }
        #endregion
        #region Method
        /// <summary>
        /// 查询持仓单一产品
        /// </summary>
        private void FirstPageMethod()
        {
            // Loads the first page only while the list is empty, so running this command again on
            // a filled list sends no request.
            if (DeliveryItemCollection.Count == 0)
            {
                ItemIndex = 1;
                MoreBtnText = CommonText.MORE_BTN_NORMAL_TEXT;
                CoreComm.Instance().ReqSpQueryPositionSingleProduct(CommonText.DEFAULT_POSITION_STR, limitNum, "", "", "", "");
            }
        }

        private void RefreshPageMethod()
        {
            // Resets the numbering and paging latch and drops existing rows before asking again
            // from the default cursor. Without the Clear, the new rows would be appended after
            // stale ones and the last-row cursor would point into old data.
            ItemIndex = 1;
            MoreBtnText = CommonText.MORE_BTN_NORMAL_TEXT;
            DeliveryItemCollection.Clear();
            CoreComm.Instance().ReqSpQueryPositionSingleProduct(CommonText.DEFAULT_POSITION_STR, limitNum, "", "", "", "");
        }

        private void NextPageMethod()
        {
            if (DeliveryItemCollection.Count > 0 && MoreBtnText == CommonText.MORE_BTN_NORMAL_TEXT)
            {
                MoreBtnText = CommonText.MORE_BTN_ENABLE_TEXT;
                // The next page is keyed by the PositionStr of the last row held, which serves as
                // a cursor. Rows must therefore stay in the order the server returned them (a
                // header sort only sorts the view).
                CoreComm.Instance().ReqSpQueryPositionSingleProduct(DeliveryItemCollection[DeliveryItemCollection.Count - 1].PositionStr, limitNum, "", "", "", "");
            }
        }

        /// <summary>
        /// Same as a refresh, but passes the three search fields as filters. A later
        /// SearchNextPageMethod must send the same filters to continue this result set.
        /// </summary>
        private void SearchPageMethod()
        {
            ItemIndex = 1;
            MoreBtnText = CommonText.MORE_BTN_NORMAL_TEXT;
            DeliveryItemCollection.Clear();
            CoreComm.Instance().ReqSpQueryPositionSingleProduct(CommonText.DEFAULT_POSITION_STR, limitNum, SearchCode, SearchProductCode, SearchProductName, "");
        }

        private void SearchNextPageMethod()
        {
            // Pages a filtered result the same way as NextPageMethod, using the last row's
            // PositionStr as the cursor. If the search fields change between pages, the next page
            // is fetched under the new filters but still from the old cursor.
            if (DeliveryItemCollection.Count > 0 && MoreBtnText == CommonText.MORE_BTN_NORMAL_TEXT)
            {
                MoreBtnText = CommonText.MORE_BTN_ENABLE_TEXT;
                CoreComm.Instance().ReqSpQueryPositionSingleProduct(DeliveryItemCollection[DeliveryItemCollection.Count - 1].PositionStr, limitNum, SearchCode, SearchProductCode, SearchProductName, "");
            }
        }

        /// <summary>
        /// Asks for confirmation before submitting a delivery application built from the six
        /// entered fields. The result handler ResSpDeliveryApply reacts to the outcome.
        /// </summary>
        public void SendRequestDeliveryApply()
        {
            DialogMessage confirm = new DialogMessage(ValidateContentText.CONFIRM_DELIVERY_APPLY_TEXT, (result) =>
           {
               // Any other result, such as Cancel or a closed dialog, sends nothing.
               if (result == System.Windows.MessageBoxResult.OK || result == System.Windows.MessageBoxResult.Yes)
               {
                   CoreComm.Instance().ReqSpDeliveryApply(StockCode, ProductCode,
                       Address, PostCode,
                       Contact, Telephone, "");
               }
           })
           {
               Caption = ValidateCaptionText.DELIVERY_CAPTION_TEXT,
               Button = MessageBoxButton.OKCancel,
               Icon = MessageBoxImage.Question
           };

            Messenger.Default.Send<DialogMessage>(confirm, UniqueId);
        }

        /// <summary>
        /// The model is captured by the callback, so the request uses its StockCode and ProductCode
        /// as they are when the user confirms, not when the dialog is built.
        /// </summary>
        public void SendRequestCancelDeliveryApply(DeliveryModel model)
        {
            DialogMessage confirm = new DialogMessage(ValidateContentText.CANCEL_DELIVERY_APPLY_TEXT, (result) =>
           {
               if (result == System.Windows.MessageBoxResult.OK || result == System.Windows.MessageBoxResult.Yes)
               {
                   CoreComm.Instance().ReqSpCancelDeliveryApply(model.StockCode, model.ProductCode, "");
               }
           })
           {
               Caption = ValidateCaptionText.CANCEL_CAPTION_TEXT,
               Button = MessageBoxButton.OKCancel,
               Icon = MessageBoxImage.Question
           };
            Messenger.Default.Send<DialogMessage>(confirm, UniqueId);
        }

        /// <summary>
        /// Requests the full application list. ResSpQueryDeliveryApply rebuilds
        /// DeliveryApplyItemCollection from the reply.
        /// </summary>
        public void SendSpQueryDeliveryApply()
        {
            CoreComm.Instance().ReqSpQueryDeliveryApply("");
        }
        #endregion

        #region CoreResponse
        /// <summary>
        /// Runs on whatever thread CoreComm delivers on. Row creation and Add are marshalled to the
        /// UI dispatcher because the collection is bound to the view.
        /// </summary>
        public override void ResSpQueryPositionSingleProduct(WfDataSet dataset)
        {
            IsEnableBtn = true;
            if (dataset.ReturnCode == 0)
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    // Re-opens paging only when a full page arrived. For example, 100 rows switch
                    // the button text back to normal so another page can be fetched. If 37 rows
                    // arrive after a next-page request, the text stays at the busy value and
                    // further next-page commands do nothing.
                    if (dataset.Value.Count >= limitNum)
                    {
                        MoreBtnText = CommonText.MORE_BTN_NORMAL_TEXT;
                    }

                    // Appends rather than replaces. The first, refresh and search methods clear
                    // the list before their request, and the next-page methods rely on the append.
                    dataset.Value.ForEach((dict) =>
                    {
                        DeliveryModel model = new DeliveryModel();
                        // Post-increment: the row takes the current number and the counter moves
                        // on for the next row and the next page.
                        model.Index = ItemIndex++;
                        model.StockCode = dict[CommonCode.STOCK_CODE];
                        model.ProductCode = dict[CommonCode.PRODUCT_CODE];
                        model.ProductName = dict[CommonCode.PRODUCT_NAME];
                        model.ProductHolder = dict[CommonCode.PRODUCT_HOLDER];
                        model.Time = dict[CommonCode.QUERY_TIME];
                        model.PositionStr = dict[CommonCode.POSITION_STR];
                        // Maps the raw status code to the display text, colours and action button
                        // shown for this row.
                        SetStatus(dict[CommonCode.STATUS], model);
                        DeliveryItemCollection.Add(model);
                    });
                });
            }
            else
            {
                // On a non-zero return code, no rows are added and the paging text is left
                // unchanged. Only an error box is shown.
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    FXMessageManager.Instance().Show(dataset.ErrorInfo, CoreResource.GetString(StringResKey.ParaError), MessageBoxButton.OK, MessageBoxImage.Error, MsgDirection.None, null);
                });
            }
        }

        /// <summary>
        /// On success, clears the entered codes, reloads the position list, and refreshes the
        /// application list before sending the success dialog. On failure, only the error dialog is
        /// sent.
        /// </summary>
        public override void ResSpDeliveryApply(WfDataSet dataset)
        {
            DialogMessage dialog;
            if (dataset.ReturnCode == 0)
            {
                dialog = new DialogMessage(ValidateContentText.APPLY_DELIVERY_SUCCESS_TEXT, null)
                {
                    Caption = CoreResource.GetString(StringResKey.Hint),  // 提示
                    Button = MessageBoxButton.OK,
                    Icon = MessageBoxImage.Asterisk
                };

                StockCode = "";
                ProductCode = "";

                // The reload runs on the UI thread because the refresh and search methods clear
                // the bound collection.
                if (IsAllProduct)  // 查询全部
                {
                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        RefreshPageCmd.Execute(null);
                    });
                }
                else
                {
                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        SearchPageCmd.Execute(null);
                    });
                }

                // This refresh of the application list happens only on the apply path.
                // ResSpCancelDeliveryApply does not call it.
                SendSpQueryDeliveryApply();
            }
            else
            {
                dialog = new DialogMessage(dataset.ErrorInfo, null)
               {
                   Caption = CoreResource.GetString(StringResKey.ParaError),
                   Button = MessageBoxButton.OK,
                   Icon = MessageBoxImage.Error
               };
            }
            // Sent with the UniqueId token like the confirmation dialogs, so the same registered
            // view shows the result.
            Messenger.Default.Send<DialogMessage>(dialog, UniqueId);
        }

        public override void ResSpQueryDeliveryApply(WfDataSet dataset)
        {
            if (dataset.ReturnCode == 0)
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    DeliveryApplyItemCollection.Clear();
                    // Local numbering restarts at 1 on every reply, unlike ItemIndex for the
                    // position list.
                    int index = 1;
                    dataset.Value.ForEach((dict) =>
                    {
                        DeliveryApplyModel model = new DeliveryApplyModel();
                        model.Index = index++;
                        // Reads every field through CommonUtil.GetDicValueByKey, unlike the
                        // position response, which indexes the dictionary directly.
                        model.StockCode = CommonUtil.GetDicValueByKey(dict, CommonCode.STOCK_CODE);
                        model.StockName = CommonUtil.GetDicValueByKey(dict, CommonCode.STOCK_NAME);
                        model.ProductNo = CommonUtil.GetDicValueByKey(dict, CommonCode.PRODUCT_CODE);
                        // The raw status code is turned into validity text by GetValidStatus
                        // before it is stored.
                        model.ValidStatus = GetValidStatus(CommonUtil.GetDicValueByKey(dict, CommonCode.VALID_STATUS));
                        model.Address = CommonUtil.GetDicValueByKey(dict, CommonCode.ADDRESS);
                        model.Telephone = CommonUtil.GetDicValueByKey(dict, CommonCode.TELEPHONE);
                        model.PostCode = CommonUtil.GetDicValueByKey(dict, CommonCode.POSTCODE);
                        model.Contact = CommonUtil.GetDicValueByKey(dict, CommonCode.CONTACT);
                        model.DeliverExpfeeFrozen = CommonUtil.GetDicValueByKey(dict, CommonCode.DELIVER_EXPFEE_FROZEN);
                        model.DeliverExpfee = CommonUtil.GetDicValueByKey(dict, CommonCode.DELIVER_EXPFEE);
                        model.DeliverFee = CommonUtil.GetDicValueByKey(dict, CommonCode.DELIVER_FEE);

                        DeliveryApplyItemCollection.Add(model);
                    });
                });
            }
            else
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    FXMessageManager.Instance().Show(dataset.ErrorInfo, CoreResource.GetString(StringResKey.ParaError), MessageBoxButton.OK, MessageBoxImage.Error, MsgDirection.None, null);
                });
            }
        }

        /// <summary>
        /// Mirrors ResSpDeliveryApply: on success it clears the codes and reloads the position list
        /// by the IsAllProduct path, then sends the dialog, but it does not re-query the
        /// application list.
        /// </summary>
        public override void ResSpCancelDeliveryApply(WfDataSet dataset)
        {
            DialogMessage dialog;
            if (dataset.ReturnCode == 0)
            {
                dialog = new DialogMessage(ValidateContentText.CANCEL_DELIVERY_APPLY_SUCCESS_TEXT, null)
                {
                    Caption = CoreResource.GetString(StringResKey.Hint),  // 提示
                    Button = MessageBoxButton.OK,
                    Icon = MessageBoxImage.Asterisk
                };

                StockCode = "";
                ProductCode = "";

                if (IsAllProduct)  // 查询全部
                {
                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        RefreshPageCmd.Execute(null);
                    });
                }
                else
                {
                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        SearchPageCmd.Execute(null);
                    });
                }
            }
            else
            {
                dialog = new DialogMessage(dataset.ErrorInfo, null)
               {
                   Caption = CoreResource.GetString(StringResKey.ParaError),
                   Button = MessageBoxButton.OK,
                   Icon = MessageBoxImage.Error
               };
            }
            Messenger.Default.Send<DialogMessage>(dialog, UniqueId);
        }
        #endregion

        /// <summary>
        /// 设置状态
        /// </summary>
        /// <param name="status"></param>
        /// <param name="model"></param>
        private void SetStatus(string status, DeliveryModel model)
        {
            // The raw code is kept on the model, and the branches below set the derived display
            // fields. A code that matches none of the branches leaves State, OperationVisible,
            // OperationText and both colours at whatever a new DeliveryModel holds.
            model.Status = status;

            // A received position can be applied for, so its action button is shown with the apply
            // text.
            if (model.Status == CommonStatus.RECEIVED_STATUS)  // 已收市
            {
                model.State = CommonText.COMMON_MODE_DELIVERY_OFFLINE_STATE_TEXT;
                model.OperationVisible = Visibility.Visible;
                model.OperationText = ApplyDeliveryText.APPLY_TEXT;
                model.StateTextColor = CommonText.COMMON_STATE_GRID_TEXT;
                model.OperationColor = CommonText.COMMON_STATE_GRID_TEXT;
            }
            else if (model.Status == CommonStatus.APPLYING_STATUS)  // 申请中
            {
                // While an application is pending, the action button is hidden and OperationText
                // is not set.
                model.State = CommonText.COMMON_MODE_APPLYING_MODE_STATE_TEXT;
                model.OperationVisible = Visibility.Collapsed;
                model.StateTextColor = CommonText.COMMON_STATE_GRID_TEXT;
                model.OperationColor = CommonText.COMMON_STATE_GRID_TEXT;
            }
            else if (model.Status == CommonStatus.APPLYING_CANCEL_STATUS)  // 申请中-取消
            {
                // A cancelled-in-application row shows the apply action again, so the user can
                // re-apply.
                model.State = CommonText.COMMON_MODE_APPLYING_CANCEL_MODE_STATE_TEXT;
                model.OperationVisible = Visibility.Visible;
                model.OperationText = ApplyDeliveryText.APPLY_TEXT;
                model.StateTextColor = CommonText.COMMON_STATE_GRID_TEXT;
                model.OperationColor = CommonText.COMMON_STATE_GRID_TEXT;
            }
            else if (model.Status == CommonStatus.DELIVERY_STATUS)  // 申请成功-交割单
            {
                // This branch sets the cancel-apply text but does not set OperationVisible, so the
                // button's visibility stays at the new model's initial value.
                model.State = CommonText.COMMON_DELIVERY_ORDER_TEXT;
                model.OperationText = ApplyDeliveryText.CANCEL_APPLY_TEXT;
                model.StateTextColor = CommonText.NONE_STATE_GRID_TEXT;
                model.OperationColor = CommonText.NONE_STATE_GRID_TEXT;
            }
            else if (model.Status == CommonStatus.DELIVERY_CANCEL_STATUS)  // 已取消
            {
                model.State = CommonText.COMMON_MODE_CANCELED_MODE_STATE_TEXT;
                model.OperationVisible = Visibility.Collapsed;
                // Only this state uses FROZEN_STATE_GRID_TEXT for the state colour, while the
                // operation colour stays the common one and the button is hidden.
                model.StateTextColor = CommonText.FROZEN_STATE_GRID_TEXT;
                model.OperationColor = CommonText.COMMON_STATE_GRID_TEXT;
            }
            else if (model.Status == CommonStatus.DELIVERY_PROCESSING_STATUS)  // 交割处理中
            {
                // During delivery processing the action button is hidden.
                model.State = CommonText.COMMON_DELIVERY_PROCESSING_MODE_STATE_TEXT;
                model.OperationVisible = Visibility.Collapsed;
                model.StateTextColor = CommonText.COMMON_STATE_GRID_TEXT;
                model.OperationColor = CommonText.COMMON_STATE_GRID_TEXT;
            }
        }

        /// <summary>
        /// Maps the same status codes as SetStatus to the validity text shown in the application
        /// grid. Comparison is by string equality, so the codes must match exactly.
        /// </summary>
        private string GetValidStatus(string status)
        {
            if (status == CommonStatus.RECEIVED_STATUS)  // 已收市
            {
                return CommonText.VALID_DELIVERY_OFFLINE_STATE_TEXT;
            }
            else if (status == CommonStatus.APPLYING_STATUS)  // 申请中
            {
                return CommonText.VALID_APPLYING_STATE_TEXT;
            }
            else if (status == CommonStatus.APPLYING_CANCEL_STATUS)  // 申请中-取消
            {
                return CommonText.VALID_APPLYING_CANCEL_STATE_TEXT;
            }
            else if (status == CommonStatus.DELIVERY_STATUS)  // 申请成功-交割单
            {
                return CommonText.VALID_DELIVERY_ORDER_TEXT;
            }
            else if (status == CommonStatus.DELIVERY_CANCEL_STATUS)  // 已取消
            {
                // A cancelled delivery shows an empty validity cell, which is the same result as
                // an unrecognised code.
                return "";
            }
            else if (status == CommonStatus.DELIVERY_PROCESSING_STATUS)  // 交割处理中
            {
                return CommonText.VALID_DELIVERY_PROCESSING_STATE_TEXT;
            }

            // Fallback for any code, including null, that matches none of the checks above.
            return "";
        }
    }
}
