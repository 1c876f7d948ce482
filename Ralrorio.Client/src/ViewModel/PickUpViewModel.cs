/*
 * Drives the screen for applying for, listing and cancelling pick-up requests against held
 * positions, and the paged goods query that feeds it. Outgoing requests go through the CoreComm
 * singleton. The Res* overrides of CommonViewModel take the matching replies and rebuild the bound
 * collections on the UI thread through DispatcherHelper.CheckBeginInvokeOnUI. Each apply or cancel
 * first sends a confirmation DialogMessage through the MVVM Light messenger, using UniqueId as the
 * token, and issues the request only when the user answers OK or Yes. A successful apply, batch
 * apply or cancel shows a result dialog and re-queries the application list. SetStatus and its two
 * helpers turn status codes into display text, colours and operation visibility.
 */
using System;
using System.Collections.ObjectModel;
using System.Text;
using System.Windows;
using Ralrorio.Base.Common;
using Ralrorio.Base.Core;
using Ralrorio.Base.Util;
using Ralrorio.Client.Common;
using Ralrorio.Client.Core;
using Ralrorio.Client.ViewModel.Base;
using Ralrorio.Client.ViewModel.Model;
using Ralrorio.Expression;
using Ralrorio.Expression.Controls;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Threading;


namespace Ralrorio.Client.ViewModel
{
    /// <summary>
    /// 提货类
    /// </summary>
    public class PickUpViewModel : CommonViewModel
    {
        #region 成员
        /// <summary>
        /// Page counter. The first-page, refresh and search commands reset it to 1 whenever they
        /// start a fresh goods query.
        /// </summary>
        private int ItemIndex
        {
            get;
            set;
        }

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
        /// Page size for goods queries. It is assigned only in the constructor, as 30, and passed
        /// as the count argument of every ReqQueryGoodsInfoNoStandard call in this class.
        /// </summary>
        private readonly int limitNum;
        private string _remark;       
        private bool _showCsDtlId;
        /// <summary>
        /// Messenger token for every DialogMessage this view model sends. Only recipients
        /// registered with the same token receive the confirmation and result dialogs.
        /// </summary>
        private string uniqueId;        
        private ObservableCollection<PositionSpModel> positionCollection;
        private ObservableCollection<PositionDetailModel> positionDetailCollection;
        private ObservableCollection<PickUpApplyQueryModel> pickUpApplyQueryCollection;
        private bool isAllProduct;

        #endregion

        #region 构造函数
        /// <summary>
        /// The three bound collections are created here once, so views can bind to them before any
        /// reply arrives. The response handlers only Clear and Add on these same instances.
        /// IsAllProduct starts true and the action button starts enabled.
        /// </summary>
        public PickUpViewModel()
        {
            limitNum = 30;
            positionCollection = new ObservableCollection<PositionSpModel>();
            positionDetailCollection = new ObservableCollection<PositionDetailModel>();
            pickUpApplyQueryCollection = new ObservableCollection<PickUpApplyQueryModel>();
            IsAllProduct = true;
            IsEnableBtn = true;
        }
        #endregion

        #region 公共属性

        public string StockCode
        {
            get
            {
                return _stockCode;
            }
            set
            {
                _stockCode = value;
                RaisePropertyChanged("StockCode");
            }
        }

        public string StockName
        {
            get
            {
                return _stockName;
            }
            set
            {
                _stockName = value;
                RaisePropertyChanged("StockName");
            }
        }

        public string ProductCode
        {
            get
            {
                return _productCode;
            }
            set
            {
                _productCode = value;
                RaisePropertyChanged("ProductCode");
            }
        }

        public string PickUpAmount
        {
            get
            {
                return _pickUpAmount;
            }
            set
            {
                _pickUpAmount = value;
                RaisePropertyChanged("PickUpAmount");
            }
        }

