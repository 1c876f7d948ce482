/*
 * Drives a bank-card signing form. The constructor requests the supported banks. After that, each
 * selection in the chain channel, issuing bank, province, city and branch sends a server request,
 * and the matching Res* callback fills the next list. Setting any selection to null clears every
 * selection and list below it. An SMS request stores a token in _smsToken, and the sign request
 * later sends that token with the entered fields. SubmitEnabled and SmsEnabled are switched off
 * when their request goes out and switched back on in the matching callback. NameValuePair is the
 * item type that every list and selection uses.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Ralrorio.Base.Common;
using Ralrorio.Base.Util;
using Ralrorio.Client.Common;
using Ralrorio.Client.Model;
using Ralrorio.Client.Core;
using Ralrorio.Expression.Tools;
using Ralrorio.Base.Model;
using Ralrorio.Client.ViewModel.Base;
using GalaSoft.MvvmLight.Messaging;

namespace Ralrorio.Client.ViewModel
{
    /// <summary>
    /// The Res* overrides are the server callbacks for the Req* calls made through CoreComm. Each
    /// one calls the base handler first and then updates this view model's bindable state.
    /// </summary>
    public class BankSignViewModel : CommonViewModel
    {
        #region Members

        bool _submitEnabled;

        NameValuePair _bankChannel;
        NameValuePair _bankCode;
        string _bankAcctNo;
        string _mobileTel;
        string _realName;
        string _smsVerifyCode;

        List<NameValuePair> _bankChannelCollection;
        List<NameValuePair> _bankCodeCollection;
        /// <summary>
        /// Token returned by a successful ResSmsSend. ReqSignBank sends it together with the code
        /// the user typed.
        /// </summary>
        string _smsToken;
        bool _smsEnabled;

        List<NameValuePair> _provCollection;
        NameValuePair _provSelected;
        List<NameValuePair> _cityCollection;
        NameValuePair _citySelected;
        List<NameValuePair> _branchCollection;
        NameValuePair _branchSelected;
        string _bankChannelDesc;

        /// <summary>
        /// Maps a channel value to its issuing banks, and ResSupportBankList fills it. The
        /// BankChannel setter indexes it directly, so an assigned channel must already be a key, or
        /// the lookup throws KeyNotFoundException.
        /// </summary>
        Dictionary<string, List<NameValuePair>> SupportBankDictionary { get; set; }
        #endregion

        #region Properties

        public NameValuePair BankChannel
        {
            get { return _bankChannel; }
            // The setting order is deliberate. Nulling BankCode runs its setter, which nulls
            // ProvSelected and its collection, which in turn clears city and branch. Only then is
            // the issuing-bank list swapped in.
            set
            {
                _bankChannel = value;
                if(_bankChannel == null)
                {
                    BankCode = null;
                    BankCodeCollection = null;
                }
                else
                {
                    BankCode = null;
                    BankCodeCollection = SupportBankDictionary[_bankChannel.Value];
                    // Fire-and-forget: ResQueryBankChannelDesc later sets BankChannelDesc for this
                    // channel.
                    CoreComm.Instance().ReqQueryBankChannelDesc(_bankChannel.Value);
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
                if(_bankCode == null)
                {
                    ProvSelected = null;
                    ProvCollection = null;
                }
                else
                {
                    // Resetting the province clears city and branch through the cascade.
                    // ProvCollection keeps its old items until ResBankProvList replaces it.
                    ProvSelected = null;
                    // The province list is requested by channel, not by the chosen bank code.
                    CoreComm.Instance().ReqBankProvList(BankChannel.Value);
                }
                RaisePropertyChanged("BankCode");
            }
        }

        public string BankAcctNo
        {
            get { return _bankAcctNo; }
            set { _bankAcctNo = value; RaisePropertyChanged("BankAcctNo"); }
        }

        public string MobileTel
        {
            get { return _mobileTel; }
            set { _mobileTel = value; RaisePropertyChanged("MobileTel"); }
        }

        public string RealName
        {
            get { return _realName; }
            set { _realName = value; RaisePropertyChanged("RealName"); }
        }
        
        public string SmsVerifyCode
        {
            get { return _smsVerifyCode; }
            set { _smsVerifyCode = value; RaisePropertyChanged("SmsVerifyCode"); }
        }

        public System.Windows.Input.ICommand GetSupportBankList
        {
            get
            {
                // Each read of this property builds a new RelayCommand. The request uses empty
                // filter arguments, and the reply is handled by ResSupportBankList.
                return new RelayCommand(() =>
                {
                    CoreComm.Instance().ReqSupportBankList("", "");
                });
            }
        }

        public System.Windows.Input.ICommand OnSubmit
        {
            get
            {
                return new RelayCommand(() =>
                {
                    // The checks run in form order. The first missing value reports a message
                    // through OnProcessError and stops, so nothing is sent.
                    if (BankChannel == null)
                    {
                        OnProcessError?.Invoke("选择银行!");
                        return;
                    }
                    if(BankCode == null)
                    {
                        OnProcessError?.Invoke("选择发卡行!");
                        return;
                    }
                    if(BranchSelected == null)
                    {
                        OnProcessError?.Invoke("选择分行!");
                        return;
                    }
                    if (string.IsNullOrEmpty(BankAcctNo))
                    {
                        OnProcessError?.Invoke("请输入卡号!");
                        return;
                    }
                    if (string.IsNullOrEmpty(MobileTel))
                    {
                        OnProcessError?.Invoke("请输入手机号!");
                        return;
                    }
                    if (string.IsNullOrEmpty(RealName))
                    {
                        OnProcessError?.Invoke("请输入持卡人姓名!");
                        return;
                    }
                    if (string.IsNullOrEmpty(SmsVerifyCode))
                    {
                        OnProcessError?.Invoke("请输入验证码!");
                        return;
                    }
                    // BranchSelected.Value holds the branch code that ResBankBranchList stored.
                    // _smsToken comes from the last successful SMS reply.
                    CoreComm.Instance().ReqSignBank(BankChannel.Value, BankCode.Value, MobileTel, BankAcctNo, RealName, _smsToken, SmsVerifyCode,BranchSelected.Value);
                    // Submit stays disabled until ResSignBank runs, which blocks a second request
                    // while one is pending.
                    SubmitEnabled = false;
                });
            }
        }

        public System.Windows.Input.ICommand GetSmsCode
        {
            get
            {
                return new RelayCommand(() =>
                {
                    // An SMS code needs only the channel and the mobile number, and the business
                    // type is fixed to Sign.
                    if (BankChannel == null)
                    {
                        OnProcessError?.Invoke("选择银行!");
                        return;
                    }
                    if (string.IsNullOrEmpty(MobileTel))
                    {
                        OnProcessError?.Invoke("请输入手机号!"); return;
                    }
                    CoreComm.Instance().ReqSmsSend(BankChannel.Value, EnumElrabexBankBizType.Sign.GetValue(), MobileTel,"","");
                    // The button is disabled until ResSmsSend re-enables it, whether that reply
                    // succeeds or fails.
                    SmsEnabled = false;                    
                });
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

        public bool SmsEnabled
        {
            get { return _smsEnabled; }
            set
            {
               _smsEnabled = value;
                RaisePropertyChanged("SmsEnabled");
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

        public List<NameValuePair> ProvCollection
        {
            get { return _provCollection; }
            set 
            { 
                _provCollection = value;
                RaisePropertyChanged("ProvCollection");
            }
        }

        public NameValuePair ProvSelected
        {
            get { return _provSelected; }
            set
            {
                _provSelected = value;
                if(_provSelected == null)
                {
                    CitySelected = null;
                    CityCollection = null;
                }
                else
                {
                    // A non-null province requests its cities for the current channel.
                    // ResBankCityList then replaces CityCollection.
                    CoreComm.Instance().ReqBankCityList(BankChannel.Value, ProvSelected.Value);
                }
                RaisePropertyChanged("ProvSelected");
            }
        }

        public List<NameValuePair> CityCollection
        {
            get { return _cityCollection; }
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
                // A null city clears the branch selection and the branch list, which ends the
                // cascade.
                if(_citySelected==null)
                {
                    BranchSelected = null;
                    BranchCollection = null;
                }
                else
                {                
                    // The bank is sent by its display Name, not by its code Value, together with
                    // the channel, province and city values.
                    CoreComm.Instance().ReqBankBranchList(BankChannel.Value, ProvSelected.Value, CitySelected.Value, BankCode.Name);
                }
                RaisePropertyChanged("CitySelected");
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

        public string BankChannelDesc
        {
            get { return _bankChannelDesc; }
            set { _bankChannelDesc = value; RaisePropertyChanged("BankChannelDesc"); }
        }
        #endregion

        #region Construct
        public BankSignViewModel()
        {
            // The dictionary must exist before any response arrives, because ResSupportBankList
            // clears it and writes to it.
            SupportBankDictionary = new Dictionary<string, List<NameValuePair>>();
            
            SubmitEnabled = true;
            SmsEnabled = true;

            // 系统消息
            Messenger.Default.Register<WfDataSet>(this, (dataSet) =>
            {
                
            });
            // The collection must be non-null before the request below, because ResSupportBankList
            // calls Clear on it.
            BankChannelCollection = new List<NameValuePair>();            
            // Sends the initial supported-bank request from the constructor.
            GetSupportBankList.Execute(null);
        }
        #endregion

        #region Callback
        public override void ResSupportBankList(WfDataSet dataset)
        {
            base.ResSupportBankList(dataset);
            if (dataset.ReturnCode == 0)
            {
                // Both collections are rebuilt from scratch, so a repeated response does not
                // duplicate channels or banks.
                BankChannelCollection.Clear();
                SupportBankDictionary.Clear();
                NameValuePair defaultBankChannel= null;
                foreach (var rspObj in dataset.Value)
                {
                    var bankCode = CommonUtil.GetValue(rspObj, "bankcode");
                    var bankChannel = CommonUtil.GetValue(rspObj, "bankchannel");

                    // The first row for a channel creates its bank list and one channel entry, and
                    // later rows only add banks. For example, rows (A,b1), (A,b2), (B,b3) give
                    // channels A and B, with A mapped to [b1,b2] and B mapped to [b3].
                    if (!SupportBankDictionary.ContainsKey(bankChannel))
                    {
                        SupportBankDictionary[bankChannel] = new List<NameValuePair>();
                        var nv = new NameValuePair { Name = EnumExtensions.ParseName<EnumBank>(bankChannel), Value = bankChannel };
                        BankChannelCollection.Add(nv);
                        // The ELRABEX channel is preselected when present. Assigning it below triggers
                        // the whole bank/province cascade and the description request.
                        if (EnumBank.ELRABEX.GetValue().Equals(nv.Value))
                            defaultBankChannel = nv;
                    }
                    SupportBankDictionary[bankChannel].Add(new NameValuePair { Name = CommonUtil.GetValue(rspObj, "bankname"), Value = bankCode});
                }
                // List<T>.Add raises no change notification. Assigning a new list instance through
                // the setter raises PropertyChanged, so bound views reload the channels.
                BankChannelCollection = new List<NameValuePair>(BankChannelCollection);
                // Selecting the channel only after the loop ensures its bank list in
                // SupportBankDictionary is complete.
                if (defaultBankChannel != null)
                    BankChannel = defaultBankChannel;
            }
            else
                OnProcessError?.Invoke(dataset.ErrorInfo);
        }

        public override void ResSmsSend(WfDataSet dataset)
        {
            base.ResSmsSend(dataset);
            if (dataset.ReturnCode == 0)
            {
                // The token is read from the first row of the reply.
                _smsToken = CommonUtil.GetValue(dataset.Value[0], "token");
                OnProcessInfo?.Invoke("短信已发送，请注意查收！");
            }
            else
                OnProcessError?.Invoke(dataset.ErrorInfo);
            // This runs on both success and failure, so the user can always request another code.
            SmsEnabled = true;
        }

        public override void ResSignBank(WfDataSet dataset)
        {
            base.ResSignBank(dataset);
            if (dataset.ReturnCode == 0)
                OnProcessFinish?.Invoke();
            else
                OnProcessError?.Invoke(dataset.ErrorInfo);
            // Submit is re-enabled after either outcome. OnProcessFinish is invoked only when the
            // return code is zero.
            SubmitEnabled = true;
        }

        public override void ResBankProvList(WfDataSet dataset)
        {
            base.ResBankProvList(dataset);
            if (dataset.ReturnCode == 0)
            {
                // Each call replaces the province list with a new instance. The province text
                // serves as both the display name and the value sent to ReqBankCityList.
                ProvCollection = new List<NameValuePair>();
                foreach (var objResp in dataset.Value)
                {
                    ProvCollection.Add(new NameValuePair { Name = CommonUtil.GetValue(objResp,"province"), Value = CommonUtil.GetValue(objResp, "province") });
                }
            }
            else
                OnProcessError?.Invoke(dataset.ErrorInfo);
        }

        public override void ResBankCityList(WfDataSet dataset)
        {
            base.ResBankCityList(dataset);
            if (dataset.ReturnCode == 0)
            {
                // The city text likewise serves as both name and value, and CitySelected.Value is
                // passed to ReqBankBranchList.
                CityCollection = new List<NameValuePair>();
                foreach (var objResp in dataset.Value)
                {
                    CityCollection.Add(new NameValuePair { Name = CommonUtil.GetValue(objResp,"city"), Value = CommonUtil.GetValue(objResp, "city") });
                }

            }
            else
                OnProcessError?.Invoke(dataset.ErrorInfo);
        }

        public override void ResBankBranchList(WfDataSet dataset)
        {
            base.ResBankBranchList(dataset);
            if (dataset.ReturnCode == 0)
            {
                BranchCollection = new List<NameValuePair>();
                foreach (var objResp in dataset.Value)
                {
                    // The branch name is shown, and the branch code becomes Value, which
                    // ReqSignBank sends.
                    BranchCollection.Add(new NameValuePair { Name = CommonUtil.GetValue(objResp,"branchname"), Value = CommonUtil.GetValue(objResp, "branchcode") });
                }
            }
            else
                OnProcessError?.Invoke(dataset.ErrorInfo);
        }

        public override void ResQueryBankChannelDesc(WfDataSet dataset)
        {
            base.ResQueryBankChannelDesc(dataset);
            if (dataset.ReturnCode == 0)
            {
                // The description is taken from the "desc" field of the first row.
                BankChannelDesc = CommonUtil.GetValue(dataset.Value[0],"desc");
            }
            else
                OnProcessError?.Invoke(dataset.ErrorInfo);
        }
        #endregion

    }

    /// <summary>
    /// Observable name/value item that every list and selection in the form uses. Each property
    /// raises PropertyChanged when assigned.
    /// </summary>
    public class NameValuePair: ObservableObject
    {
        private string _name;
        private string _value;
        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                RaisePropertyChanged("Name");
            }
        }
        public string Value
        {
            get { return _value; }
            set
            {
                _value = value;
                RaisePropertyChanged("Value");
            }
        }

        /// <summary>
        /// Defers to the base implementation, so Name and Value play no part in equality.
        /// </summary>
        public override bool Equals(object obj)
        {
            return base.Equals(obj);
        }
    }
}
