/*
 * Lets the user choose a new bank channel, a branch of it and an account number, then sends the
 * change. The constructor requests the supported-bank list, and ResSupportBankList turns the reply
 * rows into BankChannelCollection plus a per-channel branch list in SupportBankDictionary, leaving
 * out the channel held in BankChannel. Setting SelectBankChannel swaps BankCodeCollection to that
 * channel's branches. OnSubmit checks the three inputs, sends ReqModifyBankChannel and turns
 * SubmitEnabled off until ResModifyBankChannel reports the outcome through OnProcessFinish or
 * OnProcessError.
 */
using GalaSoft.MvvmLight.Command;
using Ralrorio.Base.Common;
using Ralrorio.Base.Util;
using Ralrorio.Client.Common;
using Ralrorio.Client.Core;
using Ralrorio.Client.ViewModel.Base;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace Ralrorio.Client.ViewModel
{
    /// <summary>
    /// ModifyBankChannelViewModel class.
    /// </summary>
    public class ModifyBankChannelViewModel : CommonViewModel
    {
        #region Members
        /// <summary>
        /// Cleared by OnSubmit when the modify request goes out and set again by
        /// ResModifyBankChannel, so a bound submit button stays off while a reply is pending.
        /// </summary>
        private bool _submitEnabled;
        /// <summary>
        /// Current channel code; its setter also refreshes BankChannelName, and ResSupportBankList
        /// leaves this code out of the offered channels.
        /// </summary>
        private string _bankChannel;

        private NameValuePair _selectBankChannel;
        private string _bankChannelName;
        private NameValuePair _selectBankCode;
        private string _bankAcctNo;
        private List<NameValuePair> _bankChannelCollection;
        private List<NameValuePair> _bankCodeCollection;

        /// <summary>
        /// Maps each channel code to its branches (Name is the branch name, Value is the bank
        /// code); emptied and rebuilt on every ResSupportBankList reply.
        /// </summary>
        private Dictionary<string, List<NameValuePair>> SupportBankDictionary { get; set; }
        #endregion

        #region Constructor
        public ModifyBankChannelViewModel()
        {
            // Must exist before any reply, since ResSupportBankList calls Clear on it without a
            // null check.
            SupportBankDictionary = new Dictionary<string, List<NameValuePair>>();
            SubmitEnabled = true;
            BankChannelCollection = new List<NameValuePair>();
            // Sends the supported-bank request as soon as the view model is built; both lists stay
            // empty until ResSupportBankList runs.
            this.GetSupportBankList.Execute(null);

        }
        #endregion Constructor

        #region Property
        /// <summary>
        /// bank channel code
        /// </summary>
        public string BankChannel
        {
            get { return _bankChannel; }
            set
            {
                _bankChannel = value;
                // BankChannelName is derived here from the code, so it follows every assignment of
                // BankChannel.
                this.BankChannelName = _bankChannel.ParseName<EnumBank>();
                this.RaisePropertyChanged("BankChannel");
            }
        }

        /// <summary>
        /// BankChannel.Name
        /// </summary>
        public string BankChannelName
        {
            get { return _bankChannelName; }
            set
            {
                _bankChannelName = value;
                RaisePropertyChanged("BankChannelName");
            }
        }

        /// <summary>
        /// select bank channel
        /// </summary>
        public NameValuePair SelectBankChannel
        {
            get { return _selectBankChannel; }
            set
            {
                _selectBankChannel = value;
                if (_selectBankChannel != null)
                {
                    // The indexer throws if the code has no key; a selection taken from
                    // BankChannelCollection always has one, because ResSupportBankList adds a key
                    // for every channel it lists. A null selection keeps the previous branch list.
                    this.BankCodeCollection = this.SupportBankDictionary[_selectBankChannel.Value];
                }
                this.RaisePropertyChanged("SelectBankChannel");
            }
        }

        /// <summary>
        /// bank account number
        /// </summary>
        public string BankAcctNo
        {
            get { return _bankAcctNo; }
            set
            {
                _bankAcctNo = value;
                RaisePropertyChanged("BankAcctNo");
            }
        }

        /// <summary>
        /// submit buton enbaled
        /// </summary>
        public bool SubmitEnabled
        {
            get { return _submitEnabled; }
            set
            {
                _submitEnabled = value;
                RaisePropertyChanged("SubmitEnabled");
            }
        }

        /// <summary>
        /// bank channel list
        /// </summary>
        public List<NameValuePair> BankChannelCollection
        {
            get { return _bankChannelCollection; }
            set
            {
                _bankChannelCollection = value;
                RaisePropertyChanged("BankChannelCollection");
            }
        }

        /// <summary>
        /// select bank code
        /// </summary>
        public NameValuePair SelectBankCode
        {
            get { return _selectBankCode; }
            set
            {
                _selectBankCode = value;
                RaisePropertyChanged("SelectBankCode");
            }
        }

        /// <summary>
        /// bank code list
        /// </summary>
        public List<NameValuePair> BankCodeCollection
        {
            get { return _bankCodeCollection; }
            set
            {
                _bankCodeCollection = value;
                RaisePropertyChanged("BankCodeCollection");
            }
        }

        /// <summary>
        /// get supported bank list
        /// </summary>
        public ICommand GetSupportBankList
        {
            get
            {
                // A new RelayCommand is built on each get; the server's answer arrives through
                // ResSupportBankList, not through this command.
                return new RelayCommand(() =>
                {
                    CoreComm.Instance().ReqSupportBankList("", "");
                });
            }
        }

        /// <summary>
        /// submit button clicked
        /// </summary>
        public ICommand OnSubmit
        {
            get
            {
                return new RelayCommand(() =>
                {
                    // Checks run in form order and stop at the first missing input, so each click
                    // raises at most one error message.
                    if (this.SelectBankChannel == null)
                    {
                        OnProcessError?.Invoke(new string[] { "未选择银行名称" });
                        return;
                    }

                    if (this.SelectBankCode == null)
                    {
                        OnProcessError?.Invoke(new string[] { "未选择开户行名称" });
                        return;
                    }
                    if (string.IsNullOrEmpty(this.BankAcctNo))
                    {
                        OnProcessError?.Invoke(new string[] { "未输入银行账号" });
                        return;
                    }
                    // Carries the chosen channel code, the branch's bank code and the account
                    // number; the remaining arguments are fixed.
                    CoreComm.Instance().ReqModifyBankChannel("", "2", "2", this.SelectBankChannel.Value, this.SelectBankCode.Value, this.BankAcctNo, "");
                    // Stays off until ResModifyBankChannel runs.
                    SubmitEnabled = false;
                });
            }
        }
        #endregion

        #region Response
        public override void ResSupportBankList(WfDataSet dataset)
        {
            base.ResSupportBankList(dataset);
            // Cleared first so branches from an earlier reply don't pile up; on a failed reply the
            // dictionary stays empty and the channel list set below is empty too.
            SupportBankDictionary.Clear();
            var channels = new List<NameValuePair>();
            if (dataset.ReturnCode == 0)
            {
                foreach (Dictionary<string, string> dictionary in dataset.Value)
                {
                    // Each row is a string dictionary read with TagName keys; the bank code
                    // identifies the branch, the bank name field holds the channel code.
                    string bankCode = CommonUtil.GetValue(dictionary, TagName.BANK_CODE);
                    string bankChannel = CommonUtil.GetValue(dictionary, TagName.BANK_NAME);
                    if (bankChannel.Equals(BankChannel)) continue;

                    // The response has one row per branch, so channel codes repeat and only the
                    // first row of each adds an entry. Rows (A,b1), (A,b2), (B,b3) give channels
                    // A, B and branches A:[b1,b2], B:[b3].
                    if (!channels.Any((pair) => pair.Value.Equals(bankChannel)))
                        channels.Add(new NameValuePair()
                        {
                            Name = bankChannel.ParseName<EnumBank>(),
                            Value = bankChannel
                        });

                    if (!SupportBankDictionary.ContainsKey(bankChannel))
                    {
                        SupportBankDictionary[bankChannel] = new List<NameValuePair>();
                    }
                    // Every row adds its branch, including the row that first introduced the
                    // channel.
                    SupportBankDictionary[bankChannel].Add(new NameValuePair()
                    {
                        Name = CommonUtil.GetValue(dictionary, TagName.BANK_BRANCH_NAME),
                        Value = bankCode
                    });

                }
            }
            else
            {
                OnProcessError?.Invoke(new string[] { dataset.ErrorInfo });
            }
            // A new list is assigned on every reply, so the bound view sees the channels and each
            // listed channel has a key in SupportBankDictionary.
            BankChannelCollection = channels;
        }

        public override void ResModifyBankChannel(WfDataSet dataset)
        {
            base.ResModifyBankChannel(dataset);
            if (dataset.ReturnCode == 0)
            {
                OnProcessFinish?.Invoke(new string[] { });
            }
            else
            {
                OnProcessError?.Invoke(new string[] { dataset.ErrorInfo });
            }
            // Runs on success and failure alike, so after an error the user can correct the form
            // and submit again.
            SubmitEnabled = true;
        }

        #endregion Response
    }
}
