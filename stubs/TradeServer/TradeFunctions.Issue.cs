// 替身服务器（stubs/TradeServer）的一部分：代替交易服务器的发售申购、中签与配售功能号。
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Ralrorio.Base.Core;

namespace Ralrorio.TradeServer
{
    /// <summary>
    /// 发售相关：申购及其查询（配号、中签、摇号）、配售
    /// </summary>
    public static partial class TradeFunctions
    {
        private static void AddIssueFunctions(Dictionary<string, Action<Call>> functions)
        {
            functions["748E"] = Subscribe;
            functions["749A"] = QuerySubscribe;
            functions["74A6"] = QuerySubscribeInfo;
            functions["74B2"] = QuerySubscribeDistribution;
            functions["74BE"] = QuerySubscribeSuccess;
            functions["74CA"] = QueryLotteryDetail;
            functions["74D6"] = QuerySubscribeAvailable;
            functions[TradeProtocol.RATION_QUERY] = RationQuery;
            functions[TradeProtocol.RATION_BUY] = RationBuy;
        }

        private static Issue FindIssue(Call call, string code)
        {
            return call.State.Issues.FirstOrDefault(i => i.Code == code) ?? throw new TradeException("发售品种不存在：" + code);
        }

        private static IEnumerable<Issue> Issues(Call call, string code)
        {
            return call.State.Issues.Where(i => string.IsNullOrEmpty(code) || i.Code == code);
        }

        private static IEnumerable<Apply> Subscriptions(Call call, string code, bool allAccounts = false)
        {
            return call.State.Applies.Where(a => a.Kind == "Subscribe" && (string.IsNullOrEmpty(code) || a.Code == code)
                && (allAccounts || a.Account == call.Login.AccountNo));
        }

        private static long Applied(Call call, string code)
        {
            return Subscriptions(call, code).Sum(a => a.Amount);
        }

        /// <summary>
        /// 申购：品种须在申购期，数量在上下限内且为配号单位的整数倍，按发行价冻结资金，并按申购顺序配号
        /// </summary>
        private static void Subscribe(Call call)
        {
            var account = call.Login;
            var issue = FindIssue(call, call["5374"]);
            var amount = call.Long("6700");
            if (issue.Status != "PREODR")
                throw new TradeException(issue.Name + " 不在申购期");
            if (amount < issue.Min || amount > issue.Max || amount % issue.LotteryUnit != 0)
                throw new TradeException("申购数量须在 " + issue.Min + " 到 " + issue.Max + " 之间，且为 " + issue.LotteryUnit + " 的整数倍");
            if (Applied(call, issue.Code) + amount > issue.UserMax)
                throw new TradeException("超过个人申购上限 " + issue.UserMax);
            var money = issue.Price * amount;
            if (account.Enable < money)
                throw new TradeException("可用资金不足");
            account.Frozen += money;
            var numbers = Subscriptions(call, issue.Code, true).Sum(a => a.Amount) / issue.LotteryUnit;
            var apply = NewApply(call, "Subscribe", issue.Code);
            apply.Amount = amount;
            apply.Price = issue.Price;
            apply.Balance = money;
            apply.Info["StartNo"] = TradeState.Number(numbers + 1);
            apply.Info["EndNo"] = TradeState.Number(numbers + amount / issue.LotteryUnit);
            call.Row()["ApplyNo"] = apply.No;
        }

        private static void QuerySubscribe(Call call)
        {
            foreach (var apply in Subscriptions(call, call["5374"]))
            {
                var row = SubscriptionRow(call, apply);
                row["applytime"] = apply.Date + " " + apply.Time;
                row["excDate"] = apply.Date;
            }
        }

        private static Dictionary<string, string> SubscriptionRow(Call call, Apply apply)
        {
            var row = call.Row();
            row["StockCode"] = apply.Code;
            row["StockName"] = call.State.NameOf(apply.Code);
            row["ApplyQty"] = TradeState.Number(apply.Amount);
            row["ApplyAmt"] = TradeState.Money(apply.Balance);
            row["frozenMny"] = TradeState.Money(apply.Balance);
            row["excPrice"] = TradeState.Money(apply.Price);
            row["MoneyType"] = "0";
            return row;
        }

