/*
 * Runs a form that signs a bank account to a chosen bank channel, bank and branch. On construction
 * it asks for the supported-bank list, and ResSupportBankList groups the reply rows by channel
 * into SupportBankDictionary and the channel list, then selects the CEB channel if the reply has
 * one. Choosing a channel loads that channel's banks and asks for its description; choosing a bank
 * clears any branch choice. A branch search sends the bank code and search text, and
 * ResQueryBankBranchCeb fills the branch list. OnSubmit checks the four inputs in turn, sends the
 * sign request and disables submit until ResSignBankCeb turns it back on.
 */
using System.Collections.Generic;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using Ralrorio.Base.Common;
using Ralrorio.Base.Util;
using Ralrorio.Client.Common;
using Ralrorio.Client.Core;
using GalaSoft.MvvmLight.Messaging;
using Ralrorio.Client.ViewModel.Base;

namespace Ralrorio.Client.ViewModel 
{
    public class BankSignCebViewModel : CommonViewModel
    {
        private bool _submitEnabled;
        private NameValuePair _bankChannel;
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
        /// Maps each channel value from the last supported-bank reply to its banks, with the bank
        /// name as Name and the bank code as Value; the BankChannel setter reads it, so it must be
        /// filled before a channel is set.
        /// </summary>
        private Dictionary<string, List<NameValuePair>> SupportBankDictionary;

