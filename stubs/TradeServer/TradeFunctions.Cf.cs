// 替身服务器（stubs/TradeServer）的一部分：代替交易服务器的众筹与预设报单功能号。
using System;
using System.Collections.Generic;
using System.Linq;
using Ralrorio.Base.Api;
using Ralrorio.Base.Common;
using Ralrorio.Base.Config;
using Ralrorio.Base.Constant;

namespace Ralrorio.TradeServer
{
    /// <summary>
    /// 众筹（分级）：产品、认购、份额、意向单与成交、撤单、收益方式；预设报单
    /// </summary>
    public static partial class TradeFunctions
    {
        private static void AddCfFunctions(Dictionary<string, Action<Call>> functions)
        {
            functions[TradeFuncNo.CfItemQuery] = CfItemQuery;
            functions[TradeFuncNo.CfSubscribe] = CfSubscribe;
            functions[TradeFuncNo.CfSubscribeQuery] = CfSubscribeQuery;
            functions[TradeFuncNo.CfRightsAndInterestsQuery] = CfHoldings;
            functions[TradeFuncNo.CfIntentTrade] = CfIntentTrade;
            functions[TradeFuncNo.CfDealTrade] = CfDealTrade;
            functions[TradeFuncNo.CfOrderCancelTrade] = CfOrderCancel;
            functions[TradeFuncNo.CfSubrogation] = CfOrders;
            functions[TradeFuncNo.CfRightWaySet] = CfRightWaySet;
            functions[CommNames.Function("预设报单")] = PresetAdd;
            functions[CommNames.Function("预设报单号查询")] = PresetList;
            functions[CommNames.Function("预设报单号删除")] = call => Presets(call).ToList().ForEach(preset => call.State.Applies.Remove(preset));
            functions[CommNames.Function("预设报单号发送")] = PresetSend;
        }

        private static CfItem FindCfItem(Call call)
        {
            return call.State.CfItems.FirstOrDefault(i => i.Code == call["cfCode"]) ?? throw new TradeException("众筹产品不存在：" + call["cfCode"]);
        }

        private static CfHolding CfHolding(Account account, string code, bool create)
        {
            var holding = account.CfHoldings.FirstOrDefault(h => h.Code == code);
            if (holding == null && create)
                account.CfHoldings.Add(holding = new CfHolding { Code = code, RightsWay = "0" });
            return holding;
        }

        /// <summary>
        /// 产品：认购界面与行情表各读一套字段名，两套都带上；认购份额为本账户已认购的
        /// </summary>
        private static void CfItemQuery(Call call)
        {
            foreach (var item in call.State.CfItems.Where(i => call.Matches("cfCode", i.Code)))
            {
                var row = call.Row();
                row["产品代码"] = item.Code;
                row[AppConstants.CfName] = row["产品名称"] = item.Name;
                row["产品状态"] = item.Status;
                row["issue_price"] = TradeState.Money(item.Price);
                row["minSubscribeNum"] = TradeState.Number(item.MinNum);
                row["maxSubscribeNum"] = TradeState.Number(item.MaxNum);
                row["认购份额"] = TradeState.Number(call.State.Applies.Where(a => a.Kind == "CfSubscribe" && a.Code == item.Code && a.Account == call.Account?.AccountNo).Sum(a => a.Amount));
                row["申购起点金额"] = TradeState.Money(item.MinNum * item.Price);
                row["申购上限金额"] = TradeState.Money(item.MaxNum * item.Price);
                row["计划募集总数量"] = TradeState.Number(item.PlanTotal);
                row["目前募集总数量"] = TradeState.Number(item.Raised);
                row["预期年化收益"] = item.Yield;
                row["项目周期"] = item.Period;
                row["预约开始日期"] = item.StartDate;
                row["预约结束日期"] = item.EndDate;
                row["宣传页面URL"] = item.Url;
            }
        }

