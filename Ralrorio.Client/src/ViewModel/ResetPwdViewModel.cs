/*
 * Collects a client's identity details, password type, new password, mobile number and SMS
 * verification code, and sends a password reset. GetSmsCode requests a code for MobileTel, and
 * ResSendSms keeps the token from that reply so OnSubmit can send it along with the form.
 * SmsEnabled and SubmitEnabled are turned off when their request goes out and back on when its
 * reply arrives, whether it succeeded or not. Outcomes reach the view only through
 * OnProcessFinish, OnProcessInfo and OnProcessError.
 */
using System.Windows.Input;

using GalaSoft.MvvmLight.Command;

using Ralrorio.Base.Common;
using Ralrorio.Base.Util;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Ralrorio.Client.ViewModel.Base;
using Ralrorio.Client.Core;

namespace Ralrorio.Client.ViewModel
{
    /// <summary>
    /// reset password view model
    /// </summary>
    public class ResetPwdViewModel : CommonViewModel
    {
        #region Members

        private string _clientId;
        /// <summary>
        /// Selected item from IdKinds; only its Value is sent.
        /// </summary>
        private NameValuePair _idKind;
        private string _idNo;
        /// <summary>
        /// Selected item from PasswordTypes; only its Value is sent.
        /// </summary>
        private NameValuePair _passwordType;
        /// <summary>
        /// Written by ResSendSms from the SMS reply and sent with the reset request; OnSubmit does
        /// not require it, so it is null if no code was requested in this session.
        /// </summary>
        private string _smsToken;
        private string _smsVerifyCode;
        private string _newPassword;
        private string _newPasswordAgain;
        /// <summary>
        /// Turned off by OnSubmit and back on by ResResetPwd, so the submit button stays off while
        /// a reset reply is pending.
        /// </summary>
        private bool _submitEnabled;
        /// <summary>
        /// Turned off by GetSmsCode and back on by ResSendSms, so the send-code button stays off
        /// until the SMS reply arrives.
        /// </summary>
        private bool _smsEnabled;
        private string _mobileTel;

        #endregion

        #region Property

        /// <summary>
        /// client id
        /// </summary>
        public string ClientId
        {
            get { return _clientId; }
            set
            {
                _clientId = value;
                RaisePropertyChanged("ClientId");
            }
        }

        /// <summary>
        /// id kind
        /// </summary>
        public NameValuePair IdKind
        {
            get { return _idKind; }
            set
            {
                _idKind = value;
                RaisePropertyChanged("IdKind");
            }
        }

        /// <summary>
        /// id no
        /// </summary>
        public string IdNo
        {
            get { return _idNo; }
            set
            {
                _idNo = value;
                RaisePropertyChanged("IdNo");
            }
        }

        /// <summary>
        /// password type
        /// </summary>
        public NameValuePair PasswordType
        {
            get { return _passwordType; }
            set
            {
                _passwordType = value;
                RaisePropertyChanged("PasswordType");
            }
        }

        /// <summary>
        /// mobile tel
        /// </summary>
        public string MobileTel
        {
            get { return _mobileTel; }
            set
            {
                _mobileTel = value;
                RaisePropertyChanged("MobileTel");
            }
        }

        /// <summary>
        /// sms token
        /// </summary>
        public string SmsToken
        {
            get { return _smsToken; }
            set
            {
                _smsToken = value;
                RaisePropertyChanged("SmsToken");
            }
        }

        /// <summary>
        /// sms verify code
        /// </summary>
        public string SmsVerifyCode
        {
            get { return _smsVerifyCode; }
            set
            {
                _smsVerifyCode = value;
                RaisePropertyChanged("SmsVerifyCode");
            }
        }

        /// <summary>
        /// new password
        /// </summary>
        public string NewPassword
        {
            get { return _newPassword; }
            set
            {
                _newPassword = value;
                RaisePropertyChanged("NewPassword");
            }
        }

        /// <summary>
        /// new password again
        /// </summary>
        public string NewPasswordAgain
        {
            get { return _newPasswordAgain; }
            set
            {
                _newPasswordAgain = value;
                RaisePropertyChanged("NewPasswordAgain");
            }
        }

        /// <summary>
        /// password type collection
        /// </summary>
        public ObservableCollection<NameValuePair> PasswordTypes { get; set; }

        /// <summary>
        /// id kind collection
        /// </summary>
        public ObservableCollection<NameValuePair> IdKinds { get; set; }

