/*
 * Backs a form that changes the bank account bound to the CEB channel. The constructor requests
 * the supported-bank list. Its response groups the rows by channel code and offers the CEB group
 * as the bank choices. After a bank is picked, the user opens a branch search, enters text and
 * queries branches; that response fills BranchCollection. Submit checks channel, bank, branch and
 * account number in that order, then sends the change request and disables itself until the change
 * response re-enables it. Errors and completion go through OnProcessError and OnProcessFinish only
 * when handlers are attached.
 */
using System.Collections.Generic;
using GalaSoft.MvvmLight;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using Ralrorio.Base.Common;
using Ralrorio.Client.Core;
using GalaSoft.MvvmLight.Messaging;
using Ralrorio.Base.Util;
using Ralrorio.Client.Common;
using Ralrorio.Client.ViewModel.Base;

namespace Ralrorio.Client.ViewModel
{
    public class ModifyBankAcctNoCebViewModel : CommonViewModel
    {
        #region Instance

        // 提交按钮能否使用
        private bool _submitEnabled;
        private string _bankChannel;
        private string _bankChannelName;
        private NameValuePair _bankCode;
        private string _bankAcctNo;
        private List<NameValuePair> _bankChannelCollection;
        private List<NameValuePair> _bankCodeCollection;
        private List<NameValuePair> _branchCollection;
        private NameValuePair _branchSelected;
        private string _bankChannelDesc;
        private string _searchText;
        private bool _showBankBranchSearch;
        /// <summary>
        /// Maps a channel code to the banks offered in that channel. Being readonly, the instance
        /// is kept, and only its contents are rebuilt on each successful supported-bank response.
        /// </summary>
        readonly private Dictionary<string, List<NameValuePair>> _supportBankDictionary;

        public ModifyBankAcctNoCebViewModel()
        {
            _supportBankDictionary = new Dictionary<string, List<NameValuePair>>();
            // Starts enabled so that the first submit is allowed.
            SubmitEnabled = true;
            Messenger.Default.Register<WfDataSet>(this, (dataSet) =>
            {
            });
            BankChannelCollection = new List<NameValuePair>();
            // Runs the command at once, so a request goes out as soon as the view model is built;
            // the result comes back through ResSupportBankList.
            GetSupportBankList.Execute(null);
        }

        public string BankChannel
        {
            get
            {
                return _bankChannel;
            }
            set
            {
                _bankChannel = value;
                // Keeps BankChannelName in step with the code. Setting BankChannelName directly
                // does not change BankChannel.
                BankChannelName = _bankChannel.ParseName<EnumBank>();
                RaisePropertyChanged("BankChannel");
            }
        }

        public string BankChannelName
        {
            get
            {
                return _bankChannelName;
            }
            set
            {
                _bankChannelName = value;
                RaisePropertyChanged("BankChannelName");
            }
        }

        public NameValuePair BankCode
        {
            get
            {
                return _bankCode;
            }
            set
            {
                _bankCode = value;
                // Branches belong to the previously chosen bank, so picking a bank clears the
                // branch selection, the search text and the branch list.
                BranchSelected = null;
                SearchText = null;
                BranchCollection = null;
                RaisePropertyChanged("BankCode");
            }
        }

        public string BankAcctNo
        {
            get
            {
                return _bankAcctNo;
            }
            set
            {
                _bankAcctNo = value;
                RaisePropertyChanged("BankAcctNo");
            }
        }

        // 是否可以提交
        public bool SubmitEnabled
        {
            get
            {
                return _submitEnabled;
            }
            set
            {
                _submitEnabled = value;
                RaisePropertyChanged("SubmitEnabled");
            }
        }

        public List<NameValuePair> BankChannelCollection
        {
            get
            {
                return _bankChannelCollection;
            }
            set
            {
                _bankChannelCollection = value;
                RaisePropertyChanged("BankChannelCollection");
            }
        }

