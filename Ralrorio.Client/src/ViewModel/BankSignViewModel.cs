/*
 * Collects the details for a bank signing request: the user picks a bank channel, a bank, a
 * province, a city and a branch, then enters an account number, a phone number, a name and an SMS
 * code before submitting. Each selection setter clears the choices below it and sends a request
 * through CoreComm. The matching Res override later fills the next list, so the lists load one
 * level at a time. SupportBankDictionary, built from the first response, maps each channel to its
 * banks. SmsEnabled and SubmitEnabled are switched off when a request is sent and back on in the
 * matching response, and the _smsToken kept by ResSmsSend is passed on with the sign request.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Ralrorio.Base.Common;
using Ralrorio.Base.Util;
using Ralrorio.Client.Core;
using System;
using System.Collections.Generic;

namespace Ralrorio.Client.ViewModel
{
    /// <summary>
    /// Each Res override first calls the base version, then treats ReturnCode zero as success; any
    /// other code passes ErrorInfo to OnProcessError when a handler is attached.
    /// </summary>
    public class BankSignViewModel : Base.CommonViewModel
    {
        private bool _submitEnabled;
        private NameValuePair _bankChannel;
        private NameValuePair _bankCode;
        private string _bankAcctNo;
        private string _mobileTel;
        private string _realName;
        private string _smsVerifyCode;
        private List<NameValuePair> _bankChannelCollection;
        private List<NameValuePair> _bankCodeCollection;

        /// <summary>
        /// Token from the last successful SMS send; it stays null until ResSmsSend succeeds and is
        /// passed unchanged to ReqSignBank.
        /// </summary>
        private string _smsToken;
        private bool _smsEnabled;
        private List<NameValuePair> _provCollection;
        private NameValuePair _provSelected;
        private List<NameValuePair> _cityCollection;
        private NameValuePair _citySelected;
        private List<NameValuePair> _branchCollection;
        private NameValuePair _branchSelected;
        private string _bankChannelDesc;

        public NameValuePair BankChannel
        {
            get
            {
                return _bankChannel;
            }
            set
            {
                _bankChannel = value;
                // Setting BankCode to null first cascades down: it clears the province, which
                // clears the city, which clears the branch. For a chosen channel the bank list
                // comes from SupportBankDictionary. Its indexer throws if the value is not a key,
                // and every channel built in ResSupportBankList is one. The description request is
                // answered by ResQueryBankChannelDesc.
                if (_bankChannel == null)
                {
                    BankCode = null;
                    BankCodeCollection = null;
                }
                else
                {
                    BankCode = null;
                    BankCodeCollection = SupportBankDictionary[_bankChannel.Value];
                    CoreComm.Instance().ReqQueryBankChannelDesc(_bankChannel.Value, "");
                }
                RaisePropertyChanged("BankChannel");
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
                // Clearing ProvSelected cascades to the city and the branch. The province request
                // is keyed only by channel, so BankChannel must already be set, and the chosen
                // bank is not sent. ResBankProvList later replaces ProvCollection.
                if (_bankCode == null)
                {
                    ProvSelected = null;
                    ProvCollection = null;
                }
                else
                {
                    ProvSelected = null;
                    CoreComm.Instance().ReqBankProvList(BankChannel.Value, "");
                }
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

        public string MobileTel
        {
            get
            {
                return _mobileTel;
            }
            set
            {
                _mobileTel = value;
                RaisePropertyChanged("MobileTel");
            }
        }
        public string RealName
        {
            get
            {
                return _realName;
            }
            set
            {
                _realName = value;
                RaisePropertyChanged("RealName");
            }
        }

        public string SmsVerifyCode
        {
            get
            {
                return _smsVerifyCode;
            }
            set
            {
                _smsVerifyCode = value;
                RaisePropertyChanged("SmsVerifyCode");
            }
        }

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
        public bool SmsEnabled
        {
            get
            {
                return _smsEnabled;
            }
            set
            {
                _smsEnabled = value;
                RaisePropertyChanged("SmsEnabled");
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

        public List<NameValuePair> ProvCollection
        {
            get
            {
                return _provCollection;
            }
            set
            {
                _provCollection = value;
                RaisePropertyChanged("ProvCollection");
            }
        }

        public NameValuePair ProvSelected
        {
            get
            {
                return _provSelected;
            }
            set
            {
                _provSelected = value;
                // A null province clears the city and, through its setter, the branch. A chosen
                // province requests the cities for that channel and province, and ResBankCityList
                // answers that request.
                if (_provSelected == null)
                {
                    CitySelected = null;
                    CityCollection = null;
                }
                else
                {
                    CoreComm.Instance().ReqBankCityList(BankChannel.Value, ProvSelected.Value, "");
                }
                RaisePropertyChanged("ProvSelected");
            }
        }

        public List<NameValuePair> CityCollection
        {
            get
            {
                return _cityCollection;
            }
            set
            {
                _cityCollection = value;
                RaisePropertyChanged("CityCollection");
            }
        }

        public NameValuePair CitySelected
        {
            get
            {
                return _citySelected;
            }
            set
            {
                _citySelected = value;
                // The branch request sends the channel, province and city values plus the bank's
                // display Name rather than its Value, so BankCode and ProvSelected must be set.
                // ResBankBranchList fills BranchCollection.
                if (_citySelected == null)
                {
                    BranchSelected = null;
                    BranchCollection = null;
                }
                else
                {
                    CoreComm.Instance().ReqBankBranchList(BankChannel.Value, ProvSelected.Value, CitySelected.Value, BankCode.Name, "");
                }
                RaisePropertyChanged("CitySelected");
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

        /// <summary>
        /// Maps a channel value to its banks (Name = bank name, Value = bankbranchno). It is
        /// rebuilt by each successful ResSupportBankList and read by the BankChannel setter.
        /// </summary>
        Dictionary<string, List<NameValuePair>> SupportBankDictionary { get; set; }



        public BankSignViewModel()
        {
            // The dictionary is created before the initial request so the response has somewhere
            // to write. The last line of the constructor starts that request, and the channel list
            // stays empty until the reply arrives.
            SupportBankDictionary = new Dictionary<string, List<NameValuePair>>();
            SubmitEnabled = true;
            SmsEnabled = true;
            Messenger.Default.Register<WfDataSet>(this, (dataSet) => { });
            BankChannelCollection = new List<NameValuePair>();
            GetSupportBankList.Execute(null);
        }



        /// <summary>
        /// Each command getter returns a new RelayCommand on every read; the actions keep no state
        /// of their own.
        /// </summary>
        public System.Windows.Input.ICommand GetSupportBankList
        {
            get
            {
                return new RelayCommand(() => CoreComm.Instance().ReqSupportBankList("", ""));
            }
        }
        public System.Windows.Input.ICommand OnSubmit
        {
            get
            {
                return new RelayCommand(new Action(QrySubmit));
            }
        }

        public System.Windows.Input.ICommand GetSmsCode
        {
            get
            {
                return new RelayCommand(new Action(QryGetSmsCode));
            }
        }
        public override void ResSupportBankList(WfDataSet dataset)
        {
            base.ResSupportBankList(dataset);
            if (dataset.ReturnCode == 0)
            {
                // Both collections are rebuilt in place, and Clear and Add raise no change
                // notification. The copy assigned after the loop is what notifies the view.
                BankChannelCollection.Clear();
                SupportBankDictionary.Clear();
                NameValuePair elrabexValuePair = null;
                // A channel gets its entry once, on its first row, with a display name parsed from
                // EnumBank; each row then adds its bank to that channel's list. Example: rows (A,
                // b1), (A, b2), (B, b3) give channels [A, B], with A → [b1, b2] and B → [b3].
                foreach (var item in dataset.Value)
                {
                    var bankbranchno = CommonUtil.GetValue(item, "bankbranchno");
                    var bankchannel = CommonUtil.GetValue(item, "bankchannel");
                    if (!SupportBankDictionary.ContainsKey(bankchannel))
                    {
                        SupportBankDictionary[bankchannel] = new List<NameValuePair>();
                        NameValuePair nameValuePair = new NameValuePair 
                        { 
                            Name = EnumExtensions.ParseName<Common.EnumBank>(bankchannel), Value = bankchannel
                        };
                        BankChannelCollection.Add(nameValuePair);
                        // Remembers the ELRABEX channel for preselection. Only a channel's first
                        // row creates an entry, so a channel that appears again is still held
                        // once.
                        if(Common.EnumBank.ELRABEX.GetValue().Equals(nameValuePair.Value))
                        {
                            elrabexValuePair = nameValuePair;
                        }
                    }
                    SupportBankDictionary[bankchannel].Add(new NameValuePair { Name = CommonUtil.GetValue(item, "bankname"), Value = bankbranchno });
                }
                // Assigning a new list instance raises BankChannelCollection's change, so the view
                // picks up the items added above.
                BankChannelCollection = new List<NameValuePair>(BankChannelCollection);
                
                // Selected after the loop because the BankChannel setter reads the completed
                // dictionary. When the list holds no ELRABEX channel, nothing is preselected.
                if (elrabexValuePair!=null)
                {
                    BankChannel = elrabexValuePair;
                }


               
            }
            else
            {
                if (OnProcessError != null)
                {
                    OnProcessError(dataset.ErrorInfo);
                }
            }
        }
        public override void ResSmsSend(WfDataSet dataset)
        {
            base.ResSmsSend(dataset);
            if (dataset.ReturnCode == 0)
            {
                // Only the first row is read; the token is later sent by QrySubmit with the sign
                // request.
                _smsToken = CommonUtil.GetValue(dataset.Value[0], "smstoken");
                if (OnProcessInfo != null)
                {
                    OnProcessInfo("短信发送成功！");
                }
            }
            else
            {
                if (OnProcessError != null)
                {
                    OnProcessError(dataset.ErrorInfo);
                }
            }
            // Runs after success and failure alike, so SMS sending is possible again after any
            // reply.
            SmsEnabled = true;
        }
        public override void ResSignBank(WfDataSet dataset)
        {
            base.ResSignBank(dataset);
            if (dataset.ReturnCode == 0)
            {
                if (OnProcessFinish != null)
                {
                    OnProcessFinish();
                }
            }
            else
            {
                if (OnProcessError != null)
                {
                    OnProcessError(dataset.ErrorInfo);
                }
            }
            // Re-enabled after any reply, pairing with QrySubmit, which disables submitting once
            // the request is sent.
            SubmitEnabled = true;
        }
        public override void ResBankProvList(WfDataSet dataset)
        {
            base.ResBankProvList(dataset);
            if (dataset.ReturnCode == 0)
            {
                // Both Name and Value hold the province text, which the ProvSelected setter later
                // sends as the province key.
                ProvCollection = new List<NameValuePair>();
                foreach (var item in dataset.Value)
                {
                    ProvCollection.Add(new NameValuePair { Name=CommonUtil.GetValue(item,"bankprov"),Value=CommonUtil.GetValue(item,"bankprov")});
                }
            }
            else
            {
                if (OnProcessError != null)
                {
                    OnProcessError(dataset.ErrorInfo);
                }
            }
        }
        public override void ResBankCityList(WfDataSet dataset)
        {
            base.ResBankCityList(dataset);
            if (dataset.ReturnCode == 0)
            {
                // The city text serves as both display and key, and the CitySelected setter sends
                // it with the branch request.
                CityCollection = new List<NameValuePair>();
                foreach (var item in dataset.Value)
                {
                    CityCollection.Add(new NameValuePair { Name = CommonUtil.GetValue(item, "bankcity"), Value = CommonUtil.GetValue(item, "bankcity") });
                }
            }
            else
            {
                if (OnProcessError != null)
                {
                    OnProcessError(dataset.ErrorInfo);
                }
            }
        }
        public override void ResBankBranchList(WfDataSet dataset)
        {
            base.ResBankBranchList(dataset);
            if (dataset.ReturnCode == 0)
            {
                BranchCollection = new List<NameValuePair>();
                foreach (var item in dataset.Value)
                {
                    // Value is the bankbranchno that QrySubmit sends as the chosen branch.
                    BranchCollection.Add(new NameValuePair { Name = CommonUtil.GetValue(item, "bankname"), Value = CommonUtil.GetValue(item, "bankbranchno") });
                }
            }
            else
            {
                if (OnProcessError != null)
                {
                    OnProcessError(dataset.ErrorInfo);
                }
            }

        }

        public override void ResQueryBankChannelDesc(WfDataSet dataset)
        {
            base.ResQueryBankChannelDesc(dataset);
            if (dataset.ReturnCode == 0)
            {
                // Reads the description from the first row; it belongs to the channel picked in
                // the BankChannel setter.
                BankChannelDesc = CommonUtil.GetValue(dataset.Value[0], "bankchanneldesc");
            }
            else
            {
                if (OnProcessError != null)
                {
                    OnProcessError(dataset.ErrorInfo);
                }
            }
        }


        private void QrySubmit()
        {
            // The checks run in this order and stop at the first gap, so only one message is
            // reported. Province and city are not checked on their own; only the final branch is.
            if (BankChannel == null)
            {
                if (OnProcessError != null)
                {
                    OnProcessError("请选择银行！");
                }
                return;
            }
            if (BankCode == null)
            {
                if (OnProcessError != null)
                {
                    OnProcessError("请选择支行！");
                }
                return;
            }
            if (BranchSelected == null)
            {
                if (OnProcessError != null)
                {
                    OnProcessError("请选择具体网点！");
                }
                return;
            }
            if (string.IsNullOrEmpty(BankAcctNo))
            {
                if (OnProcessError != null)
                {
                    OnProcessError("请输入113位汇付宝账号如9521009999010123456");
                }
                return;
            }
            if (string.IsNullOrEmpty(MobileTel))
            {
                if (OnProcessError != null)
                {
                    OnProcessError("请输入已绑定银行卡的手机号码");
                }
                return;
            }
            if (string.IsNullOrEmpty(RealName))
            {
                if (OnProcessError != null)
                {
                    OnProcessError("请输入真实姓名！");
                }
                return;
            }
            if (string.IsNullOrEmpty(SmsVerifyCode))
            {
                if (OnProcessError != null)
                {
                    OnProcessError("请输入短信验证码！");
                }
                return;
            }
            // BankCode.Value is the bankbranchno from the support list, and BranchSelected.Value
            // is the one from the branch list. _smsToken is null unless an SMS send succeeded.
            // Submitting stays off until ResSignBank.
            CoreComm.Instance().ReqSignBank(BankChannel.Value, BankCode.Value, MobileTel, BankAcctNo, RealName, _smsToken, SmsVerifyCode, BranchSelected.Value, "");
            SubmitEnabled = false;
        }

        private void QryGetSmsCode()
        {
            // Only a channel and a phone number are required. The request carries the Sign
            // business type value from EnumElrabexBankBizType.
            if (BankChannel == null)
            {
                if (OnProcessError != null)
                {
                    OnProcessError("请选择银行！");
                }
                return;
            }
            if (string.IsNullOrEmpty(MobileTel))
            {
                if (OnProcessError != null)
                {
                    OnProcessError("请输入已绑定银行卡的手机号码");
                }
                return;
            }
            CoreComm.Instance().ReqSmsSend(BankChannel.Value, EnumExtensions.GetValue(Common.EnumElrabexBankBizType.Sign),MobileTel, "", "");
            // SMS sending stays off until ResSmsSend turns it back on.
            SmsEnabled = false;
        }

    }
}