        /// <summary>
        /// submit enabled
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
        /// sms send enabled
        /// </summary>
        public bool SmsEnabled
        {
            get { return _smsEnabled; }
            set
            {
                _smsEnabled = value;
                RaisePropertyChanged("SmsEnabled");
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// constructor
        /// </summary>
        public ResetPwdViewModel()
        {
            SubmitEnabled = true;
            SmsEnabled = true;
            // Fixed choice lists built once per view model; the Value strings are the codes the
            // request carries, the Name strings are what the view shows.
            PasswordTypes = new ObservableCollection<NameValuePair>
            {
                new NameValuePair{ Name = "资金密码", Value = "0"},
                new NameValuePair{ Name = "交易密码", Value = "1"}
            };
            IdKinds = new ObservableCollection<NameValuePair>()
            {
                new NameValuePair{ Name = "身份证", Value = "0"},
                new NameValuePair{ Name = "组织机构代码证", Value = "1"},
                new NameValuePair{ Name = "营业执照", Value = "2"},
            };
        }
        #endregion

        #region Action
        public ICommand OnSubmit
        {
            get
            {
                return new RelayCommand(() =>
                {
                    // Eight inputs are checked in this order; the first empty or unselected one
                    // raises a single error and ends the command without sending anything.
                    if (string.IsNullOrEmpty(ClientId))
                    {
                        OnProcessError?.Invoke(new string[] { "未输入客户号" });
                        return;
                    }

                    if (IdKind == null)
                    {
                        OnProcessError?.Invoke(new string[] { "未选择证件类型" });
                        return;
                    }
                    if (string.IsNullOrEmpty(IdNo))
                    {
                        OnProcessError?.Invoke(new string[] { "未输入证件号码" });
                        return;
                    }
                    if (PasswordType == null)
                    {
                        OnProcessError?.Invoke(new string[] { "未选择密码类型" });
                        return;
                    }
                    if (string.IsNullOrEmpty(NewPassword))
                    {
                        OnProcessError?.Invoke(new string[] { "未输入新密码" });
                        return;
                    }
                    if (string.IsNullOrEmpty(NewPasswordAgain))
                    {
                        OnProcessError?.Invoke(new string[] { "未输入确认密码" });
                        return;
                    }
                    if (string.IsNullOrEmpty(MobileTel))
                    {
                        OnProcessError?.Invoke(new string[] { "未输入手机号码" });
                        return;
                    }
                    if (string.IsNullOrEmpty(SmsVerifyCode))
                    {
                        OnProcessError?.Invoke(new string[] { "未输入验证码" });
                        return;
                    }

                    // Request fields keyed by TagName constants; the two selections contribute
                    // only their Value codes, and SmsToken goes in as it stands, possibly null.
                    Dictionary<string, object> dictionary = new Dictionary<string, object>
                    {
                        {TagName.CLIENT_ID, ClientId},
                        {TagName.ID_KIND, IdKind.Value},
                        {TagName.ID_NO, IdNo},
                        {TagName.PWD_TYPE, PasswordType.Value},
                        {TagName.ORIG_PWD, NewPassword},
                        {TagName.NEW_PWD, NewPasswordAgain},
                        {TagName.MOBILE_TEL, MobileTel},
                        {TagName.SMS_TOKEN, SmsToken},
                        {TagName.SMS_VERIFY_CODE, SmsVerifyCode}
                    };
                    // The reply comes back through ResResetPwd.
                    CoreComm.Instance().ReqResetPwd(dictionary, "");
                    // Stays off until ResResetPwd runs.
                    SubmitEnabled = false;
                });
            }
        }

        public ICommand GetSmsCode
        {
            get
            {
                return new RelayCommand(() =>
                {
                    // Only the mobile number is required to request a code; the other form fields
                    // may still be empty.
                    if (string.IsNullOrEmpty(MobileTel))
                    {
                        OnProcessError?.Invoke(new string[] { "未输入手机号码" });
                        return;
                    }

                    // Passes the mobile number and FingerInfo.Value() with the remaining arguments
                    // fixed; the reply arrives in ResSendSms.
                    CoreComm.Instance().ReqSendSms("SMS_TYPE", MobileTel, FingerInfo.Value(), "", "", "");
                    // Stays off until ResSendSms runs.
                    SmsEnabled = false;
                });
            }
        }
        #endregion

        #region Response
        public override void ResResetPwd(WfDataSet dataset)
        {
            base.ResResetPwd(dataset);
            if (dataset.ReturnCode == 0)
            {
                OnProcessFinish?.Invoke(new string[] { });
            }
            else
            {
                OnProcessError?.Invoke(new string[] { dataset.ErrorInfo });
            }
            // Runs on success and failure alike, so after an error the user can change the form
            // and submit again.
            SubmitEnabled = true;
        }

        public override void ResSendSms(WfDataSet dataset)
        {
            base.ResSendSms(dataset);
            if (dataset.ReturnCode == 0)
            {
                // Reads the token from the first reply row only. The backing field is written
                // directly, so no SmsToken change notice is raised, but OnSubmit reads the new
                // value through the getter.
                _smsToken = CommonUtil.GetValue(dataset.Value[0], TagName.SMS_TOKEN);
                OnProcessInfo?.Invoke(new string[] { "已发送短信验证码" });
            }
            else
            {
                OnProcessError?.Invoke(new string[] { dataset.ErrorInfo });
            }
            // Runs whatever the return code, so a failed send lets the user request another code.
            SmsEnabled = true;
        }
        #endregion
    }
}
