// 替身服务器（stubs/TradeServer）的一部分：代替交易服务器的货物功能号（实物交收、提货、托管）。
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Ralrorio.Base.Common;
using Ralrorio.Base.Core;

namespace Ralrorio.TradeServer
{
    /// <summary>
    /// 货物：实物交收（标准与非标两套请求）、提货、托管（预配售）
    /// </summary>
    public static partial class TradeFunctions
    {
        private static void AddGoodsFunctions(Dictionary<string, Action<Call>> functions)
        {
            functions["744C"] = call => GoodsRows(call, call["7426"], call["5374"], call["743A"], call["7446"], call.Long("744C"));
            functions[TradeProtocol.QUERY_GOODS_INFO_NOSTANDARD] = call => GoodsRows(call, call["position_str"], call["STOCK_CAP_INFO.STOCK_CODE"],
                call["STOCK_PRODUCT_INFO.PRODUCT_CODE"], call["STOCK_PRODUCT_INFO.TITLE"], call.Long("limit"));
            functions["7458"] = call => DeliveryApply(call, call["5374"], call["743A"], 1, call["164C"], call["7452"], call["745E"], call["7464"]);
            functions[TradeProtocol.DELIVERY_NO_STANDARD] = call => DeliveryApply(call, call["STOCK_CAP_INFO.STOCK_CODE"], call["STOCK_PRODUCT_INFO.PRODUCT_CODE"],
                call["GOODS_NUM"] == null ? 1 : call.Long("GOODS_NUM"), call["CS_CONSIGN_INFO.ADDRESS"], call["CS_CONSIGN_INFO.POST_CODE"], call["CS_CONSIGN_INFO.CONTACT"], call["POST_INFO.TELEPHONE"]);
            functions["746E"] = call => DeliveryCancel(call, a => a.Code == call["5374"] && a.ProductCode == call["743A"]);
            functions[TradeProtocol.SP_CANCEL_DELIVERY_APPLY_NOSTANDARD] = call => DeliveryCancel(call, a => a.Code == call["STOCK_CAP_INFO.STOCK_CODE"]
                && (a.ProductCode == call["STOCK_PRODUCT_INFO.PRODUCT_CODE"] || a.No == call["STOCK_PRODUCT_INFO.ID"]));
            functions["747E"] = functions[TradeProtocol.QUERY_DELIVERY_NO_STANDARD] = DeliveryApplyRows;
            functions[TradeProtocol.POSITION_DETAIL] = PositionDetail;
            functions[TradeProtocol.SPE_CUST_TAKE_NOSTANDARD] = functions[TradeProtocol.SPE_CUST_TAKE_BATCH_NOSTANDARD] = PickUpApply;
            functions[TradeProtocol.SPE_QUERY_TAKE_APPLY_NOSTANDARD] = PickUpApplyRows;
            functions[TradeProtocol.SPE_CANCEL_TAKE_APPLY_NOSTANDARD] = PickUpCancel;
            functions["7600"] = TrustPlans;
            functions[TradeProtocol.TRUSTEESHIP_SUBMIT] = TrustSubmit;
            functions[TradeProtocol.TRUSTEESHIP_CANCEL] = TrustCancel;
            functions[TradeProtocol.TRUSTEESHIP_APPLICATIONQUERY] = TrustApplyRows;
        }

        /// <summary>
        /// 可交收的货物，按代码、货号、货名筛选，从位置串（上一页最后一行的序号）之后取 limit 行
        /// </summary>
        private static void GoodsRows(Call call, string positionStr, string code, string productCode, string productName, long limit)
        {
            var account = call.Login;
            int.TryParse(positionStr, NumberStyles.Integer, CultureInfo.InvariantCulture, out var after);
            var goods = account.Goods.Where(g => (string.IsNullOrEmpty(code) || g.Code == code) && (string.IsNullOrEmpty(productCode) || g.ProductCode == productCode)
                && (string.IsNullOrEmpty(productName) || g.ProductName.Contains(productName))).ToList();
            for (var i = Math.Max(after, 0); i < goods.Count && i < after + limit; i++)
            {
                var row = call.Row();
                row[CommonCode.STOCK_CODE] = goods[i].Code;
                row[CommonCode.STOCK_NAME] = call.State.NameOf(goods[i].Code);
                row[CommonCode.PRODUCT_CODE] = goods[i].ProductCode;
                row[CommonCode.PRODUCT_NAME] = goods[i].ProductName;
                row[CommonCode.PRODUCT_HOLDER] = account.Name;
                row[CommonCode.QUERY_TIME] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                row[CommonCode.POSITION_STR] = TradeState.Number(i + 1);
                row[CommonCode.STATUS] = goods[i].Status;
            }
        }

