/*
 * Gathers what is needed to change a bank account number on the CEB channel: a transfer channel, a
 * bank, a branch found by keyword search and the account number. The constructor requests the
 * supported bank list, and ResSupportBankList groups the reply by channel and offers only the CEB
 * banks in BankCodeCollection. Choosing a bank clears any branch data, so a branch search through
 * SeacrhBankBranch, answered in ResQueryBankBranchCeb, has to follow the bank choice. OnSubmit
 * checks the inputs, sends the change request and disables submitting until ResChangeBankAcctNoCeb
 * re-enables it. Failures are passed to OnProcessError as message arrays, and a successful change
 * is passed to OnProcessFinish.
 */
using System.Collections.Generic;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Ralrorio.Base.Common;
using Ralrorio.Base.Util;
using Ralrorio.Client.Common;
using Ralrorio.Client.Core;
using Ralrorio.Client.ViewModel.Base;

namespace Ralrorio.Client.ViewModel
{
    public class ModifyBankAcctNoCebViewModel : CommonViewModel
    {
        private bool _submitEnabled;

        private string _bankChannel;
        private string _bankChannelName;

        private NameValuePair _bankCode;
        private string _bankAcctNo;

        private List<NameValuePair>
            _bankChannelCollection;

        private List<NameValuePair> _bankCodeCollection;
        private List<NameValuePair> _branchCollection; //支行集合
        private NameValuePair _branchSelected; //选中的支行

        /// <summary>
        /// Keyed by BANK_CHANNEL; each list holds that channel's banks, named by BANK_NAME and
        /// valued by BANK_CODE. It is rebuilt on every successful supported-bank reply.
        /// </summary>
        private readonly Dictionary<string, List<NameValuePair>>
            _supportBankDictionary;
        #region IBank
        private string _bankChannelDesc;

        private string _searchText;
        private bool _showBankBranchSearch;

        #endregion
        public ModifyBankAcctNoCebViewModel()
            : base()
        {
            _supportBankDictionary = new Dictionary<string, List<NameValuePair>>();

            // Submitting starts out allowed; only OnSubmit turns it off, and only a change reply
            // turns it back on.
            SubmitEnabled = true;
            Messenger.Default.Register<WfDataSet>(this, (dataSet) => { });
            BankChannelCollection = new List<NameValuePair>();
            // The supported-bank reply arrives later through ResSupportBankList, which fills
            // BankCodeCollection.
            GetSupportBankList.Execute(null);
        }

        #region 中英文绑定

        #region 页面显示

        public string BankChannel //传送渠道(必填)
        {
            get { return _bankChannel; }
            set
            {
                _bankChannel = value;
                // The display name is recomputed from EnumBank on every assignment and updated
                // before BankChannel raises its own change notice.
                BankChannelName = EnumExtensions.ParseName<EnumBank>(_bankChannel);
                RaisePropertyChanged("BankChannel");
            }
        }

        public string BankChannelName
        {
            get { return _bankChannelName; }
            set
            {
                _bankChannelName = value;
                RaisePropertyChanged("BankChannelName");
            }
        }

        public NameValuePair BankCode //银行名称
        {
            get { return _bankCode; }
            set
            {
                _bankCode = value;
                // Clearing the branch, search text and branch list means a branch found for one
                // bank cannot be submitted with a different bank's code; the user must search
                // again.
                BranchSelected = null;
                SearchText = null;
                BranchCollection = null;
                RaisePropertyChanged("BankCode");
            }
        }

        public string BankAcctNo //银行账号
        {
            get { return _bankAcctNo; }
            set
            {
                _bankAcctNo = value;
                RaisePropertyChanged("BankAcctNo");
            }
        }

        public bool SubmitEnabled
        {
            get { return _submitEnabled; }
            set
            {
                _submitEnabled = value;
                RaisePropertyChanged("SubmitEnabled");
            }
        }

        public List<NameValuePair> BankChannelCollection
        {
            get { return _bankChannelCollection; }
            set
            {
                _bankChannelCollection = value;
                RaisePropertyChanged("BankChannelCollection");
            }
        }

