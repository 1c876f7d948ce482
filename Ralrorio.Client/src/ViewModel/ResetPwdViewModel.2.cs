/*
 * Drives a password-reset form: it holds the entered fields, validates them, and sends the reset
 * request through CoreComm, with a separate SMS request supplying the token that the reset sends.
 * SmsClick asks for a code and disables its button. ResSendSms then stores the returned token and
 * re-enables the button. SubmitClick checks the fields in a fixed order, sends one dictionary, and
 * disables submit until ResResetPwd reports success or an error and re-enables it. Results reach
 * the view only through the OnProcessFinish, OnProcessInfo and OnProcessError callbacks, each
 * guarded against null.
 */
using System.Collections.Generic;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using Ralrorio.Base.Common;
using Ralrorio.Base.Constant;
using Ralrorio.Base.Util;
using Ralrorio.Client.Core;
using Ralrorio.Client.ViewModel.Base;
using System.Collections.ObjectModel;

namespace Ralrorio.Client.ViewModel
{
    /// <summary>
    /// 修改登录密码
    /// </summary>
    public class ResetPwdViewModel : CommonViewModel
    {
        private string _clientId;
        /// <summary>
        /// 客户代码
        /// </summary>
        public string ClientId
        {
            get { return _clientId; }
            set
            {
                _clientId = value;
                this.RaisePropertyChanged("ClientId");
            }
        }
        private NameValuePair _idKind;
        /// <summary>
        /// 证件类别
        /// </summary>
        public NameValuePair IdKind
        {
            get { return _idKind; }
            set
            {
                _idKind = value;
                this.RaisePropertyChanged("IdKind");
            }
        }
        private string _idNo;
        /// <summary>
        /// 证件号
        /// </summary>
        public string IdNo
        {
            get { return _idNo; }
            set
            {
                _idNo = value;
                this.RaisePropertyChanged("IdNo");
            }
        }
        private NameValuePair _passwordType;
        /// <summary>
        /// 密码类别
        /// </summary>
        public NameValuePair PasswordType
        {
            get { return _passwordType; }
            set
            {
                _passwordType = value;
                this.RaisePropertyChanged("PasswordType");
            }
        }
        private string _mobileTel;
        /// <summary>
        /// 手机号
        /// </summary>
        public string MobileTel
        {
            get { return _mobileTel; }
            set
            {
                _mobileTel = value;
                this.RaisePropertyChanged("MobileTel");
            }
        }
        private string _smsToken;
        /// <summary>
        /// 短信动态口令
        /// </summary>
        public string SmsToken
        {
            get { return _smsToken; }
            set
            {
                _smsToken = value;
                this.RaisePropertyChanged("SmsToken");
            }
        }
        private string _smsVerifyCode;
        /// <summary>
        /// 短信验证码
        /// </summary>
        public string SmsVerifyCode
        {
            get { return _smsVerifyCode; }
            set
            {
                _smsVerifyCode = value;
                this.RaisePropertyChanged("SmsVerifyCode");
            }
        }
        private string _newPassword;
        /// <summary>
        /// 新密码
        /// </summary>
        public string NewPassword
        {
            get { return _newPassword; }
            set
            {
                _newPassword = value;
                this.RaisePropertyChanged("NewPassword");
            }
        }
        private string _newPasswordAgain;
        /// <summary>
        /// 核实新密码
        /// </summary>
        public string NewPasswordAgain
        {
            get { return _newPasswordAgain; }
            set
            {
                _newPasswordAgain = value;
                this.RaisePropertyChanged("NewPasswordAgain");
            }
        }
        private ObservableCollection<NameValuePair> _passwordTypes;
        /// <summary>
        /// 密码类型，下拉框数据源
        /// </summary>
        public ObservableCollection<NameValuePair> PasswordTypes
        {
            get { return _passwordTypes; }
            set { _passwordTypes = value; }
        }
        private ObservableCollection<NameValuePair> _idKinds;
        /// <summary>
        /// 证件类型，下拉框数据源
        /// </summary>
        public ObservableCollection<NameValuePair> IdKinds
        {
            get { return _idKinds; }
            set { _idKinds = value; }
        }

        /// <summary>
        /// Cleared by SubmitClick once a request is sent and restored by ResResetPwd, so only one
        /// reset request is normally in flight.
        /// </summary>
        private bool _submitEnabled;
        /// <summary>
        /// 确认按钮是否可用
        /// </summary>
        public bool SubmitEnabled
        {
            get { return _submitEnabled; }
            set
            {
                _submitEnabled = value;
                this.RaisePropertyChanged("SubmitEnabled");
            }
        }
        /// <summary>
        /// Follows the same pattern as SubmitEnabled: SmsClick clears it and ResSendSms restores
        /// it.
        /// </summary>
        private bool _smsEnabled;
        /// <summary>
        /// 验证码按钮是否可用
        /// </summary>
        public bool SmsEnabled
        {
            get { return _smsEnabled; }
            set
            {
                _smsEnabled = value;
                this.RaisePropertyChanged("SmsEnabled");
            }
        }

        /// <summary>
        /// 默认构造函数
        /// </summary>
        public ResetPwdViewModel()
        {
            // Both buttons start enabled; each is only disabled after its own request has actually
            // been sent.
            SubmitEnabled = true;
            SmsEnabled = true;
            // The setters of PasswordTypes and IdKinds raise no change notification, so both lists
            // are filled here before any view reads them. Later edits must change the collections
            // in place rather than replace them.
            PasswordTypes = new ObservableCollection<NameValuePair>()
                {
                    new NameValuePair {Name = "交易密码", Value = "2"},
                    new NameValuePair {Name = "通讯密码", Value = "3"}
                };
            IdKinds = new ObservableCollection<NameValuePair>()
                {
                    new NameValuePair {Name = "身份证号", Value = "02"},
                    new NameValuePair {Name = "统一社会信用代码", Value = "13"},
                    new NameValuePair {Name = "有效企业注册号", Value = "11"}
                };
        }

