/*
 * Builds and sends banking and preset-order requests for the CoreComm partial class. Each public
 * method puts its arguments into a Dictionary whose keys come from CommMap applied to a fixed
 * label. It then picks the request type by passing a second label to SpCommMap, and hands the
 * body, that type and the optional senderId to SendTradeRequest. The methods keep no state between
 * calls and return nothing. The only state set here is the static Locked object, created once in
 * the static constructor. The requests cover SMS sending, bank signing, unsigning and changes,
 * customer bank and info edits, province, city and branch lookups, the Ceb variants and preset
 * orders.
 */
using Ralrorio.Base.API;
using Ralrorio.Base.Common;
using Ralrorio.Base.Core;
using System.Collections.Generic;
using System.Windows;

namespace Ralrorio.Client.Core
{
    public partial class CoreComm : AbstractComm
    {
        /// <summary>
        /// NoInlining stops the JIT from inlining the marked method, so each one keeps its own
        /// stack frame. Every method in this file carries the same attribute.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static CoreComm()
        {
            // The static constructor runs once per type, before the type is first used, so every
            // CoreComm instance shares this one object.
            Locked = new object();
        }

        /// <summary>
        /// occurBalance and senderId default to empty strings, so a caller that omits the amount
        /// still sends the amount key with an empty value rather than leaving the key out.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ReqSmsSend(string bankChannel, string elrabexBizType, string mobileTel, string occurBalance = "", string senderId = "")
        {
            // Body keys are never written literally; each goes through CommMap, so every request
            // here depends on that mapping for its field names.
            Dictionary<string, object> body = new Dictionary<string, object>
            {
                { CommMap("银行通道"), bankChannel },
                { CommMap("出入金类型"), elrabexBizType },
                { CommMap("手机号"), mobileTel },
                { CommMap("发生金额"), occurBalance }
            };
            // SpCommMap turns the label into the request type, and senderId is passed through
            // unchanged, as in every method below.
            SendTradeRequest(body, SpCommMap("短信发送"), senderId);
        }

        /// <summary>
        /// The smsToken and smsVerifyCode parameters go under the same SMS labels used again by
        /// ReqChangeBankAcctNo.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ReqSignBank(string bankChannel, string bankCode, string mobileTel, string bankAcctNo, string realName,
            string smsToken, string smsVerifyCode, string bankPayNo, string senderId = "")
        {
            // Eight fields are sent, each under the CommMap key for its label. The values are
            // passed as given, with no check for null or empty.
            Dictionary<string, object> body = new Dictionary<string, object>
            {
                { CommMap("银行通道"), bankChannel },
                { CommMap("银行代码"), bankCode },
                { CommMap("手机号"), mobileTel },
                { CommMap("银行帐号"), bankAcctNo },
                { CommMap("姓名"), realName },
                { CommMap("短信令牌"), smsToken },
                { CommMap("短信验证码"), smsVerifyCode },
                { CommMap("银行账号密码"), bankPayNo }
            };
            SendTradeRequest(body, SpCommMap("银行签约"), senderId);
        }

        /// <summary>
        /// Unsigning sends only the channel; no account or verification fields go with it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ReqUnSignBank(string bankChannel, string senderId = "")
        {
            Dictionary<string, object> body = new Dictionary<string, object>
            {
                { CommMap("银行通道"), bankChannel }
            };
            SendTradeRequest(body, SpCommMap("解除签约"), senderId);
        }

        /// <summary>
        /// Five of the six leading arguments go into the body; bankAcctName is not among them.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ReqModifyBankChannel(string bankAcctName, string moneyType, string bankAcctType, string bankChannel, string bankCode, string bankAcctNo, string senderId = "")
        {
            // The field set here is a subset of the one in ReqModifyBankChannelEx, and both send
            // the same request type.
            Dictionary<string, object> body = new Dictionary<string, object>
            {
                { CommMap("币种"), moneyType },
                { CommMap("账户类型"), bankAcctType },
                { CommMap("银行通道"), bankChannel },
                { CommMap("银行代码"), bankCode },
                { CommMap("银行帐号"), bankAcctNo }
            };
            SendTradeRequest(body, SpCommMap("修改客户银行"), senderId);
        }