        public List<NameValuePair> BankCodeCollection
        {
            get { return _bankCodeCollection; }
            set
            {
                _bankCodeCollection = value;
                RaisePropertyChanged("BankCodeCollection");
            }
        }



        public List<NameValuePair> BranchCollection
        {
            get { return _branchCollection; }
            set
            {
                _branchCollection = value;
                RaisePropertyChanged("BranchCollection");
            }
        }

        public NameValuePair BranchSelected
        {
            get { return _branchSelected; }
            set
            {
                _branchSelected = value;
                RaisePropertyChanged("BranchSelected");
            }
        }

        #endregion

        #region IBank

        #region 页面显示

        public string BankChannelDesc
        {
            get { return _bankChannelDesc; }
            set
            {
                _bankChannelDesc = value;
                RaisePropertyChanged("BankChannelDesc");
            }
        }

        public bool ShowBankBranchSearch
        {
            get { return _showBankBranchSearch; }
            set
            {
                _showBankBranchSearch = value;
                RaisePropertyChanged("ShowBankBranchSearch");
            }
        }

        public string SearchText
        {
            get { return _searchText; }
            set
            {
                _searchText = value;
                RaisePropertyChanged("SearchText");
            }
        }

        /// <summary>
        /// Private, so the dictionary's contents change only inside ResSupportBankList.
        /// </summary>
        private Dictionary<string, List<NameValuePair>> SupportBankDictionary { get { return _supportBankDictionary; } }



        #endregion

        #endregion

        #endregion
        /// <summary>
        /// Sends the supported-bank request with two empty string arguments.
        /// </summary>
        public ICommand GetSupportBankList { get { return new RelayCommand(() => { CoreComm.Instance().ReqSupportBankList("", ""); }); } }

        #region IBank
        public ICommand ShowBranchSearchCommand
        {
            // True opens the branch search only when a bank is chosen; with no bank, an error is
            // raised and the panel stays as it was. False always closes it.
            get { return new RelayCommand<bool>(value =>
            {
                if (value)
                {
                    if (BankCode == null)
                    {
                        OnProcessError?.Invoke(new string[] { "请选择银行" });
                        return;
                    }
                    ShowBankBranchSearch = true;

                }
                else
                {
                    ShowBankBranchSearch = false;
                }
            }); }
        }

        public ICommand SeacrhBankBranch
        {
            get
            {
                return
                    new RelayCommand(() =>
                    {
                        if (BankCode == null)
                        {
                            OnProcessError?.Invoke(new string[] { "请选择银行" });
                            return;
                        }
                        if (string.IsNullOrEmpty(SearchText))
                        {
                            OnProcessError?.Invoke(new string[] { "请输入关键字" });
                            return;
                        }
                        // The old results are cleared before the request, so the list stays empty
                        // until ResQueryBankBranchCeb assigns the new ones. The chosen bank's code
                        // and the keyword are sent.
                        BranchCollection = null;
                        CoreComm.Instance().ReqQueryBankBranchCeb(BankCode.Value, SearchText, ""); ;
                    });
            }
        }
        public ICommand OnSubmit
        {
            get
            {
                return new RelayCommand(() =>
                {
                    // Checks run in this order: channel, bank, branch, account number. The first
                    // one that fails reports a single message and nothing is sent. For example,
                    // with a bank chosen but no branch, only the prompt to choose a branch
                    // appears, and submitting stays enabled.
                    if (string.IsNullOrEmpty(BankChannel))
                    {
                        OnProcessError?.Invoke(new string[] { "请选择传送渠道" });
                        return;
                    }
                    if (BankCode == null)
                    {
                        OnProcessError?.Invoke(new string[] { "请选择银行" });
                        return;
                    }
                    if (BranchSelected == null)
                    {
                        OnProcessError?.Invoke(new string[] { "请选择银行支行" });
                        return;
                    }
                    if (string.IsNullOrEmpty(BankAcctNo))
                    {
                        OnProcessError?.Invoke(new string[] { "请输入银行账号" });
                        return;
                    }

                    CoreComm.Instance().ReqChangeBankAcctNoCeb(BankChannel, BankCode.Value, BankAcctNo, BranchSelected.Value, "");
                    // Turned off after sending, so the request cannot be repeated until the reply
                    // arrives.
                    SubmitEnabled = false;
                });
            }
        }
        #endregion

