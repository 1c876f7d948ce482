// 替身服务器（stubs/TradeServer）的一部分：代替交易服务器的银行功能号（签约、短信验证码、重置密码、民生银行页面）。
using System;
using System.Collections.Generic;
using System.Linq;
using Ralrorio.Base.Api;
using Ralrorio.Base.Common;
using Ralrorio.Base.Core;

namespace Ralrorio.TradeServer
{
    /// <summary>
    /// 银行：签约信息、支持的银行与支行、短信验证码、签约/解约/变更（浙商、光大、华夏）、民生银行页面
    /// </summary>
    public static partial class TradeFunctions
    {
        private static void AddBankFunctions(Dictionary<string, Action<Call>> functions)
        {
            functions["75BC"] = QueryBankSign;
            functions["751E"] = QueryMainBank;
            functions[TradeFuncNo.SupportBankList] = SupportBankList;
            functions[TradeProtocol.QUERY_BANK_CHANNEL_DESC] = ChannelDesc;
            functions[CommNames.Function("短信发送")] = call => SmsSend(call, call[CommField("手机号")]);
            functions[TradeProtocol.SMS_SENDSMS] = call => SmsSend(call, call["CUST_INFO.MOBILE"]);
            functions[TradeProtocol.RESET_PWD] = ResetPwd;
            functions[CommNames.Function("银行签约")] = call => SignBank(call, true);
            functions[CommNames.Function("光大银行签约")] = call => SignBank(call, false);
            functions[CommNames.Function("解除签约")] = UnSignBank;
            functions[CommNames.Function("光大解除签约")] = UnSignBank;
            functions[CommNames.Function("银行签约变更")] = call => ChangeBankAcctNo(call, true);
            functions[CommNames.Function("光大签约变更")] = call => ChangeBankAcctNo(call, false);
            functions[CommNames.Function("修改客户银行")] = ModifyBankChannel;
            functions[CommNames.Function("修改客户资料")] = ChangeCustomerInfo;
            functions[CommNames.Function("查询省代码")] = functions[CommNames.Function("查询省代码EX")] = BankProvList;
            functions[CommNames.Function("查询市代码")] = functions[CommNames.Function("查询市代码EX")] = BankCityList;
            functions[CommNames.Function("查询支行代码")] = functions[CommNames.Function("查询支行代码EX")] = BankBranchList;
            functions[CommNames.Function("光大查询支行代码")] = BankBranchCeb;
            functions[TradeFuncNo.OpenAccountCMBC] = call => Cmbc(call, "1", "2");
            functions[TradeFuncNo.SignBankCMBC] = call => Cmbc(call, "2", "5");
            functions[TradeFuncNo.BindBankCMBC] = call => Cmbc(call, "5", "4");
            functions[TradeFuncNo.UnBindBankCMBC] = call => Cmbc(call, "34", "5");
            functions[TradeFuncNo.CancelAccountCMBC] = call => Cmbc(call, "25", "1");
            functions[TradeFuncNo.PersonalHomepageCMBC] = call => Cmbc(call, "2345", null);
            functions[TradeFuncNo.ModifyCashInfo] = ModifyCashInfo;
        }

        private static string CommField(string name)
        {
            return CommNames.Field(name);
        }

        /// <summary>
        /// 签约信息：账户的签约记录一行（银行代码、签约状态筛选）；各界面读的字段名都带上。
        /// 没有签约记录的账户报第一个银行通道上未开户的一行（状态 0，不存下），界面据此可签约
        /// </summary>
        private static void QueryBankSign(Call call)
        {
            var sign = call.Login.BankSign;
            if (sign.Count == 0)
                sign = NewSign(call.Login, call.State.Banks[0], "", "0", Info(call.Login, "ClientMobile"), "");
            if (!call.Matches("3F96", sign["BankCode"]) || !call.Matches("75AE", sign["BankAcctStatus"]))
                return;
            var row = call.Row();
            foreach (var field in sign)
                row[field.Key] = field.Value;
            row["custAcctId"] = sign["BankSubAcct"];
            row["Bank"] = sign["BankName"];
            row[TradeFactoryConstant.CAPITAL_ACCOUNT_SYS_NO] = sign["BankCardNo"];
        }

