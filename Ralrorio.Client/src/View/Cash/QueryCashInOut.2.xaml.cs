/*
 * Lists cash in/out records and shows bank signing details, and starts bank account actions from a
 * row of buttons. Each view has two modes, chosen with ButtonCashInOut and ButtonSignBank.
 * Requests go out through CoreComm.Instance(), and replies come back later through the Res*
 * overrides. Those overrides hand all control work to the UI thread with SynContext.Post or
 * DispatcherHelper. ResClientBankSignInfo is the hub: it stores channel, status, phone and
 * sub-account values in fields, picks one of two list layouts, and for the CMBC, ELRABEX and CEB
 * channels decides which action buttons are shown and enabled. The action handlers read those
 * fields, so they act on whatever the latest sign-info reply stored, and before any reply those
 * fields are null.
 */
using Ralrorio.Base.Common;
using System;
using System.Windows;
using System.Windows.Controls;
using Ralrorio.Client.Common;
using System.Diagnostics;
using Ralrorio.Client.Core;
using System.Threading;
using Ralrorio.Base.Util;
using Ralrorio.Base.Core;
using Ralrorio.Control;
using Ralrorio.Expression.Controls;
using GalaSoft.MvvmLight.Threading;
using GalaSoft.MvvmLight.Messaging;

namespace Ralrorio.Client.View.Cash
{
    public partial class QueryCashInOut : CommonQuoteView
    {
        /// <summary>
        /// Channel value from the first row of the latest non-empty sign-info reply. IsCmbc,
        /// IsElrabex and IsCeb compare it with EnumBank values, and it is passed to the unsign
        /// requests and to the modify dialogs.
        /// </summary>
        private string BankChannel;

        /// <summary>
        /// Taken from the first row of each non-empty sign-info reply.
        /// </summary>
        private string BankCode;

        /// <summary>
        /// Account status from the first row. The Set*SignState methods compare it with
        /// EnumBankAcctStatus values to choose which buttons are enabled.
        /// </summary>
        private string BankSignFlag;

        /// <summary>
        /// Sub-account id from the first row. It is set only when the channel is CMBC, ELRABEX or
        /// CEB; for other channels it keeps the value from an earlier reply. The CMBC action
        /// requests and ModifyCashInfo use it.
        /// </summary>
        private string BankChildAccount;

        /// <summary>
        /// Phone value from the first row, passed to the ModifyBankAcctNo and ModifyBankChannel
        /// dialogs.
        /// </summary>
        private string MobileTel;

        /// <summary>
        /// Full first-row record, rebuilt on each non-empty reply for any channel. Only the ELRABEX
        /// branch of OnModifyInfo passes it on, to ModifyCustomerInfo.
        /// </summary>
        private BankSignInfo SignInfo;

        /// <summary>
        /// Starts in cash mode. The visibility hook makes the list query the server each time it
        /// appears, and the messenger registration lets other code ask for a refresh by sending a
        /// RefreshQureyCash message.
        /// </summary>
        public QueryCashInOut()
        {
            // Has to run first, because the lines below use controls that the XAML creates.
            InitializeComponent();


            // Marking cash mode at start means OnRefresh, which checks ButtonSignBank first, sends
            // the cash query until the sign-bank button is pressed.
            ButtonCashInOut.Marked = true;
            ListViewCashInOut.Background = BaseColors.GetBrush(BaseColors.QuoteBackground);
            DateTime now = DateTime.Now;

            //每次用户点击这个菜单都进行查询
            ListViewCashInOut.IsVisibleChanged += ListViewCashInOut_IsVisibleChanged;
            // Registering with this view as recipient ties the handler to this instance. Messenger
            // calls the handler on the sender's thread, so HandleCtrlMessage moves to the UI
            // thread itself.
            Messenger.Default.Register<CtrlMessage>(this, HandleCtrlMessage);
        }