        /// <summary>
        /// 发售信息：申购界面与申购查询界面各读一套字段名，两套都带上
        /// </summary>
        private static void QuerySubscribeInfo(Call call)
        {
            foreach (var issue in Issues(call, call["5374"]))
            {
                var row = call.Row();
                row["StockCode"] = issue.Code;
                row["StockName"] = issue.Name;
                row["StockStatus"] = issue.Status;
                row["MinSubscirbeNum"] = row["MinBuyNum"] = TradeState.Number(issue.Min);
                row["MaxSubscribeNum"] = row["MaxBuyNum"] = TradeState.Number(issue.Max);
                row["UserMaxSubscribeNum"] = row["MaxUserBuyNum"] = TradeState.Number(issue.UserMax);
                row["TotalShares"] = row["TotalNum"] = TradeState.Number(issue.Total);
                row["SubscribDate"] = row["SubscribeDate"] = issue.StartDate;
                row["SubscribEndDate"] = row["SubscribeEndDate"] = issue.EndDate;
                row["YaoHaoDate"] = row["YhDate"] = issue.LotteryDate;
                row["AllocateDate"] = row["DbDate"] = issue.AllocateDate;
                row["LotteryUnit"] = row["BuyUnit"] = TradeState.Number(issue.LotteryUnit);
                row["MarketDate"] = issue.MarketDate;
                row["IssuePrice"] = row["Price"] = TradeState.Money(issue.Price);
                row["BuyRate"] = (Math.Min(1m, (decimal)Winning(call, issue) / Math.Max(1, Numbers(call, issue)))).ToString("P2", CultureInfo.InvariantCulture);
            }
        }

        private static void QuerySubscribeDistribution(Call call)
        {
            foreach (var apply in Subscriptions(call, call["5374"]))
            {
                var row = call.Row();
                row["StockCode"] = apply.Code;
                row["StockName"] = call.State.NameOf(apply.Code);
                row["StartNo"] = apply.Info["StartNo"];
                row["EndNo"] = apply.Info["EndNo"];
                row["totalqty"] = TradeState.Number(long.Parse(apply.Info["EndNo"]) - long.Parse(apply.Info["StartNo"]) + 1);
                row["DbDate"] = apply.Date;
            }
        }

        /// <summary>
        /// 中签：号码 n 在 (n - 1) 为步长整数倍时中签，步长使中签号数不超过发行数量所含的号数
        /// </summary>
        private static void QuerySubscribeSuccess(Call call)
        {
            foreach (var apply in Subscriptions(call, call["5374"]))
            {
                var issue = FindIssue(call, apply.Code);
                var step = Step(call, issue);
                var start = long.Parse(apply.Info["StartNo"]);
                var end = long.Parse(apply.Info["EndNo"]);
                var won = Enumerable.Range(0, (int)(end - start + 1)).Count(i => (start + i - 1) % step == 0) * issue.LotteryUnit;
                var lpAmt = won * apply.Price;
                var charges = lpAmt * issue.FeeRate;
                var row = SubscriptionRow(call, apply);
                row["LpQty"] = TradeState.Number(won);
                row["LpAmt"] = TradeState.Money(lpAmt);
                row["Charges"] = TradeState.Money(charges);
                row["unfroMny"] = TradeState.Money(apply.Balance - lpAmt);
                row["PasAppQty"] = TradeState.Number(apply.Amount);
                row["YhDate"] = issue.LotteryDate;
            }
        }

        private static void QueryLotteryDetail(Call call)
        {
            foreach (var issue in Issues(call, call["5374"]))
            {
                var step = Step(call, issue);
                var row = call.Row();
                row["StockCode"] = issue.Code;
                row["StockName"] = issue.Name;
                // 中签号：1、1 + 步长……直到已配出的最后一个号
                row["TicketCode"] = string.Join(",", Enumerable.Range(0, (int)((Numbers(call, issue) + step - 1) / step)).Select(k => 1 + k * step));
                row["StartNoCode"] = "1";
                row["StepCode"] = TradeState.Number(step);
            }
        }

