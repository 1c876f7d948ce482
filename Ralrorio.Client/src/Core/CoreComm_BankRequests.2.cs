/*
 * Builds bank-card and bank-lookup requests: each public method packs its arguments into a
 * string-keyed dictionary and passes it to SendTradeRequest, together with a fixed four-digit
 * trade code and the optional senderId. No key is a literal string; each comes from
 * Util.ConvertField with a numeric index. The same kind of argument keeps the same index in every
 * method here: bank channel is 167, bank code is 15 and account number is 88. All methods return
 * void, so callers get no result directly from these calls. The static constructor creates the
 * Locked object once for the whole type.
 */
using Ralrorio.Base.API;
using Ralrorio.Base.Comm.ServiceProxy;
using Ralrorio.Base.Common;
using Ralrorio.Base.Config;
using Ralrorio.Base.Core;
using Ralrorio.Base.Utility;
using MahApps.Metro.Controls.Dialogs;
using System.Collections.Generic;
using System.Windows;

namespace Ralrorio.Client.Core
{
    public partial class CoreComm : AbstractComm
    {
        /// <summary>
        /// 绑定银行卡
        /// </summary>
        /// <param name="bankChannel">银行通道</param>
        /// <param name="bankCode">银行代码</param>
        /// <param name="mobileTel">手机号码</param>
        /// <param name="bankAcctNo">银行账号</param>
        /// <param name="realName">真实姓名</param>
        /// <param name="smsToken">短信验证码令牌</param>
        /// <param name="smsVerifyCode">短信验证码</param>
        /// <param name="bankPayNo">联行号</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ReqSignBank(string bankChannel, string bankCode, string mobileTel, string bankAcctNo, string realName, string smsToken, string smsVerifyCode, string bankPayNo, string senderId = "")
        {
            // The collection initializer calls Add for each pair, so if two indices ever produced
            // the same key, construction would throw ArgumentException before anything is sent.
            // Values are stored as given, so null or empty arguments go out unchanged. This is the
            // fullest binding map: channel, bank, phone, account, real name, the SMS token and
            // code, and the interbank number under 114.
            Dictionary<string, object> map = new Dictionary<string, object>
				{
					{
						Util.ConvertField(167),
						bankChannel
					},
					{
						Util.ConvertField(15),
						bankCode
					},
					{
						Util.ConvertField(41),
						mobileTel
					},
					{
						Util.ConvertField(88),
						bankAcctNo
					},
					{
						Util.ConvertField(90),
						realName
					},
					{
						Util.ConvertField(102),
						smsToken
					},
					{
						Util.ConvertField(105),
						smsVerifyCode
					},
					{
						Util.ConvertField(114),
						bankPayNo
					}
				};
            // senderId defaults to the empty string and is forwarded as is. Code "7052" is what
            // separates this send from ReqChangeBankAcctNo, whose map holds the same keys except
            // the real-name entry under 90.
            this.SendTradeRequest(map, "7052", senderId);
        }
        /// <summary>
        /// 解绑银行卡
        /// </summary>
        /// <param name="bankChannel">银行通道</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ReqUnSignBank(string bankChannel, string senderId = "")
        {
            // Unbinding carries only the channel, so the map has a single entry under the shared
            // index 167.
            Dictionary<string, object> map = new Dictionary<string, object>
				{
					{
						Util.ConvertField(167),
						bankChannel
					}
				};
            // This map has the same single-key shape as those in ReqBankProvList and
            // ReqUnSignBankCeb; only the codes "7064", "7120" and "7200" set the three apart.
            this.SendTradeRequest(map, "7064", senderId);
        }
        /// <summary>
        /// 变更银行卡
        /// </summary>
        /// <param name="bankChannel">银行通道</param>
        /// <param name="bankCode">银行代码</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ReqModifyBankChannel(string bankAcctName, string moneyType, string bankAcctType, string bankChannel, string bankCode, string bankAcctNo, string senderId = "")
        {
            // Five entries go into the map. moneyType and bankAcctType use indices 139 and 169,
            // which appear nowhere else in these methods.
            Dictionary<string, object> map = new Dictionary<string, object>
				{
					{
						Util.ConvertField(139),
						moneyType
					},
					{
						Util.ConvertField(169),
						bankAcctType
					},
					{
						Util.ConvertField(167),
						bankChannel
					},
					{
						Util.ConvertField(15),
						bankCode
					},
					{
						Util.ConvertField(88),
						bankAcctNo
					}
				};
            // Sent under code "7072". Unlike ReqChangeBankAcctNo, this map has no phone or SMS
            // fields.
            this.SendTradeRequest(map, "7072", senderId);
        }
        /// <summary>
        /// 变更银行账号
        /// </summary>
        /// <param name="bankChannel">银行通道</param>
        /// <param name="bankCode">银行代码</param>
        /// <param name="bankAcctNo">银行账号</param>
        /// <param name="mobileTel">手机号</param>
        /// <param name="smsToken">短信验证码令牌</param>
        /// <param name="smsVerifyCode">短信验证码</param>
        /// <param name="bankPayNo">银行联行号</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ReqChangeBankAcctNo(string bankChannel, string bankCode, string bankAcctNo, string mobileTel, string smsToken, string smsVerifyCode, string bankPayNo, string senderId = "")
        {
            // Holds the keys of ReqSignBank minus real name (90). The phone, SMS token and SMS
            // code under 41, 102 and 105 are the entries that ReqChangeBankAcctNoCeb leaves out.
            Dictionary<string, object> map = new Dictionary<string, object>
				{
					{
						Util.ConvertField(167),
						bankChannel
					},
					{
						Util.ConvertField(15),
						bankCode
					},
					{
						Util.ConvertField(88),
						bankAcctNo
					},
					{
						Util.ConvertField(41),
						mobileTel
					},
					{
						Util.ConvertField(102),
						smsToken
					},
					{
						Util.ConvertField(105),
						smsVerifyCode
					},
					{
						Util.ConvertField(114),
						bankPayNo
					}
				};
            // Code "7088" marks this as the account-number change rather than a new binding.
            this.SendTradeRequest(map, "7088", senderId);
        }
        /// <summary>
        /// 变更投资者信息
        /// </summary>
        /// <param name="map">字典</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ReqChangeCustomerInfo(Dictionary<string, object> map, string senderId = "")
        {
            // The caller's dictionary is passed straight through, with no keys added and no
            // checks, so every required field name and value is entirely the caller's
            // responsibility; the same object reference reaches SendTradeRequest.
            this.SendTradeRequest(map, "7104", senderId);
        }
        /// <summary>
        /// 查询银行省份列表
        /// </summary>
        /// <param name="bankChannel">银行通道</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ReqBankProvList(string bankChannel, string senderId = "")
        {
            // Province lookup is the first step of a narrowing chain. ReqBankCityList adds the
            // province under 47, and ReqBankBranchList adds the city under 48 and the bank name
            // under 98 on top of that.
            Dictionary<string, object> map = new Dictionary<string, object>
				{
					{
						Util.ConvertField(167),
						bankChannel
					}
				};
            // Code "7120"; only the channel entry varies between calls.
            this.SendTradeRequest(map, "7120", senderId);
        }
        /// <summary>
        /// 查询银行城市列表
        /// </summary>
        /// <param name="bankChannel">银行通道</param>
        /// <param name="bankProv">银行省份</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ReqBankCityList(string bankChannel, string bankProv, string senderId = "")
        {
            // bankProv goes under 47, the same index ReqBankBranchList uses for province, so a
            // province value can be reused unchanged between the two queries.
            Dictionary<string, object> map = new Dictionary<string, object>
				{
					{
						Util.ConvertField(167),
						bankChannel
					},
					{
						Util.ConvertField(47),
						bankProv
					}
				};
            // Code "7136".
            this.SendTradeRequest(map, "7136", senderId);
        }
        /// <summary>
        /// 查询银行网点列表
        /// </summary>
        /// <param name="bankChannel">银行通道</param>
        /// <param name="bankProv">银行省份</param>
        /// <param name="bankCity">银行城市</param>
        /// <param name="bankName">银行名称</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ReqBankBranchList(string bankChannel, string bankProv, string bankCity, string bankName, string senderId = "")
        {
            // Four keys are always present; an empty bankName is still sent as an entry with an
            // empty value rather than being left out.
            Dictionary<string, object> map = new Dictionary<string, object>
				{
					{
						Util.ConvertField(167),
						bankChannel
					},
					{
						Util.ConvertField(47),
						bankProv
					},
					{
						Util.ConvertField(48),
						bankCity
					},
					{
						Util.ConvertField(98),
						bankName
					}
				};
            // Code "7152".
            this.SendTradeRequest(map, "7152", senderId);
        }
        /// <summary>
        /// 查询光大银行开户行
        /// </summary>
        /// <param name="bankCode">银行代码</param>
        /// <param name="searchKey">查询条件</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ReqQueryBankBranchCeb(string bankCode = "", string searchKey = "", string senderId = "")
        {
            // Both parameters default to empty, so a call with no arguments still sends two keys,
            // 15 and 149, with empty values. Unlike the other Ceb methods, no bank channel is
            // included.
            Dictionary<string, object> map = new Dictionary<string, object>
				{
					{
						Util.ConvertField(15),
						bankCode
					},
					{
						Util.ConvertField(149),
						searchKey
					}
				};
            // Code "7232".
            this.SendTradeRequest(map, "7232", senderId);
        }
        /// <summary>
        /// 签约光大银行卡
        /// </summary>
        /// <param name="bankChannel">签约银行通道</param>
        /// <param name="bankCode">银行代码</param>
        /// <param name="bankAcctNo">银行账号</param>
        /// <param name="bankPayNo">联行号</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ReqSignBankCeb(string bankChannel, string bankCode, string bankAcctNo, string bankPayNo, string senderId = "")
        {
            // Ceb signing carries only the channel, bank, account and interbank number, with no
            // phone or SMS fields.
            Dictionary<string, object> map = new Dictionary<string, object>
				{
					{
						Util.ConvertField(167),
						bankChannel
					},
					{
						Util.ConvertField(15),
						bankCode
					},
					{
						Util.ConvertField(88),
						bankAcctNo
					},
					{
						Util.ConvertField(114),
						bankPayNo
					}
				};
            // Code "7184"; ReqChangeBankAcctNoCeb sends an identical key set under a different
            // code.
            this.SendTradeRequest(map, "7184", senderId);
        }
        /// <summary>
        /// 解绑光大银行卡
        /// </summary>
        /// <param name="bankChannel">签约银行通道</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ReqUnSignBankCeb(string bankChannel, string senderId = "")
        {
            // Holds a single entry, the channel, matching ReqUnSignBank.
            Dictionary<string, object> map = new Dictionary<string, object>
				{
					{
						Util.ConvertField(167),
						bankChannel
					}
				};
            // Code "7200"; only this code distinguishes the call from ReqUnSignBank's "7064".
            this.SendTradeRequest(map, "7200", senderId);
        }
        /// <summary>
        /// 变更光大银行卡
        /// </summary>
        /// <param name="bankChannel">银行通道</param>
        /// <param name="bankCode">银行代码</param>
        /// <param name="bankAcctNo">银行账户</param>
        /// <param name="bankPayNo">联行号</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ReqChangeBankAcctNoCeb(string bankChannel, string bankCode, string bankAcctNo, string bankPayNo, string senderId = "")
        {
            // The keys match ReqSignBankCeb exactly.
            Dictionary<string, object> map = new Dictionary<string, object>
				{
					{
						Util.ConvertField(167),
						bankChannel
					},
					{
						Util.ConvertField(15),
						bankCode
					},
					{
						Util.ConvertField(88),
						bankAcctNo
					},
					{
						Util.ConvertField(114),
						bankPayNo
					}
				};
            // Only code "7216", versus "7184", distinguishes a change from a signing.
            this.SendTradeRequest(map, "7216", senderId);
        }
        /// <summary>
        /// A static constructor runs once, before the first instance of CoreComm is created or any
        /// static member is first accessed, so Locked already holds an object by then.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static CoreComm()
        {
            // One object is created for the whole type and shared by all instances.
            CoreComm.Locked = new object();
        }
    }
}
