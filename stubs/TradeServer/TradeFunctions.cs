using System;
using System.Collections.Generic;
using System.Linq;

namespace Ralrorio.TradeServer
{
    /// <summary>
    /// 交易服务器的功能号 -> 处理。功能号与字段名与客户端 CoreComm 所发相同：
    /// CoreComm.2.cs 用字面值的，这里用同样的字面值；用常量的，这里引用同一常量。
    /// 本文件：登录、下单撤单、资产持仓、出入金、个人资料与密码。
    /// </summary>
    public static partial class TradeFunctions
    {
        private static readonly string[] ClientInfoKeys = { "ClientPhone", "ClientMobile", "ClientZipcode", "ClientEmail", "ClientAddress" };

        public static Dictionary<string, Action<Call>> Create()
        {
            var functions = new Dictionary<string, Action<Call>>
            {
                ["5A5A"] = Login,
                ["74E2"] = MarketScope,
                ["740A"] = OrderInsert,
                ["743E"] = QueryPosition,
                ["7432"] = QueryHisDelivery,
                ["74FA"] = ModifyClientInfo,
                ["7506"] = ModifyPassword,
                ["756C"] = ModifyPassword,
                ["755E"] = QueryBroker,
                ["751E"] = QueryMainBank,
                ["75B8"] = call => SimpleCash(call, true),
                ["75BA"] = call => SimpleCash(call, false),
                ["751A"] = call => CashApply(call, true),
                ["752A"] = call => CashApply(call, false),
                ["7536"] = CashApplyCancel,
                ["7542"] = QueryCashApply,
                ["754E"] = QueryCashApply,
                ["75BC"] = QueryBankSign,
                ["75D4"] = QueryCashInOut,
                ["75DC"] = QueryCashInOut,
            };
            AddIssueFunctions(functions);
            return functions;
        }

        /// <summary>
        /// 登录：核对密码，应答一行用户字段；连接记住此账户
        /// </summary>
        private static void Login(Call call)
        {
            var account = call.State.FindAccount(call["4404"]);
            if (account == null || account.Password != call["74EE"])
                throw new TradeException("账户或密码错误");
            call.Connection.Account = account;
            var row = call.Row();
            foreach (var field in account.User)
                row[field.Key] = field.Value;
        }

        /// <summary>
        /// 市场范围：每个商品一行，市场、最小变动价位与代码
        /// </summary>
        private static void MarketScope(Call call)
        {
            foreach (var product in call.State.Products)
            {
                var row = call.Row();
                row["MARKET_CODE"] = product.Market;
                row["PRICE_UNIT"] = TradeState.Money(product.PriceUnit);
                row["SYMBOL_LEVEL"] = product.Code;
            }
        }

        /// <summary>
        /// 下单（买 1、卖 2）；应答同时带买入界面读的 errs_code/errs_msg 与卖出界面读的 ENTRUST_LI/RESULT_MSG
        /// </summary>
        private static void OrderInsert(Call call)
        {
            var order = call.State.PlaceOrder(call.Login, call["5374"], call["5FAE"], call.Decimal("5F98"), call.Long("603A"), call["5F5E"]);
            var message = "委托编号 " + order.No + "，已成交 " + TradeState.Number(order.BusinessAmount);
            var row = call.Row();
            row["errs_code"] = "1";
            row["errs_msg"] = message;
            row["ENTRUST_LI"] = "0";
            row["RESULT_MSG"] = message;
            row["ENTRUST_NO"] = order.No;
        }

        /// <summary>
        /// 持仓：代码、名称、数量、可用、冻结、可提、成本、最新价、市值、盈亏
        /// </summary>
        private static void QueryPosition(Call call)
        {
            foreach (var position in call.Login.Positions.Where(p => p.Amount > 0))
            {
                var price = call.State.FindProduct(position.Code)?.Price ?? position.Cost;
                var row = call.Row();
                row["C1"] = position.Code;
                row["C2"] = call.State.NameOf(position.Code);
                row["C3"] = TradeState.Number(position.Amount);
                row["C4"] = TradeState.Number(position.Enable);
                row["C5"] = TradeState.Number(position.Frozen);
                row["C6"] = TradeState.Number(position.Enable);
                row["D8"] = TradeState.Money(position.Cost);
                row["F19"] = TradeState.Money(price);
                row["B0"] = TradeState.Money(price * position.Amount);
                row["P1"] = TradeState.Money((price - position.Cost) * position.Amount);
            }
        }