        /// <summary>
        /// This is the extended form of ReqModifyBankChannel. It adds branch, province code, city
        /// code and the pay field to the same request type.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ReqModifyBankChannelEx(string bankAcctName, string moneyType, string bankAcctType, string bankChannel, string bankCode, string bankAcctNo, string bankBranch, string bankProvCode, string bankCityCode, string bankPayNo, string senderId = "")
        {
            // The province and city codes use the same labels that ReqBankCityList and
            // ReqBankBranchList send, so codes of that kind fit here.
            Dictionary<string, object> body = new Dictionary<string, object>
            {
                { CommMap("币种"), moneyType },
                { CommMap("账户类型"), bankAcctType },
                { CommMap("银行通道"), bankChannel },
                { CommMap("银行代码"), bankCode },
                { CommMap("银行帐号"), bankAcctNo },
                { CommMap("银行支行"), bankBranch },
                { CommMap("银行省代码"), bankProvCode },
                { CommMap("银行市代码"), bankCityCode },
                { CommMap("银行账号密码"), bankPayNo }
            };
            SendTradeRequest(body, SpCommMap("修改客户银行"), senderId);
        }

        /// <summary>
        /// This sends the same fields as ReqSignBank except realName, under a different request
        /// type.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ReqChangeBankAcctNo(string bankChannel, string bankCode, string bankAcctNo, string mobileTel,
            string smsToken, string smsVerifyCode, string bankPayNo, string senderId = "")
        {
            Dictionary<string, object> body = new Dictionary<string, object>
            {
                { CommMap("银行通道"), bankChannel },
                { CommMap("银行代码"), bankCode },
                { CommMap("银行帐号"), bankAcctNo },
                { CommMap("手机号"), mobileTel },
                { CommMap("短信令牌"), smsToken },
                { CommMap("短信验证码"), smsVerifyCode },
                { CommMap("银行账号密码"), bankPayNo }
            };
            SendTradeRequest(body, SpCommMap("银行签约变更"), senderId);
        }

        /// <summary>
        /// Unlike every other method here, the caller's dictionary goes straight to
        /// SendTradeRequest. Its keys are not passed through CommMap, so they must already be in
        /// final form.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ReqChangeCustomerInfo(Dictionary<string, object> map, string senderId = "")
        {
            // The map reference is handed on as-is, so this method adds no keys and checks none.
            SendTradeRequest(map, SpCommMap("修改客户资料"), senderId);
        }
        
        /// <summary>
        /// The plain and Ex lookups build identical bodies and differ only in the request-type
        /// label passed to SpCommMap.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ReqBankProvList(string bankChannel, string senderId = "")
        {
            Dictionary<string, object> body = new Dictionary<string, object>
            {
                { CommMap("银行通道"), bankChannel }
            };
            SendTradeRequest(body, SpCommMap("查询省代码"), senderId);
        }
        
        /// <summary>
        /// Same body as ReqBankProvList, sent under the EX request type.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ReqBankProvListEx(string bankChannel, string senderId = "")
        {
            Dictionary<string, object> body = new Dictionary<string, object>
            {
                { CommMap("银行通道"), bankChannel }
            };
            SendTradeRequest(body, SpCommMap("查询省代码EX"), senderId);
        }

        /// <summary>
        /// The bankProv value goes under the province-code label, the same one
        /// ReqModifyBankChannelEx uses.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ReqBankCityList(string bankChannel, string bankProv, string senderId = "")
        {
            Dictionary<string, object> body = new Dictionary<string, object>
            {
                { CommMap("银行通道"), bankChannel },
                { CommMap("银行省代码"), bankProv }
            };
            SendTradeRequest(body, SpCommMap("查询市代码"), senderId);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ReqBankCityListEx(string bankChannel, string bankProv, string senderId = "")
        {
            Dictionary<string, object> body = new Dictionary<string, object>
            {
                { CommMap("银行通道"), bankChannel },
                { CommMap("银行省代码"), bankProv }
            };
            SendTradeRequest(body, SpCommMap("查询市代码EX"), senderId);
        }

        /// <summary>
        /// The branch lookup sends the province and city code labels together with the full bank
        /// name. It therefore needs values of the kinds the province and city lookups deal in.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ReqBankBranchList(string bankChannel, string bankProv, string bankCity, string bankName, string senderId = "")
        {
            Dictionary<string, object> body = new Dictionary<string, object>
            {
                { CommMap("银行通道"), bankChannel },
                { CommMap("银行省代码"), bankProv },
                { CommMap("银行市代码"), bankCity },
                { CommMap("银行全称"), bankName }
            };
            SendTradeRequest(body, SpCommMap("查询支行代码"), senderId);
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ReqBankBranchListEx(string bankChannel, string bankProv, string bankCity, string bankName, string senderId = "")
        {
            Dictionary<string, object> body = new Dictionary<string, object>
            {
                { CommMap("银行通道"), bankChannel },
                { CommMap("银行省代码"), bankProv },
                { CommMap("银行市代码"), bankCity },
                { CommMap("银行全称"), bankName }
            };
            SendTradeRequest(body, SpCommMap("查询支行代码EX"), senderId);
        }

        /// <summary>
        /// Every parameter defaults to an empty string, so a call with no arguments still sends
        /// both keys, each with an empty value.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ReqQueryBankBranchCeb(string bankCode = "", string searchKey = "", string senderId = "")
        {
            Dictionary<string, object> body = new Dictionary<string, object>
            {
                { CommMap("银行代码"), bankCode },
                { CommMap("查询条件"), searchKey }
            };
            SendTradeRequest(body, SpCommMap("光大查询支行代码"), senderId);
        }

        /// <summary>
        /// The Ceb signing form sends four fields: channel, bank code, account and the pay field.
        /// None of the SMS or phone fields of ReqSignBank are included.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ReqSignBankCeb(string bankChannel, string bankCode, string bankAcctNo, string bankPayNo, string senderId = "")
        {
            Dictionary<string, object> body = new Dictionary<string, object>
            {
                { CommMap("银行通道"), bankChannel },
                { CommMap("银行代码"), bankCode },
                { CommMap("银行帐号"), bankAcctNo },
                { CommMap("银行账号密码"), bankPayNo }
            };
            SendTradeRequest(body, SpCommMap("光大银行签约"), senderId);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ReqUnSignBankCeb(string bankChannel, string senderId = "")
        {
            Dictionary<string, object> body = new Dictionary<string, object>
            {
                { CommMap("银行通道"), bankChannel }
            };
            SendTradeRequest(body, SpCommMap("光大解除签约"), senderId);
        }
        
        /// <summary>
        /// This carries the same four fields as ReqSignBankCeb, sent under the Ceb change request
        /// type instead of the signing one.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ReqChangeBankAcctNoCeb(string bankChannel, string bankCode, string bankAcctNo, string bankPayNo, string senderId = "")
        {
            Dictionary<string, object> body = new Dictionary<string, object>
            {
                { CommMap("银行通道"), bankChannel },
                { CommMap("银行代码"), bankCode },
                { CommMap("银行帐号"), bankAcctNo },
                { CommMap("银行账号密码"), bankPayNo }
            };
            SendTradeRequest(body, SpCommMap("光大签约变更"), senderId);
        }

        /// <summary>
        /// Numeric arguments are sent as strings. The price uses the invariant culture, so 12.5
        /// always becomes "12.5", even where the current culture would give "12,5". The amount uses
        /// the default int ToString.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ReqEntrustPresetAdd(string stockCode, string entrustProp, string entrustBs, double entrustPrice, int entrustAmount, string senderId = "")
        {
            Dictionary<string, object> body = new Dictionary<string, object>
            {
                { CommMap("证券代码"), stockCode },
                { CommMap("委托属性"), entrustProp },
                { CommMap("买卖方向"), entrustBs },
                { CommMap("委托价格"), entrustPrice.ToString(System.Globalization.CultureInfo.InvariantCulture) },
                { CommMap("委托数量"), entrustAmount.ToString() }
            };
            SendTradeRequest(body, SpCommMap("预设报单"), senderId);
        }

        /// <summary>
        /// presetIds is passed as one string under one key, so any list of several ids must already
        /// be joined by the caller.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ReqEntrustPresetDel(string presetIds, string senderId = "")
        {
            Dictionary<string, object> body = new Dictionary<string, object>
            {
                {CommMap("预设报单号"), presetIds}
            };
            SendTradeRequest(body, SpCommMap("预设报单号删除"), senderId);
        }

        /// <summary>
        /// The query takes no filters. An empty dictionary is still built so SendTradeRequest gets
        /// a non-null body.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ReqEntrustPresetList(string senderId = "")
        {
            Dictionary<string, object> body = new Dictionary<string, object>();
            SendTradeRequest(body, SpCommMap("预设报单号查询"), senderId);
        }

        /// <summary>
        /// Sending uses the same preset-id label and single-string form as ReqEntrustPresetDel,
        /// under the send request type.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ReqEntrustPresetSend(string presetIds, string senderId = "")
        {
            Dictionary<string, object> body = new Dictionary<string, object>
            {
                { CommMap("预设报单号"), presetIds }
            };
            SendTradeRequest(body, SpCommMap("预设报单号发送"), senderId);
        }
    }
}
