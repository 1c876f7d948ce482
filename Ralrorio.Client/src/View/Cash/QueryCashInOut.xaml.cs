/*
 * Shows a cash in/out record list and a bank signing panel, and lets the user run bank account
 * actions. Each request goes out through the CoreComm singleton, and its reply comes back through
 * one of the overridden Res* callbacks. The controls are never updated directly from a callback:
 * the work is handed to SynContext.Post or DispatcherHelper.CheckBeginInvokeOnUI. The sign-info
 * reply stores the first row's channel, sub-account, mobile number and a BankSignInfo in private
 * properties, and the action buttons later read these, so each action depends on a sign-info reply
 * having arrived. Most of the CMBC-style replies return a BankUrl, which is opened in the browser.
 */
using Ralrorio.Base.Common;
using Ralrorio.Base.Core;
using Ralrorio.Client.Common;
using Ralrorio.Client.Core;
using Ralrorio.Control;
using Ralrorio.Expression.Controls;
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Ralrorio.Base.Util;
using System.Diagnostics;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;


namespace Ralrorio.Client.View.Cash
{
    /// <summary>
    /// QueryCashInOut.xaml 的交互逻辑
    /// </summary>
    public partial class QueryCashInOut : CommonQuoteView
    {
        /// <summary>
        /// 银行通道
        /// </summary>
        private string BankChannel { set; get; }

        /// <summary>
        /// 银行代码
        /// </summary>
        private string BankCode { set; get; }

        /// <summary>
        /// 签约状态
        /// </summary>
        private string BankSignFlag { set; get; }

        /// <summary>
        /// 建行银行子账户
        /// </summary>
        private string BankChildAccount { set; get; }

        /// <summary>
        /// 手机号
        /// </summary>
        private string MobileTel { set; get; }

        /// <summary>
        /// 签约银行信息
        /// </summary>
        private BankSignInfo SignInfo { set; get; }