        /// <summary>
        /// 交收申请：所给货号的货（没给货号时取该代码下 count 件）须未在申请中；替身没有后台审核，申请即成交割单，并记下收货地址
        /// </summary>
        private static void DeliveryApply(Call call, string code, string productCode, long count, string address, string postCode, string contact, string telephone)
        {
            var free = call.Login.Goods.Where(g => g.Code == code && (string.IsNullOrEmpty(productCode) || g.ProductCode == productCode)
                && (g.Status == CommonStatus.RECEIVED_STATUS || g.Status == CommonStatus.APPLYING_CANCEL_STATUS)).Take((int)count).ToList();
            if (free.Count == 0 || free.Count < count)
                throw new TradeException("没有可申请交收的货物：" + code + " " + productCode);
            // 费用按商品的价格，没有该商品时按同代码发售品种的价格
            var price = call.State.FindProduct(code)?.Price ?? FindIssue(call, code).Price;
            foreach (var goods in free)
            {
                goods.Status = CommonStatus.DELIVERY_STATUS;
                var apply = NewApply(call, "Delivery", code);
                apply.ProductCode = goods.ProductCode;
                apply.Status = CommonStatus.DELIVERY_STATUS;
                apply.Fee = price * call.State.GoodsFeeRate;
                apply.Info["Address"] = address;
                apply.Info["PostCode"] = postCode;
                apply.Info["Contact"] = contact;
                apply.Info["Telephone"] = telephone;
                call.Row()[CommonCode.PRODUCT_CODE] = goods.ProductCode;
            }
        }

        /// <summary>
        /// 撤销交收：交割单改为申请中-取消，货可再申请
        /// </summary>
        private static void DeliveryCancel(Call call, Func<Apply, bool> match)
        {
            var apply = FindApply(call, a => a.Kind == "Delivery" && a.Status == CommonStatus.DELIVERY_STATUS && match(a));
            apply.Status = CommonStatus.APPLYING_CANCEL_STATUS;
            call.Login.Goods.First(g => g.Code == apply.Code && g.ProductCode == apply.ProductCode).Status = CommonStatus.APPLYING_CANCEL_STATUS;
        }

        private static void DeliveryApplyRows(Call call)
        {
            foreach (var apply in call.State.Applies.Where(a => a.Kind == "Delivery" && a.Account == call.Login.AccountNo))
            {
                var row = call.Row();
                row["ID"] = apply.No;
                row[CommonCode.STOCK_CODE] = apply.Code;
                row[CommonCode.STOCK_NAME] = call.State.NameOf(apply.Code);
                row[CommonCode.PRODUCT_CODE] = apply.ProductCode;
                row[CommonCode.VALID_STATUS] = apply.Status;
                row[CommonCode.ADDRESS] = apply.Info["Address"];
                row[CommonCode.TELEPHONE] = apply.Info["Telephone"];
                row[CommonCode.POSTCODE] = apply.Info["PostCode"];
                row[CommonCode.CONTACT] = apply.Info["Contact"];
                // 替身不收物流费
                row[CommonCode.DELIVER_EXPFEE_FROZEN] = row[CommonCode.DELIVER_EXPFEE] = TradeState.Money(0);
                row[CommonCode.DELIVER_FEE] = TradeState.Money(apply.Fee);
            }
        }

        /// <summary>
        /// 持仓明细：每个持仓一行，明细号即商品代码；可提数量（TOTALFETCHAMOUNT，提货界面预填）为未冻结的数量
        /// </summary>
        private static void PositionDetail(Call call)
        {
            foreach (var position in call.Login.Positions.Where(p => p.Amount > 0))
            {
                var price = call.State.FindProduct(position.Code)?.Price ?? position.Cost;
                var row = call.Row();
                row[ClientDataCode.CSDTLID] = row[ClientDataCode.STOCKCODE] = row[ClientDataCode.BUSINESSCODE] = position.Code;
                row[ClientDataCode.STOCKNAME] = call.State.NameOf(position.Code);
                row[ClientDataCode.BUSINESSPRICE] = TradeState.Money(position.Cost);
                row[ClientDataCode.BUSINESSAMOUNT] = row[ClientDataCode.TCURRENTAMOUNT] = row[ClientDataCode.CURRENTAMOUNT] = TradeState.Number(position.Amount);
                row[ClientDataCode.ENABLEAMOUNT] = row[ClientDataCode.TOTALFETCHAMOUNT] = TradeState.Number(position.Enable);
                row[ClientDataCode.FROZENAMOUNT] = TradeState.Number(position.Frozen);
                row[ClientDataCode.PRICE] = TradeState.Money(price);
                row[ClientDataCode.REFPL] = row[ClientDataCode.PL] = TradeState.Money((price - position.Cost) * position.Amount);
                row[ClientDataCode.TBUSINESSDTTM] = call.State.Today;
            }
        }