        public string Address
        {
            get
            {
                return _address;
            }
            set
            {
                _address = value;
                RaisePropertyChanged("Address");
            }
        }

        public string PostCode
        {
            get
            {
                return _postCode;
            }
            set
            {
                _postCode = value;
                RaisePropertyChanged("PostCode");
            }
        }

        public string Contact
        {
            get
            {
                return _contact;
            }
            set
            {
                _contact = value;
                RaisePropertyChanged("Contact");
            }
        }

        public string Telephone
        {
            get
            {
                return _telephone;
            }
            set
            {
                _telephone = value;
                RaisePropertyChanged("Telephone");
            }
        }

        /// <summary>
        /// Setting the detail id also sets ShowCsDtlId: null or empty hides it, and any other value
        /// shows it. ShowCsDtlId is raised before CsDtlId itself. An empty id also switches
        /// RequestPickUpApply to the batch path.
        /// </summary>
        public String CsDtlId
        {
            get
            {
                return _csDtlId;
            }
            set
            {
                _csDtlId = value;
                if (string.IsNullOrEmpty(_csDtlId))
                {
                    ShowCsDtlId = false;
                }
                else
                {
                    ShowCsDtlId = true;
                }
                RaisePropertyChanged("CsDtlId");
            }
        }

        public string Remark
        {
            get
            {
                return _remark;
            }
            set
            {
                _remark = value;
                RaisePropertyChanged("Remark");
            }
        }

        public bool ShowCsDtlId
        {
            get
            {
                return _showCsDtlId;
            }
            set
            {
                _showCsDtlId = value;
                RaisePropertyChanged("ShowCsDtlId");
            }
        }

        /// <summary>
        /// No change notification is raised. The value is read only at the moment each
        /// DialogMessage is sent, so a later change affects only dialogs sent after it.
        /// </summary>
        public string UniqueId
        {
            get
            {
                return uniqueId;
            }
            set
            {
                uniqueId = value;
            }
        }

        /// <summary>
        /// The setter raises no change notification, so a view bound to the old instance would not
        /// see a replacement. The handlers in this class refill the existing instance instead of
        /// assigning a new one.
        /// </summary>
        public ObservableCollection<PositionSpModel> PositionCollection
        {
            get
            {
                return positionCollection;
            }
            set
            {
                positionCollection = value;
            }
        }

        /// <summary>
        /// Rows of position details. ResPositionDetail rebuilds it, and the refresh and search
        /// commands clear it. FirstPageCmd also tests whether it is empty to decide whether a first
        /// query is needed.
        /// </summary>
        public ObservableCollection<PositionDetailModel> PositionDetailCollection
        {
            get
            {
                return positionDetailCollection;
            }
            set
            {
                positionDetailCollection = value;
            }
        }

        /// <summary>
        /// Rows of pick-up applications. ResPickUpApplyQuery rebuilds it after every query,
        /// including the queries sent automatically after a successful apply or cancel.
        /// </summary>
        public ObservableCollection<PickUpApplyQueryModel> PickUpApplyQueryCollection
        {
            get
            {
                return pickUpApplyQueryCollection;
            }
            set
            {
                pickUpApplyQueryCollection = value;
            }
        }

        /// <summary>
        /// Paging button caption, either 加载更多 (load more) or 正在加载... (loading). The next-page
        /// commands compare against the exact 加载更多 literal, so the text set here and the text
        /// tested there must match character for character.
        /// </summary>
        public string MoreBtnText
        {
            get
            {
                return _moreBtnText;
            }
            set
            {
                _moreBtnText = value;
                RaisePropertyChanged("MoreBtnText");
            }
        }

        /// <summary>
        /// Raises no change notification. Within this class it is only ever set to true, in the
        /// constructor.
        /// </summary>
        public bool IsAllProduct
        {
            get
            {
                return isAllProduct;
            }
            set
            {
                isAllProduct = value;
            }
        }