        public NameValuePair BankChannel
        {
            get { return _bankChannel; }
            // Setting a channel always clears BankCode first, and that setter also clears the
            // branch, search text and branch list, so nothing from the previous channel remains. A
            // non-null channel must be a key in SupportBankDictionary, or the indexer throws
            // KeyNotFoundException.
            set
            {
                _bankChannel = value;
                if (_bankChannel == null)
                {
                    BankCode = null;
                    BankCodeCollection = null;
                }
                else
                {
                    BankCode = null;
                    BankCodeCollection = SupportBankDictionary[_bankChannel.Value];
                    // The description is not returned here; it arrives later in
                    // ResQueryBankChannelDesc, which sets BankChannelDesc.
                    CoreComm.Instance().ReqQueryBankChannelDesc(_bankChannel.Value, "");
                }                
                RaisePropertyChanged("BankChannel");
            }
        }
        public NameValuePair BankCode
        {
            get { return _bankCode; }
            set
            {                
                _bankCode = value;
                // Every bank assignment drops the branch state, even when the same bank is set
                // again, because a branch search and its results depend on one bank code.
                BranchSelected = null;
                SearchText = null;
                BranchCollection = null;
                RaisePropertyChanged("BankCode");
            }
        }
        public string BankAcctNo
        {
            get { return _bankAcctNo; }
            set { _bankAcctNo = value; RaisePropertyChanged("BankAcctNo"); }
        }
        public bool SubmitEnabled
        {
            get { return _submitEnabled; }
            set { _submitEnabled = value; RaisePropertyChanged("SubmitEnabled"); }
        }
        public List<NameValuePair> BankChannelCollection
        {
            get { return _bankChannelCollection; }
            set { _bankChannelCollection = value; RaisePropertyChanged("BankChannelCollection"); }
        }
        public List<NameValuePair> BankCodeCollection
        {
            get { return _bankCodeCollection; }
            set { _bankCodeCollection = value; RaisePropertyChanged("BankCodeCollection"); }
        }
        public List<NameValuePair> BranchCollection
        {
            get { return _branchCollection; }
            set { _branchCollection = value; RaisePropertyChanged("BranchCollection"); }
        }
        public NameValuePair BranchSelected
        {
            get { return _branchSelected; }
            set { _branchSelected = value; RaisePropertyChanged("BranchSelected"); }
        }
        public string BankChannelDesc
        {
            get { return _bankChannelDesc; }
            set { _bankChannelDesc = value; RaisePropertyChanged("BankChannelDesc"); }
        }
        public bool ShowBankBranchSearch
        {
            get { return _showBankBranchSearch; }
            set { _showBankBranchSearch = value; RaisePropertyChanged("ShowBankBranchSearch"); }
        }
        public string SearchText
        {
            get { return _searchText; }
            set { _searchText = value; RaisePropertyChanged("SearchText"); }
        }
        /// <summary>
        /// Submit starts enabled and the channel list starts empty, so the view has something to
        /// bind to until the reply arrives.
        /// </summary>
        public BankSignCebViewModel()
        {
            SupportBankDictionary = new Dictionary<string, List<NameValuePair>>();
            SubmitEnabled = true;
            Messenger.Default.Register<WfDataSet>(this, dataSet => { });
            BankChannelCollection = new List<NameValuePair>();
            // Executing the command only sends the request; the list arrives later through
            // ResSupportBankList.
            GetSupportBankList.Execute(null);
        }
        #region command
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
        public ICommand ShowBranchSearchCommand
        {
            get
            {
                // True opens the branch search and false closes it. Opening needs a bank because
                // the search is run against the bank's code.
                return new RelayCommand<bool>(value =>
                {
                    if (value)
                    {
                        if (BankCode == null)
                        {
                            if (OnProcessError != null)
                                OnProcessError(new[] { "请选择银行账户所属银行" });
                            return;
                        }
                        ShowBankBranchSearch = true;
                    }
                    else
                    {
                        ShowBankBranchSearch = false;
                    }
                });
            }
        }
        public ICommand SeacrhBankBranch
        {
            get
            {
                // Checks the bank first and then the search text; a failed check reports one
                // message through OnProcessError, if a handler is attached, and sends nothing.
                return new RelayCommand(() =>
                {
                    if (BankCode == null)
                    {
                        if (OnProcessError != null)
                            OnProcessError(new[] { "请选择银行账户所属银行" });
                        return;
                    }
                    if (string.IsNullOrEmpty(SearchText))
                    {
                        if (OnProcessError != null)
                            OnProcessError(new[] { "请输入支行信息" });
                        return;
                    }
                    // Clearing the list first removes old results while the new search is pending,
                    // and the list stays null if the reply fails.
                    BranchCollection = null;
                    CoreComm.Instance().ReqQueryBankBranchCeb(BankCode.Value, SearchText, "");
                });
            }
        }
        public ICommand OnSubmit
        {
            get
            {
                // Checks run in the order channel, bank, branch, account number, and the first
                // missing input stops with its message. The branch value sent is the BANKNODE
                // field that ResQueryBankBranchCeb stored.
                return new RelayCommand(() =>
                {
                    if (BankChannel == null)
                    {
                        if (OnProcessError != null)
                            OnProcessError(new[] { "请选择银行渠道" });
                        return;
                    }
                    if (BankCode == null)
                    {
                        if (OnProcessError != null)
                            OnProcessError(new[] { "请选择银行账户所属银行" });
                        return;
                    }
                    if (BranchSelected == null)
                    {
                        if (OnProcessError != null)
                            OnProcessError(new[] { "请输入银行账户所属支行联行号" });
                        return;
                    }
                    if (string.IsNullOrEmpty(BankAcctNo))
                    {
                        if (OnProcessError != null)
                            OnProcessError(new[] { "请输入银行账户信息" });
                        return;
                    }
                    CoreComm.Instance().ReqSignBankCeb(BankChannel.Value, BankCode.Value, BankAcctNo, BranchSelected.Value, "");
                    // Disabled after sending so the request can't be sent twice; ResSignBankCeb
                    // turns it back on after success or failure.
                    SubmitEnabled = false;
                });
            }
        }
        #endregion
        public override void ResSupportBankList(WfDataSet dataset)
        {
            base.ResSupportBankList(dataset);
            if (dataset.ReturnCode == 0)
            {
                // The channel list is built as a new list and set once complete, so a bound view
                // gets a change event and shows the new entries.
                var channels = new List<NameValuePair>();
                // Clearing drops banks from earlier replies, and each channel's entry is made on
                // its first row. Example: rows (A, bank 1), (A, bank 2), (B, bank 3) give channels
                // A and B in that order, with A holding two banks and B holding one.
                SupportBankDictionary.Clear();
                NameValuePair ceb = null;
                foreach (var row in dataset.Value)
                {
                    string bankCode = CommonUtil.GetValue(row, "BANKCODE");
                    string bankChannel = CommonUtil.GetValue(row, "BANKCHANNEL");
                    if (!SupportBankDictionary.ContainsKey(bankChannel))
                    {
                        SupportBankDictionary[bankChannel] = new List<NameValuePair>();
                        NameValuePair pair = new NameValuePair() { Name = EnumExtensions.ParseName<EnumBank>(bankChannel), Value = bankChannel };
                        channels.Add(pair);
                        // The CEB channel is found by comparing the enum's value with the row's
                        // channel value, and only the first row of each channel is checked.
                        if (EnumBank.CEB.GetValue().Equals(pair.Value))
                        {
                            ceb = pair;
                        }
                    }
                    SupportBankDictionary[bankChannel].Add(new NameValuePair() { Name = CommonUtil.GetValue(row, "BANKNAME"), Value = bankCode });
                }
                BankChannelCollection = channels;
                // The channel list is assigned first, so the selected channel is already in the
                // bound list. Selecting it through the setter loads its banks and asks for its
                // description.
                if (ceb != null)
                    BankChannel = ceb;
            }
            else
            {
                if (OnProcessError != null)
                    OnProcessError(new[] { dataset.ErrorInfo });
            }
        }
        public override void ResQueryBankBranchCeb(WfDataSet dataset)
        {
            base.ResQueryBankBranchCeb(dataset);
            if (dataset.ReturnCode == 0)
            {
                // Each branch row gives BANKNODENAME as Name and BANKNODE as Value. A successful
                // reply with no rows leaves an empty list, not null.
                BranchCollection = new List<NameValuePair>();
                foreach (var row in dataset.Value)
                {
                    BranchCollection.Add(new NameValuePair() { Name = CommonUtil.GetValue(row, "BANKNODENAME"), Value = CommonUtil.GetValue(row, "BANKNODE") });
                }
            }
            else
            {
                if (OnProcessError != null)
                    OnProcessError(new[] { dataset.ErrorInfo });
            }
        }
        public override void ResSignBankCeb(WfDataSet dataset)
        {
            base.ResSignBankCeb(dataset);
            if (dataset.ReturnCode == 0)
            {
                if (OnProcessFinish != null)
                    OnProcessFinish(new string[0]);
            }
            else
            {
                if (OnProcessError != null)
                    OnProcessError(new[] { dataset.ErrorInfo });
            }
            // Runs after both outcomes, so a failed sign can be submitted again.
            SubmitEnabled = true;
        }
        public override void ResQueryBankChannelDesc(WfDataSet dataset)
        {
            base.ResQueryBankChannelDesc(dataset);
            if (dataset.ReturnCode == 0)
            {
                // The description is read from the dataset as a whole, not from a row.
                BankChannelDesc = CommonUtil.GetValue(dataset, "BANKCHANNELDESC");
            }
            else
            {
                if (OnProcessError != null)
                    OnProcessError(new[] { dataset.ErrorInfo });
            }
        }
    }
}