        /// <summary>
        /// 主银行：签约记录的银行与账号
        /// </summary>
        private static void QueryMainBank(Call call)
        {
            var sign = call.Login.BankSign;
            if (sign.Count == 0)
                return;
            var row = call.Row();
            row["Bank"] = sign["BankName"];
            row["CapitalAccountSysNo"] = sign["BankCardNo"];
            row["Remark"] = sign["Remark"];
        }

        /// <summary>
        /// 通道与银行代码所指的银行；环迅界面以银行名称为通道
        /// </summary>
        private static Dictionary<string, string> FindBank(Call call, string channel, string code)
        {
            return call.State.Banks.FirstOrDefault(b => (b["BankChannel"] == channel || b["BankName"] == channel) && b["BankCode"] == code)
                ?? throw new TradeException("不支持的银行：" + channel + " " + code);
        }

        /// <summary>
        /// 支持的银行：每个通道下每家银行一行（给了通道时只那个通道）；各界面读的字段名都带上
        /// </summary>
        private static void SupportBankList(Call call)
        {
            foreach (var bank in call.State.Banks.Where(b => call.Matches("bankChannel", b["BankChannel"])).GroupBy(b => b["BankChannel"] + "|" + b["BankCode"]).Select(g => g.First()))
            {
                var row = call.Row();
                row["bankchannel"] = row["BankChannel"] = row["channel_code"] = row["BANKCHANNEL"] = bank["BankChannel"];
                row["bankbranchno"] = row["BankCode"] = row["bank_code"] = row["BANKCODE"] = row["Code"] = bank["BankCode"];
                row["bankname"] = row["BankName"] = row["bank_name"] = row["BANKNAME"] = row["Bank"] = bank["BankName"];
                // 修改银行通道界面以 BANK_NAME 为通道、BANK_BRANCH_NAME 为银行名称
                row[TagName.BANK_CODE] = bank["BankCode"];
                row[TagName.BANK_NAME] = bank["BankChannel"];
                row[TagName.BANK_BRANCH_NAME] = bank["BankName"];
            }
        }

        private static void ChannelDesc(Call call)
        {
            if (!call.State.ChannelDescs.TryGetValue(call["channel_code"] ?? "", out var desc))
                throw new TradeException("不支持的银行通道：" + call["channel_code"]);
            var row = call.Row();
            row["bankchanneldesc"] = row["desc"] = row["BANKCHANNELDESC"] = desc;
        }

        /// <summary>
        /// 发短信验证码（不须登录），应答令牌；各界面读令牌的字段名都带上
        /// </summary>
        private static void SmsSend(Call call, string mobile)
        {
            if (string.IsNullOrEmpty(mobile))
                throw new TradeException("手机号为空");
            var row = call.Row();
            row["TOKEN_ID"] = row["smstoken"] = row["smsToken"] = row["SmsToken"] = row[TagName.SMS_TOKEN] = call.State.SendSms(mobile);
        }

        /// <summary>
        /// 重置密码（不须登录）：客户号、证件号与预留手机号须相符，两次新密码相同，短信验证；
        /// 密码类型 0 为资金密码，1 为交易密码
        /// </summary>
        private static void ResetPwd(Call call)
        {
            var account = call.State.FindAccount(call[TagName.CLIENT_ID]);
            if (account == null || call[TagName.ID_NO] != Info(account, "IdNo") || call[TagName.MOBILE_TEL] != Info(account, "ClientMobile"))
                throw new TradeException("账户信息验证失败");
            if (string.IsNullOrEmpty(call[TagName.ORIG_PWD]) || call[TagName.ORIG_PWD] != call[TagName.NEW_PWD])
                throw new TradeException("两次输入的新密码不一致");
            call.State.CheckSms(call[TagName.SMS_TOKEN], call[TagName.SMS_VERIFY_CODE]);
            if (call[TagName.PWD_TYPE] == "0")
                account.FundPassword = call[TagName.ORIG_PWD];
            else
                account.Password = call[TagName.ORIG_PWD];
        }