        /// <summary>
        /// Search inputs that SearchPageCmd passes as the third, fourth and fifth arguments of the
        /// goods query. The first-page and refresh commands send empty strings in those positions
        /// instead.
        /// </summary>
        public string SearchCode
        {
            get
            {
                return _searchCode;
            }
            set
            {
                _searchCode = value;
                RaisePropertyChanged("SearchCode");
            }
        }

        public string SearchProductCode
        {
            get
            {
                return _searchProductCode;
            }
            set
            {
                _searchProductCode = value;
                RaisePropertyChanged("SearchProductCode");
            }
        }

        public string SearchProductName
        {
            get
            {
                return _searchProductName;
            }
            set
            {
                _searchProductName = value;
                RaisePropertyChanged("SearchProductName");
            }
        }

        /// <summary>
        /// Bound enable state of the action button. It is set true in the constructor and not
        /// changed anywhere else in this class.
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

        #endregion

        #region 公共方法
        public DeliveryNsModel GetModel(int index)
        {
            return null;
        }
        #endregion

        #region 公共命令
        /// <summary>
        /// Each read of a command property builds a new RelayCommand. All paging state lives in the
        /// view model rather than in the command, so separate instances behave the same.
        /// </summary>
        public System.Windows.Input.ICommand FirstPageCmd
        {
            get
            {
                return new RelayCommand(() =>
                {
                    // Queries only when the detail list is empty, so showing the view again with
                    // rows already loaded does not send another request. The query carries no
                    // filters and asks for limitNum rows.
                    if (PositionDetailCollection.Count == 0)
                    {
                        ItemIndex = 1;
                        MoreBtnText = "加载更多";
                        CoreComm.Instance().ReqQueryGoodsInfoNoStandard("", limitNum, "", "", "", "");
                    }
                });
            }
        }

        public System.Windows.Input.ICommand RefreshPageCmd
        {
            get
            {
                return new RelayCommand(() =>
                {
                    // Unlike FirstPageCmd, this always runs. It resets the paging state and clears
                    // the current rows before sending the same unfiltered query, so old rows are
                    // not kept alongside the new reply.
                    ItemIndex = 1;
                    MoreBtnText = "加载更多";
                    PositionDetailCollection.Clear();
                    CoreComm.Instance().ReqQueryGoodsInfoNoStandard("", limitNum, "", "", "", "");
                });
            }
        }

        public System.Windows.Input.ICommand NextPageCmd
        {
            get
            {
                return new RelayCommand(() =>
                {
                    // Acts only while the button reads 加载更多, so a second click while it already
                    // reads 正在加载... changes nothing. An empty list also makes the command do
                    // nothing.
                    if (PositionDetailCollection.Count > 0 && MoreBtnText == "加载更多")
                    {
                        MoreBtnText = "正在加载...";
                    }
                });
            }
        }

        public System.Windows.Input.ICommand SearchPageCmd
        {
            get
            {
                return new RelayCommand(() =>
                {
                    // Starts a new filtered search from page one. The rows are cleared before the
                    // request so results of an earlier search or page are not mixed with the new
                    // ones.
                    ItemIndex = 1;
                    MoreBtnText = "加载更多";
                    PositionDetailCollection.Clear();
                    // The search fields go in the third to fifth argument positions. The first and
                    // last arguments stay empty, as in the unfiltered queries.
                    CoreComm.Instance().ReqQueryGoodsInfoNoStandard("", limitNum, SearchCode, SearchProductCode, SearchProductName, "");
                });
            }
        }

        public System.Windows.Input.ICommand SearchNextPageCmd
        {
            get
            {
                return new RelayCommand(() =>
                {
                    // Same guard as NextPageCmd: it acts only when rows exist and the caption
                    // still reads 加载更多.
                    if (PositionDetailCollection.Count > 0 && MoreBtnText == "加载更多")
                    {
                        MoreBtnText = "正在加载...";
                    }
                });
            }
        }
        #endregion