        /// <summary>
        /// Sets the cash tab as marked and hooks up the two ways the cash list reloads itself: the
        /// list becoming visible, and a RefreshQureyCash message sent from elsewhere.
        /// </summary>
        public QueryCashInOut()
        {
            InitializeComponent();
            // Starting with the cash tab marked means OnRefresh sends the cash query until the
            // user picks the bank tab.
            this.ButtonCashInOut.Marked = true;
            this.ListViewCashInOut.Background = BaseColors.GetBrush(BaseColors.QuoteBackground);
            // IsVisibleChanged fires both when the list is shown and when it is hidden. The check
            // below lets only the shown case through, so each return to the list asks the server
            // for fresh rows.
            this.ListViewCashInOut.IsVisibleChanged += (sender, e) =>
            {
                // NewValue is the new IsVisible value, boxed, so the cast is needed. Checking
                // Visibility as well means only a list that is actually set to Visible sends the
                // query.
                if ((bool)e.NewValue && this.ListViewCashInOut.Visibility == Visibility.Visible)
                {
                    this.ReqQueryCashInOut();
                }
            };

            // Any component can make this view reload by sending a CtrlMessage whose Type is
            // RefreshQureyCash. Every other message type is ignored.
            Messenger.Default.Register<CtrlMessage>(this, (message) =>
            { 
                if (message.Type == MessageType.RefreshQureyCash)
                { 
                    // The message may be sent from any thread. CheckBeginInvokeOnUI runs the
                    // action at once on the UI thread, and otherwise queues it to the dispatcher,
                    // which is needed because the click handler reads a control property.
                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        // The click handler is reused with null arguments. It only reads the
                        // list's Visibility, so no request goes out while the list is hidden.
                        this.QueryCashInOut_Click(null, null); 
                    });
                }
            });
        }
         
        /// <summary>
        /// Sends the query only while the list is shown. When the list is hidden, clicks and
        /// refresh messages do nothing.
        /// </summary>
        private void QueryCashInOut_Click(object sender, RoutedEventArgs e)
        {
            if (this.ListViewCashInOut.Visibility == Visibility.Visible)
            {
                this.ReqQueryCashInOut();
            }
        }
         
        /// <summary>
        /// Click handler shared by the two tab buttons. It tells them apart by reference and keeps
        /// exactly one of the two Marked flags set, which OnRefresh relies on. Choosing the cash
        /// tab sends no request here, but choosing the bank tab asks for sign info at once.
        /// </summary>
        private void Click(object sender, RoutedEventArgs e)
        {
            // The as-cast gives null for a sender that is not a UserButton. In that case neither
            // branch matches, and both flags stay as they were.
            UserButton userButton = sender as UserButton;
            if (object.Equals(userButton, this.ButtonCashInOut))
            {
                this.ButtonSignBank.Marked = false;
                this.ButtonCashInOut.Marked = true;
            }
            else
            {

                if (object.Equals(userButton, this.ButtonSignBank))
                {
                    this.ButtonSignBank.Marked = true;
                    this.ButtonCashInOut.Marked = false;

                    // The reply arrives in ResClientBankSignInfo, which fills the channel and
                    // sub-account that every bank action button reads later.
                    CoreComm.Instance().ReqClientBankSignInfo(null, null, "");
                }
            }
        }

        /// <summary>
        /// Sends the request again for whichever tab is marked. If neither flag is set, nothing is
        /// sent.
        /// </summary>
        private void OnRefresh(object sender, RoutedEventArgs e)
        {
            if (this.ButtonSignBank.Marked)
            { 
                CoreComm.Instance().ReqClientBankSignInfo(null, null, "");
                return;
            }
            else if (this.ButtonCashInOut.Marked)
            {
                ReqQueryCashInOut();
            }
             
        }

        /// <summary>
        /// The single place that builds the cash query. Both the constructor hooks and OnRefresh go
        /// through here, so any change to the request arguments is needed only once.
        /// </summary>
        private void ReqQueryCashInOut()
        {
            CoreComm.Instance().ReqClientCashInOutQuery(null, "");
        }
          
        /// <summary>
        /// Reply to the cash query. On ReturnCode 0, every list item is replaced with one anonymous
        /// object per row. Server keys are renamed for display, for example SiteNo becomes
        /// BranchNo, CashBalance becomes Balance, CashTime becomes EntrustTime and CashWaterNo
        /// becomes StreamId. The anonymous property names are the names any binding path must use.
        /// </summary>
        public override void ResClientCashInOutQuery(WfDataSet dataset)
        {
            base.ResQueryClientCashInOut(dataset);
            if (dataset.ReturnCode == 0)
            {
                // Post runs the lambda asynchronously on the captured context. The dataset is
                // passed as state, although the lambda also captures it directly.
                SynContext.Post((state) =>
                {
                    // Clearing first makes a refresh replace the rows rather than append to them.
                    // A successful reply with zero rows leaves the list empty.
                    this.ListViewCashInOut.Items.Clear();
                    dataset.Value.ForEach((dict) =>
                    {
                        this.ListViewCashInOut.Items.Add(new
                        {
                            BranchNo = CommonUtil.GetValue(dict, "SiteNo"),
                            CurrCode = CommonUtil.GetValue(dict, "CurrCode"),
                            EnterType = CommonUtil.GetValue(dict, "BrokerageType"),
                            CashAmount = CommonUtil.GetValue(dict, "CashAmount"),
                            Balance = CommonUtil.GetValue(dict, "CashBalance"),
                            EntrustTime = CommonUtil.GetValue(dict, "CashTime"),
                            EntrustNo = CommonUtil.GetValue(dict, "EntrustNo"),
                            BankName = CommonUtil.GetValue(dict, "BankName"),
                            StreamId = CommonUtil.GetValue(dict,"CashWaterNo")
                        });
                        
                    }
                    );
                } , dataset);
            }
            else
            {
                // On a non-zero ReturnCode the server's ErrorInfo is shown in a modal box, and the
                // rows already in the list stay as they were.
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    FXMessageManager.Instance().Show(dataset.ErrorInfo, CoreResource.GetString("交易提示"), MessageBoxButton.OK, MessageBoxImage.Error);

                });    
            }
        }

        /// <summary>
        /// Reply to the sign-info request. The first row sets the state that the action buttons
        /// use. The channel then decides the layout: CMBC, ELRABEX and CEB fill the grid that holds
        /// the buttons and set their states, and any other channel fills the plain list and leaves
        /// the buttons untouched.
        /// </summary>
        public override void ResClientBankSignInfo(WfDataSet dataset)
        {
            base.ResClientBankSignInfo(dataset);
            if (dataset.ReturnCode == 0)
            {
                // A successful but empty reply returns before any field changes. The view keeps
                // showing, and acting on, the channel and sub-account from the previous reply, or
                // null ones if no reply has come yet.
                if (dataset.Value == null || dataset.Value.Count == 0)
                {
                    return;
                }

                // Everything below touches controls, so it runs through the synchronization
                // context rather than on the calling thread.
                SynContext.Post((state) =>
                {
                    // Only row 0 feeds these fields. For example, if two rows carry different
                    // BankChannel values, the first row's channel alone picks the layout and the
                    // button states, while both rows are still listed.
                    this.BankChannel = CommonUtil.GetValue(dataset.Value[0], "BankChannel");
                    this.BankCode = CommonUtil.GetValue(dataset.Value[0], "BankCode");
                    this.BankSignFlag = CommonUtil.GetValue(dataset.Value[0], "BankAcctStatus");
                    this.MobileTel = CommonUtil.GetValue(dataset.Value[0], "MobileTel");

                    // Snapshot of the first row, passed whole to the customer-info dialog for
                    // ELRABEX. Note that the server's BankSubAcct is stored as CustAcctId.
                    this.SignInfo = new BankSignInfo
                    {
                        BankChannel = CommonUtil.GetValue(dataset.Value[0], "BankChannel"),
                        BankCode = CommonUtil.GetValue(dataset.Value[0], "BankCode"),
                        BankCardNo = CommonUtil.GetValue(dataset.Value[0], "BankCardNo"),
                        BankAcctStatus = CommonUtil.GetValue(dataset.Value[0], "BankAcctStatus"),
                        BankAcctType = CommonUtil.GetValue(dataset.Value[0], "BankAcctType"),
                        MobileTel = CommonUtil.GetValue(dataset.Value[0], "MobileTel"),
                        CustAcctId = CommonUtil.GetValue(dataset.Value[0], "BankSubAcct"),
                        OrganFlag = CommonUtil.GetValue(dataset.Value[0], "OrganFlag")
                    };

                    // CMBC, ELRABEX and CEB share the grid that carries the action buttons. Every
                    // other channel gets the plain list, which has no buttons.
                    if (this.BankChannel == EnumBank.CMBC.GetValue() || this.BankChannel == EnumBank.ELRABEX.GetValue()
                        || this.BankChannel == EnumBank.CEB.GetValue())
                    {
                        // Hidden rather than Collapsed, so the plain list still takes up its
                        // layout space while the grid is shown.
                        this.ListViewBankSignInfo.Visibility = Visibility.Hidden;
                        this.CmbcGrid.Visibility = Visibility.Visible;

                        // The sub-account is stored only on this branch. On the plain-list branch
                        // it keeps its earlier value, and the CMBC actions, ModifyCashInfo and the
                        // remark column all depend on it.
                        this.BankChildAccount = CommonUtil.GetValue(dataset.Value[0], "BankSubAcct");
                        // Cleared so that a repeated reply replaces the rows in the grid's list
                        // rather than adding to them.
                        this.ListViewCmbcBankSignInfo.Items.Clear();
                        dataset.Value.ForEach((dict) =>
                        {
                            // BankMainAcct is taken from BankCardNo, and both BankSubAcct and
                            // Remark are filled from the same BankSubAcct key.
                            this.ListViewCmbcBankSignInfo.Items.Add(new
                            {
                                BankName = CommonUtil.GetValue(dict, "BankName"),
                                OrganName = CommonUtil.GetValue(dict, "OrganName"),
                                CurrCode = CommonUtil.GetValue(dict, "CurrCode"),
                                BankMainAcct = CommonUtil.GetValue(dict, "BankCardNo"),
                                BankSubAcct = CommonUtil.GetValue(dict, "BankSubAcct"),
                                MobileTel = CommonUtil.GetValue(dict, "MobileTel"),
                                BankStatus = CommonUtil.GetValue(dict, "BankAcctStatus"),
                                BankRoute = CommonUtil.GetValue(dict, "BankRoute"),
                                CreateTime = CommonUtil.GetValue(dict, "CreateTime"),
                                UpdateTime = CommonUtil.GetValue(dict, "UpdateTime"),
                                Remark = CommonUtil.GetValue(dict, "BankSubAcct")
                            });
                        }
                        );

                        // The outer condition guarantees that exactly one of these three checks
                        // matches. Each check passes the first row's BankAcctStatus to the
                        // matching button-state setter.
                        if (this.IsCmbc())
                        { 
                            this.SetCmbcSignState(this.BankSignFlag);
                        }
                        else if (this.IsElrabex())
                        { 
                            this.SetElrabexSignState(this.BankSignFlag);
                        }
                        else if (this.IsCeb())
                        { 
                            this.SetCebSignState(this.BankSignFlag);
                        }
                    }
                    else
                    {
                        // Channels outside the three get only the read-only list. Because no
                        // setter runs, the hidden buttons keep whatever state an earlier reply
                        // left them in.
                        this.ListViewBankSignInfo.Visibility = Visibility.Visible;
                        this.CmbcGrid.Visibility = Visibility.Hidden;

                        this.ListViewBankSignInfo.Items.Clear();
                        dataset.Value.ForEach((dict) =>
                        {
                            this.ListViewBankSignInfo.Items.Add(new
                            {

                                BankName = CommonUtil.GetValue(dict, "BankName"),
                                CurrCode = CommonUtil.GetValue(dict, "CurrCode"),
                                BankMainAcct = CommonUtil.GetValue(dict, "BankCardNo"),
                                BankStatus = CommonUtil.GetValue(dict, "BankAcctStatus"),
                                BankRoute = CommonUtil.GetValue(dict, "BankRoute"),
                                CreateTime = CommonUtil.GetValue(dict, "CreateTime"),
                                UpdateTime = CommonUtil.GetValue(dict, "UpdateTime"),
                            });
                        }
                        );
                    }
                }, dataset);
            }
            else
            {
                // Failure shows the server's text. The grid, the list and the stored fields all
                // stay unchanged.
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                { 
                    FXMessageManager.Instance().Show(dataset.ErrorInfo, CoreResource.GetString("交易提示"), MessageBoxButton.OK, MessageBoxImage.Error);
                });
            }
        }

        private bool IsCmbc()
        {
            // An ordinal string comparison against the enum's GetValue text. A null BankChannel,
            // as before any sign-info reply, matches none of these checks.
            return this.BankChannel == EnumBank.CMBC.GetValue();
        }

        //增加CZB银行通道
        private bool IsElrabex()
        {
            return this.BankChannel == EnumBank.ELRABEX.GetValue();
        }

        //增加ceb银行通道
        private bool IsCeb()
        {
            return this.BankChannel == EnumBank.CEB.GetValue();
        }

        private bool IsHxPay()
        {
            // Used only by OnModifyBankAcctNo to choose a dialog. No layout branch in
            // ResClientBankSignInfo checks for this channel.
            return this.BankChannel == EnumBank.HXPAY.GetValue();
        }

        /// <summary>
        /// Makes the CMBC button set visible with UnSign collapsed, then enables buttons by the
        /// status code "1" to "5". A code outside that range changes visibility only, and every
        /// button keeps its previous IsEnabled. ModifyBankAcctNo and ModifyBankChannel are not
        /// touched here, so they stay as an earlier ELRABEX or CEB layout left them.
        /// </summary>
        private void SetCmbcSignState(string status)
        {
            this.OpenAccountBtn.Visibility = Visibility.Visible;
            this.SignBtn.Visibility = Visibility.Visible;
            this.UnSignBtn.Visibility = Visibility.Collapsed;
            this.BindBtn.Visibility = Visibility.Visible;
            this.PersonalHomepageBtn.Visibility = Visibility.Visible;
            this.UnBindBtn.Visibility = Visibility.Visible;
            this.CancelAccountBtn.Visibility = Visibility.Visible;
            this.ModifyInfoBtn.Visibility = Visibility.Visible;

            //银行线下签约状态
            if (status == "1")
            {//签约
                // In this state OpenAccount is the only enabled button among those this method
                // shows.
                this.OpenAccountBtn.IsEnabled = true;
                this.SignBtn.IsEnabled = false;
                this.BindBtn.IsEnabled = false;
                this.PersonalHomepageBtn.IsEnabled = false;
                this.UnBindBtn.IsEnabled = false;
                this.CancelAccountBtn.IsEnabled = false;
                this.ModifyInfoBtn.IsEnabled = false;
            }
            else if (status == "2")
            {//未签约
                // Example of status "2": Sign, PersonalHomepage, CancelAccount and ModifyInfo are
                // enabled, and OpenAccount, Bind and UnBind are disabled.
                this.OpenAccountBtn.IsEnabled = false;
                this.SignBtn.IsEnabled = true;
                this.BindBtn.IsEnabled = false;
                this.PersonalHomepageBtn.IsEnabled = true;
                this.UnBindBtn.IsEnabled = false;
                this.CancelAccountBtn.IsEnabled = true;
                this.ModifyInfoBtn.IsEnabled = true;
            }
            else if (status == "3")
            {//拒绝绑定
                // Statuses "3" and "4" produce the same button states: PersonalHomepage, UnBind
                // and ModifyInfo are enabled.
                this.OpenAccountBtn.IsEnabled = false;
                this.SignBtn.IsEnabled = false;
                this.BindBtn.IsEnabled = false;
                this.PersonalHomepageBtn.IsEnabled = true;
                this.UnBindBtn.IsEnabled = true;
                this.CancelAccountBtn.IsEnabled = false;
                this.ModifyInfoBtn.IsEnabled = true;
            }
            else if (status == "4")
            {//绑定待授权
                this.OpenAccountBtn.IsEnabled = false;
                this.SignBtn.IsEnabled = false;
                this.BindBtn.IsEnabled = false;
                this.PersonalHomepageBtn.IsEnabled = true;
                this.UnBindBtn.IsEnabled = true;
                this.CancelAccountBtn.IsEnabled = false;
                this.ModifyInfoBtn.IsEnabled = true;
            }
            else if (status == "5")
            {//已绑定
                // Status "5" enables Bind, PersonalHomepage, CancelAccount and ModifyInfo, and
                // disables the rest.
                this.OpenAccountBtn.IsEnabled = false;
                this.SignBtn.IsEnabled = false;
                this.BindBtn.IsEnabled = true;
                this.PersonalHomepageBtn.IsEnabled = true;
                this.UnBindBtn.IsEnabled = false;
                this.CancelAccountBtn.IsEnabled = true;
                this.ModifyInfoBtn.IsEnabled = true;
            }
        }

        /// <summary>
        /// 开通网银账户
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnOpenAccount(object sender, RoutedEventArgs e)
        {
            // Sends no sub-account. ResOpenAccountCMBC opens the BankUrl the server returns.
            CoreComm.Instance().ReqOpenAccountCMBC("");

        }

        /// <summary>
        /// 协议签约
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnSign(object sender, RoutedEventArgs e)
        {
            // CMBC sends a request, and its response returns a bank URL that is opened in the
            // browser. ELRABEX and CEB open a modal signing dialog instead. Other channels do nothing
            // here.
            if (this.IsCmbc())
            {
                // Sends the sub-account stored from the last sign-info reply, which is null if
                // none has arrived. ResSignBankCMBC opens the returned BankUrl.
                CoreComm.Instance().ReqSignBankCMBC(this.BankChildAccount, "");
            }
            //增加CZB银行通道
            else if (this.IsElrabex())
            {
                // A modal dialog. Closing it does not trigger a new sign-info query from here.
                this.PopupBankSign();
            }
            //增加CEB银行通道
            else if (this.IsCeb())
            {
                // CEB uses its own modal signing view, and closing it triggers no refresh here
                // either.
                this.PopupBankSignCeb();
            }
        }

        /// <summary>
        /// 协议解约
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnUnSign(object sender, RoutedEventArgs e)
        {
            // Nothing is sent unless the user picks OK. Cancel, or closing the box, leaves
            // everything as it was.
            if (Ralrorio.Expression.Controls.FXMessageManager.Instance().Show(
                    "您确定要撤销银证绑定关系吗?",
                    "确认提示",
                    MessageBoxButton.OKCancel, MessageBoxImage.Question) == MessageBoxResult.OK)
            {

                // CEB has a separate request whose reply arrives in ResUnSignBankCeb. Every other
                // channel goes through ReqUnSignBank and ResUnSignBank. Both replies request sign
                // info again on success.
                if (this.IsCeb())
                {
                    CoreComm.Instance().ReqUnSignBankCeb(this.BankChannel, "");
                }
                else
                {
                    CoreComm.Instance().ReqUnSignBank(this.BankChannel, "");
                }
            }
        }

        /// <summary>
        /// 银行账户绑定
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnBind(object sender, RoutedEventArgs e)
        {
            // Bind, personal homepage, unbind and cancel-account all send only the stored
            // sub-account. Each reply is handled by its matching Res*CMBC override, which opens
            // the returned BankUrl.
            CoreComm.Instance().ReqBindBankCMBC(this.BankChildAccount, "");
        }

        /// <summary>
        /// 个人主页登记
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnPersonalHomepage(object sender, RoutedEventArgs e)
        {
            // The reply in ResPersonalHomepageCMBC opens the BankUrl from row 0 through
            // OpenBrowserUrl.
            CoreComm.Instance().ReqPersonalHomepageCMBC(this.BankChildAccount, "");
        }

        /// <summary>
        /// 银行账户解绑
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnUnBind(object sender, RoutedEventArgs e)
        {
            // The reply arrives in ResUnBindBankCMBC.
            CoreComm.Instance().ReqUnBindBankCMBC(this.BankChildAccount, ""); 
        }

        /// <summary>
        /// 注销账户
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnCancelAccount(object sender, RoutedEventArgs e)
        {
            // The reply arrives in ResCancelAccountCMBC.
            CoreComm.Instance().ReqCancelAccountCMBC(this.BankChildAccount, "");
        }

        /// <summary>
        /// 修改银行账号
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnModifyBankAcctNo(object sender, RoutedEventArgs e)
        {
            // Picks a dialog by channel. CEB gets only the channel, and ELRABEX gets the channel
            // and mobile number. HXPAY, and every channel not matched above, including CMBC and a
            // null channel, open the HX dialog with the fixed HXPAY value instead of the stored
            // channel.
            if (this.IsCeb())
            {
                ModifyBankAcctNoCeb modifyBankAcctNo = new ModifyBankAcctNoCeb();
                // Setting the owner keeps the dialog above the main window. ShowDialog blocks this
                // handler until the dialog closes.
                modifyBankAcctNo.Owner = Application.Current.MainWindow;
                modifyBankAcctNo.Init(this.BankChannel);
                modifyBankAcctNo.ShowDialog();
            }
            else if (this.IsHxPay())
            {
                ModifyBankAcctNoHx modifyBankAcctNo = new ModifyBankAcctNoHx();
                modifyBankAcctNo.Owner = Application.Current.MainWindow;
                // Passes the enum's HXPAY text rather than BankChannel, so the dialog sees HXPAY
                // even when the stored channel is something else.
                modifyBankAcctNo.Init(EnumBank.HXPAY.GetValue(),
                    this.MobileTel);
                modifyBankAcctNo.ShowDialog();
            }
            else if (this.IsElrabex())
            {
                ModifyBankAcctNo modifyBankAcctNo = new ModifyBankAcctNo();
                modifyBankAcctNo.Owner = Application.Current.MainWindow;
                modifyBankAcctNo.Init(this.BankChannel,
                    this.MobileTel);
                modifyBankAcctNo.ShowDialog();
            }
            else
            {
                ModifyBankAcctNoHx modifyBankAcctNo = new ModifyBankAcctNoHx();
                modifyBankAcctNo.Owner = Application.Current.MainWindow;
                modifyBankAcctNo.Init(EnumBank.HXPAY.GetValue(),
                    this.MobileTel);
                modifyBankAcctNo.ShowDialog();
            }

        }

        /// <summary>
        /// 修改银行通道
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnModifyBankChannel(object sender, RoutedEventArgs e)
        {
            // Offered for every channel. It passes the stored channel and mobile number, both null
            // before any sign-info reply.
            ModifyBankChannel modifyBankChannel = new ModifyBankChannel();
            modifyBankChannel.Owner = Application.Current.MainWindow;
            modifyBankChannel.Init(this.BankChannel, this.MobileTel);
            modifyBankChannel.ShowDialog();
        }
        /// <summary>
        /// 修改个人信息，银行账户信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnModifyInfo(object sender, RoutedEventArgs e)
        {
            // Chooses the dialog's owner by walking Application.Current.Windows from the end and
            // taking the first visible window. If no window is visible, MainWindow stays the
            // owner. For example, a still-open visible dialog that sits later in the collection
            // becomes the owner instead of the main window.
            var mainWindow = Application.Current.MainWindow;
            for (int i = Application.Current.Windows.Count - 1; i >= 0; i--)
            {
                var win = Application.Current.Windows[i];
                if (win != null && win.Visibility == Visibility.Visible)
                {
                    mainWindow = win;
                    break;
                }
            }
            // ELRABEX passes the whole SignInfo taken from the first response row. Every other channel
            // passes only the sub-account.
            if (this.IsElrabex())
            {
                // ELRABEX gets the full first-row snapshot, and the early return skips the other
                // dialog.
                ModifyCustomerInfo modifyCustomerInfo = new ModifyCustomerInfo();
                modifyCustomerInfo.Owner = mainWindow;
                modifyCustomerInfo.Init(this.SignInfo);
                modifyCustomerInfo.ShowDialog();
                return;
            }
            else
            {
                ModifyCashInfo cashInfo = new ModifyCashInfo();
                cashInfo.Owner = mainWindow;
                // Every other channel passes only the sub-account, which is null if the last reply
                // used the plain-list branch and no earlier reply set it.
                cashInfo.SetCashInfo(this.BankChildAccount);
                cashInfo.ShowDialog();
            }
        }

        /// <summary>
        /// 打开网址
        /// </summary>
        /// <param name="url"></param>
        private void OpenBrowserUrl(string url)
        {
            // Opens only absolute http or https addresses. An empty string, a value with no scheme
            // (which fails the absolute check) or another scheme such as file is ignored without
            // any message.
            Uri uri;
            if (!string.IsNullOrEmpty(url)
                && Uri.TryCreate(url, UriKind.Absolute, out uri)
                && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
            {
                // AbsoluteUri gives the normalized, escaped form of the parsed address, and that
                // form is what gets launched.
                url = uri.AbsoluteUri;
                try
                {
                    //打开默认浏览器打开网址
                    Process.Start("explorer.exe", url);
                }
                catch (Exception)
                {
                    // Used only when starting explorer.exe throws. An exception from this second
                    // attempt is not caught here.
                    Process.Start(url);
                }
            }
        }

        /// <summary>
        /// 个人主页响应
        /// </summary>
        /// <param name="dataset"></param>
        public override void ResPersonalHomepageCMBC(WfDataSet dataset)
        {
            // On success the bank page address comes back as BankUrl in row 0. OpenBrowserUrl
            // quietly skips an empty or non-web value.
            base.ResPersonalHomepageCMBC(dataset);
            if (dataset.ReturnCode == 0)
            {
                SynContext.Post((state) =>
                {
                    //个人主页url
                    string url = CommonUtil.GetValue(dataset.Value[0], "BankUrl");
                    this.OpenBrowserUrl(url);
                }, dataset);
            }
            else
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    FXMessageManager.Instance().Show(dataset.ErrorInfo, CoreResource.GetString("交易提示"), MessageBoxButton.OK, MessageBoxImage.Error);

                });
            }
        }

        /// <summary>
        /// 开通账户响应
        /// </summary>
        /// <param name="dataset"></param>
        public override void ResOpenAccountCMBC(WfDataSet dataset)
        {
            // Same success path as the personal homepage reply: the account-opening page from row
            // 0 is opened in the browser.
            base.ResPersonalHomepageCMBC(dataset);
            if (dataset.ReturnCode == 0)
            {
                SynContext.Post((state) =>
                {
                    string url = CommonUtil.GetValue(dataset.Value[0], "BankUrl");
                    this.OpenBrowserUrl(url);
                }, dataset);
            }
            else
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    FXMessageManager.Instance().Show(dataset.ErrorInfo, CoreResource.GetString("交易提示"), MessageBoxButton.OK, MessageBoxImage.Error);

                });
            }
        }

        /// <summary>
        /// Reply to ReqSignBankCMBC. The signing page from row 0 is opened in the browser.
        /// </summary>
        public override void ResSignBankCMBC(WfDataSet dataset)
        {
            base.ResPersonalHomepageCMBC(dataset);
            if (dataset.ReturnCode == 0)
            {
                SynContext.Post((state) =>
                {
                    string url = CommonUtil.GetValue(dataset.Value[0], "BankUrl");
                    this.OpenBrowserUrl(url);
                }, dataset);
            }
            else
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    FXMessageManager.Instance().Show(dataset.ErrorInfo, CoreResource.GetString("交易提示"), MessageBoxButton.OK, MessageBoxImage.Error);

                });
            }
        }

        /// <summary>
        /// Reply to ReqUnBindBankCMBC, handled the same way: row 0's BankUrl is opened, or the
        /// error text is shown.
        /// </summary>
        public override void ResUnBindBankCMBC(WfDataSet dataset)
        {
            base.ResPersonalHomepageCMBC(dataset);
            if (dataset.ReturnCode == 0)
            {
                SynContext.Post((state) =>
                {
                    string url = CommonUtil.GetValue(dataset.Value[0], "BankUrl");
                    this.OpenBrowserUrl(url);
                }, dataset);
            }
            else
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    FXMessageManager.Instance().Show(dataset.ErrorInfo, CoreResource.GetString("交易提示"), MessageBoxButton.OK, MessageBoxImage.Error);

                });
            }
        }

        /// <summary>
        /// Reply to ReqBindBankCMBC, handled the same way.
        /// </summary>
        public override void ResBindBankCMBC(WfDataSet dataset)
        {
            base.ResPersonalHomepageCMBC(dataset);
            if (dataset.ReturnCode == 0)
            {
                SynContext.Post((state) =>
                {
                    string url = CommonUtil.GetValue(dataset.Value[0], "BankUrl");
                    this.OpenBrowserUrl(url);
                }, dataset);
            }
            else
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    FXMessageManager.Instance().Show(dataset.ErrorInfo, CoreResource.GetString("交易提示"), MessageBoxButton.OK, MessageBoxImage.Error);

                });
            }
        }

        /// <summary>
        /// Reply to ReqCancelAccountCMBC, handled the same way.
        /// </summary>
        public override void ResCancelAccountCMBC(WfDataSet dataset)
        {
            base.ResPersonalHomepageCMBC(dataset);
            if (dataset.ReturnCode == 0)
            {
                SynContext.Post((state) =>
                {
                    string url = CommonUtil.GetValue(dataset.Value[0], "BankUrl");
                    this.OpenBrowserUrl(url);
                }, dataset);
            }
            else
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    FXMessageManager.Instance().Show(dataset.ErrorInfo, CoreResource.GetString("交易提示"), MessageBoxButton.OK, MessageBoxImage.Error);

                });
            }
        }

        /// <summary>
        /// Reply to a cash-info change. It opens row 0's BankUrl on success and shows ErrorInfo on
        /// failure.
        /// </summary>
        public override void ResModifyCashInfo(WfDataSet dataset)
        {
            base.ResModifyCashInfo(dataset);
            if (dataset.ReturnCode == 0)
            {
                SynContext.Post((state) =>
                {
                    string url = CommonUtil.GetValue(dataset.Value[0], "BankUrl");
                    this.OpenBrowserUrl(url);
                }, dataset);
            }
            else
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    FXMessageManager.Instance().Show(dataset.ErrorInfo, CoreResource.GetString("交易提示"), MessageBoxButton.OK, MessageBoxImage.Error);

                });
            }
        }

        /// <summary>
        /// ELRABEX compares the status against EnumBankAcctStatus values. Only Sign, UnSign,
        /// ModifyBankAcctNo, ModifyInfo and ModifyBankChannel are visible, so only their enabled
        /// state has any effect.
        /// </summary>
        private void SetElrabexSignState(string status)
        {
            // The status comparisons run top to bottom, and only the first branch that matches
            // runs. A status that matches no branch leaves every IsEnabled as the previous call
            // set it. The UnBind and BindPending branches do not touch UnSign or ModifyBankAcctNo,
            // so those two keep their earlier enabled state.
            this.OpenAccountBtn.Visibility = Visibility.Collapsed;
            this.SignBtn.Visibility = Visibility.Visible;
            this.UnSignBtn.Visibility = Visibility.Visible;
            this.BindBtn.Visibility = Visibility.Collapsed;
            this.PersonalHomepageBtn.Visibility = Visibility.Collapsed;
            this.UnBindBtn.Visibility = Visibility.Collapsed;
            this.CancelAccountBtn.Visibility = Visibility.Collapsed;
            this.ModifyBankAcctNo.Visibility = Visibility.Visible;
            this.ModifyInfoBtn.Visibility = Visibility.Visible;
            this.ModifyBankChannel.Visibility = Visibility.Visible;
             
            if (status == EnumBankAcctStatus.UnOpenAccount.GetValue())
            {//签约
                // Not yet opened: Sign and ModifyBankChannel are enabled, and UnSign,
                // ModifyBankAcctNo and ModifyInfo are disabled.
                this.SignBtn.IsEnabled = true;
                this.UnSignBtn.IsEnabled = false;
                this.ModifyBankAcctNo.IsEnabled = false;
                this.ModifyInfoBtn.IsEnabled = false;
                this.ModifyBankChannel.IsEnabled = true;
            }
            else if (status == EnumBankAcctStatus.UnBind.GetValue())
            {//解约
                this.OpenAccountBtn.IsEnabled = false;
                // Among the visible buttons, this state enables Sign, ModifyInfo and
                // ModifyBankChannel.
                this.SignBtn.IsEnabled = true;
                this.BindBtn.IsEnabled = false;
                this.PersonalHomepageBtn.IsEnabled = true;
                this.UnBindBtn.IsEnabled = false;
                this.CancelAccountBtn.IsEnabled = true;
                this.ModifyInfoBtn.IsEnabled = true;
                this.ModifyBankChannel.IsEnabled = true;
            }
            else if (status == EnumBankAcctStatus.BindPending.GetValue())
            {//预解约
                this.OpenAccountBtn.IsEnabled = false;
                this.SignBtn.IsEnabled = false;
                this.BindBtn.IsEnabled = false;
                this.PersonalHomepageBtn.IsEnabled = true;
                this.UnBindBtn.IsEnabled = true;
                this.CancelAccountBtn.IsEnabled = false;
                this.ModifyInfoBtn.IsEnabled = true;
                this.ModifyBankChannel.IsEnabled = false;
            }
            else if (status == EnumBankAcctStatus.Binded.GetValue())
            {//已绑定
                // The reverse of the not-opened state: UnSign, ModifyBankAcctNo and ModifyInfo are
                // enabled, and Sign and ModifyBankChannel are disabled.
                this.SignBtn.IsEnabled = false;
                this.UnSignBtn.IsEnabled = true;
                this.ModifyBankAcctNo.IsEnabled = true;
                this.ModifyInfoBtn.IsEnabled = true;
                this.ModifyBankChannel.IsEnabled = false;
            }
            else if (status == EnumBankAcctStatus.UnBind.GetValue())
            {//已解绑
                this.OpenAccountBtn.IsEnabled = false;
                this.SignBtn.IsEnabled = false;
                this.BindBtn.IsEnabled = true;
                this.PersonalHomepageBtn.IsEnabled = true;
                this.UnBindBtn.IsEnabled = false;
                this.CancelAccountBtn.IsEnabled = true;
                this.ModifyInfoBtn.IsEnabled = true;
                this.ModifyBankChannel.IsEnabled = false;
            }
        }

        /// <summary>
        /// This follows the ELRABEX layout, except that ModifyInfo is collapsed. The visible buttons
        /// are Sign, UnSign, ModifyBankAcctNo and ModifyBankChannel.
        /// </summary>
        private void SetCebSignState(string status)
        {
            // The IsEnabled of ModifyInfoBtn is never set here, so it keeps its earlier value
            // until another layout makes it visible again.
            this.OpenAccountBtn.Visibility = Visibility.Collapsed;
            this.SignBtn.Visibility = Visibility.Visible;
            this.UnSignBtn.Visibility = Visibility.Visible;
            this.BindBtn.Visibility = Visibility.Collapsed;
            this.PersonalHomepageBtn.Visibility = Visibility.Collapsed;
            this.UnBindBtn.Visibility = Visibility.Collapsed;
            this.CancelAccountBtn.Visibility = Visibility.Collapsed;
            this.ModifyBankAcctNo.Visibility = Visibility.Visible;
            this.ModifyInfoBtn.Visibility = Visibility.Collapsed;
            this.ModifyBankChannel.Visibility = Visibility.Visible;

            // Not yet opened: Sign and ModifyBankChannel are enabled, and UnSign and
            // ModifyBankAcctNo are disabled.
            if (status == EnumBankAcctStatus.UnOpenAccount.GetValue())
            {//签约
                this.SignBtn.IsEnabled = true;
                this.UnSignBtn.IsEnabled = false;
                this.ModifyBankAcctNo.IsEnabled = false;
                this.ModifyBankChannel.IsEnabled = true;
            }
            else if (status == EnumBankAcctStatus.UnBind.GetValue())
            {//解约
                // Of the visible buttons, only Sign and ModifyBankChannel change here, and both
                // are enabled.
                this.OpenAccountBtn.IsEnabled = false;
                this.SignBtn.IsEnabled = true;
                this.BindBtn.IsEnabled = false;
                this.PersonalHomepageBtn.IsEnabled = true;
                this.UnBindBtn.IsEnabled = false;
                this.CancelAccountBtn.IsEnabled = true;
                this.ModifyBankChannel.IsEnabled = true;
            }
            else if (status == EnumBankAcctStatus.BindPending.GetValue())
            {//预解约
                this.OpenAccountBtn.IsEnabled = false;
                this.SignBtn.IsEnabled = false;
                this.BindBtn.IsEnabled = false;
                this.PersonalHomepageBtn.IsEnabled = true;
                this.UnBindBtn.IsEnabled = true;
                this.CancelAccountBtn.IsEnabled = false;
                this.ModifyBankChannel.IsEnabled = false;
            }
            else if (status == EnumBankAcctStatus.Binded.GetValue())
            {//已绑定
                // Bound: UnSign and ModifyBankAcctNo are enabled, and Sign and ModifyBankChannel
                // are disabled.
                this.SignBtn.IsEnabled = false;
                this.UnSignBtn.IsEnabled = true;
                this.ModifyBankAcctNo.IsEnabled = true;
                this.ModifyBankChannel.IsEnabled = false;
            }
            else if (status == EnumBankAcctStatus.UnBind.GetValue())
            {//已解绑
                this.OpenAccountBtn.IsEnabled = false;
                this.SignBtn.IsEnabled = false;
                this.BindBtn.IsEnabled = true;
                this.PersonalHomepageBtn.IsEnabled = true;
                this.UnBindBtn.IsEnabled = false;
                this.CancelAccountBtn.IsEnabled = true;
                this.ModifyBankChannel.IsEnabled = false;
            }
        }

        /// <summary>
        /// 存管银行协议签约
        /// </summary>
        private void PopupBankSign()
        {
            // Modal and owned by the main window. Nothing in this method requests sign info again
            // after the dialog closes.
            BankSignView bankSignView = new BankSignView();
            bankSignView.Owner = Application.Current.MainWindow;
            bankSignView.ShowDialog();
        }

        private void PopupBankSignCeb()
        {
            // The CEB counterpart of PopupBankSign, with the same modal ownership and no refresh
            // afterwards.
            BankSignCebView bankSignView = new BankSignCebView();
            bankSignView.Owner = Application.Current.MainWindow;
            bankSignView.ShowDialog();
        }

        /// <summary>
        /// 银行证券解除绑定
        /// </summary>
        /// <param name="dataset"></param>
        public override void ResUnSignBank(WfDataSet dataset)
        {
            // On success it shows a notice and then asks for sign info again, so
            // ResClientBankSignInfo resets the layout and button states for the new status. Off
            // the UI thread the notice is queued and the request goes out at once. On the UI
            // thread the modal box blocks until it is closed.
            base.ResUnSignBank(dataset);
            if (dataset.ReturnCode == 0)
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    FXMessageManager.Instance().Show("解约请求已提交，请等待业务处理", CoreResource.GetString("交易提示"), MessageBoxButton.OK, MessageBoxImage.Error);

                }); //刷新查询
                // This query is sent only on success. A failure shows ErrorInfo and leaves the
                // buttons as they were.
                CoreComm.Instance().ReqClientBankSignInfo(null, null, "");
            }
            else
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    FXMessageManager.Instance().Show(dataset.ErrorInfo, CoreResource.GetString("交易提示"), MessageBoxButton.OK, MessageBoxImage.Error);

                });
            }
        }

        public override void ResUnSignBankCeb(WfDataSet dataset)
        {
            // Mirrors ResUnSignBank for the CEB request, including the sign-info query sent again
            // after a successful reply.
            base.ResUnSignBankCeb(dataset);
            if (dataset.ReturnCode == 0)
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    FXMessageManager.Instance().Show("解约请求已提交，请等待业务处理", CoreResource.GetString("交易提示"), MessageBoxButton.OK, MessageBoxImage.Error);

                }); //刷新查询
                // After this query's reply, SetCebSignState runs again with the new status,
                // provided the first row still names the CEB channel.
                CoreComm.Instance().ReqClientBankSignInfo(null, null, "");
            }
            else
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    FXMessageManager.Instance().Show(dataset.ErrorInfo, CoreResource.GetString("交易提示"), MessageBoxButton.OK, MessageBoxImage.Error);

                });
            }
        }

    }
}