        /// <summary>
        /// 认购：份数在上下限内且不超过余下的募集量，按发行价付款并得份额
        /// </summary>
        private static void CfSubscribe(Call call)
        {
            var account = call.Login;
            var item = FindCfItem(call);
            var amount = call.Long("applyAmount");
            if (amount < item.MinNum || amount > item.MaxNum)
                throw new TradeException("认购份数须在 " + item.MinNum + " 到 " + item.MaxNum + " 之间");
            if (item.Raised + amount > item.PlanTotal)
                throw new TradeException("超过余下的募集数量 " + (item.PlanTotal - item.Raised));
            var money = amount * item.Price;
            if (account.Enable < money)
                throw new TradeException("可用资金不足");
            call.State.MoveFunds(account, -money, "众筹认购", item.Code);
            CfHolding(account, item.Code, true).Amount += amount;
            item.Raised += amount;
            var apply = NewApply(call, "CfSubscribe", item.Code);
            apply.Amount = amount;
            apply.Price = item.Price;
            apply.Balance = money;
        }

        private static void CfSubscribeQuery(Call call)
        {
            foreach (var apply in call.State.Applies.Where(a => a.Kind == "CfSubscribe" && a.Account == call.Login.AccountNo))
            {
                var row = call.Row();
                row["产品代码"] = apply.Code;
                row["产品名称"] = call.State.CfItems.First(i => i.Code == apply.Code).Name;
                row["预约份额"] = TradeState.Number(apply.Amount);
                row["预约金额"] = TradeState.Money(apply.Balance);
                row["预约时间"] = apply.Time;
                row["预约日期"] = apply.Date;
                row["资金账号"] = apply.Account;
            }
        }

        /// <summary>
        /// 份额：持有、可用（未被卖单冻结）与收益方式
        /// </summary>
        private static void CfHoldings(Call call)
        {
            foreach (var holding in call.Login.CfHoldings.Where(h => call.Matches("cfCode", h.Code)))
            {
                var row = call.Row();
                row["产品代码"] = holding.Code;
                row["产品名称"] = call.State.CfItems.First(i => i.Code == holding.Code).Name;
                row["持有份额"] = TradeState.Number(holding.Amount);
                row["可用份额"] = row[AppConstants.CfAmount] = TradeState.Number(holding.Enable);
                row["权益方式"] = holding.RightsWay;
            }
        }

        /// <summary>
        /// 意向单方向：意向认购（CoreConfig.IntentSubscribe）或行情表的“求购”为买，意向赎回或“求卖”为卖
        /// </summary>
        private static bool CfIsBuy(string entrustBs)
        {
            if (entrustBs == CoreConfig.IntentSubscribe || entrustBs == "求购")
                return true;
            if (entrustBs == CoreConfig.IntentRedeem || entrustBs == "求卖")
                return false;
            throw new TradeException("委托方向错误：" + entrustBs);
        }

        /// <summary>
        /// 冻结意向单或成交所需：买方冻结资金，卖方冻结份额
        /// </summary>
        private static void CfFreeze(Account account, string code, bool isBuy, decimal price, long amount)
        {
            if (isBuy)
            {
                if (account.Enable < price * amount)
                    throw new TradeException("可用资金不足");
                account.Frozen += price * amount;
            }
            else
            {
                var holding = CfHolding(account, code, false);
                if (holding == null || holding.Enable < amount)
                    throw new TradeException("可用份额不足");
                holding.Frozen += amount;
            }
        }

        /// <summary>
        /// 意向单：按价量冻结后挂出，等对手成交
        /// </summary>
        private static void CfIntentTrade(Call call)
        {
            var item = FindCfItem(call);
            var isBuy = CfIsBuy(call["entrustBs"]);
            var price = call.Decimal("entrustBalance");
            var amount = call.Long("entrustAmount");
            if (price <= 0 || amount <= 0)
                throw new TradeException("委托价格与数量须大于零");
            CfFreeze(call.Login, item.Code, isBuy, price, amount);
            var order = new CfOrder
            {
                No = call.State.NextNo(), Account = call.Login.AccountNo, Code = item.Code, IsBuy = isBuy, Price = price,
                Amount = amount, Remaining = amount, Date = call.State.Today
            };
            call.State.CfOrders.Add(order);
            call.Row()[ReadBackValue.ENTRUST_NO] = order.No;
        }

