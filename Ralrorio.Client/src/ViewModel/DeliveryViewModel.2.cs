/*
 * Loads delivery positions and delivery-apply records for a trading client, page by page, and
 * turns user actions into server requests through CoreComm. The commands send position queries,
 * either unfiltered or filtered by the search fields, and ask for the next page by passing the
 * last loaded row's PositionStr as a cursor. The server answers through the overridden Res*
 * methods, which fill the observable collections on the UI thread. Apply and cancel requests run
 * only after a confirmation DialogMessage is answered, and a successful response re-runs the
 * matching list query. MoreBtnText works both as the button label and as a flag that blocks paging
 * while a request is pending.
 */
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Ralrorio.Client.Core;
using Ralrorio.Client.ViewModel.Base;
using Ralrorio.Client.ViewModel.Model;
using Ralrorio.Expression;
using Ralrorio.Base.Common;
using Ralrorio.Base.Common.Comm;
using Ralrorio.Base.Common.Quote;
using Ralrorio.Base.Core;
using Ralrorio.Base.Enum;
using Ralrorio.Base.Util;
using System;
using System.Collections.ObjectModel;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using GalaSoft.MvvmLight.Threading;
using Ralrorio.Expression.Controls;

namespace Ralrorio.Client.ViewModel
{
    /// <summary>
    /// Delivery ViewModel 类
    /// 处理交割界面数据及功能导航逻辑
    /// </summary>
    public class DeliveryViewModel : CommonViewModel
    {
        /// <summary>
        /// Sets the page size to 100 rows and starts with empty collections. IsAllProduct starts
        /// true, so until it is changed a successful apply or cancel reloads through the unfiltered
        /// RefreshPageCmd.
        /// </summary>
        public DeliveryViewModel()
        {
            limitNum = 100;
            DeliveryItemCollection = new ObservableCollection<DeliveryModel>();
            DeliveryApplyItemCollection = new ObservableCollection<DeliveryApplyModel>();
            IsAllProduct = true;
            IsEnableBtn = true;
        }

        /// <summary>
        /// 交割持仓数据
        /// </summary>
        public ObservableCollection<DeliveryModel> DeliveryItemCollection
        {
            // The setter raises no change notification, so bindings keep the instance they first
            // saw; the rest of the class only uses Clear and Add on this instance.
            get { return deliveryItemCollection; }
            set { deliveryItemCollection = value; }
        }