        /// <summary>
        /// 签约：浙商通道须短信验证且姓名与账户相符；签约记录换成新的银行账号与联行号
        /// </summary>
        private static void SignBank(Call call, bool withSms)
        {
            var account = call.Login;
            if (account.BankSign.TryGetValue("BankAcctStatus", out var status) && status == "1")
                throw new TradeException("已签约，请先解除签约");
            if (withSms)
            {
                call.State.CheckSms(call[CommField("短信令牌")], call[CommField("短信验证码")]);
                if (call[CommField("姓名")] != account.Name)
                    throw new TradeException("姓名与账户不符");
            }
            var bank = FindBank(call, call[CommField("银行通道")], call[CommField("银行代码")]);
            account.BankSign = NewSign(account, bank, call[CommField("银行帐号")], "1", call[CommField("手机号")] ?? Info(account, "ClientMobile"), call[CommField("银行账号密码")]);
        }

        private static Dictionary<string, string> NewSign(Account account, Dictionary<string, string> bank, string cardNo, string status, string mobile, string payNo)
        {
            var now = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            return new Dictionary<string, string>
            {
                ["BankChannel"] = bank["BankChannel"], ["BankChannelName"] = bank["BankName"], ["BankCode"] = bank["BankCode"], ["BankName"] = bank["BankName"],
                ["BankCardNo"] = cardNo, ["BankAcctStatus"] = status, ["BankAcctType"] = "0",
                ["MobileTel"] = mobile, ["BankSubAcct"] = "S" + account.AccountNo, ["OrganFlag"] = "0",
                ["OrganName"] = "", ["CurrCode"] = "RMB", ["BankRoute"] = "0", ["CreateTime"] = now, ["UpdateTime"] = now, ["Remark"] = "",
                ["BankPayNo"] = payNo
            };
        }

        private static Dictionary<string, string> SignedBank(Call call)
        {
            var sign = call.Login.BankSign;
            if (!sign.TryGetValue("BankAcctStatus", out var status) || status != "1")
                throw new TradeException("尚未签约银行");
            return sign;
        }