        public ICommand OnSubmit
        {
            // A new RelayCommand is built on every read, and none has a can-execute predicate, so
            // the command never disables itself; only the SubmitEnabled flag reflects the pending
            // state.
            get { return new RelayCommand(SubmitClick); }
        }

        /// <summary>
        /// 验证码 发送动态口令事件
        /// </summary>
        public ICommand GetSmsCode
        {
            get { return new RelayCommand(SmsClick); }
        }

        /// <summary>
        /// 返回修改登录密码
        /// </summary>
        public override void ResResetPwd(WfDataSet dataset)
        {
            // The base handler runs first, before this class reports the outcome.
            base.ResResetPwd(dataset);
            if (dataset.ReturnCode == 0)
            {
                if (OnProcessFinish != null)
                {
                    // Success is signalled with an empty message array. Only a failure carries
                    // text, taken from ErrorInfo.
                    OnProcessFinish(new string[0]);
                }
            }
            else
            {
                if (OnProcessError != null)
                {
                    OnProcessError(new[] { dataset.ErrorInfo });
                }
            }
            // Re-enabled on both success and failure so the user can submit again after an error.
            SubmitEnabled = true;
        }

        /// <summary>
        /// 返回发送短信
        /// </summary>
        public override void ResSendSms(WfDataSet dataset)
        {
            base.ResSendSms(dataset);
            if (dataset.ReturnCode == 0)
            {
                // The token is taken from the first returned row only. It is written to the field
                // rather than through SmsToken, so no PropertyChanged is raised for it.
                // SubmitClick later reads this same field.
                _smsToken = CommonUtil.GetValue(dataset.Value[0], "SmsToken");
                if (OnProcessInfo != null)
                {
                    OnProcessInfo(new[] { "动态口令发送成功" });
                }
            }
            else
            {
                if (OnProcessError != null)
                {
                    OnProcessError(new[] { dataset.ErrorInfo });
                }
            }
            // Re-enabled whatever the result, so a failed send can be retried.
            SmsEnabled = true;
        }

        /// <summary>
        /// 提交事件
        /// </summary>
        private void SubmitClick()
        {
            // The checks run in a fixed order and stop at the first failure, so only one message
            // is shown per click. For example, if both ClientId and MobileTel are empty, only the
            // client-code message appears.
            if (string.IsNullOrEmpty(ClientId))
            {
                if (OnProcessError != null)
                {
                    OnProcessError(new[] { "客户代码不能为空" });
                }
                return;
            }
            if (IdKind == null)
            {
                if (OnProcessError != null)
                {
                    OnProcessError(new[] { "证件类型不能为空" });
                }
                return;
            }
            if (string.IsNullOrEmpty(IdNo))
            {
                if (OnProcessError != null)
                {
                    OnProcessError(new[] { "证件号码不能为空" });
                }
                return;
            }
            if (PasswordType == null)
            {
                if (OnProcessError != null)
                {
                    OnProcessError(new[] { "密码类型不能为空" });
                }
                return;
            }
            if (string.IsNullOrEmpty(NewPassword))
            {
                if (OnProcessError != null)
                {
                    OnProcessError(new[] { "修改的密码不能为空" });
                }
                return;
            }
            if (string.IsNullOrEmpty(NewPasswordAgain))
            {
                if (OnProcessError != null)
                {
                    OnProcessError(new[] { "确认的密码不能为空" });
                }
                return;
            }
            if (string.IsNullOrEmpty(MobileTel))
            {
                if (OnProcessError != null)
                {
                    OnProcessError(new[] { "手机号不能为空" });
                }
                return;
            }
            if (string.IsNullOrEmpty(SmsVerifyCode))
            {
                if (OnProcessError != null)
                {
                    OnProcessError(new[] { "短信验证码不能为空" });
                }
                return;
            }
            // The two combo selections are sent as their Value codes, not their display names. The
            // token comes from the last successful ResSendSms, or stays null if no code was
            // requested and nothing set SmsToken.
            var dictionary = new Dictionary<string, object>
			{
				{"ClientId", ClientId},
				{"IdKind", IdKind.Value},
				{"IdNo", IdNo},
				{"PasswordType", PasswordType.Value},
				{"NewPassword", NewPassword},
				{"NewPasswordAgain", NewPasswordAgain},
                {"MobileTel", MobileTel},
				{"SmsToken", _smsToken},
				{"SmsVerifyCode", SmsVerifyCode}
			};
            CoreComm.Instance().ReqResetPwd(dictionary, "");
            // Disabled only after the request has gone out, so a failed validation leaves the
            // button usable.
            SubmitEnabled = false;
        }

        /// <summary>
        /// 验证码 发送动态口令事件
        /// </summary>
        private void SmsClick()
        {
            // Only the phone number is required to request a code. The other form fields are not
            // checked until submit.
            if (string.IsNullOrEmpty(MobileTel))
            {
                if (OnProcessError != null)
                {
                    OnProcessError(new[] { "手机号不能为空" });
                }
                return;
            }
            CoreComm.Instance().ReqSendSms("2", MobileTel, FingerInfo.Value(), "", "", "");
            // Stays disabled until ResSendSms arrives, which prevents repeated SMS requests while
            // one is pending.
            SmsEnabled = false;
        }
    }
}