        /// <summary>
        /// Rebuilt from scratch by each ResSpQueryDeliveryApply; its rows number from 1 on their
        /// own and do not use ItemIndex.
        /// </summary>
        public ObservableCollection<DeliveryApplyModel> DeliveryApplyItemCollection
        {
            get { return deliveryApplyItemCollection; }
            set { deliveryApplyItemCollection = value; }
        }
        /// <summary>
        /// 客户号
        /// </summary>
        public string StockCode
        {
            get { return _stockCode; }
            set { _stockCode = value; RaisePropertyChanged("StockCode"); }
        }
        /// <summary>
        /// 产品代码
        /// </summary>
        public string ProductCode
        {
            get { return _productCode; }
            set { _productCode = value; RaisePropertyChanged("ProductCode"); }
        }
        /// <summary>
        /// 交割地址
        /// </summary>
        public string Address
        {
            get { return _address; }
            set { _address = value; RaisePropertyChanged("Address"); }
        }
        /// <summary>
        /// 邮政编码
        /// </summary>
        public string PostCode
        {
            get { return _postCode; }
            set { _postCode = value; RaisePropertyChanged("PostCode"); }
        }
        /// <summary>
        /// 联系人
        /// </summary>
        public string Contact
        {
            get { return _contact; }
            set { _contact = value; RaisePropertyChanged("Contact"); }
        }
        /// <summary>
        /// 联系电话
        /// </summary>
        public string Telephone
        {
            get { return _telephone; }
            set { _telephone = value; RaisePropertyChanged("Telephone"); }
        }
        /// <summary>
        /// 更多按钮文本
        /// </summary>
        public string MoreBtnText
        {
            get { return _moreBtnText; }
            set { _moreBtnText = value; RaisePropertyChanged("MoreBtnText"); }
        }
        /// <summary>
        /// Raises no PropertyChanged. Its only role here is to pick which query the apply and
        /// cancel success handlers re-run: RefreshPageCmd when true, SearchPageCmd when false.
        /// </summary>
        public bool IsAllProduct
        {
            get { return isAllProduct; }
            set { isAllProduct = value; }
        }
        /// <summary>
        /// 查询客户号
        /// </summary>
        public string SearchCode
        {
            get { return _searchCode; }
            set { _searchCode = value; RaisePropertyChanged("SearchCode"); }
        }
        /// <summary>
        /// 查询产品代码
        /// </summary>
        public string SearchProductCode
        {
            get { return _searchProductCode; }
            set { _searchProductCode = value; RaisePropertyChanged("SearchProductCode"); }
        }
        /// <summary>
        /// 查询产品名称
        /// </summary>
        public string SearchProductName
        {
            get { return _searchProductName; }
            set { _searchProductName = value; RaisePropertyChanged("SearchProductName"); }
        }
        /// <summary>
        /// ResSpQueryPositionSingleProduct sets this back to true on every response, whether the
        /// query succeeded or failed.
        /// </summary>
        public bool IsEnableBtn
        {
            get
            {
                return _isEnableBtn;
            }
            set
            {
                _isEnableBtn = value;
                RaisePropertyChanged("IsEnableBtn");
            }
        }
        /// <summary>
        /// uniqueId
        /// </summary>
        public string UniqueId
        {
            // Used as the Messenger token for every DialogMessage sent here, so only recipients
            // registered with the same token receive these dialogs.
            get { return uniqueId; }
            set { uniqueId = value; }
        }
        /// <summary>
        /// Running 1-based row number for the position list. The first-page, refresh and search
        /// commands reset it to 1, and each row added increments it, so numbering continues across
        /// pages: after a first page of 100 rows, the next page starts at 101.
        /// </summary>
        private int ItemIndex
        {
            get
            {
                return _itemIndex;
            }
            set
            {
                _itemIndex = value;
            }
        }

        public DeliveryModel GetModel(int index)
        {
            // Indexes the collection directly, so an index outside 0..Count-1 throws
            // ArgumentOutOfRangeException.
            return DeliveryItemCollection[index];
        }

        /// <summary>
        /// 查询首页
        /// </summary>
        public ICommand FirstPageCmd
        {
            get
            {
                // Every read of the property builds a new RelayCommand, so callers get a fresh
                // instance each time.
                return new RelayCommand(() =>
                {
                    // Only loads when the list is empty, so calling the command again on a filled
                    // list adds no duplicate rows. "Page1" is the cursor value for the first page,
                    // and the empty strings leave the filters unset.
                    if (DeliveryItemCollection.Count == 0)
                    {
                        ItemIndex = 1;
                        MoreBtnText = "更多";
                        CoreComm.Instance().ReqSpQueryPositionSingleProduct("Page1", limitNum, "", "", "", "");
                    }
                });
            }
        }

        /// <summary>
        /// 刷新页面
        /// </summary>
        public ICommand RefreshPageCmd
        {
            get
            {
                return new RelayCommand(() =>
                {
                    ItemIndex = 1;
                    MoreBtnText = "更多";
                    // Clears before the request is sent, so rows from the response replace the old
                    // list instead of being appended to it.
                    DeliveryItemCollection.Clear();
                    CoreComm.Instance().ReqSpQueryPositionSingleProduct("Page1", limitNum, "", "", "", "");
                });
            }
        }

        /// <summary>
        /// 查询下一页
        /// </summary>
        public ICommand NextPageCmd
        {
            get
            {
                return new RelayCommand(() =>
                {
                    // Only runs when rows exist and the label is the idle "更多" text. Setting the
                    // busy text before the request is sent makes any further click a no-op until a
                    // full page comes back.
                    if (DeliveryItemCollection.Count > 0 && MoreBtnText == "更多")
                    {
                        MoreBtnText = "正在查询...";
                        // The last row's PositionStr is the server cursor, so the next page
                        // continues after that row.
                        CoreComm.Instance().ReqSpQueryPositionSingleProduct(DeliveryItemCollection[DeliveryItemCollection.Count - 1].PositionStr, limitNum, "", "", "", "");
                    }
                });
            }
        }