        /// <summary>
        /// 提货申请（单个与批量）：冻结所提数量，记为申请中（apy）
        /// </summary>
        private static void PickUpApply(Call call)
        {
            var code = call["STOCK_CAP_INFO.STOCK_CODE"];
            var amount = call.Long("CS_TAKE_APPLY.TAKE_AMT");
            var position = call.Login.Position(code, false);
            if (amount <= 0 || position == null || position.Enable < amount)
                throw new TradeException("可提数量不足");
            position.Frozen += amount;
            var apply = NewApply(call, "PickUp", code);
            apply.Amount = amount;
            apply.Fee = amount * (call.State.FindProduct(code)?.Price ?? position.Cost) * call.State.GoodsFeeRate;
            apply.Status = "apy";
            apply.Info["TakeWay"] = call["CS_TAKE_APPLY.TAKE_WAY"];
            apply.Info["Contact"] = call["CUST_TAKE_APPLY.CONTACT"];
            apply.Info["Address"] = call["CUST_TAKE_APPLY.ADDRESS"];
            apply.Info["PostCode"] = call["CUST_TAKE_APPLY.POST_CODE"];
            apply.Info["Telephone"] = call["POST_INFO.TELEPHONE"];
            apply.Info["Remark"] = call["ORIGINAL_SALE_APPLY.REMARK"];
            call.Row()[ClientDataCode.TAKEAPPLYID] = apply.No;
        }

        private static void PickUpApplyRows(Call call)
        {
            foreach (var apply in call.State.Applies.Where(a => a.Kind == "PickUp" && a.Account == call.Login.AccountNo && call.Matches("STOCK_CAP_INFO.STOCK_CODE", a.Code)))
            {
                var row = call.Row();
                row[ClientDataCode.TAKEAPPLYID] = apply.No;
                row[ClientDataCode.INITDATE] = apply.Date;
                row[ClientDataCode.STOCKCODE] = apply.Code;
                row[ClientDataCode.STOCKNAME] = call.State.NameOf(apply.Code);
                row[ClientDataCode.CLIENTID] = apply.Account;
                row[ClientDataCode.TAKEWAY] = apply.Info["TakeWay"];
                row[ClientDataCode.CONTACTS] = apply.Info["Contact"];
                row[ClientDataCode.CONTACTSTEL] = apply.Info["Telephone"];
                row[ClientDataCode.CONTACTSADDRESS] = apply.Info["Address"];
                row[ClientDataCode.CONTACTSZIPCODE] = apply.Info["PostCode"];
                row[ClientDataCode.TAKEAMOUNT] = TradeState.Number(apply.Amount);
                row[ClientDataCode.TAKEFARE0] = TradeState.Money(apply.Fee);
                // 替身不收快递费
                row[ClientDataCode.TAKEEXPCOST] = TradeState.Money(0);
                row[ClientDataCode.TAKESTATUS] = apply.Status;
                row[ClientDataCode.APPLYDTTM] = apply.Date + " " + apply.Time;
                row[ClientDataCode.REMARK] = apply.Info["Remark"];
            }
        }

        /// <summary>
        /// 撤销提货申请：只撤申请中的，释放冻结
        /// </summary>
        private static void PickUpCancel(Call call)
        {
            var apply = FindApply(call, a => a.Kind == "PickUp" && a.No == call["TAKE_APPLY_ID"]);
            if (apply.Status != "apy")
                throw new TradeException("申请已不可撤销");
            call.Login.Position(apply.Code, false).Frozen -= apply.Amount;
            apply.Status = "cancel";
        }

