/*
 * Gathers a bank channel, account number and old and new mobile numbers from the view, requests an
 * SMS code for each number, then submits a customer-info change through the CoreComm singleton.
 * Each request turns off its button flag (SmsEnabled, SmsNewEnabled or SubmitEnabled), and the
 * matching response override turns it back on. SMS responses are told apart by the control token
 * passed as the last argument of ReqSmsSend. The token each response returns is kept for the
 * submit. If submit runs before a response arrives, that token field is still null and is sent as
 * null.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using Ralrorio.Base.Common;
using Ralrorio.Base.Controls;
using Ralrorio.Client.Common;
using Ralrorio.Client.Core;
using Ralrorio.Base.Util;
using Ralrorio.Client.ViewModel.Base;
using Ralrorio.Client.ViewModel.Dialog;
using Ralrorio.Client.Views.Dialog;
using Ralrorio.Client.Views.Page;
using MahApps.Metro.Controls;

namespace Ralrorio.Client.ViewModel
{
    public class ModifyCustomerInfoViewModel : CommonViewModel
    {
        private bool _submitEnabled;

        private string _smsVerifyCode;
        /// <summary>
        /// Token returned for the code sent to the new number; sent under "Token" on submit.
        /// </summary>
        private string _smsTokenNew;
        /// <summary>
        /// Token returned for the code sent to the old number; sent under "SmsToken2" on submit.
        /// </summary>
        private string _smsToken;
        private bool _smsEnabled;

        public string BankChannel
        {
            get { return _bankChannel; }
            set
            {
                _bankChannel = value;
                // The display name is recomputed on every set, so BankChannelName follows the
                // selected channel without a separate update.
                BankChannelName = _bankChannel.ParseName<EnumBank>();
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

        public string BankAcctNo
        {
            get { return _bankAcctNo; }
            set
            {
                _bankAcctNo = value;
                RaisePropertyChanged("BankAcctNo");
            }
        }
        public string MobileTelNew
        {
            get { return _mobileTelNew; }
            set
            {
                _mobileTelNew = value;
                RaisePropertyChanged("MobileTelNew");
            }
        }
        public string SmsVerifyCodeNew
        {
            get { return _smsVerifyCodeNew; }
            set
            {
                _smsVerifyCodeNew = value;
                RaisePropertyChanged("SmsVerifyCodeNew");
            }
        }
        public bool SmsNewEnabled
        {
            get { return _smsNewEnabled; }
            set
            {
                _smsNewEnabled = value;
                RaisePropertyChanged("SmsNewEnabled");
            }
        }
        public string MobileTel
        {
            get { return _mobileTel; }
            set
            {
                _mobileTel = value;
                RaisePropertyChanged("MobileTel");
            }
        }
        public bool ShowOldMobile
        {
            get { return _showOldMobile; }
            set
            {
                _showOldMobile = value;
                RaisePropertyChanged("ShowOldMobile");
            }
        }



        private string _bankChannel;
        private string _bankChannelName;
        private string _bankAcctNo;
        private string _mobileTel;
        private string _mobileTelNew;
        private string _smsVerifyCodeNew;
        private bool _smsNewEnabled;
        private bool _showOldMobile;

        public string SmsVerifyCode
        {
            get { return _smsVerifyCode; }
            set
            {
                _smsVerifyCode = value;
                RaisePropertyChanged("SmsVerifyCode");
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

        /// <summary>
        /// All three buttons start enabled; each is disabled only while its own request is
        /// outstanding.
        /// </summary>
        public ModifyCustomerInfoViewModel()
        {
            SubmitEnabled = true;
            SmsEnabled = true;
            SmsNewEnabled = true;
        }



        /// <summary>
        /// Each read builds a new RelayCommand with no CanExecute, so the Enabled flags, not the
        /// commands, gate the buttons.
        /// </summary>
        public ICommand OnSubmit
        {
            get { return new RelayCommand(OnSubmitSlot); }
        }
        public ICommand GetSmsCodeNew
        {
            get { return new RelayCommand(GetSmsCodeNewSlot); }
        }
        public ICommand GetSmsCode
        {
            get { return new RelayCommand(GetSmsCodeSlot); }
        }

        /// <summary>
        /// Handles the reply to either SMS request; which stored token to fill is chosen from the
        /// control token echoed back in the dataset.
        /// </summary>
        public override void ResSmsSend(WfDataSet dataset)
        {
            
            base.ResSmsSend(dataset);
            if (dataset.ReturnCode == 0)
            {

                if (null != dataset.Token)
                {
                    // "SmsSendNew" and "SmsSend" are the strings passed by GetSmsCodeNewSlot and
                    // GetSmsCodeSlot; any other control token stores nothing but still reports
                    // success.
                    if (dataset.Token.CtrlToken.Equals("SmsSendNew"))
                    {
                        // The token is read from the first value row of the reply.
                        _smsTokenNew = CommonUtil.GetValue(dataset.Value[0], "Token");
                    }
                    else if (dataset.Token.CtrlToken.Equals("SmsSend"))
                    {
                        _smsToken = CommonUtil.GetValue(dataset.Value[0], "Token");
                    }
                }

                OnProcessInfo?.Invoke("短信发送成功！");
            }
            else
            {
                OnProcessError?.Invoke(dataset.ErrorInfo);
            }

            // Both flags are reset whatever request this reply belongs to and whether or not it
            // succeeded, so a failed send can be retried.
            SmsEnabled = true;
            SmsNewEnabled = true;
        }

        public override void ResChangeCustomerInfo(WfDataSet dataset)
        {
            base.ResClientCashIn(dataset);
            // A zero return code finishes the process; anything else surfaces the server's error
            // text.
            if (dataset.ReturnCode == 0)
            {
                OnProcessFinish?.Invoke();
            }
            else
            {
                OnProcessError?.Invoke(dataset.ErrorInfo);
            }
            // Re-enabled on both outcomes, so the user can resubmit after an error.
            SubmitEnabled = true;
        }

        private void OnSubmitSlot()
        {
            // Only the bank channel and account number are required here; phone numbers, codes and
            // tokens may be empty or null when the request goes out.
            if (string.IsNullOrEmpty(BankChannel))
            {
                OnProcessError?.Invoke("银行不能为空");
                return;
            }
            if (string.IsNullOrEmpty(BankAcctNo))
            {
                OnProcessError?.Invoke("银行账号不能为空");
                return;
            }

            // The new number's data uses the plain keys (MobileTel, Token, SmsVerifyCode), while
            // the old number's token and code go under the "2" suffixed keys.
            Dictionary<string, object> dict = new Dictionary<string, object>
                {
                    {"BankChannel", this.BankChannel},
                    {"BankAcctNo", this.BankAcctNo},
                    {"MobileTel", this.MobileTelNew},
                    {"Token", _smsTokenNew},
                    {"SmsVerifyCode", this.SmsVerifyCodeNew},

                    {"SmsToken2",_smsToken},
                    {"SmsVerifyCode2",this.SmsVerifyCode}

                };

            CoreComm.Instance().ReqChangeCustomerInfo(dict, "");
            // Stays disabled until ResChangeCustomerInfo handles the reply.
            SubmitEnabled = false;
        }

        /// <summary>
        /// Requests a code for the new number, tagging the request "SmsSendNew" so ResSmsSend
        /// stores its token in _smsTokenNew.
        /// </summary>
        private void GetSmsCodeNewSlot()
        {
            if (string.IsNullOrEmpty(BankChannel))
            {
                OnProcessError?.Invoke("银行不能为空");
                return;
            }
            if (string.IsNullOrEmpty(MobileTelNew))
            {
                OnProcessError?.Invoke("请输入新手机号");
                return;
            }

            //发送短信
            CoreComm.Instance().ReqSmsSend(BankChannel,
                                           EnumElrabexBankBizType.ChangeAccountOrCustomerInfo.GetValue(), MobileTelNew, "", "SmsSendNew");

            // Set after the request is sent; ResSmsSend turns it back on when any SMS reply
            // arrives.
            SmsNewEnabled = false;
        }

        /// <summary>
        /// Same flow as GetSmsCodeNewSlot but for the old number, tagged "SmsSend" so its token
        /// lands in _smsToken.
        /// </summary>
        private void GetSmsCodeSlot()
        {
            if (string.IsNullOrEmpty(BankChannel))
            {
                OnProcessError?.Invoke("银行不能为空");
                return;
            }
            if (string.IsNullOrEmpty(MobileTel))
            {
                OnProcessError?.Invoke("老手机号不能为空");
                return;
            }
            //发送短信
            CoreComm.Instance().ReqSmsSend(BankChannel,
                                           EnumElrabexBankBizType.ChangeAccountOrCustomerInfo.GetValue(), MobileTel, "", "SmsSend");

            // Set after the request is sent; ResSmsSend turns it back on when any SMS reply
            // arrives.
            SmsEnabled = false;
        }
    }
}
