/*
 * Backs a form that sends a request to change a bank account, where the bank is picked through a
 * chain of dependent lists: bank group, bank, province, city, then branch. The constructor asks
 * CoreComm for the supported banks. Each selection setter clears the selections below it and sends
 * the request for the next list. The matching Res… override then fills that list from its reply.
 * Submitting checks the required fields, sends the change request and turns SubmitEnabled off
 * until ResModifyBankChannel turns it back on.
 */
using GalaSoft.MvvmLight;
using Ralrorio.Base.Common;
using Ralrorio.Base.Util;
using Ralrorio.Client.Common;
using Ralrorio.Client.Core;
using Ralrorio.Client.ViewModel.Base;
using System.Collections.Generic;

namespace Ralrorio.Client.ViewModel
{
    public class ModifyBankAcctNoHxViewModel : CommonViewModel
    {
        /// <summary>
        /// Starts true in the constructor and is cleared by OnSubmitEx only after a request is
        /// sent. ResModifyBankChannel sets it again on success and on error. A failed field check
        /// leaves it unchanged.
        /// </summary>
        private bool _submitEnabled;
        public bool SubmitEnabled { get { return _submitEnabled; } set { _submitEnabled = value; RaisePropertyChanged(()=>SubmitEnabled); } }
        private string _smsVerifyCode;
        private string _smsToken;
        private bool _smsEnabled;
        private string _bankChannel;//银行类型EnumBank;              
        private NameValuePair _bankCode;//银行缩写;               
        private string _bankChannelName;
        private string _bankAcctNo;//银行账号;               
        private string _mobileTel;//手机;               
        /// <summary>
        /// In this class it is set only from SupportBankDictionary, so it is the stored list
        /// itself, not a copy.
        /// </summary>
        private List<NameValuePair> _bankCodeCollection;

        /// <summary>
        /// The province, city and branch lists are replaced whole by the reply handlers. Each is
        /// set to null when a selection above it is cleared.
        /// </summary>
        private List<NameValuePair> _provCollection;
        private NameValuePair _provSelected;
        private List<NameValuePair> _cityCollection;
        private NameValuePair _citySelected;
        private List<NameValuePair> _branchCollection;
        private NameValuePair _branchSelected;

        private NameValuePair _selectedBankChannel;
        private List<NameValuePair> _bankChannelCollection;
        public List<NameValuePair> BankChannelCollection
        {
            get
            {
                return _bankChannelCollection;
            }
            set
            {
                _bankChannelCollection = value;
                RaisePropertyChanged(()=>BankChannelCollection);
            }
        }

        /// <summary>
        /// The value must be non-null and its Value must be a key of SupportBankDictionary,
        /// otherwise the setter throws. Entries of BankChannelCollection meet this, because
        /// ResSupportBankList adds each one in the same step as its key.
        /// </summary>
        public NameValuePair SelectedBankChannel
        {
            get { return _selectedBankChannel; }
            set
            {
                _selectedBankChannel = value;
                BankChannel = _selectedBankChannel.Value;
                // The bank list follows the chosen group
                BankCodeCollection = SupportBankDictionary[BankChannel];
                RaisePropertyChanged(()=>SelectedBankChannel);
            }
        }

        public string BankChannel
        {
            get { return _bankChannel; }
            set
            {
                // Storing the code also refreshes BankChannelName through ParseName<EnumBank>.
                _bankChannel = value;
                BankChannelName = _bankChannel.ParseName<EnumBank>();
                RaisePropertyChanged(()=>BankChannel);
            }
        }

        public string BankChannelName
        {
            get { return _bankChannelName; }
            set
            {
                _bankChannelName = value;
                RaisePropertyChanged(()=>BankChannelName);
            }
        }

        public NameValuePair BankCode
        {
            get { return _bankCode; }
            set
            {
                _bankCode = value;
                if (_bankCode == null)
                {
                    ProvSelected = null;
                    ProvCollection = null;
                }
                else
                {
                    ProvSelected = null;
                    CoreComm.Instance().ReqBankProvListEx(BankChannel, "");
                }
                RaisePropertyChanged(()=>BankCode);
            }
        }

        public string BankAcctNo
        {
            get { return _bankAcctNo; }
            set
            {
                _bankAcctNo = value;
                RaisePropertyChanged(()=>BankAcctNo);
            }
        }

        public string MobileTel
        {
            get { return _mobileTel; }
            set
            {
                _mobileTel = value;
                RaisePropertyChanged(()=>MobileTel);
            }
        }

        public List<NameValuePair> BankCodeCollection
        {
            get { return _bankCodeCollection; }
            set
            {
                _bankCodeCollection = value;
                RaisePropertyChanged(()=>BankCodeCollection);
            }
        }