        #region 公共请求
        public void RequestPosition()
        {
            CoreComm.Instance().ReqSpQueryPosition("", "");
        }

        public void RequestPositionDetail()
        {
            CoreComm.Instance().ReqPositionDetail("");
        }

        /// <summary>
        /// Chooses between two confirmation flows. With no CsDtlId selected it falls back to a
        /// batch request that carries no detail id; otherwise it asks to confirm a single
        /// application for that id. Both paths send the Post pick-up way. StockCode, PickUpAmount
        /// and the contact fields are read when the user confirms, not when the dialog opens, so
        /// edits made meanwhile are sent.
        /// </summary>
        public void RequestPickUpApply()
        {
            if (string.IsNullOrEmpty(CsDtlId))
            {
                RequestPickUpBatchApply();
            }
            else
            {
                DialogMessage msg = new DialogMessage("确定要申请吗？"
                , (r) =>
                {
                    // OK or Yes confirms. Any other result, such as Cancel, sends nothing and
                    // leaves the form unchanged.
                    if (r == MessageBoxResult.OK || r == MessageBoxResult.Yes)
                    {
                        CoreComm.Instance().ReqPickUpApply(StockCode, EnumPickUpWay.Post.GetValue(), PickUpAmount, CsDtlId, Address, PostCode, Contact, Telephone, Remark, "");
                    }
                })
                { Caption = "提货申请", Button = MessageBoxButton.OKCancel, Icon = MessageBoxImage.Question };
                Messenger.Default.Send<DialogMessage>(msg, UniqueId);
            }
        }

        /// <summary>
        /// Batch form of the apply. It follows the same confirmation pattern, but
        /// ReqPickUpBatchApply receives no CsDtlId argument, and the dialog uses its own caption
        /// and question.
        /// </summary>
        private void RequestPickUpBatchApply()
        {
            DialogMessage msg = new DialogMessage("确定要批量发货吗？"
            , (r) =>
            {
                if (r == MessageBoxResult.OK || r == MessageBoxResult.Yes)
                {
                    CoreComm.Instance().ReqPickUpBatchApply(StockCode, EnumPickUpWay.Post.GetValue(), PickUpAmount, Address, PostCode, Contact, Telephone, Remark, "");
                }
            })
            { Caption = "批量发货", Button = MessageBoxButton.OKCancel, Icon = MessageBoxImage.Question };
            Messenger.Default.Send<DialogMessage>(msg, UniqueId);
        }

        public void RequestPickUpApplyQuery()
        {
            CoreComm.Instance().ReqPickUpApplyQuery("", "");
        }

        /// <summary>
        /// takeApplyId identifies the application row to cancel. The callback captures it and sends
        /// it only if the user confirms.
        /// </summary>
        public void RequestPickUpApplyCancel(string takeApplyId)
        {
            DialogMessage msg = new DialogMessage("确定要取消本条记录吗？"
            , (r) =>
            {
                if (r == MessageBoxResult.OK || r == MessageBoxResult.Yes)
                {
                    CoreComm.Instance().ReqPickUpApplyCancel(takeApplyId, "");
                }
            })
            { Caption = "取消申请", Button = MessageBoxButton.OKCancel, Icon = MessageBoxImage.Question };
            Messenger.Default.Send<DialogMessage>(msg, UniqueId);
        }
        #endregion