        /// <summary>
        /// 资金流水（交割）：所给日期内的每笔资金变动
        /// </summary>
        private static void QueryHisDelivery(Call call)
        {
            foreach (var journal in FundJournals(call, call["702C"], call["7046"]))
            {
                var row = call.Row();
                row["BusinessName"] = journal.FlagName;
                row["StockCode"] = journal.Code;
                row["StockName"] = journal.Name;
                row["EntrustBs"] = journal.Bs ?? "";
                row["BusinessAmount"] = TradeState.Number(journal.Amount);
                row["BusinessPrice"] = TradeState.Money(journal.Price);
                row["BusinessBalance"] = TradeState.Money(journal.Balance);
                row["OccurBalance"] = TradeState.Money(journal.Occur);
                row["PostAmount"] = TradeState.Number(journal.PostAmount);
                row["PostBalance"] = TradeState.Money(journal.PostBalance);
                row["Fare"] = TradeState.Money(0);
                row["BusinessTime"] = journal.Time;
                row["InitDate"] = journal.Date;
                row["ProfitBalance"] = TradeState.Money(Math.Max(journal.Profit, 0));
                row["LossBalance"] = TradeState.Money(Math.Max(-journal.Profit, 0));
                row["ProfitDeductBalance"] = TradeState.Money(journal.Profit);
            }
        }

        /// <summary>
        /// 账户的资金流水，日期（yyyyMMdd）为空时不限
        /// </summary>
        private static IEnumerable<Journal> FundJournals(Call call, string start, string end)
        {
            return call.State.Journals.Where(j => j.Account == call.Login.AccountNo && j.OccurAmount == 0
                && (string.IsNullOrEmpty(start) || string.CompareOrdinal(j.Date, start) >= 0)
                && (string.IsNullOrEmpty(end) || string.CompareOrdinal(j.Date, end) <= 0));
        }

        private static void ModifyClientInfo(Call call)
        {
            foreach (var key in ClientInfoKeys.Where(key => call[key] != null))
                call.Login.Info[key] = call[key];
        }

        /// <summary>
        /// 改密码：原密码须对，两次新密码须相同；类型 4 为穿透（资金）密码，其余为交易密码
        /// </summary>
        private static void ModifyPassword(Call call)
        {
            var account = call.Login;
            var fund = call["7572"] == "4";
            if ((fund ? account.FundPassword : account.Password) != call["750E"])
                throw new TradeException("原密码错误");
            if (string.IsNullOrEmpty(call["4400"]) || call["4400"] != call["4418"])
                throw new TradeException("两次输入的新密码不一致");
            if (fund)
                account.FundPassword = call["4400"];
            else
                account.Password = call["4400"];
        }

        private static void QueryBroker(Call call)
        {
            var row = call.Row();
            foreach (var key in new[] { "broker_name", "broker_phone", "branch_name" })
                row[key] = call.Login.Info.TryGetValue(key, out var value) ? value : "";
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
            row["Remark"] = sign.TryGetValue("Remark", out var remark) ? remark : "";
        }

        /// <summary>
        /// 快捷出入金：须已签约（BankAcctStatus 1）且银行密码正确；带短信令牌时核对验证码
        /// </summary>
        private static void SimpleCash(Call call, bool cashIn)
        {
            var account = call.Login;
            if (!account.BankSign.TryGetValue("BankAcctStatus", out var status) || status != "1")
                throw new TradeException("尚未签约银行");
            if (call["74EE"] != account.BankPassword)
                throw new TradeException("银行密码错误");
            if (!string.IsNullOrEmpty(call["4454"]))
                call.State.CheckSms(call["4454"], call["4472"]);
            var journal = call.State.Cash(account, cashIn, call.Decimal("758C"), account.BankSign["BankName"]);
            call.Row()["EntrustNo"] = journal.No;
        }