        public List<NameValuePair> BankCodeCollection
        {
            get
            {
                return _bankCodeCollection;
            }
            set
            {
                _bankCodeCollection = value;
                RaisePropertyChanged("BankCodeCollection");
            }
        }

        public List<NameValuePair> BranchCollection
        {
            get
            {
                return _branchCollection;
            }
            set
            {
                _branchCollection = value;
                RaisePropertyChanged("BranchCollection");
            }
        }

        public NameValuePair BranchSelected
        {
            get
            {
                return _branchSelected;
            }
            set
            {
                _branchSelected = value;
                RaisePropertyChanged("BranchSelected");
            }
        }

        public string BankChannelDesc
        {
            get
            {
                return _bankChannelDesc;
            }
            set
            {
                _bankChannelDesc = value;
                RaisePropertyChanged("BankChannelDesc");
            }
        }

        public bool ShowBankBranchSearch
        {
            get
            {
                return _showBankBranchSearch;
            }
            set
            {
                _showBankBranchSearch = value;
                RaisePropertyChanged("ShowBankBranchSearch");
            }
        }

        public string SearchText
        {
            set
            {
                _searchText = value;
                RaisePropertyChanged("SearchText");
            }
            get { return _searchText; }
        }

        private Dictionary<string, List<NameValuePair>> SupportBankDictionary
        {
            get
            {
                return _supportBankDictionary;
            }
        }

        #endregion

        #region Method

        public ICommand GetSupportBankList
        {
            get
            {
                return new RelayCommand(() =>
                {
                    CoreComm.Instance().ReqSupportBankList("", "");
                });
            }
        }

        /// <summary>
        /// A true argument opens the branch search panel, but only once a bank is chosen; otherwise
        /// it reports an error and leaves the panel as it was. A false argument always closes it.
        /// </summary>
        public ICommand ShowBranchSearchCommand
        {
            get
            {
                return new RelayCommand<bool>((value) =>
                {
                    if (value == true)
                    {
                        if (BankCode == null)
                        {
                            if (OnProcessError != null)
                                OnProcessError("请先选择开户行！");
                            return;
                        }

                        ShowBankBranchSearch = true;
                    }
                    else
                        ShowBankBranchSearch = false;
                });
            }
        }

        /// <summary>
        /// Checks the bank first, then the search text; the first failing check reports its message
        /// and sends nothing.
        /// </summary>
        public ICommand SeacrhBankBranch
        {
            get
            {
                return new RelayCommand(() =>
                {
                    if (BankCode == null)
                    {
                        if (OnProcessError != null)
                            OnProcessError("请先选择开户行！");
                        return;
                    }

                    if (string.IsNullOrEmpty(SearchText))
                    {
                        if (OnProcessError != null)
                            OnProcessError("请点击[弹出查询框]填写查询条件！");
                        return;
                    }
                    // Old branch results are cleared before the query is sent, so the list stays
                    // empty until ResQueryBankBranchCeb assigns the new results.
                    BranchCollection = null;


                    // BankCode.Value is the bank_code that ResSupportBankList stored for the
                    // chosen bank.
                    CoreComm.Instance().ReqQueryBankBranchCeb(BankCode.Value, SearchText, "");
                });
            }
        }

        // 提交修改银行账号
        public ICommand OnSubmit
        {
            get
            {
                return new RelayCommand(() =>
                {
                    // Checks run in this order, and the first one that fails reports its message
                    // and returns without sending a request.
                    if (string.IsNullOrEmpty(BankChannel))
                    {
                        if (OnProcessError != null) OnProcessError("请选择银行通道！");
                        return;
                    }

                    if (BankCode == null)
                    {
                        if (OnProcessError != null) OnProcessError("请先选择开户行！");
                        return;
                    }

                    if (BranchSelected == null)
                    {
                        if (OnProcessError != null) OnProcessError("请选择开户支行名称！");
                        return;
                    }

                    if (string.IsNullOrEmpty(BankAcctNo))
                    {
                        if (OnProcessError != null) OnProcessError("请输入银行账号名称！");
                        return;
                    }

                    CoreComm.Instance().ReqChangeBankAcctNoCeb(BankChannel, BankCode.Value, BankAcctNo, BranchSelected.Value, "");
                    // Disabled after sending so that repeated clicks do not resend until
                    // ResChangeBankAcctNoCeb sets it back.
                    SubmitEnabled = false;
                });
            }
        }
        #endregion