        public List<NameValuePair> ProvCollection
        {
            get { return _provCollection; }
            set
            {
                _provCollection = value;
                RaisePropertyChanged(()=>ProvCollection);
            }
        }

        public NameValuePair ProvSelected
        {
            get { return _provSelected; }
            set
            {
                // City is cleared first, which in turn clears the branch. A new province also
                // drops the old city list and asks for that province's cities within BankChannel.
                _provSelected = value;
                if (_provSelected == null)
                {
                    CitySelected = null;
                    CityCollection = null;
                }
                else
                {
                    CitySelected = null;
                    CityCollection = null;
                    CoreComm.Instance().ReqBankCityListEx(BankChannel, ProvSelected.Value, "");
                }
                RaisePropertyChanged(()=>ProvSelected);
            }
        }

        public List<NameValuePair> CityCollection
        {
            get { return _cityCollection; }
            set
            {
                _cityCollection = value;
                RaisePropertyChanged(()=>CityCollection);
            }
        }

        public NameValuePair CitySelected
        {
            get { return _citySelected; }
            set
            {
                // A null city clears the branch selection and list. A non-null city requests
                // branches using the province, the city and the chosen bank's Name. ProvSelected
                // and BankCode must already be set, or reading their members throws.
                _citySelected = value;
                if (_citySelected == null)
                {
                    BranchSelected = null;
                    BranchCollection = null;
                }
                else
                {
                    CoreComm.Instance().ReqBankBranchListEx(BankChannel, ProvSelected.Value, CitySelected.Value, BankCode.Name, "");
                }
                RaisePropertyChanged(()=>CitySelected);
            }
        }

        public List<NameValuePair> BranchCollection
        {
            get { return _branchCollection; }
            set
            {
                _branchCollection = value;
                RaisePropertyChanged(()=>BranchCollection);
            }
        }

        public NameValuePair BranchSelected
        {
            get { return _branchSelected; }
            set
            {
                _branchSelected = value;
                RaisePropertyChanged(()=>BranchSelected);
            }
        }



        /// <summary>
        /// Maps each BankName in the supported-bank reply to its banks. Each bank is stored as a
        /// pair with Bank as Name and Code as Value. The keys equal the Value of the
        /// BankChannelCollection entries.
        /// </summary>
        Dictionary<string, List<NameValuePair>> _supportBankDictionary;
        Dictionary<string, List<NameValuePair>> SupportBankDictionary
        {
            get { return _supportBankDictionary; }
            set { _supportBankDictionary = value; }
        }

        public ModifyBankAcctNoHxViewModel()
        {
            // Both containers must exist before the request goes out, because ResSupportBankList
            // clears the dictionary and adds to the channel list.
            SupportBankDictionary = new Dictionary<string, List<NameValuePair>>();

            BankChannelCollection = new List<NameValuePair>();

            SubmitEnabled = true;

            GetSupportBankList.Execute(null);
        }

        /// <summary>
        /// Each get builds a new command. Executing it sends the supported-bank request with empty
        /// arguments, and ResSupportBankList handles the reply.
        /// </summary>
        public System.Windows.Input.ICommand GetSupportBankList
        {
            get
            {
                return new GalaSoft.MvvmLight.Command.RelayCommand(() =>
                {
                    CoreComm.Instance().ReqSupportBankList("", "");
                });
            }
        }

        /// <summary>
        /// The command has no CanExecute predicate, so it does not check SubmitEnabled itself.
        /// </summary>
        public System.Windows.Input.ICommand OnSubmit
        {
            get
            {
                return new GalaSoft.MvvmLight.Command.RelayCommand(OnSubmitEx);
            }
        }

        public override void ResSupportBankList(WfDataSet dataset)
        {
            base.ResSupportBankList(dataset);

            if (dataset.ReturnCode == 0)
            {
                SupportBankDictionary.Clear();

                // Rows are grouped by BankName. Take rows (Code c1, BankName g, Bank b1) and (Code
                // c2, BankName g, Bank b2). The first row creates key g and one channel entry
                // named g.ParseName<EnumBank>(). Both rows add a pair, which gives g → [b1/c1,
                // b2/c2].
                foreach (Dictionary<string, string> item in dataset.Value)
                {
                    string code = CommonUtil.GetValue(item, ("Code"));
                    string bank = CommonUtil.GetValue(item, ("BankName"));
                    if (!SupportBankDictionary.ContainsKey(bank))
                    {
                        SupportBankDictionary[bank] = new List<NameValuePair>();
                        NameValuePair pair = new NameValuePair {Name = bank.ParseName<EnumBank>(), Value = bank};
                        BankChannelCollection.Add(pair);
                    }
                    SupportBankDictionary[bank].Add(new NameValuePair { Name = CommonUtil.GetValue(item, ("Bank")), Value = code});

                }
                // Items were added to the existing list with no change notice, so a new list is
                // assigned to make the setter raise the change for BankChannelCollection.
                BankChannelCollection = new List<NameValuePair>(BankChannelCollection);

                // Selecting the first group sets BankChannel and loads its bank list. If the reply
                // has no rows, nothing is selected here.
                if (BankChannelCollection.Count > 0)
                {
                    SelectedBankChannel = BankChannelCollection[0];
                    BankCodeCollection = SupportBankDictionary[BankChannel];
                }
            }
            else
            {
                // On a non-zero ReturnCode the server's ErrorInfo is passed on as the only
                // message, and the current lists stay as they were.
                if (OnProcessError != null)
                {
                    OnProcessError(new string[] { dataset.ErrorInfo });
                }
            }
        }