        /// <summary>
        /// 出入金申请：记为待处理，出金申请冻结资金
        /// </summary>
        private static void CashApply(Call call, bool cashIn)
        {
            var account = call.Login;
            var amount = call.Decimal("7234");
            if (amount <= 0)
                throw new TradeException("金额须大于零");
            if (!cashIn)
            {
                if (account.Enable < amount)
                    throw new TradeException("可取资金不足");
                account.Frozen += amount;
            }
            var apply = NewApply(call, cashIn ? "CashIn" : "CashOut", "");
            apply.Balance = amount;
            apply.Status = "0";
            apply.Info["BankAccount"] = call["7532"];
            apply.Info["MoneyType"] = call["6782"];
            call.Row()["7538"] = apply.No;
        }

        private static void CashApplyCancel(Call call)
        {
            var apply = FindApply(call, a => (a.Kind == "CashIn" || a.Kind == "CashOut") && a.No == call["7538"]);
            if (apply.Status != "0")
                throw new TradeException("申请已不可撤销");
            if (apply.Kind == "CashOut")
                call.Login.Frozen -= apply.Balance;
            apply.Status = "2";
        }

        private static void QueryCashApply(Call call)
        {
            foreach (var apply in call.State.Applies.Where(a => (a.Kind == "CashIn" || a.Kind == "CashOut") && a.Account == call.Login.AccountNo
                && (string.IsNullOrEmpty(call["702C"]) || string.CompareOrdinal(a.Date, call["702C"]) >= 0)
                && (string.IsNullOrEmpty(call["7046"]) || string.CompareOrdinal(a.Date, call["7046"]) <= 0)))
            {
                var row = call.Row();
                row["7538"] = apply.No;
                row["BrokerageType"] = apply.Kind == "CashIn" ? "入金" : "出金";
                row["CashAmount"] = TradeState.Money(apply.Balance);
                row["BankAccount"] = apply.Info["BankAccount"];
                row["MoneyType"] = apply.Info["MoneyType"];
                row["Status"] = apply.Status;
                row["CashTime"] = apply.Date + " " + apply.Time;
            }
        }

        /// <summary>
        /// 签约信息：账户的签约记录一行（银行代码、签约状态筛选）；各界面读的字段名都带上
        /// </summary>
        private static void QueryBankSign(Call call)
        {
            var sign = call.Login.BankSign;
            if (sign.Count == 0 || !call.Matches("3F96", sign["BankCode"]) || !call.Matches("75AE", sign["BankAcctStatus"]))
                return;
            var row = call.Row();
            foreach (var field in sign)
                row[field.Key] = field.Value;
            row["custAcctId"] = sign["BankSubAcct"];
            row["Bank"] = sign["BankName"];
        }

        /// <summary>
        /// 出入金记录：类型 in/out 筛选，日期（75DC）筛选
        /// </summary>
        private static void QueryCashInOut(Call call)
        {
            var account = call.Login;
            foreach (var journal in FundJournals(call, call["702C"], call["7046"]).Where(j => j.IsCash
                && call.Matches("75CC", j.Occur > 0 ? "in" : "out")))
            {
                var row = call.Row();
                row["SiteNo"] = account.Info.TryGetValue("BranchNo", out var branch) ? branch : "";
                row["CurrCode"] = "RMB";
                row["BrokerageType"] = journal.FlagName;
                row["CashAmount"] = TradeState.Money(Math.Abs(journal.Occur));
                row["CashBalance"] = TradeState.Money(journal.PostBalance);
                row["CashTime"] = journal.Date + " " + journal.Time;
                row["EntrustNo"] = journal.No;
                row["BankName"] = journal.Remark;
                row["CashWaterNo"] = journal.No;
            }
        }

        private static Apply NewApply(Call call, string kind, string code)
        {
            var now = DateTime.Now;
            var apply = new Apply
            {
                Kind = kind, No = call.State.NextNo(), Account = call.Login.AccountNo, Code = code,
                Date = now.ToString("yyyyMMdd"), Time = now.ToString("HH:mm:ss")
            };
            call.State.Applies.Add(apply);
            return apply;
        }

        private static Apply FindApply(Call call, Func<Apply, bool> match)
        {
            return call.State.Applies.FirstOrDefault(a => a.Account == call.Login.AccountNo && match(a))
                ?? throw new TradeException("申请不存在");
        }
    }
}