        /// <summary>
        /// 成交交易：与所选意向单（entrustNum）按其价格成交，产品须与之相同、方向（entrustBs）须与之相反；双方资金与份额随之变动
        /// </summary>
        private static void CfDealTrade(Call call)
        {
            var account = call.Login;
            var order = call.State.CfOrders.FirstOrDefault(o => o.No == call["entrustNum"] && o.Open) ?? throw new TradeException("意向单不存在或已成交：" + call["entrustNum"]);
            if (call["cfCode"] != order.Code || CfIsBuy(call["entrustBs"]) == order.IsBuy)
                throw new TradeException("成交的产品或方向与意向单不符");
            if (order.Account == account.AccountNo)
                throw new TradeException("不能与自己的意向单成交");
            var amount = call.Long("entrustAmount");
            if (amount <= 0 || amount > order.Remaining)
                throw new TradeException("成交数量须在 1 到 " + order.Remaining + " 之间");
            CfFreeze(account, order.Code, !order.IsBuy, order.Price, amount);
            var owner = call.State.FindAccount(order.Account);
            var buyer = order.IsBuy ? owner : account;
            var seller = order.IsBuy ? account : owner;
            var money = order.Price * amount;
            buyer.Frozen -= money;
            call.State.MoveFunds(buyer, -money, "众筹买入", order.Code, order.No);
            CfHolding(buyer, order.Code, true).Amount += amount;
            var holding = CfHolding(seller, order.Code, false);
            holding.Frozen -= amount;
            holding.Amount -= amount;
            call.State.MoveFunds(seller, money, "众筹卖出", order.Code, order.No);
            order.Remaining -= amount;
            // 成交方的这笔委托即时成交完，记在其当日委托中
            var deal = new CfOrder
            {
                No = call.State.NextNo(), Account = account.AccountNo, Code = order.Code, IsBuy = !order.IsBuy, Price = order.Price,
                Amount = amount, Remaining = 0, Date = call.State.Today
            };
            call.State.CfOrders.Add(deal);
            call.Row()[ReadBackValue.ENTRUST_NO] = deal.No;
        }

        private static void CfOrderCancel(Call call)
        {
            var order = call.State.CfOrders.FirstOrDefault(o => o.No == call["entrustNo"] && o.Account == call.Login.AccountNo) ?? throw new TradeException("意向单不存在：" + call["entrustNo"]);
            if (!order.Open)
                throw new TradeException("意向单已不可撤");
            if (order.IsBuy)
                call.Login.Frozen -= order.Price * order.Remaining;
            else
                CfHolding(call.Login, order.Code, false).Frozen -= order.Remaining;
            order.Cancelled = true;
        }

        /// <summary>
        /// 意向单列表：产品、方向筛选；带了委托状态时只列未了结的；客户标志 ALL 列全部账户的，其余只列本账户的
        /// </summary>
        private static void CfOrders(Call call)
        {
            foreach (var order in call.State.CfOrders.Where(o => call.Matches("cfCode", o.Code)
                && (string.IsNullOrEmpty(call["entrustBs"]) || CfIsBuy(call["entrustBs"]) == o.IsBuy)
                && (string.IsNullOrEmpty(call["entrustStatus"]) || o.Open)
                && (call["clientFlag"] == "ALL" || o.Account == call.Login.AccountNo)))
            {
                var row = call.Row();
                row[ReadBackValue.ENTRUST_NO] = order.No;
                row[ReadBackValue.LOCALSTOCKCODE] = order.Code;
                row[ReadBackValue.NAME] = call.State.CfItems.First(i => i.Code == order.Code).Name;
                row[ReadBackValue.B_NUMBER] = TradeState.Number(order.Open ? order.Remaining : order.Amount);
                row[ReadBackValue.OCCUR_BALANCE] = TradeState.Money(order.Price);
                row[ReadBackValue.ACTUAL_OCCUR_TYPE] = order.IsBuy ? ConstDefine.ORDER_BUY : ConstDefine.ORDER_SELL;
                // 状态码同客户端 CrowdFundingQuoteModel：ORDER_BUY 待撤、ORDER_SELL 部撤（成交过一部分后撤单）、ORDER_UNKNOW 已撤、1999 已成交
                row[ReadBackValue.ORDER_STATE] = order.Open ? ConstDefine.ORDER_BUY
                    : order.Cancelled ? (order.Remaining < order.Amount ? ConstDefine.ORDER_SELL : ConstDefine.ORDER_UNKNOW)
                    : "1999";
                row[ReadBackValue.ARRIVE_DATE] = order.Date;
            }
        }