        /// <summary>
        /// Fires on both show and hide. Only a change to visible, while the list's own Visibility
        /// is Visible, sends a query. For example, switching away gives NewValue false, and nothing
        /// is sent.
        /// </summary>
        private void ListViewCashInOut_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue && ListViewCashInOut.Visibility == System.Windows.Visibility.Visible)
            {
                ReqQueryCashInOut();
            }
        }

        /// <summary>
        /// CheckBeginInvokeOnUI runs the refresh at once when already on the UI thread and queues
        /// it otherwise. Message types other than RefreshQureyCash are ignored.
        /// </summary>
        void  HandleCtrlMessage(CtrlMessage message)
        {
            if (message.Type == MessageType.RefreshQureyCash)
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    // Passing nulls works because QueryCashInOut_Click reads neither argument. The
                    // query is still sent only while the cash list is visible.
                    QueryCashInOut_Click(null, null);
                });
            }
        }

        #region 响应WebservcieDataset的方法 OnDataset


        /// <summary>
        /// Reply to ReqClientCashInOutQuery. On code 0 the list is rebuilt from scratch with one
        /// anonymous row per record. On any other code the error text is shown and the current rows
        /// stay as they were.
        /// </summary>
        public override void ResClientCashInOutQuery(Ralrorio.Base.Common.WfDataSet dataset)
        {

            base.ResQueryClientCashInOut(dataset);
            if (dataset.ReturnCode == 0)
            {
                // Post queues the rebuild on the captured UI context, so the reply thread never
                // touches ListViewCashInOut directly. The dataset is also passed as state, but the
                // lambda uses the captured variable.
                SynContext.Post(new SendOrPostCallback((state) =>
                {
                    // Clearing first keeps repeated queries from stacking duplicate rows. A reply
                    // with an empty Value leaves the list empty.
                    ListViewCashInOut.Items.Clear();
                    dataset.Value.ForEach(dict =>
                    {
                        // WPF binds anonymous objects by property name, so any column binding on
                        // these rows has to use these exact names (AccountNo, InMoney and so on).
                        // CommonUtil.GetValue looks up each value by its key in the record
                        // dictionary.
                        ListViewCashInOut.Items.Add(new { AccountNo = CommonUtil.GetValue(dict, "100218"), InMoney = CommonUtil.GetValue(dict, "X33"), OutMoney = CommonUtil.GetValue(dict, "X34"), InOutType = CommonUtil.GetValue(dict, "33150"), InOutTime = CommonUtil.GetValue(dict, "X36"), ChinaDate = CommonUtil.GetValue(dict, "X37"), OperDate = CommonUtil.GetValue(dict, "15210"), Status = CommonUtil.GetValue(dict, "15240"), Remark = CommonUtil.GetValue(dict, "X35") });
                    });
                }), dataset);
            }
            else
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    // The error dialog is sent through the UI dispatcher because this reply may
                    // arrive on another thread.
                    FXMessageManager.Instance().Show(dataset.ErrorInfo, CoreResource.GetString(CoreResource.QueryError));
                });
            }

        }

        #endregion


        #region 响应WebservcieDataset的方法 OnDataset

        /// <summary>
        /// Reply to ReqClientBankSignInfo. That request is sent when sign-bank mode is chosen, on
        /// refresh in that mode, and after a successful unsign. The first row drives the fields and
        /// the button states, and all rows fill whichever list is shown.
        /// </summary>
        public override void ResClientBankSignInfo(Ralrorio.Base.Common.WfDataSet dataset)
        {
            base.ResClientBankSignInfo(dataset);
            if (dataset.ReturnCode == 0)
            {
                // An empty or missing result returns without touching the UI. The fields, lists
                // and buttons then keep whatever the previous reply set.
                if (dataset.Value == null || dataset.Value.Count == 0)
                {
                    return;
                }
                // All field writes happen inside the posted callback on the UI thread, the same
                // thread on which the button handlers that read these fields run.
                SynContext.Post(new SendOrPostCallback((state) =>
                {
                    // Only the first row sets the fields. With several rows, the later ones appear
                    // in the list but do not affect BankChannel, BankSignFlag or the button
                    // states.
                    BankChannel = CommonUtil.GetValue(dataset.Value[0], "X301");
                    BankCode = CommonUtil.GetValue(dataset.Value[0], "X300");
                    BankSignFlag = CommonUtil.GetValue(dataset.Value[0], "15410");
                    MobileTel = CommonUtil.GetValue(dataset.Value[0], "15376");
                    // Built for every channel, not just the three with action buttons. It repeats
                    // first-row values already stored in the fields and adds card number, account
                    // type, sub-account and OrganFlag.
                    this.SignInfo = new BankSignInfo()
                    {
                        BankChannel =  CommonUtil.GetValue(dataset.Value[0], "X301"),
                        BankCode = CommonUtil.GetValue(dataset.Value[0], "X300"),
                        BankCardNo = CommonUtil.GetValue(dataset.Value[0], "15320"),
                        BankAcctStatus = CommonUtil.GetValue(dataset.Value[0], "15410"),
                        BankAcctType = CommonUtil.GetValue(dataset.Value[0], "X360"),
                        MobileTel = CommonUtil.GetValue(dataset.Value[0], "15376"),
                        CustAcctId = CommonUtil.GetValue(dataset.Value[0], "15348"),
                        OrganFlag = CommonUtil.GetValue(dataset.Value[0], "X380"),
                    };
                    // CMBC, ELRABEX and CEB get the wider list and the action button row. All other
                    // channels get only the plain list, and none of the action buttons are shown
                    // for them.
                    if (BankChannel == EnumBank.CMBC.GetValue() || BankChannel == EnumBank.ELRABEX.GetValue() || BankChannel == EnumBank.CEB.GetValue())
                    {
                        // Collapsed rather than Hidden, so the plain list takes no layout space
                        // while CmbcGrid is shown.
                        ListViewBankSignInfo.Visibility = Visibility.Collapsed;
                        CmbcGrid.Visibility = Visibility.Visible;
                        // Only this branch sets BankChildAccount, which the CMBC requests and
                        // ModifyCashInfo read.
                        BankChildAccount = CommonUtil.GetValue(dataset.Value[0], "15348");
                        ListViewCmbcBankSignInfo.Items.Clear();
                        dataset.Value.ForEach(dict =>
                        {
                            // Compared with the plain list, these rows also carry SignedDate,
                            // BindStatus and CustAcctId2. CustAcctId2 reads the same key as
                            // CustAcctId.
                            ListViewCmbcBankSignInfo.Items.Add(new
                            {
                                BankChannel = CommonUtil.GetValue(dict, "X301"),
                                BankCode = CommonUtil.GetValue(dict, "X300"),
                                BankCardNo = CommonUtil.GetValue(dict, "15320"),
                                BankAcctStatus = CommonUtil.GetValue(dict, "15410"),
                                BankAcctType = CommonUtil.GetValue(dict, "X360"),
                                MobileTel = CommonUtil.GetValue(dict, "15376"),
                                CustAcctId = CommonUtil.GetValue(dict, "15348"),
                                SignedDate = CommonUtil.GetValue(dict, "15492"),
                                BindStatus = CommonUtil.GetValue(dict, "X363"),
                                OrganFlag = CommonUtil.GetValue(dict, "X380"),
                                CustAcctId2 = CommonUtil.GetValue(dict, "15348")
                            });
                        });
                        // The outer check has already limited BankChannel to these three values,
                        // so exactly one of these setters runs. Each one sets both the visibility
                        // and the enabled state of the action buttons.
                        if (IsCmbc())
                        {
                            SetCmbcSignState(BankSignFlag);
                        }
                        else if (IsElrabex())
                        {
                            SetElrabexSignState(BankSignFlag);
                        }
                        else if (IsCeb())
                        {
                            SetCebSignState(BankSignFlag);
                        }
                    }
                    else
                    {
                        // Button states are not reset here; they keep what an earlier CMBC,
                        // ELRABEX or CEB reply set.
                        ListViewBankSignInfo.Visibility = Visibility.Visible;
                        CmbcGrid.Visibility = Visibility.Collapsed;
                        ListViewBankSignInfo.Items.Clear();
                        dataset.Value.ForEach(dict =>
                        {
                            ListViewBankSignInfo.Items.Add(new
                            {
                                BankChannel = CommonUtil.GetValue(dict, "X301"),
                                BankCode = CommonUtil.GetValue(dict, "X300"),
                                BankCardNo = CommonUtil.GetValue(dict, "15320"),
                                BankAcctStatus = CommonUtil.GetValue(dict, "15410"),
                                BankAcctType = CommonUtil.GetValue(dict, "X360"),
                                MobileTel = CommonUtil.GetValue(dict, "15376"),
                                CustAcctId = CommonUtil.GetValue(dict, "15348")
                            });
                        });
                    }
                }), dataset);
            }
            else
            {
                // Shown on the UI thread. The fields and lists keep their previous values.
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    FXMessageManager.Instance().Show(dataset.ErrorInfo, CoreResource.GetString(CoreResource.QueryError));
                });
            }
        }

        #endregion

        #region 触发事件函数 OnEvent


        /// <summary>
        /// Handles the query button and RefreshQureyCash messages. It ignores its arguments, so
        /// callers may pass null.
        /// </summary>
        private void QueryCashInOut_Click(object sender, RoutedEventArgs e)
        {
            if (ListViewCashInOut.Visibility == Visibility.Visible)
            {
                ReqQueryCashInOut();
            }
        }

        /// <summary>
        /// Shared click handler for both mode buttons. The sender is compared with each button by
        /// reference, and any other sender does nothing. Choosing cash only re-marks the buttons
        /// and sends no request here, while choosing sign-bank requests sign info at once.
        /// </summary>
        private void Click(object sender, RoutedEventArgs e)
        {
            UserButton temp = sender as UserButton;

            if (object.Equals(temp, ButtonCashInOut))
            {
                // Only one button stays marked, and OnRefresh relies on that to pick which request
                // to send.
                ButtonSignBank.Marked = false;
                ButtonCashInOut.Marked = true;
            }
            else if (object.Equals(temp, ButtonSignBank))
            {
                ButtonSignBank.Marked = true;
                ButtonCashInOut.Marked = false;
                // The reply arrives in ResClientBankSignInfo, which fills the fields that the
                // action buttons depend on.
                CoreComm.Instance().ReqClientBankSignInfo(null, null , "");
            }
        }

        /// <summary>
        /// Refresh follows the marked button. Sign-bank is checked first, so if both were marked
        /// the sign query would be sent, and if neither is marked nothing is sent.
        /// </summary>
        private void OnRefresh(object sender, RoutedEventArgs e)
        {
            if (ButtonSignBank.Marked)
            {
                CoreComm.Instance().ReqClientBankSignInfo(null, null , "");
            }
            else if (ButtonCashInOut.Marked)
            {
                ReqQueryCashInOut();
            }
        }

        #endregion

        #region 请求方法 ReqMothod

        /// <summary>
        /// Single place that sends the cash query. The reply comes back through
        /// ResClientCashInOutQuery.
        /// </summary>
        private void ReqQueryCashInOut()
        {
            CoreComm.Instance().ReqClientCashInOutQuery(null , "");
        }


        #endregion

        #region 私有方法 Method

        /// <summary>
        /// Compares the stored channel, so it returns false until a sign-info reply has set
        /// BankChannel. IsElrabex and IsCeb work the same way.
        /// </summary>
        private bool IsCmbc()
        {
            return BankChannel == EnumBank.CMBC.GetValue();
        }

        private bool IsElrabex()
        {
            return BankChannel == EnumBank.ELRABEX.GetValue();
        }

        private bool IsCeb()
        {
            return BankChannel == EnumBank.CEB.GetValue();
        }

        /// <summary>
        /// CMBC layout. Unsign is hidden and every other CMBC action is visible. ModifyBankAcctNo
        /// and ModifyBankChannel are not set here, so they keep their earlier visibility, which
        /// comes from the XAML or from a previous ELRABEX or CEB reply. Each status branch then enables
        /// only the steps that status allows.
        /// </summary>
        private void SetCmbcSignState(string status)
        {
            this.OpenAccountBtn.Visibility = System.Windows.Visibility.Visible;
            this.SignBtn.Visibility = System.Windows.Visibility.Visible;
            this.UnSignBtn.Visibility = System.Windows.Visibility.Hidden;
            this.BindBtn.Visibility = System.Windows.Visibility.Visible;
            this.PersonalHomepageBtn.Visibility = System.Windows.Visibility.Visible;
            this.UnBindBtn.Visibility = System.Windows.Visibility.Visible;
            this.CancelAccountBtn.Visibility = System.Windows.Visibility.Visible;
            this.ModifyInfoBtn.Visibility = System.Windows.Visibility.Visible;
            // Each branch compares the status against one EnumBankAcctStatus value. A status that
            // matches none leaves IsEnabled as the XAML or an earlier call set it. For example,
            // UnOpenAccount enables only OpenAccountBtn.
            if (status == EnumBankAcctStatus.UnOpenAccount.GetValue())
            {
                this.OpenAccountBtn.IsEnabled = true;
                this.SignBtn.IsEnabled = false;
                this.BindBtn.IsEnabled = false;
                this.PersonalHomepageBtn.IsEnabled = false;
                this.UnBindBtn.IsEnabled = false;
                this.CancelAccountBtn.IsEnabled = false;
                this.ModifyInfoBtn.IsEnabled = false;
            }
            else if (status == EnumBankAcctStatus.OpenAccountPending.GetValue())
            {
                // While opening is pending, Sign, PersonalHomepage, CancelAccount and ModifyInfo
                // are enabled, and OpenAccount is not.
                this.OpenAccountBtn.IsEnabled = false;
                this.SignBtn.IsEnabled = true;
                this.BindBtn.IsEnabled = false;
                this.PersonalHomepageBtn.IsEnabled = true;
                this.UnBindBtn.IsEnabled = false;
                this.CancelAccountBtn.IsEnabled = true;
                this.ModifyInfoBtn.IsEnabled = true;
            }
            else if (status == EnumBankAcctStatus.NotBind.GetValue())
            {
                // NotBind and BindPending enable the same set: PersonalHomepage, UnBind and
                // ModifyInfo.
                this.OpenAccountBtn.IsEnabled = false;
                this.SignBtn.IsEnabled = false;
                this.BindBtn.IsEnabled = false;
                this.PersonalHomepageBtn.IsEnabled = true;
                this.UnBindBtn.IsEnabled = true;
                this.CancelAccountBtn.IsEnabled = false;
                this.ModifyInfoBtn.IsEnabled = true;
            }
            else if (status == EnumBankAcctStatus.BindPending.GetValue())
            {
                this.OpenAccountBtn.IsEnabled = false;
                this.SignBtn.IsEnabled = false;
                this.BindBtn.IsEnabled = false;
                this.PersonalHomepageBtn.IsEnabled = true;
                this.UnBindBtn.IsEnabled = true;
                this.CancelAccountBtn.IsEnabled = false;
                this.ModifyInfoBtn.IsEnabled = true;
            }
            else if (status == EnumBankAcctStatus.Binded.GetValue())
            {
                // A bound account can cancel the account, open the home page or edit info, but
                // cannot bind or unbind.
                this.OpenAccountBtn.IsEnabled = false;
                this.SignBtn.IsEnabled = false;
                this.BindBtn.IsEnabled = false;
                this.PersonalHomepageBtn.IsEnabled = true;
                this.UnBindBtn.IsEnabled = false;
                this.CancelAccountBtn.IsEnabled = true;
                this.ModifyInfoBtn.IsEnabled = true;
            }
            else if (status == EnumBankAcctStatus.UnSign.GetValue())
            {
                // After unsign, Bind, PersonalHomepage, CancelAccount and ModifyInfo are enabled.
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
        /// Sends no sub-account. The reply arrives in ResOpenAccountCMBC, which opens the returned
        /// address in a browser.
        /// </summary>
        private void OnOpenAccount(object sender, RoutedEventArgs e)
        {
            CoreComm.Instance().ReqOpenAccountCMBC("");
        }

        /// <summary>
        /// Signing differs by bank. CMBC sends a request that comes back with a bank web page. ELRABEX
        /// and CEB open a local dialog instead.
        /// </summary>
        private void OnSign(object sender, RoutedEventArgs e)
        {
            if (IsCmbc())
            {
                // The CMBC request carries BankChildAccount from the latest CMBC, ELRABEX or CEB
                // reply.
                CoreComm.Instance().ReqSignBankCMBC(BankChildAccount , "");
            }
            else if (IsElrabex() )
            {
                PopupBankSign();
            }
            else if (IsCeb())
            {
                PopupBankSignCeb();
            }
        }

        private void OnUnSign(object sender, RoutedEventArgs e)
        {
            // Asks for confirmation first, and anything other than OK sends nothing. CEB has its
            // own unsign request, and every other channel, CMBC and ELRABEX included, uses
            // ReqUnSignBank.
            if (FXMessageManager.Instance().Show("是否确认解约？", "提示", MessageBoxButton.OKCancel, MessageBoxImage.Question) == MessageBoxResult.OK)
            {
                if (IsCeb())
                {
                    CoreComm.Instance().ReqUnSignBankCeb(BankChannel , "");
                }
                else
                {
                    CoreComm.Instance().ReqUnSignBank(BankChannel , "");
                }
            }
        }

        /// <summary>
        /// Each of these CMBC actions sends BankChildAccount, and its reply opens an address the
        /// server returns through OpenBrowserUrl.
        /// </summary>
        private void OnBind(object sender, RoutedEventArgs e)
        {
            CoreComm.Instance().ReqBindBankCMBC(BankChildAccount , "");
        }

        /// <summary>
        /// The reply comes back in ResPersonalHomepageCMBC.
        /// </summary>
        private void OnPersonalHomepage(object sender, RoutedEventArgs e)
        {
            CoreComm.Instance().ReqPersonalHomepageCMBC(BankChildAccount , "");
        }

        /// <summary>
        /// The reply comes back in ResUnBindBankCMBC.
        /// </summary>
        private void OnUnBind(object sender, RoutedEventArgs e)
        {
            CoreComm.Instance().ReqUnBindBankCMBC(BankChildAccount , "");
        }

        /// <summary>
        /// The reply comes back in ResCancelAccountCMBC.
        /// </summary>
        private void OnCancelAccount(object sender, RoutedEventArgs e)
        {
            CoreComm.Instance().ReqCancelAccountCMBC(BankChildAccount, "");
        }

        /// <summary>
        /// CEB uses its own dialog, which takes only the channel; other channels also pass
        /// MobileTel. ShowDialog blocks until the dialog closes.
        /// </summary>
        private void OnModifyBankAcctNo(object sender, RoutedEventArgs e)
        {
            if (IsCeb())
            {
                ModifyBankAcctNoCeb f = new ModifyBankAcctNoCeb();
                // Setting the main window as Owner keeps the modal dialog above it.
                f.Owner = System.Windows.Application.Current.MainWindow;
                f.Init(BankChannel);
                f.ShowDialog();
            }
            else
            {
                ModifyBankAcctNo f = new ModifyBankAcctNo();
                f.Owner = System.Windows.Application.Current.MainWindow;
                f.Init(BankChannel, MobileTel);
                f.ShowDialog();
            }
        }

        /// <summary>
        /// Always uses the general dialog, with channel and phone taken from the latest sign-info
        /// reply.
        /// </summary>
        private void OnModifyBankChannel(object sender, RoutedEventArgs e)
        {
            ModifyBankChannel f = new ModifyBankChannel();
            f.Owner = System.Windows.Application.Current.MainWindow;
            f.Init(BankChannel, MobileTel);
            f.ShowDialog();
        }

        private void OnModifyInfo(object sender, RoutedEventArgs e)
        {
            Window parent = System.Windows.Application.Current.MainWindow;
            // Scans Application.Windows from the end and uses the first visible window as owner,
            // falling back to MainWindow when none is visible. For example, with windows
            // [MainWindow, popup] and the popup visible, the loop starts at index 1 and picks the
            // popup.
            for (int i = System.Windows.Application.Current.Windows.Count - 1; i >= 0; i--)
            {
                Window w = System.Windows.Application.Current.Windows[i];
                if (w != null && w.Visibility == Visibility.Visible)
                {
                    parent = w;
                    break;
                }
            }

            // ELRABEX edits the whole SignInfo record. Every other bank edits by the sub-account from
            // the first row.
            if (IsElrabex())
            {
                ModifyCustomerInfo f = new ModifyCustomerInfo();
                f.Owner = parent;
                f.Init(SignInfo);
                f.ShowDialog();
            }
            else
            {
                ModifyCashInfo f = new ModifyCashInfo();
                f.Owner = parent;
                f.SetCashInfo(BankChildAccount);
                f.ShowDialog();
            }
        }

        /// <summary>
        /// Opens only absolute http or https addresses. Null, empty, relative or other-scheme input
        /// returns without any message. For example, a mailto address parses as absolute but fails
        /// the scheme test.
        /// </summary>
        private void OpenBrowserUrl(String url)
        {
            Uri uri;
            if (!string.IsNullOrEmpty(url)
                && Uri.TryCreate(url, UriKind.Absolute, out uri)
                && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
            {
                // AbsoluteUri gives the parsed, escaped form, so the browser gets the parsed
                // address rather than the raw text.
                url = uri.AbsoluteUri;
                try
                {
                    // Tries the named browser executable first. If starting it throws, the address
                    // is handed to the shell, which opens the default handler for the scheme.
                    Process.Start("iexplore.exe", url);
                }
                catch (Exception)
                {
                    // An exception from this second attempt is not caught here and passes to the
                    // caller.
                    Process.Start(url);
                }
            }
        }

        #endregion

        #region 响应WebservcieDataset的方法 OnDataset

        /// <summary>
        /// The reply carries an address in the first row under key X334, which is opened through
        /// OpenBrowserUrl on the UI context. The other CMBC replies below follow the same pattern.
        /// </summary>
        public override void ResPersonalHomepageCMBC(Ralrorio.Base.Common.WfDataSet dataset)
        {
            base.ResPersonalHomepageCMBC(dataset);
            if (dataset.ReturnCode == 0)
            {
                SynContext.Post(new SendOrPostCallback((state) =>
                {
                    // Reads only the first row, and OpenBrowserUrl drops an empty or non-web
                    // address.
                    string HostUrl = CommonUtil.GetValue(dataset.Value[0], "X334");
                    OpenBrowserUrl(HostUrl);
                }), dataset);
            }
            else
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    FXMessageManager.Instance().Show(dataset.ErrorInfo, CoreResource.GetString(CoreResource.QueryError));
                });
            }
        }

        /// <summary>
        /// Open-account reply. On success the first row's address opens in a browser; otherwise the
        /// error is shown.
        /// </summary>
        public override void ResOpenAccountCMBC(Ralrorio.Base.Common.WfDataSet dataset)
        {
            base.ResPersonalHomepageCMBC(dataset);
            if (dataset.ReturnCode == 0)
            {
                SynContext.Post(new SendOrPostCallback((state) =>
                {
                    string HostUrl = CommonUtil.GetValue(dataset.Value[0], "X334");
                    OpenBrowserUrl(HostUrl);
                }), dataset);
            }
            else
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    FXMessageManager.Instance().Show(dataset.ErrorInfo, CoreResource.GetString(CoreResource.QueryError));
                });
            }
        }

        /// <summary>
        /// CMBC sign reply. The page it returns opens in the browser rather than in a local dialog.
        /// </summary>
        public override void ResSignBankCMBC(Ralrorio.Base.Common.WfDataSet dataset)
        {
            base.ResPersonalHomepageCMBC(dataset);
            if (dataset.ReturnCode == 0)
            {
                SynContext.Post(new SendOrPostCallback((state) =>
                {
                    string HostUrl = CommonUtil.GetValue(dataset.Value[0], "X334");
                    OpenBrowserUrl(HostUrl);
                }), dataset);
            }
            else
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    FXMessageManager.Instance().Show(dataset.ErrorInfo, CoreResource.GetString(CoreResource.QueryError));
                });
            }
        }

        /// <summary>
        /// Unbind reply. It does not request sign info again, so the shown status changes only
        /// after a refresh.
        /// </summary>
        public override void ResUnBindBankCMBC(Ralrorio.Base.Common.WfDataSet dataset)
        {
            base.ResPersonalHomepageCMBC(dataset);
            if (dataset.ReturnCode == 0)
            {
                SynContext.Post(new SendOrPostCallback((state) =>
                {
                    string HostUrl = CommonUtil.GetValue(dataset.Value[0], "X334");
                    OpenBrowserUrl(HostUrl);
                }), dataset);
            }
            else
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    FXMessageManager.Instance().Show(dataset.ErrorInfo, CoreResource.GetString(CoreResource.QueryError));
                });
            }
        }

        /// <summary>
        /// Bind reply. It handles the result the same way as the unbind reply, with no automatic
        /// refresh of the sign list.
        /// </summary>
        public override void ResBindBankCMBC(Ralrorio.Base.Common.WfDataSet dataset)
        {
            base.ResPersonalHomepageCMBC(dataset);
            if (dataset.ReturnCode == 0)
            {
                SynContext.Post(new SendOrPostCallback((state) =>
                {
                    string HostUrl = CommonUtil.GetValue(dataset.Value[0], "X334");
                    OpenBrowserUrl(HostUrl);
                }), dataset);
            }
            else
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    FXMessageManager.Instance().Show(dataset.ErrorInfo, CoreResource.GetString(CoreResource.QueryError));
                });
            }
        }

        /// <summary>
        /// Cancel-account reply. On success the returned address opens in the browser; otherwise
        /// the error is shown.
        /// </summary>
        public override void ResCancelAccountCMBC(Ralrorio.Base.Common.WfDataSet dataset)
        {
            base.ResPersonalHomepageCMBC(dataset);
            if (dataset.ReturnCode == 0)
            {
                SynContext.Post(new SendOrPostCallback((state) =>
                {
                    string HostUrl = CommonUtil.GetValue(dataset.Value[0], "X334");
                    OpenBrowserUrl(HostUrl);
                }), dataset);
            }
            else
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    FXMessageManager.Instance().Show(dataset.ErrorInfo, CoreResource.GetString(CoreResource.QueryError));
                });
            }
        }


        /// <summary>
        /// Reply to a cash-info change. On success it also opens the first row's X334 address.
        /// </summary>
        public override void ResModifyCashInfo(Ralrorio.Base.Common.WfDataSet dataset)
        {
            base.ResModifyCashInfo(dataset);
            if (dataset.ReturnCode == 0)
            {
                SynContext.Post(new SendOrPostCallback((state) =>
                {
                    string HostUrl = CommonUtil.GetValue(dataset.Value[0], "X334");
                    OpenBrowserUrl(HostUrl);
                }), dataset);
            }
            else
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    FXMessageManager.Instance().Show(dataset.ErrorInfo, CoreResource.GetString(CoreResource.QueryError));
                });
            }
        }
        #endregion

        /// <summary>
        /// ELRABEX layout. Only Sign, Unsign, ModifyBankAcctNo, ModifyInfo and ModifyBankChannel are
        /// visible. IsEnabled set on hidden buttons has no visible effect. The first branch whose
        /// status matches is the only one that runs.
        /// </summary>
        private void SetElrabexSignState(string status)
        {
            // Hidden rather than Collapsed, so the buttons that are not used keep their layout
            // space and the visible ones stay in place.
            this.OpenAccountBtn.Visibility = System.Windows.Visibility.Hidden;
            this.SignBtn.Visibility = System.Windows.Visibility.Visible;
            this.UnSignBtn.Visibility = System.Windows.Visibility.Visible;
            this.BindBtn.Visibility = System.Windows.Visibility.Hidden;
            this.PersonalHomepageBtn.Visibility = System.Windows.Visibility.Hidden;
            this.UnBindBtn.Visibility = System.Windows.Visibility.Hidden;
            this.CancelAccountBtn.Visibility = System.Windows.Visibility.Hidden;
            this.ModifyBankAcctNo.Visibility = System.Windows.Visibility.Visible;
            this.ModifyInfoBtn.Visibility = System.Windows.Visibility.Visible;
            this.ModifyBankChannel.Visibility = System.Windows.Visibility.Visible;
            // UnOpenAccount allows Sign and ModifyBankChannel. Unsign and the two modify-info
            // actions stay off until the account is bound.
            if (status == EnumBankAcctStatus.UnOpenAccount.GetValue())
            {
                this.SignBtn.IsEnabled = true;
                this.UnSignBtn.IsEnabled = false;
                this.ModifyBankAcctNo.IsEnabled = false;
                this.ModifyInfoBtn.IsEnabled = false;
                this.ModifyBankChannel.IsEnabled = true;
            }
            else if (status == EnumBankAcctStatus.UnBind.GetValue())
            {
                // Of the visible buttons, this branch enables Sign, ModifyInfo and
                // ModifyBankChannel, and leaves UnSignBtn and ModifyBankAcctNo as set before.
                this.OpenAccountBtn.IsEnabled = false;
                this.SignBtn.IsEnabled = true;
                this.BindBtn.IsEnabled = false;
                this.PersonalHomepageBtn.IsEnabled = true;
                this.UnBindBtn.IsEnabled = false;
                this.CancelAccountBtn.IsEnabled = true;
                this.ModifyInfoBtn.IsEnabled = true;
                this.ModifyBankChannel.IsEnabled = true;
            }
            else if (status == EnumBankAcctStatus.BindPending.GetValue())
            {
                // Visible effect: Sign and ModifyBankChannel are off and ModifyInfo is on, while
                // UnSign and ModifyBankAcctNo keep their earlier values.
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
            {
                // Bound: Sign and ModifyBankChannel are off, and Unsign, ModifyBankAcctNo and
                // ModifyInfo are on.
                this.SignBtn.IsEnabled = false;
                this.UnSignBtn.IsEnabled = true;
                this.ModifyBankAcctNo.IsEnabled = true;
                this.ModifyInfoBtn.IsEnabled = true;
                this.ModifyBankChannel.IsEnabled = false;
            }
            else if (status == EnumBankAcctStatus.UnBind.GetValue())
            {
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
        /// CEB layout. It is the same as ELRABEX, except that ModifyInfo is hidden as well, so no
        /// branch here sets ModifyInfoBtn.
        /// </summary>
        private void SetCebSignState(string status)
        {
            this.OpenAccountBtn.Visibility = System.Windows.Visibility.Hidden;
            this.SignBtn.Visibility = System.Windows.Visibility.Visible;
            this.UnSignBtn.Visibility = System.Windows.Visibility.Visible;
            this.BindBtn.Visibility = System.Windows.Visibility.Hidden;
            this.PersonalHomepageBtn.Visibility = System.Windows.Visibility.Hidden;
            this.UnBindBtn.Visibility = System.Windows.Visibility.Hidden;
            this.CancelAccountBtn.Visibility = System.Windows.Visibility.Hidden;
            this.ModifyBankAcctNo.Visibility = System.Windows.Visibility.Visible;
            this.ModifyInfoBtn.Visibility = System.Windows.Visibility.Hidden;
            this.ModifyBankChannel.Visibility = System.Windows.Visibility.Visible;
            // Same steps as the ELRABEX method, with ModifyInfoBtn left out. For example, Binded
            // enables UnSign and ModifyBankAcctNo and disables Sign and ModifyBankChannel.
            if (status == EnumBankAcctStatus.UnOpenAccount.GetValue())
            {
                this.SignBtn.IsEnabled = true;
                this.UnSignBtn.IsEnabled = false;
                this.ModifyBankAcctNo.IsEnabled = false;
                this.ModifyBankChannel.IsEnabled = true;
            }
            else if (status == EnumBankAcctStatus.UnBind.GetValue())
            {
                // Visible effect: Sign and ModifyBankChannel are on, while UnSign and
                // ModifyBankAcctNo keep their earlier values.
                this.OpenAccountBtn.IsEnabled = false;
                this.SignBtn.IsEnabled = true;
                this.BindBtn.IsEnabled = false;
                this.PersonalHomepageBtn.IsEnabled = true;
                this.UnBindBtn.IsEnabled = false;
                this.CancelAccountBtn.IsEnabled = true;
                this.ModifyBankChannel.IsEnabled = true;
            }
            else if (status == EnumBankAcctStatus.BindPending.GetValue())
            {
                this.OpenAccountBtn.IsEnabled = false;
                this.SignBtn.IsEnabled = false;
                this.BindBtn.IsEnabled = false;
                this.PersonalHomepageBtn.IsEnabled = true;
                this.UnBindBtn.IsEnabled = true;
                this.CancelAccountBtn.IsEnabled = false;
                this.ModifyBankChannel.IsEnabled = false;
            }
            else if (status == EnumBankAcctStatus.Binded.GetValue())
            {
                this.SignBtn.IsEnabled = false;
                this.UnSignBtn.IsEnabled = true;
                this.ModifyBankAcctNo.IsEnabled = true;
                this.ModifyBankChannel.IsEnabled = false;
            }
            else if (status == EnumBankAcctStatus.UnBind.GetValue())
            {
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
        /// Signing dialog for ELRABEX. It gets no fields from this view, and the sign list is not
        /// refreshed when it closes.
        /// </summary>
        private void PopupBankSign()
        {
            BankSignView f = new BankSignView();
            f.Owner = System.Windows.Application.Current.MainWindow;
            f.ShowDialog();
        }

        /// <summary>
        /// Signing dialog for CEB, opened modally over the main window in the same way.
        /// </summary>
        private void PopupBankSignCeb()
        {
            BankSignCebView f = new BankSignCebView();
            f.Owner = System.Windows.Application.Current.MainWindow;
            f.ShowDialog();
        }

        #region 响应WebservcieDataset的方法 OnDataset

        /// <summary>
        /// On success the notice is queued on the UI thread and sign info is requested again, so
        /// the buttons follow the new status once that reply arrives. On failure nothing is queried
        /// again.
        /// </summary>
        public override void ResUnSignBank(Ralrorio.Base.Common.WfDataSet dataset)
        {
            base.ResUnSignBank(dataset);
            if (dataset.ReturnCode == 0)
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    FXMessageManager.Instance().Show("解约成功", CoreResource.GetString(CoreResource.Tip));
                });
                // Sent from the reply thread straight away, without waiting for the notice to be
                // dismissed.
                CoreComm.Instance().ReqClientBankSignInfo(null, null , "");
            }
            else
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    FXMessageManager.Instance().Show(dataset.ErrorInfo, CoreResource.GetString(CoreResource.QueryError));
                });
            }
        }

        /// <summary>
        /// CEB reply to an unsign. It follows the same flow, a notice and then a fresh sign-info
        /// request.
        /// </summary>
        public override void ResUnSignBankCeb(Ralrorio.Base.Common.WfDataSet dataset)
        {
            base.ResUnSignBankCeb(dataset);
            if (dataset.ReturnCode == 0)
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    FXMessageManager.Instance().Show("解约成功", CoreResource.GetString(CoreResource.Tip));
                });
                CoreComm.Instance().ReqClientBankSignInfo(null, null , "");
            }
            else
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    FXMessageManager.Instance().Show(dataset.ErrorInfo, CoreResource.GetString(CoreResource.QueryError));
                });
            }
        }
        #endregion
    }
}