        public override void ResSupportBankList(WfDataSet dataset)
        {
            base.ResSupportBankList(dataset);
            if (dataset.ReturnCode == (int)EnumRunErrorCode.SUCCESS)
            {
                // Cleared first so that a repeated reply replaces the grouping instead of adding
                // to it.
                SupportBankDictionary.Clear();
                foreach (var d in dataset.Value)
                {
                    var bankCode = CommonUtil.GetValue(d, "BANK_CODE");
                    var bankChannel = CommonUtil.GetValue(d, "BANK_CHANNEL");
                    // The first row for a channel creates its list, and later rows append to it.
                    // For example, rows (CEB, A), (CEB, B) and (X, C) give CEB → [A, B] and X →
                    // [C].
                    if (!SupportBankDictionary.ContainsKey(bankChannel))
                    {
                        SupportBankDictionary[bankChannel] = new List<NameValuePair>();
                        var nv = new NameValuePair();
                        nv.Name = EnumExtensions.ParseName<EnumBank>(bankChannel);
                        nv.Value = bankChannel;
                    }
                    SupportBankDictionary[bankChannel].Add(new NameValuePair()
                    {
                        Name = CommonUtil.GetValue(d, "BANK_NAME"),
                        Value = bankCode,
                    });
                }

                // Only the CEB channel's banks are offered; if the reply has no CEB row,
                // BankCodeCollection keeps its previous value.
                if (SupportBankDictionary.ContainsKey(EnumExtensions.GetValue(EnumBank.CEB)))
                {
                    BankCodeCollection = SupportBankDictionary[EnumExtensions.GetValue(EnumBank.CEB)];
                }
            }
            else
            {
                OnProcessError?.Invoke(new string[] { dataset.ErrorInfo });
            }
        }

        #region band
        public override void ResQueryBankBranchCeb(WfDataSet dataset)
        {
            base.ResQueryBankBranchCeb(dataset);
            if (dataset.ReturnCode == (int)EnumRunErrorCode.SUCCESS)
            {
                // The list is built in full before it is assigned, so the binding sees one
                // assignment that holds every branch.
                var branches = new List<NameValuePair>();
                // Each row becomes one branch, named by BRANCH_NAME and valued by BRANCH_CODE; an
                // empty reply gives an empty list rather than null.
                foreach (var dic in dataset.Value)
                {
                    branches.Add(new NameValuePair()
                    {
                        Name = CommonUtil.GetValue(dic, "BRANCH_NAME"),
                        Value = CommonUtil.GetValue(dic, "BRANCH_CODE"),
                    });
                }
                BranchCollection = branches;

            }
            else
            {
                // On failure, BranchCollection is left as it was, which after SeacrhBankBranch is
                // null.
                OnProcessError?.Invoke(new string[] { dataset.ErrorInfo });
            }
        }
        #endregion

        public override void ResChangeBankAcctNoCeb(WfDataSet dataset)
        {
            base.ResChangeBankAcctNoCeb(dataset);
            if (dataset.ReturnCode == (int)EnumRunErrorCode.SUCCESS)
            {
                OnProcessFinish?.Invoke(new string[] { });
            }
            else
            {
                OnProcessError?.Invoke(new string[] { dataset.ErrorInfo });
            }
            // Re-enabled on both success and failure, so a failed change can be submitted again.
            SubmitEnabled = true;
        }
        #region IBank
        public override void ResQueryBankChannelDesc(WfDataSet dataset)
        {
            base.ResQueryBankChannelDesc(dataset);
            if (dataset.ReturnCode == (int)EnumRunErrorCode.SUCCESS)
            {
                // Reads the BANK_CODE field through the CommonUtil.GetValue overload that takes
                // the whole dataset.
                BankChannelDesc = CommonUtil.GetValue(dataset, "BANK_CODE");
            }
            else
            {
                OnProcessError?.Invoke(new string[] { dataset.ErrorInfo });
            }
        }
        #endregion
    }
}