        /// <summary>
        /// 可申购数量：个人上限余下的与可用资金够买的（按配号单位取整）中较小者
        /// </summary>
        private static void QuerySubscribeAvailable(Call call)
        {
            var issue = FindIssue(call, call["5374"]);
            var byMoney = (long)(call.Login.Enable / issue.Price) / issue.LotteryUnit * issue.LotteryUnit;
            call.Row()["Available"] = TradeState.Number(Math.Max(0, Math.Min(issue.UserMax - Applied(call, issue.Code), byMoney)));
        }

        private static long Numbers(Call call, Issue issue)
        {
            return Subscriptions(call, issue.Code, true).Sum(a => a.Amount) / issue.LotteryUnit;
        }

        private static long Winning(Call call, Issue issue)
        {
            return issue.Total / issue.LotteryUnit;
        }

        private static long Step(Call call, Issue issue)
        {
            var numbers = Numbers(call, issue);
            var winning = Winning(call, issue);
            return numbers <= winning ? 1 : (numbers + winning - 1) / winning;
        }
    
        /// <summary>
        /// 配售：账户的配售计划，余量与状态由已买数量算出
        /// </summary>
        private static void RationQuery(Call call)
        {
            foreach (var ration in call.State.Rations.Where(r => r.Account == call.Login.AccountNo && call.Matches("STOCK_CAP_INFO.STOCK_CODE", r.Code)))
            {
                var row = call.Row();
                row["TGTSL_NO"] = ration.No;
                row["INIT_DATE"] = ration.Date;
                row["STOCK_CODE"] = ration.Code;
                row["STOCK_NAME"] = call.State.NameOf(ration.Code);
                row["CLIENT_ID"] = ration.Account;
                row["BUY_UNIT"] = TradeState.Number(ration.BuyUnit);
                row["TGTSL_AMOUNT"] = TradeState.Number(ration.Amount);
                row["DEAL_AMOUNT"] = TradeState.Number(ration.DealAmount);
                row["TGTSL_PRICE"] = TradeState.Money(ration.Price);
                row["REMAIN_AMOUNT"] = TradeState.Number(ration.Amount - ration.DealAmount);
                row["TGTSL_DTTM"] = ration.Date;
                row["TGTSL_SOURCE"] = ration.Source;
                row["JOIN_SERIAL_NO"] = ration.No;
                row["TGTSL_STATUS"] = ration.Status;
                row["FROZEN_DAYS"] = ration.FrozenDays;
                row["DAYS_TYPE"] = ration.DaysType;
                row["TGTSL_END_DATE"] = ration.EndDate;
            }
        }

        /// <summary>
        /// 配售买入：计划须在配售中或部分成交，数量为配售单位的整数倍且不超过余量，按配售价付款并得持仓
        /// </summary>
        private static void RationBuy(Call call)
        {
            var account = call.Login;
            var ration = call.State.Rations.FirstOrDefault(r => r.No == call["RATION_BUY.TGT_NO"] && r.Account == account.AccountNo)
                ?? throw new TradeException("配售计划不存在：" + call["RATION_BUY.TGT_NO"]);
            var amount = call.Long("RATION_BUY.TGT_AMT");
            if (ration.Status != "SL" && ration.Status != "PD")
                throw new TradeException("配售计划不在配售中");
            if (amount <= 0 || amount % ration.BuyUnit != 0 || amount > ration.Amount - ration.DealAmount)
                throw new TradeException("买入数量须为 " + ration.BuyUnit + " 的整数倍且不超过余量 " + (ration.Amount - ration.DealAmount));
            if (account.Enable < amount * ration.Price)
                throw new TradeException("可用资金不足");
            call.State.MovePosition(account, ration.Code, amount, ration.Price, "配售买入", ration.No);
            call.State.MoveFunds(account, -amount * ration.Price, "配售买入", ration.Code, ration.No);
            ration.DealAmount += amount;
            ration.Status = ration.DealAmount == ration.Amount ? "DL" : "PD";
        }
    }
}