        private static void UnSignBank(Call call)
        {
            var sign = SignedBank(call);
            if (sign["BankChannel"] != call[CommField("银行通道")])
                throw new TradeException("签约的不是此银行通道");
            sign["BankAcctStatus"] = "4";
            sign["UpdateTime"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        }

        /// <summary>
        /// 签约变更：换银行、账号与联行号（浙商通道须短信验证）
        /// </summary>
        private static void ChangeBankAcctNo(Call call, bool withSms)
        {
            var sign = SignedBank(call);
            if (withSms)
                call.State.CheckSms(call[CommField("短信令牌")], call[CommField("短信验证码")]);
            var bank = FindBank(call, call[CommField("银行通道")], call[CommField("银行代码")]);
            sign["BankCode"] = bank["BankCode"];
            sign["BankName"] = bank["BankName"];
            sign["BankCardNo"] = call[CommField("银行帐号")];
            if (withSms)
                sign["MobileTel"] = call[CommField("手机号")];
            sign["BankPayNo"] = call[CommField("银行账号密码")];
            sign["UpdateTime"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        }

        /// <summary>
        /// 修改客户银行：换通道、银行、账号与账户类型，带了联行号时一并更换。修改银行通道界面只在未绑定时可点；
        /// 环迅界面（币种 EFUN_HX）修改银行账号，改为环迅通道
        /// </summary>
        private static void ModifyBankChannel(Call call)
        {
            var sign = call.Login.BankSign;
            var hx = call[CommField("币种")] == "EFUN_HX";
            if (sign.Count == 0)
                throw new TradeException("尚未签约银行");
            if (!hx && sign["BankAcctStatus"] == "1")
                throw new TradeException("已绑定银行，请先解除签约");
            var bank = FindBank(call, call[CommField("银行通道")], call[CommField("银行代码")]);
            sign["BankChannel"] = hx ? "hxpay" : bank["BankChannel"];
            sign["BankChannelName"] = sign["BankName"] = bank["BankName"];
            sign["BankCode"] = bank["BankCode"];
            sign["BankCardNo"] = call[CommField("银行帐号")];
            sign["BankAcctType"] = call[CommField("账户类型")];
            sign["UpdateTime"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            if (!string.IsNullOrEmpty(call[CommField("银行账号密码")]))
                sign["BankPayNo"] = call[CommField("银行账号密码")];
        }

        /// <summary>
        /// 修改客户资料：新手机号验证短信，机构户（界面只对其显示原手机号）原手机号也验证；换预留手机号
        /// </summary>
        private static void ChangeCustomerInfo(Call call)
        {
            var sign = SignedBank(call);
            if (sign["OrganFlag"] != "0")
                call.State.CheckSms(call["smsToken"], call["smsVerifyCode"]);
            call.State.CheckSms(call["smsTokenNew"], call["smsVerifyCodeNew"]);
            sign["MobileTel"] = call["mobileTelNew"];
            sign["UpdateTime"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        }

        /// <summary>
        /// 按通道（环迅界面为银行名称）、省、市与银行名称筛选的支行
        /// </summary>
        private static IEnumerable<Dictionary<string, string>> Branches(Call call)
        {
            return call.State.Banks.Where(b => (call.Matches(CommField("银行通道"), b["BankChannel"]) || call.Matches(CommField("银行通道"), b["BankName"])) && call.Matches(CommField("银行省代码"), b["Province"])
                && call.Matches(CommField("银行市代码"), b["City"]) && call.Matches(CommField("银行全称"), b["BankName"]));
        }

        private static void BankProvList(Call call)
        {
            foreach (var province in Branches(call).Select(b => b["Province"]).Distinct())
            {
                var row = call.Row();
                row["bankprov"] = row["BankProvince"] = row["BankProv"] = province;
            }
        }

        private static void BankCityList(Call call)
        {
            foreach (var city in Branches(call).Select(b => b["City"]).Distinct())
            {
                var row = call.Row();
                row["bankcity"] = row["BankCity"] = city;
            }
        }

        private static void BankBranchList(Call call)
        {
            foreach (var branch in Branches(call))
            {
                var row = call.Row();
                row["bankname"] = row["SubBankName"] = row["BankBranch"] = branch["BranchName"];
                row["bankbranchno"] = row["SubBankCode"] = branch["BranchNo"];
            }
        }

        /// <summary>
        /// 光大支行：该银行名称含查询条件的支行
        /// </summary>
        private static void BankBranchCeb(Call call)
        {
            foreach (var branch in call.State.Banks.Where(b => call.Matches(CommField("银行代码"), b["BankCode"]) && b["BranchName"].Contains(call[CommField("查询条件")] ?? "")))
            {
                var row = call.Row();
                row["BANKNODE"] = row["branch_code"] = branch["BranchNo"];
                row["BANKNODENAME"] = row["branch_brief_name"] = branch["BranchName"];
            }
        }

        /// <summary>
        /// 民生银行：签约状态按签约信息界面民生通道的按钮（1 可开户；2 可签约、注销；5 可绑定、注销；3、4 可解绑；
        /// 2 至 5 可进个人主页），from 为可办理的状态，to 为办理后的；应答银行页面地址（BankPageUrl 加功能与客户号）
        /// </summary>
        private static void Cmbc(Call call, string from, string to)
        {
            var sign = call.Login.BankSign;
            if (sign.Count == 0 || sign["BankChannel"] != "cmbc" || !from.Contains(sign["BankAcctStatus"]))
                throw new TradeException("当前签约状态下不能办理此业务");
            if (to != null)
                sign["BankAcctStatus"] = to;
            call.Row()["BankUrl"] = call.State.BankPageUrl + "?func=" + call.FuncNo + "&custAcctId=" + call["custAcctId"];
        }

        /// <summary>
        /// 修改资金账户信息：改签约记录的户名或预留手机号（旧号须相符），应答银行页面地址
        /// </summary>
        private static void ModifyCashInfo(Call call)
        {
            var sign = call.Login.BankSign;
            if (sign.Count == 0)
                throw new TradeException("尚未签约银行");
            if (call["operFlag"] == "MOBILETEL")
            {
                if (call["oldMobileTel"] != sign["MobileTel"])
                    throw new TradeException("原手机号不符");
                sign["MobileTel"] = call["newMobileTel"];
            }
            else
                sign["BankAcctName"] = call["clientName"];
            call.Row()["BankUrl"] = call.State.BankPageUrl + "?func=" + call.FuncNo + "&custAcctId=" + call["custAcctId"];
        }
    }

    /// <summary>
    /// 客户端 CoreComm 的银行与预设报单请求所用的字段名与功能号（AbstractComm 的 CommMap、SpCommMap），替身与之相同
    /// </summary>
    internal sealed class CommNames : AbstractComm
    {
        public static string Field(string name)
        {
            return CommMap(name);
        }

        public static string Function(string name)
        {
            return SpCommMap(name);
        }
    }
}