        #region 公共消息
        /// <summary>
        /// Calls the base handler first. On success it copies contact, telephone, zip code and
        /// address from the first returned row into the form fields and ignores any further rows. A
        /// null or empty row list, or a failed reply, leaves the fields unchanged, and this handler
        /// shows no error.
        /// </summary>
        public override void ResQueryUserInfo(WfDataSet dataset)
        {
            base.ResQueryUserInfo(dataset);
            if (dataset.ReturnCode == (int)BizErrorCode.SUCCESS)
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    if (dataset.Value != null && dataset.Value.Count > 0)
                    {
                        Contact = dataset.Value[0].GetDicValueByKey(ClientDataCode.CONTACTS);
                        Telephone = dataset.Value[0].GetDicValueByKey(ClientDataCode.CONTACTSTEL);
                        PostCode = dataset.Value[0].GetDicValueByKey(ClientDataCode.CONTACTSZIPCODE);
                        Address = dataset.Value[0].GetDicValueByKey(ClientDataCode.CONTACTSADDRESS);
                    }
                });
            }
        }

        /// <summary>
        /// Replaces the position list rather than adding to it. The list is cleared and rebuilt
        /// inside the same UI-thread callback, with each row wrapped in a PositionSpModel. A failed
        /// reply keeps the old rows and shows the error text in a message box.
        /// </summary>
        public override void ResSpQueryPosition(WfDataSet dataset)
        {
            if (dataset.ReturnCode == (int)BizErrorCode.SUCCESS)
            {
                DispatcherHelper.CheckBeginInvokeOnUI(
                () =>
                {
                    PositionCollection.Clear();
                    dataset.Value.ForEach((dictionary) =>
                    {
                        PositionSpModel model = new PositionSpModel(dictionary);
                        PositionCollection.Add(model);
                    });
                });
            }
            else
            {
                DispatcherHelper.CheckBeginInvokeOnUI(
                () =>
                {
                    FXMessageManager.Instance().Show(dataset.ErrorInfo
                    , CoreResource.GetString(ResID.E_ERROR), MessageBoxButton.OK, MessageBoxImage.Error, MsgDirection.None, null);
                });
            }
        }

        public override void ResPositionDetail(WfDataSet dataset)
        {
            if (dataset.ReturnCode == (int)BizErrorCode.SUCCESS)
            {
                DispatcherHelper.CheckBeginInvokeOnUI(
                () =>
                {
                    // Clearing and refilling happen in one UI-thread callback, so the list never
                    // holds rows from two replies at once.
                    PositionDetailCollection.Clear();
                    // Numbers rows from 1 in arrival order; for example, three returned rows get
                    // 1, 2 and 3. The counter restarts on every reply because the list is rebuilt
                    // from scratch.
                    int index = 1;
                    dataset.Value.ForEach(dict =>
                                {
                                    // Several properties read keys whose names differ from the
                                    // property name: BeginAmount comes from TCURRENTAMOUNT,
                                    // LastPrice from PRICE, MarketValue from REFPL, IncomeBalance
                                    // from PL and BusinessFlag from BUSINESSCODE. Every row gets
                                    // OperationVisible set to true.
                                    PositionDetailModel model = new PositionDetailModel
                                    {
                                        Index = index++,
                                        CsDtlId = dict.GetDicValueByKey(ClientDataCode.CSDTLID),
                                        StockCode = dict.GetDicValueByKey(ClientDataCode.STOCKCODE),
                                        StockName = dict.GetDicValueByKey(ClientDataCode.STOCKNAME),
                                        BusinessPrice = dict.GetDicValueByKey(ClientDataCode.BUSINESSPRICE),
                                        BusinessAmount = dict.GetDicValueByKey(ClientDataCode.BUSINESSAMOUNT),
                                        BeginAmount = dict.GetDicValueByKey(ClientDataCode.TCURRENTAMOUNT),
                                        CurrentAmount = dict.GetDicValueByKey(ClientDataCode.CURRENTAMOUNT),
                                        EnableAmount = dict.GetDicValueByKey(ClientDataCode.ENABLEAMOUNT),
                                        FetchAmount = dict.GetDicValueByKey(ClientDataCode.TOTALFETCHAMOUNT),
                                        FrozenAmount = dict.GetDicValueByKey(ClientDataCode.FROZENAMOUNT),
                                        LastPrice = dict.GetDicValueByKey(ClientDataCode.PRICE),
                                        MarketValue = dict.GetDicValueByKey(ClientDataCode.REFPL),
                                        IncomeBalance = dict.GetDicValueByKey(ClientDataCode.PL),
                                        BusinessDttm = dict.GetDicValueByKey(ClientDataCode.TBUSINESSDTTM),
                                        BusinessFlag = dict.GetDicValueByKey(ClientDataCode.BUSINESSCODE),
                                        OperationVisible = true
                                    };
                                    PositionDetailCollection.Add(model);
                                });
                });
            }
            else
            {
                DispatcherHelper.CheckBeginInvokeOnUI(
                () =>
                {
                    FXMessageManager.Instance().Show(dataset.ErrorInfo
                    , CoreResource.GetString(ResID.E_ERROR), MessageBoxButton.OK, MessageBoxImage.Error, MsgDirection.None, null);
                });
            }
        }

        /// <summary>
        /// On success it clears the stock, the amount and the detail id. Clearing the id also hides
        /// it through the CsDtlId setter. The address and contact fields stay for the next
        /// application, and the application list is then re-queried. On failure the inputs are kept
        /// so the user can retry, and the server's error text is shown. Either way the dialog
        /// reaches the view through the UniqueId token.
        /// </summary>
        public override void ResPickUpApply(WfDataSet dataset)
        {
            DialogMessage msg;
            if (dataset.ReturnCode == (int)BizErrorCode.SUCCESS)
            {
                msg = new DialogMessage("提货申请成功！", null)
                { Caption = CoreResource.GetString(ResID.I_SUCCESSFUL), Button = MessageBoxButton.OK, Icon = MessageBoxImage.Information };

                StockCode = string.Empty;
                PickUpAmount = string.Empty;
                CsDtlId = string.Empty;
                RequestPickUpApplyQuery();
            }
            else
            {
                msg = new DialogMessage(dataset.ErrorInfo, null)
                { Caption = CoreResource.GetString(ResID.E_ERROR), Button = MessageBoxButton.OK, Icon = MessageBoxImage.Error };
            }
            Messenger.Default.Send<DialogMessage>(msg, UniqueId);
        }

        /// <summary>
        /// Mirrors ResPickUpApply for the batch request: the same inputs are cleared and the same
        /// follow-up query is sent. Only the success text differs.
        /// </summary>
        public override void ResPickUpBatchApply(WfDataSet dataset)
        {
            DialogMessage msg;
            if (dataset.ReturnCode == (int)BizErrorCode.SUCCESS)
            {
                msg = new DialogMessage("批量发货申请成功！", null)
                { Caption = CoreResource.GetString(ResID.I_SUCCESSFUL), Button = MessageBoxButton.OK, Icon = MessageBoxImage.Information };

                StockCode = string.Empty;
                PickUpAmount = string.Empty;
                CsDtlId = string.Empty;
                RequestPickUpApplyQuery();
            }
            else
            {
                msg = new DialogMessage(dataset.ErrorInfo, null)
                { Caption = CoreResource.GetString(ResID.E_ERROR), Button = MessageBoxButton.OK, Icon = MessageBoxImage.Error };
            }
            Messenger.Default.Send<DialogMessage>(msg, UniqueId);
        }

        public override void ResPickUpApplyQuery(WfDataSet dataset)
        {
            if (dataset.ReturnCode == (int)BizErrorCode.SUCCESS)
            {
                DispatcherHelper.CheckBeginInvokeOnUI(
                () =>
                {
                    // Cleared and rebuilt within one UI-thread callback, so the list never shows
                    // old and new rows together.
                    PickUpApplyQueryCollection.Clear();

                    // Row numbers start at 1 on every reply, in the order the rows arrive.
                    int index = 1;
                    dataset.Value.ForEach(dict =>
                                {
                                    // TakeWay and TakeStatus are parsed from raw codes into enum
                                    // values for display. OperationVisible instead compares the
                                    // raw TAKESTATUS string with the code value of ApplyPendding,
                                    // so only rows in that pending status expose the row's
                                    // operation.
                                    PickUpApplyQueryModel model = new PickUpApplyQueryModel
                                    {
                                        Index = index++,
                                        TakeApplyId = dict.GetDicValueByKey(ClientDataCode.TAKEAPPLYID),
                                        InitDate = dict.GetDicValueByKey(ClientDataCode.INITDATE),
                                        StockCode = dict.GetDicValueByKey(ClientDataCode.STOCKCODE),
                                        StockName = dict.GetDicValueByKey(ClientDataCode.STOCKNAME),
                                        ClientId = dict.GetDicValueByKey(ClientDataCode.CLIENTID),
                                        TakeWay = EnumExtensions.ParseName<EnumPickUpWay>(dict.GetDicValueByKey(ClientDataCode.TAKEWAY)),
                                        Contacts = dict.GetDicValueByKey(ClientDataCode.CONTACTS),
                                        ContactsMobile = dict.GetDicValueByKey(ClientDataCode.CONTACTSTEL),
                                        ContactsAddress = dict.GetDicValueByKey(ClientDataCode.CONTACTSADDRESS),
                                        ContactsZipcode = dict.GetDicValueByKey(ClientDataCode.CONTACTSZIPCODE),
                                        TakeAmount = dict.GetDicValueByKey(ClientDataCode.TAKEAMOUNT),
                                        TakeFare0 = dict.GetDicValueByKey(ClientDataCode.TAKEFARE0),
                                        TakeExpCost = dict.GetDicValueByKey(ClientDataCode.TAKEEXPCOST),
                                        TakeStatus = EnumExtensions.ParseName<EnumPickUpStatus>(dict.GetDicValueByKey(ClientDataCode.TAKESTATUS)),
                                        ApplyDttm = dict.GetDicValueByKey(ClientDataCode.APPLYDTTM),
                                        Remark = dict.GetDicValueByKey(ClientDataCode.REMARK),
                                        OperationVisible = EnumPickUpStatus.ApplyPendding.GetValue().Equals(dict.GetDicValueByKey(ClientDataCode.TAKESTATUS))
                                    };
                                    PickUpApplyQueryCollection.Add(model);
                                });
                });
            }
            else
            {
                DispatcherHelper.CheckBeginInvokeOnUI(
                () =>
                {
                    FXMessageManager.Instance().Show(dataset.ErrorInfo
                    , CoreResource.GetString(ResID.E_ERROR), MessageBoxButton.OK, MessageBoxImage.Error, MsgDirection.None, null);
                });
            }
        }

        /// <summary>
        /// A successful cancel re-queries the list so it reflects the server's current state. A
        /// failure leaves the list as it is and shows the server's error text.
        /// </summary>
        public override void ResPickUpApplyCancel(WfDataSet dataset)
        {
            DialogMessage msg;
            if (dataset.ReturnCode == (int)BizErrorCode.SUCCESS)
            {
                msg = new DialogMessage("取消本条记录成功！", null)
                { Caption = CoreResource.GetString(ResID.I_SUCCESSFUL), Button = MessageBoxButton.OK, Icon = MessageBoxImage.Information };

                RequestPickUpApplyQuery();
            }
            else
            {
                msg = new DialogMessage(dataset.ErrorInfo, null)
                { Caption = CoreResource.GetString(ResID.E_ERROR), Button = MessageBoxButton.OK, Icon = MessageBoxImage.Error };
            }
            Messenger.Default.Send<DialogMessage>(msg, UniqueId);
        }

        #endregion

        #region 私有方法
        /// <summary>
        /// Maps a status code to its display text. HPStatus and TAStatus codes are tested in a
        /// fixed order and the first match wins. Any code that matches none of the six, including
        /// null, gives an empty string.
        /// </summary>
        private string GetValidStatus(string status)
        {
            if (status == HPStatus.COMM_ACPT_F)
            {
                return ClientResource.UnConfirmResource;
            }
            else if (status == TAStatus.SUB_AUDIT)
            {
                return ClientResource.SubWaitAuditResource;
            }
            else if (status == TAStatus.COMM_ACAPT)
            {
                return ClientResource.SubAuditPassResource;
            }
            else if (status == HPStatus.ANSY)
            {
                return ClientResource.ConfirmPendingResource;
            }
            else if (status == TAStatus.CANCEL)
            {
                return ClientResource.ApplyCancelResource;
            }
            else if (status == TAStatus.COMMACAPYF)
            {
                return ClientResource.PaymentPendResource;
            }
            return "";
        }

        /// <summary>
        /// Only the COMM_ACPT_F code makes the operation visible. Every other code, known or
        /// unknown, collapses it.
        /// </summary>
        private Visibility GetOperationStatus(string status)
        {
            if (status == HPStatus.COMM_ACPT_F)
            {
                return Visibility.Visible;
            }
            else
                return Visibility.Collapsed;
        }

        /// <summary>
        /// Stores the raw code, then sets the state text, operation visibility, operation text and
        /// both colours for the six known codes. COMM_ACPT_F and COMM_ACAPT show a confirm
        /// operation. SUB_AUDIT, CANCEL and COMMACAPYF collapse the operation and leave
        /// OperationText untouched. An unmatched code changes only Status, so the display fields
        /// keep their earlier values.
        /// </summary>
        private void SetStatus(string status, DeliveryNsModel model)
        {
            model.Status = status;

            if (model.Status == HPStatus.COMM_ACPT_F)
            {
                model.State = ClientResource.UnConfirmResource;
                model.OperationVisible = Visibility.Visible;
                model.OperationText = ClientResource.ConfirmResource;
                model.StateTextColor = ClientResource.CancelOperationColor;
                model.OperationColor = ClientResource.CancelOperationColor;
            }
            else if (model.Status == TAStatus.SUB_AUDIT)
            {
                model.State = ClientResource.SubWaitAuditResource;
                model.OperationVisible = Visibility.Collapsed;
                model.StateTextColor = ClientResource.CancelOperationColor;
                model.OperationColor = ClientResource.CancelOperationColor;
            }
            else if (model.Status == TAStatus.COMM_ACAPT)
            {
                model.State = ClientResource.SubAuditPassResource;
                model.OperationVisible = Visibility.Visible;
                model.OperationText = ClientResource.ConfirmResource;
                model.StateTextColor = ClientResource.CancelOperationColor;
                model.OperationColor = ClientResource.CancelOperationColor;
            }
            else if (model.Status == HPStatus.ANSY)
            {
                // This branch sets the payment text and the Acpt colours but does not assign
                // OperationVisible, so the model keeps whatever visibility it had before.
                model.State = ClientResource.ConfirmPendingResource;
                model.OperationText = ClientResource.PaymentResource;
                model.StateTextColor = ClientResource.AcptOperationColor;
                model.OperationColor = ClientResource.AcptOperationColor;
            }
            else if (model.Status == TAStatus.CANCEL)
            {
                model.State = ClientResource.ApplyCancelResource;
                model.OperationVisible = Visibility.Collapsed;
                model.StateTextColor = ClientResource.CancelOperationColor;
                model.OperationColor = ClientResource.CancelOperationColor;
            }
            else if (model.Status == TAStatus.COMMACAPYF)
            {
                model.State = ClientResource.PaymentPendResource;
                model.OperationVisible = Visibility.Collapsed;
                model.StateTextColor = ClientResource.CancelOperationColor;
                model.OperationColor = ClientResource.CancelOperationColor;
            }
        }
        #endregion
    }
}