        private static void CfRightWaySet(Call call)
        {
            var holding = CfHolding(call.Login, call["cfCode"], false) ?? throw new TradeException("未持有该产品：" + call["cfCode"]);
            holding.RightsWay = call["rightsWay"];
        }

        /// <summary>
        /// 预设报单：存下代码、方向（表单的 1 买、0 卖存为委托的 1 买、2 卖，列表亦然；其他方向拒绝）、属性、价量，发送时才下单；应答带买卖两种界面的字段名
        /// </summary>
        private static void PresetAdd(Call call)
        {
            var code = call[CommField("证券代码")];
            if (call.State.FindProduct(code) == null)
                throw new TradeException("商品代码不存在：" + code);
            var side = call[CommField("买卖方向")];
            if (side != "1" && side != "0")
                throw new TradeException("买卖方向错误：" + side);
            var preset = NewApply(call, "Preset", code);
            preset.Price = call.Decimal(CommField("委托价格"));
            preset.Amount = call.Long(CommField("委托数量"));
            preset.Info["Bs"] = side == "1" ? Order.Buy : Order.Sell;
            preset.Info["Prop"] = call[CommField("委托属性")];
            var row = call.Row();
            row["fdcode"] = "0";
            row["ctrctno"] = preset.No;
            row["fderrMesg"] = row["Detail"] = "";
            row["Success"] = "1";
            row["Text"] = "预设报单已保存，编号 " + preset.No;
        }

        /// <summary>
        /// 请求所列的预设报单号（逗号分隔）对应的本账户预设报单
        /// </summary>
        private static IEnumerable<Apply> Presets(Call call)
        {
            var ids = (call[CommField("预设报单号")] ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            return call.State.Applies.Where(a => a.Kind == "Preset" && a.Account == call.Login.AccountNo && ids.Contains(a.No));
        }

        private static void PresetList(Call call)
        {
            foreach (var preset in call.State.Applies.Where(a => a.Kind == "Preset" && a.Account == call.Login.AccountNo))
            {
                var row = call.Row();
                row["preset_id"] = preset.No;
                row["client_id"] = preset.Account;
                row["stock_code"] = preset.Code;
                row["stock_name"] = call.State.NameOf(preset.Code);
                row["entrust_bs"] = preset.Info["Bs"];
                row["entrust_prop"] = preset.Info["Prop"];
                row["entrust_price"] = TradeState.Money(preset.Price);
                row["entrust_amount"] = TradeState.Number(preset.Amount);
                row["create_dttm"] = preset.Date + " " + preset.Time;
            }
        }

        /// <summary>
        /// 发送预设报单：逐个下单，下成的从预设中移去；有下不成的，应答其原因
        /// </summary>
        private static void PresetSend(Call call)
        {
            var failures = new List<string>();
            foreach (var preset in Presets(call).ToList())
            {
                try
                {
                    var order = call.State.PlaceOrder(call.Login, preset.Code, preset.Info["Bs"], preset.Price, preset.Amount, preset.Info["Prop"]);
                    call.State.Applies.Remove(preset);
                    call.Row()[ReadBackValue.ENTRUST_NO] = order.No;
                }
                catch (TradeException ex)
                {
                    failures.Add(preset.No + "：" + ex.Message);
                }
            }
            if (failures.Count > 0)
                throw new TradeException(string.Join("；", failures));
        }
    }
}