        /// <summary>
        /// 条件查询
        /// </summary>
        public ICommand SearchPageCmd
        {
            get
            {
                return new RelayCommand(() =>
                {
                    ItemIndex = 1;
                    MoreBtnText = "更多";
                    DeliveryItemCollection.Clear();
                    // Same as RefreshPageCmd, but the search fields are passed as filters;
                    // IsAllProduct is not changed here.
                    CoreComm.Instance().ReqSpQueryPositionSingleProduct("Page1", limitNum, SearchCode, SearchProductCode, SearchProductName, "");
                });
            }
        }

        /// <summary>
        /// 查询下一页
        /// </summary>
        public ICommand SearchNextPageCmd
        {
            get
            {
                return new RelayCommand(() =>
                {
                    if (DeliveryItemCollection.Count > 0 && MoreBtnText == "更多")
                    {
                        MoreBtnText = "正在查询...";
                        // The filters are read when the command runs, so editing the search fields
                        // between pages changes the filter for the pages that follow.
                        CoreComm.Instance().ReqSpQueryPositionSingleProduct(DeliveryItemCollection[DeliveryItemCollection.Count - 1].PositionStr, limitNum, SearchCode, SearchProductCode, SearchProductName, "");
                    }
                });
            }
        }
        /// <summary>
        /// Builds a confirmation dialog and sends it through the Messenger; the request goes out
        /// only when the answer is OK or Yes. The callback reads the address and contact properties
        /// when it runs, so it uses the values current when the user answers, not when the dialog
        /// was created.
        /// </summary>
        public void SendRequestDeliveryApply()
        {
            DialogMessage dialogMessage = new DialogMessage("确认交割申请?", result =>
            {
                if (result == MessageBoxResult.OK || result == MessageBoxResult.Yes)
                {
                    CoreComm.Instance().ReqSpDeliveryApply(StockCode, ProductCode, Address, PostCode, Contact, Telephone, "");
                }
            })
            {
                Caption = "确认操作",
                Button = MessageBoxButton.OKCancel,
                Icon = MessageBoxImage.Question
            };
            Messenger.Default.Send(dialogMessage, UniqueId);
        }

        /// <summary>
        /// The captured model provides the stock and product codes, so the row's values at the time
        /// the user confirms are the ones sent.
        /// </summary>
        public void SendRequestCancelDeliveryApply(DeliveryModel model)
        {
            DialogMessage dialogMessage = new DialogMessage("确认撤销交割申请?", result =>
            {
                if (result == MessageBoxResult.OK || result == MessageBoxResult.Yes)
                {
                    CoreComm.Instance().ReqSpCancelDeliveryApply(model.StockCode, model.ProductCode, "");
                }
            })
            {
                Caption = "确认操作",
                Button = MessageBoxButton.OKCancel,
                Icon = MessageBoxImage.Question
            };
            Messenger.Default.Send(dialogMessage, UniqueId);
        }

        /// <summary>
        /// Asks for the full list of apply records; the answer arrives in ResSpQueryDeliveryApply.
        /// </summary>
        public void SendSpQueryDeliveryApply()
        {
            CoreComm.Instance().ReqSpQueryDeliveryApply("");
        }