        /// <summary>
        /// 托管计划：按代码、计划名称、计划编码筛选；可托管数量为计划总量减去未撤的申请
        /// </summary>
        private static void TrustPlans(Call call)
        {
            foreach (var plan in call.State.TrustPlans.Where(p => call.Matches("5374", p.Code) && call.Matches("75E4", p.PlanName) && call.Matches("75F2", p.PlanNo)))
            {
                var row = call.Row();
                row[KeyWordHelper.ListedCode] = plan.Code;
                row[KeyWordHelper.StockName] = call.State.NameOf(plan.Code);
                row[KeyWordHelper.PlanNo] = plan.PlanName;
                row["PlanNum"] = plan.PlanNo;
                row[KeyWordHelper.TrustInAmount] = TradeState.Number(plan.TrustInAmount - TrustApplied(call, plan.Code));
                row[KeyWordHelper.WhName] = plan.WhName;
                row[KeyWordHelper.TrustFee] = TradeState.Money(plan.TrustFee);
                row[KeyWordHelper.HangFee] = TradeState.Money(plan.HangFee);
                row[KeyWordHelper.HangGuidePrice] = TradeState.Money(plan.HangGuidePrice);
                row[KeyWordHelper.OnlineOfferRatio] = plan.OnlineOfferRatio;
                row[KeyWordHelper.IpoOfferRatio] = plan.IpoOfferRatio;
                row[KeyWordHelper.TrustBeginDateTime] = plan.TrustBegin;
                row[KeyWordHelper.TrustEndDateTime] = plan.TrustEnd;
            }
        }

        private static long TrustApplied(Call call, string code)
        {
            return call.State.Applies.Where(a => a.Kind == "Trust" && a.Code == code && a.Status != "K").Sum(a => a.Amount);
        }

        /// <summary>
        /// 托管（预配售）申请：客户号须相符，数量不超过计划余量，按单位配售佣金与挂钩费冻结资金，记为已提交（0）
        /// </summary>
        private static void TrustSubmit(Call call)
        {
            var account = call.Login;
            if (call["CAP_ACCT_INFO.CUST_NO"] != account.User["CUST_NO"])
                throw new TradeException("客户号不符");
            var plan = call.State.TrustPlans.FirstOrDefault(p => p.Code == call["STOCK_CAP_INFO.STOCK_CODE"]) ?? throw new TradeException("没有该代码的托管计划：" + call["STOCK_CAP_INFO.STOCK_CODE"]);
            var amount = call.Long("TRUSTEESHIP_INFO.APPLY_AMT");
            if (amount <= 0 || amount > plan.TrustInAmount - TrustApplied(call, plan.Code))
                throw new TradeException("申请数量须在 1 到计划余量 " + (plan.TrustInAmount - TrustApplied(call, plan.Code)) + " 之间");
            var fee = amount * (plan.TrustFee + plan.HangFee);
            if (account.Enable < fee)
                throw new TradeException("可用资金不足以支付配售佣金与挂钩费");
            account.Frozen += fee;
            var apply = NewApply(call, "Trust", plan.Code);
            apply.Amount = amount;
            apply.Balance = amount * plan.TrustFee;
            apply.Fee = amount * plan.HangFee;
            apply.Status = "0";
            call.Row()[KeyWordHelper.TrusteeshipId] = apply.No;
        }

        /// <summary>
        /// 撤销托管申请：只撤已提交的，释放冻结的费用，记为取消成功（K）
        /// </summary>
        private static void TrustCancel(Call call)
        {
            var apply = FindApply(call, a => a.Kind == "Trust" && a.No == call["TRUSTEESHIP_INFO.ID"]);
            if (apply.Status != "0")
                throw new TradeException("申请已不可撤销");
            call.Login.Frozen -= apply.Balance + apply.Fee;
            apply.Status = "K";
        }

        private static void TrustApplyRows(Call call)
        {
            foreach (var apply in call.State.Applies.Where(a => a.Kind == "Trust" && a.Account == call.Login.AccountNo && call.Matches("STOCK_CAP_INFO.STOCK_CODE", a.Code)))
            {
                var plan = call.State.TrustPlans.First(p => p.Code == apply.Code);
                var row = call.Row();
                row[KeyWordHelper.TrusteeshipId] = apply.No;
                row[KeyWordHelper.ListedCode] = apply.Code;
                row[KeyWordHelper.StockName] = call.State.NameOf(apply.Code);
                row[KeyWordHelper.TrustInAmount] = TradeState.Number(apply.Amount);
                row[KeyWordHelper.WhName] = plan.WhName;
                row[KeyWordHelper.TrustFee] = TradeState.Money(apply.Balance);
                row[KeyWordHelper.HangFee] = TradeState.Money(apply.Fee);
                row[KeyWordHelper.AuditStatus] = apply.Status;
                row[KeyWordHelper.TrustDate] = apply.Date;
                row[KeyWordHelper.TrustBeginDateTime] = plan.TrustBegin;
                row[KeyWordHelper.TrustEndDateTime] = plan.TrustEnd;
                row[KeyWordHelper.ReceiveBeginDateTime] = plan.ReceiveBegin;
                row[KeyWordHelper.ReceiveEndDateTime] = plan.ReceiveEnd;
            }
        }
    }
}