        public override void ResModifyBankChannel(WfDataSet dataset)
        {
            base.ResModifyBankChannel(dataset);
            if (dataset.ReturnCode == 0)
            {
                if (OnProcessFinish != null)
                {
                    OnProcessFinish(new string[] { });
                }
            }
            else
            {
                if (OnProcessError != null)
                {
                    OnProcessError(new string[] { dataset.ErrorInfo });
                }
            }
            // This runs after either outcome, so the form can be submitted again after a success
            // or an error.
            SubmitEnabled = true;
        }

        public override void ResBankProvListEx(WfDataSet dataset)
        {
            base.ResBankProvList(dataset);
            if (dataset.ReturnCode == 0)
            {
                // Each reply replaces the whole list. Province, city and branch rows carry one
                // column, which is used as both Name and Value.
                ProvCollection = new List<NameValuePair>();
                foreach (Dictionary<string, string> item in dataset.Value)
                {
                    ProvCollection.Add(new NameValuePair { Name = CommonUtil.GetValue(item, ("BankProv")), Value = CommonUtil.GetValue(item, ("BankProv")) });
                }
            }
            else
            {
                if (OnProcessError != null)
                {
                    OnProcessError(new string[] { dataset.ErrorInfo });
                }
            }
        }

        public override void ResBankCityListEx(WfDataSet dataset)
        {
            base.ResBankCityList(dataset);
            if (dataset.ReturnCode == 0)
            {
                CityCollection = new List<NameValuePair>();
                foreach (Dictionary<string, string> item in dataset.Value)
                {
                    CityCollection.Add(new NameValuePair { Name = CommonUtil.GetValue(item, ("BankCity")), Value = CommonUtil.GetValue(item, ("BankCity")) });
                }
            }
            else
            {
                if (OnProcessError != null)
                {
                    OnProcessError(new string[] { dataset.ErrorInfo });
                }
            }
        }

        public override void ResBankBranchListEx(WfDataSet dataset)
        {
            base.ResBankBranchList(dataset);
            if (dataset.ReturnCode == 0)
            {
                BranchCollection = new List<NameValuePair>();
                foreach (Dictionary<string, string> item in dataset.Value)
                {
                    BranchCollection.Add(new NameValuePair { Name = CommonUtil.GetValue(item, ("BankBranch")), Value = CommonUtil.GetValue(item, ("BankBranch")) });
                }
            }
            else
            {
                if (OnProcessError != null)
                {
                    OnProcessError(new string[] { dataset.ErrorInfo });
                }
            }
        }

        /// <summary>
        /// The checks stop at the first failure and report one message. They look in this order for
        /// a missing bank group, a missing bank, a missing branch and an empty account number.
        /// </summary>
        private void OnSubmitEx()
        {
            if (string.IsNullOrEmpty(BankChannel))
            {
                if (OnProcessError != null)
                {
                    OnProcessError(new string[] { "请选择银行类型" });
                }
                return;
            }

            if (BankCode == null)
            {
                if (OnProcessError != null)
                {
                    OnProcessError(new string[] { "请选择银行缩写" });
                }
                return;
            }

            if (BranchSelected == null)
            {
                if (OnProcessError != null)
                {
                    OnProcessError(new string[] { "请选择支行" });
                }
                return;
            }

            if (string.IsNullOrEmpty(BankAcctNo))
            {
                if (OnProcessError != null)
                {
                    OnProcessError(new string[] { "银行卡号不能为空" });
                }
                return;
            }


            // ProvSelected and CitySelected are read without checks. The setters clear the branch
            // whenever the province or city is cleared, so a chosen branch comes with both. The
            // branch's Name and Value go out as separate arguments, and for rows from
            // ResBankBranchListEx they hold the same text.
            CoreComm.Instance().ReqModifyBankChannelEx("", "EFUN_HX", "EFUN", BankChannel, BankCode.Value, BankAcctNo, BranchSelected.Name, 
                ProvSelected.Value, CitySelected.Value, BranchSelected.Value, "");
            SubmitEnabled = false;
        }
    }
}