        #region Event

        // 查询可用银行列表
        public override void ResSupportBankList(WfDataSet dataset)
        {
            // The base handler runs before this view model's own processing.
            base.ResSupportBankList(dataset);
            if (dataset.ReturnCode == 0)
            {
                // Clearing first stops banks from an earlier response from piling up. For example,
                // rows (A, bank1), (A, bank2) and (B, bank3) yield A → [bank1, bank2] and B →
                // [bank3].
                SupportBankDictionary.Clear();
                foreach (var data in dataset.Value)
                {
                    string bankCode = CommonUtil.GetValue(data, "bank_code");    // 银行代码
                    string bankChannel = CommonUtil.GetValue(data, "channel_code");    // 银行通道

                    // The first row seen for a channel creates its list; later rows only append,
                    // so a bank listed twice appears twice.
                    if (!SupportBankDictionary.ContainsKey(bankChannel))
                    {
                        SupportBankDictionary[bankChannel] = new List<NameValuePair>();
                        NameValuePair nv = new NameValuePair();
                        nv.Name = bankChannel.ParseName<EnumBank>();
                        nv.Value = bankChannel;
                    }
                    SupportBankDictionary[bankChannel].Add(new NameValuePair { Name = CommonUtil.GetValue(data, "bank_name"), Value = bankCode });
                }
                // Only the CEB channel's list is exposed as the bank choices. If the response has
                // no CEB rows, BankCodeCollection keeps its previous value.
                if (SupportBankDictionary.ContainsKey(EnumBank.CEB.GetValue()))
                {
                    BankCodeCollection = SupportBankDictionary[EnumBank.CEB.GetValue()];
                }

            }
            else
            {
                if (OnProcessError != null)
                    OnProcessError(dataset.ErrorInfo);
            }
        }

        //光大银行银行支行列表查询响应
        public override void ResQueryBankBranchCeb(WfDataSet dataset)
        {
            base.ResQueryBankBranchCeb(dataset);
            if (dataset.ReturnCode == 0)
            {
                // The new list is built in full before it is assigned, so the binding sees one
                // change. An empty result gives an empty list, not null.
                var branches = new List<NameValuePair>();
                foreach (var data in dataset.Value)
                {
                    branches.Add(new NameValuePair
                    {
                        Name = CommonUtil.GetValue(data, "branch_brief_name"),
                        Value = CommonUtil.GetValue(data, "branch_code")
                    });
                }
                BranchCollection = branches;
            }
            else
            {
                if (OnProcessError != null)
                    OnProcessError(dataset.ErrorInfo);
            }
        }

        // 修改银行账号响应
        public override void ResChangeBankAcctNoCeb(WfDataSet dataset)
        {
            base.ResChangeBankAcctNoCeb(dataset);
            if (dataset.ReturnCode == 0)
            {
                if (OnProcessFinish != null)
                    OnProcessFinish();
            }
            else
            {
                if (OnProcessError != null) OnProcessError(dataset.ErrorInfo);
            }

            // Re-enabled whether the change succeeded or failed, so the user can submit again.
            SubmitEnabled = true;
        }

        public override void ResQueryBankChannelDesc(WfDataSet dataset)
        {
            base.ResQueryBankChannelDesc(dataset);
            // A zero code sets the description from the "desc" field; any other code reports the
            // error and leaves the description unchanged.
            if (dataset.ReturnCode == 0)
                BankChannelDesc = CommonUtil.GetValue(dataset, "desc");
            else
                if (OnProcessError != null) OnProcessError(dataset.ErrorInfo);

        }

        #endregion
    }
}