        /// <summary>
        /// 查询持仓结果
        /// </summary>
        /// <param name="dataset"></param>
        public override void ResSpQueryPositionSingleProduct(WfDataSet dataset)
        {
            // Set before the return code is checked, so the button is re-enabled on both success
            // and failure.
            IsEnableBtn = true;

            if (dataset.ReturnCode == 0)
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    // Only a full page puts the idle text back and allows the next page to load. A
                    // shorter page leaves the label as it was when the request was sent: with
                    // limitNum 100, a next-page reply of 37 rows keeps "正在查询..." and paging stops.
                    if (dataset.Value.Count >= limitNum)
                    {
                        MoreBtnText = "更多";
                    }

                    // Rows are appended in server order, and the whole loop runs on the UI thread
                    // because the collection is bound to the view.
                    dataset.Value.ForEach((dict) =>
                    {
                        DeliveryModel model = new DeliveryModel()
                        {
                            Index = ItemIndex++,
                            StockCode = dict["StockCode"],
                            ProductCode = dict["ProductCode"],
                            ProductName = dict["ProductName"],
                            ProductHolder = dict["ProductHolder"],
                            Time = dict["Time"],
                            PositionStr = dict["PositionStr"]
                        };

                        // Turns the raw ValidStatus code into the row's display state before the
                        // row is added.
                        SetStatus(dict["ValidStatus"], model);

                        DeliveryItemCollection.Add(model);
                    });
                });
            }
            else
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    // On failure the collection and MoreBtnText are left as they were, and only an
                    // error box is shown.
                    FXMessageManager.Instance().Show(dataset.ErrorInfo, CoreResource.GetString("ERROR_BOX_TITLE"), MessageBoxButton.OK, MessageBoxImage.Hand, MsgDirection.None, null);
                });
            }
        }

        /// <summary>
        /// 交割调整保证金申请
        /// </summary>
        /// <param name="dataset"></param>
        public override void ResSpDeliveryApply(WfDataSet dataset)
        {
            // On success this clears the stock and product fields, reloads the positions in the
            // current mode, requests the apply list again, and then shows the tip dialog.
            if (dataset.ReturnCode == 0)
            {
                DialogMessage dialogMessage = new DialogMessage("交割调整保证金申请已成功提交!", null)
                {
                    Caption = CoreResource.GetString("OM_TIP_BOX_TITLE"),
                    Button = MessageBoxButton.OK,
                    Icon = MessageBoxImage.Asterisk
                };

                StockCode = "";
                ProductCode = "";
                if (IsAllProduct)
                {
                    // The reload runs through the dispatcher because the command clears and
                    // refills the bound collection.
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
                // Sent after the reload is queued; the two responses can come back in either order
                // and update separate collections.
                SendSpQueryDeliveryApply();
                // The dialog is sent last, after the reload and the apply query have been started.
                Messenger.Default.Send(dialogMessage, UniqueId);

            }
            else
            {
                // On failure the form fields are kept, so the user can correct them and submit
                // again.
                DialogMessage dialogMessage = new DialogMessage(dataset.ErrorInfo, null)
                {
                    Caption = CoreResource.GetString("ERROR_BOX_TITLE"),
                    Button = MessageBoxButton.OK,
                    Icon = MessageBoxImage.Hand
                };
                Messenger.Default.Send(dialogMessage, UniqueId);
            }
        }
        /// <summary>
        /// Replaces the apply list with the server result. The UI-thread work clears the collection
        /// first, so a repeated query never adds duplicates.
        /// </summary>
        public override void ResSpQueryDeliveryApply(WfDataSet dataset)
        {

            if (dataset.ReturnCode == 0)
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    DeliveryApplyItemCollection.Clear();
                    // Local counter: numbering restarts at 1 on every response.
                    int index = 1;
                    dataset.Value.ForEach((dict) =>
                    {
                        // Each field is read through CommonUtil.GetDicValueByKey, and the status
                        // code is turned into display text by GetValidStatus.
                        DeliveryApplyModel model = new DeliveryApplyModel() { Index = index++, StockCode = CommonUtil.GetDicValueByKey(dict, "StockCode"), StockName = CommonUtil.GetDicValueByKey(dict, "StockName"), ProductNo = CommonUtil.GetDicValueByKey(dict, "ProductNo"), ValidStatus = GetValidStatus(CommonUtil.GetDicValueByKey(dict, "ValidStatus")), Address = CommonUtil.GetDicValueByKey(dict, "Address"), Telephone = CommonUtil.GetDicValueByKey(dict, "Telephone"), PostCode = CommonUtil.GetDicValueByKey(dict, "PostCode"), Contact = CommonUtil.GetDicValueByKey(dict, "Contact"), DeliverExpfeeFrozen = CommonUtil.GetDicValueByKey(dict, "DeliverExpfeeFrozen"), DeliverExpfee = CommonUtil.GetDicValueByKey(dict, "DeliverExpfee"), DeliverFee = CommonUtil.GetDicValueByKey(dict, "DeliverFee") };
                        DeliveryApplyItemCollection.Add(model);
                    });
                });
            }
            else
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    FXMessageManager.Instance().Show(dataset.ErrorInfo, CoreResource.GetString("ERROR_BOX_TITLE"), MessageBoxButton.OK, MessageBoxImage.Hand, MsgDirection.None, null);
                });
            }
        }
        /// <summary>
        /// Success handling matches ResSpDeliveryApply, except that the apply list is not queried
        /// again here.
        /// </summary>
        public override void ResSpCancelDeliveryApply(WfDataSet dataset)
        {
            if (dataset.ReturnCode == 0)
            {
                DialogMessage dialogMessage = new DialogMessage("交割申请已成功撤销!", null)
                {
                    Caption = CoreResource.GetString("OM_TIP_BOX_TITLE"),
                    Button = MessageBoxButton.OK,
                    Icon = MessageBoxImage.Asterisk
                };
                StockCode = "";
                ProductCode = "";
                if (IsAllProduct)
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
                Messenger.Default.Send(dialogMessage, UniqueId);
            }
            else
            {
                DialogMessage dialogMessage = new DialogMessage(dataset.ErrorInfo, null)
                {
                    Caption = CoreResource.GetString("ERROR_BOX_TITLE"),
                    Button = MessageBoxButton.OK,
                    Icon = MessageBoxImage.Hand
                };
                Messenger.Default.Send(dialogMessage, UniqueId);
            }

            
        }

        /// <summary>
        /// 交割状态记录
        /// </summary>
        private void SetStatus(string status, DeliveryModel model)
        {
            // Keeps the raw code and then sets the label and colours for codes 2, 4, 6, 10, 14 and
            // 20. For any other code the display properties of the new model are left untouched.
            model.Status = status;
            if (model.Status == "2")
            {
                // Codes 2 and 6 show the operation with the "交割" text; codes 4, 14 and 20 collapse
                // it.
                model.State = "可交割";
                model.OperationVisible = Visibility.Visible;
                model.OperationText = "交割";
                model.StateTextColor = "#FF4CB050";
                model.OperationColor = "#FF4CB050";
            }
            else if (model.Status == "4")
            {
                model.State = "待收款";
                model.OperationVisible = Visibility.Collapsed;
                model.StateTextColor = "#FF4CB050";
                model.OperationColor = "#FF4CB050";
            }
            else if (model.Status == "6")
            {
                model.State = "待交货";
                model.OperationVisible = Visibility.Visible;
                model.OperationText = "交割";
                model.StateTextColor = "#FF4CB050";
                model.OperationColor = "#FF4CB050";
            }
            else if (model.Status == "10")
            {
                // Code 10 uses its own colour pair for both the state text and the operation text.
                model.State = "不能交割";
                model.OperationText = "准备金不足";
                model.StateTextColor = "#FF999999";
                model.OperationColor = "#FF999999";
            }
            else if (model.Status == "14")
            {
                model.State = "交割已完成";
                model.OperationVisible = Visibility.Collapsed;
                model.StateTextColor = "#FFFF0000";
                model.OperationColor = "#FF4CB050";
            }
            else if (model.Status == "20")
            {
                model.State = "申请交割";
                model.OperationVisible = Visibility.Collapsed;
                model.StateTextColor = "#FF4CB050";
                model.OperationColor = "#FF4CB050";
            }
        }

        /// <summary>
        /// Maps the same status codes for the apply list. Code 14 and any code not listed return an
        /// empty string.
        /// </summary>
        private string GetValidStatus(string status)
        {
            if (status == "2")
            {
                return "可交割";
            }
            else if (status == "4")
            {
                return "待收款";
            }
            else if (status == "6")
            {
                return "待交货";
            }
            else if (status == "10")
            {
                return "不能交割";
            }
            else if (status == "14")
            {
                return "";
            }
            else if (status == "20")
            {
                return "申请交割";
            }
            return "";
        }

        private string _stockCode;
        private string _productCode;
        private string _address;
        private string _postCode;
        private string _contact;
        private string _telephone;
        /// <summary>
        /// Stays null until a first-page, refresh or search command sets it, so the next-page
        /// commands do nothing before one of those has run.
        /// </summary>
        private string _moreBtnText;
        private bool isAllProduct;
        private string _searchCode;
        private string _searchProductCode;
        private string _searchProductName;
        private bool _isEnableBtn;
        private string uniqueId;
        private int _itemIndex;
        /// <summary>
        /// Assigned only in the constructor. It is both the requested page size and the row count
        /// that counts as a full page.
        /// </summary>
        private readonly int limitNum;
        private ObservableCollection<DeliveryModel> deliveryItemCollection;//交割信息集合
        private ObservableCollection<DeliveryApplyModel> deliveryApplyItemCollection;//交割调整保证金集合
    }
}
