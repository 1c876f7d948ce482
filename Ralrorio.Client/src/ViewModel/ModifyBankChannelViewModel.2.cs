/*
 * Runs a form that moves a bank account to another bank channel. BankChannel holds a channel
 * value, and its setter derives the display name BankChannelName from EnumBank. The supported-bank
 * reply is grouped by channel into SupportBankDictionary and the channel list, leaving out rows
 * for the channel held in BankChannel. Choosing a channel loads its banks. OnSubmit checks the
 * channel, bank and account number, sends the modify request and disables submit until
 * ResModifyBankChannel turns it back on.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using Ralrorio.Base.Common;
using Ralrorio.Base.Util;
using Ralrorio.Client.Common;
using Ralrorio.Client.Core;
using Ralrorio.Client.ViewModel.Base;

namespace Ralrorio.Client.ViewModel
{
    public class ModifyBankChannelViewModel : CommonViewModel
    {
        private bool _submitEnabled;
        private string _bankChannel;
        private NameValuePair _selectBankChannel;
        private string _bankChannelName;
        private NameValuePair _selectBankCode;
        private string _bankAcctNo;
        private List<NameValuePair> _bankChannelCollection;
        private List<NameValuePair> _bankCodeCollection;
        /// <summary>
        /// Maps each channel value from the last reply to its banks, with the bank name as Name and
        /// the bank code as Value; SelectBankChannel reads it.
        /// </summary>
        private Dictionary<string, List<NameValuePair>> SupportBankDictionary;

        public ModifyBankChannelViewModel()
        {
            SupportBankDictionary = new Dictionary<string, List<NameValuePair>>();
            SubmitEnabled = true;
            BankChannelCollection = new List<NameValuePair>();
            GetSupportBankList.Execute(null);
        }

        public string BankChannel
        {
            get { return _bankChannel; }
            set
            {
                _bankChannel = value;
                // The name is recomputed on every set, so it always matches the current channel
                // value.
                BankChannelName = EnumExtensions.ParseName<EnumBank>(_bankChannel);
                RaisePropertyChanged("BankChannel");
            }
        }

        public string BankChannelName
        {
            get { return _bankChannelName; }
            set { _bankChannelName = value; RaisePropertyChanged("BankChannelName"); }
        }
        public NameValuePair SelectBankChannel
        {
            get { return _selectBankChannel; }
            set
            {
                _selectBankChannel = value;
                // A non-null channel must be a key in SupportBankDictionary, or the indexer throws
                // KeyNotFoundException; a null channel leaves the bank list as it was.
                if(_selectBankChannel!=null)
                {
                    BankCodeCollection = SupportBankDictionary[_selectBankChannel.Value];
                }                
                RaisePropertyChanged("SelectBankChannel");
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
        public NameValuePair SelectBankCode
        {
            get { return _selectBankCode; }
            set { _selectBankCode = value; RaisePropertyChanged("SelectBankCode"); }
        }
        public List<NameValuePair> BankCodeCollection
        {
            get { return _bankCodeCollection; }
            set { _bankCodeCollection = value; RaisePropertyChanged("BankCodeCollection"); }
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
        public ICommand OnSubmit
        {
            get
            {
                return new RelayCommand(() =>
                {
                    // Checks run in the order channel, bank, account number; the first missing
                    // input reports its message through OnProcessError, if a handler is attached,
                    // and sends nothing.
                    if (SelectBankChannel == null)
                    {
                        if (OnProcessError != null)
                            OnProcessError(new[] { "请选择银行渠道" });
                        return;
                    }
                    if (SelectBankCode == null)
                    {
                        if (OnProcessError != null)
                            OnProcessError(new[] { "请选择银行账户所属银行" });
                        return;
                    }
                    if (string.IsNullOrEmpty(BankAcctNo))
                    {
                        if (OnProcessError!=null)
                            OnProcessError(new[] { "请输入银行账户信息" });
                        return;
                    }
                    CoreComm.Instance().ReqModifyBankChannel("", "1", "1", SelectBankChannel.Value, SelectBankCode.Value, BankAcctNo, "");
                    // Disabled after sending so the request can't be sent twice;
                    // ResModifyBankChannel turns it back on after success or failure.
                    SubmitEnabled = false;
                });
            }
        }
        #endregion

        public override void ResSupportBankList(WfDataSet dataset)
        {
            base.ResSupportBankList(dataset);
            // The dictionary is cleared and the new list is made before the return code is
            // checked, so a failed reply still ends with an empty channel list.
            SupportBankDictionary.Clear();
            var channelCollection = new List<NameValuePair>();
            if (dataset.ReturnCode == 0)
            {
               
                foreach (var row in dataset.Value)
                {
                    string bankCode = CommonUtil.GetValue(row, "BANKCODE");
                    var bankChannel = CommonUtil.GetValue(row, "BANKCHANNEL");
                    // Rows for the channel held in BankChannel are skipped. Example: with
                    // BankChannel = A, rows (A, 1), (B, 2), (B, 3), (C, 4) give channels B and C,
                    // with B holding banks 2 and 3.
                    if (!bankChannel.Equals(BankChannel))
                    {
                        // The channel list is rebuilt for each reply; Any stops the same channel
                        // from being added twice.
                        if (!channelCollection.Any(pair => pair.Value.Equals(bankChannel)))
                        {
                            channelCollection.Add(new NameValuePair()
                            {
                                Name = EnumExtensions.ParseName<EnumBank>(bankChannel),
                                Value = bankChannel
                            });
                        }
                        // Each channel's bank list is created on its first row and extended by
                        // later rows.
                        if (!SupportBankDictionary.ContainsKey(bankChannel))
                        {
                            SupportBankDictionary[bankChannel] = new List<NameValuePair>();
                        }
                        SupportBankDictionary[bankChannel].Add(new NameValuePair() { Name = CommonUtil.GetValue(row, "BANKNAME"), Value = bankCode });
                    }
                }
            }
            else
            {
                if(OnProcessError != null)
                    OnProcessError(new[] { dataset.ErrorInfo });
            }
            // Assigned on both paths, so the view always gets a change event, even for a failed
            // reply.
            BankChannelCollection = channelCollection;
        }
        public override void ResModifyBankChannel(WfDataSet dataset)
        {
            base.ResModifyBankChannel(dataset);
            if(dataset.ReturnCode==0)
            {
                if(OnProcessFinish!=null)
                    OnProcessFinish(new string[0]);
            }
            else
            {
                if(OnProcessError != null)
                    OnProcessError(new[] { dataset.ErrorInfo });
            }
            // Runs after both outcomes, so a failed change can be submitted again.
            SubmitEnabled = true;

        }
    }
}
