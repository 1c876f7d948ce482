// 替身服务器（stubs/TradeServer）的一部分：代替交易服务器的发售（原有份额挂牌）与增发功能号。
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Ralrorio.Base.Core;
using static Ralrorio.Base.Common.OriginalSaleProtocol;

namespace Ralrorio.TradeServer
{
    /// <summary>
    /// 发售（原有份额挂牌）：登记信息、申购、撤单、申购查询、缴款；增发：登记、明细、直接缴款
    /// </summary>
    public static partial class TradeFunctions
    {
        private static void AddSaleFunctions(Dictionary<string, Action<Call>> functions)
        {
            functions[TradeProtocol.ORIGINAL_SALE_REGIST_INFO_QUERY] = functions[TradeProtocol.PRODUCT_ADD_REGIST_INFO_QUERY] = SaleRegistRows;
            functions[TradeProtocol.ORIGINAL_SALE_SUBMIT] = SaleSubmit;
            functions[TradeProtocol.ORIGINAL_SALE_CANCEL] = SaleCancel;
            functions[TradeProtocol.ORIGINAL_SALE_INFO_QUERY] = functions[TradeProtocol.PRODUCT_ADD_DETAIL_QUERY] = SaleApplyRows;
            functions[TradeProtocol.ORIGINAL_SALE_PAY] = SalePay;
            functions[TradeProtocol.PRODUCT_ADD_DIRECTLY_PAY] = ProductAddPay;
        }

        private static IEnumerable<Apply> SaleApplies(Call call, string code)
        {
            return call.State.Applies.Where(a => a.Kind == "OriginalSale" && a.Code == code);
        }

        /// <summary>
        /// 状态：待申购（可撤）→ 品种截止申购（状态不再是 PREODR）后配售为待缴款 → 缴款后为已缴款。
        /// 配售：截止申购的品种，其待申购的申请按申购量配售（总量不超过发行数量时全额，否则按比例、按配号单位取整），改为待缴款
        /// </summary>
        private static void Allot(Call call, Issue issue)
        {
            var waiting = SaleApplies(call, issue.Code).Where(a => a.Status == PROT_VALUE_KX_SGZT_DAISHENGOU).ToList();
            if (issue.Status == "PREODR" || waiting.Count == 0)
                return;
            var applied = waiting.Sum(a => a.Amount);
            foreach (var apply in waiting)
            {
                var allotted = applied <= issue.Total ? apply.Amount : apply.Amount * issue.Total / applied / issue.LotteryUnit * issue.LotteryUnit;
                apply.Info["Allotted"] = TradeState.Number(allotted);
                apply.Status = PROT_VALUE_KX_SGZT_DAIJIAOKUAN;
            }
        }

        private static long Allotted(Apply apply)
        {
            return apply.Info.TryGetValue("Allotted", out var allotted) ? long.Parse(allotted, CultureInfo.InvariantCulture) : 0;
        }

        private static void SaleRegistRows(Call call)
        {
            foreach (var issue in Issues(call, call["STOCK_CAP_INFO.STOCK_CODE"]))
            {
                Allot(call, issue);
                var applies = SaleApplies(call, issue.Code).ToList();
                var allotted = applies.Sum(Allotted);
                var row = call.Row();
                row[PROT_KX_WTMRZQDM] = issue.Code;
                row[PROT_KX_ZQDMMC] = issue.Name;
                row[PROT_ZDGM_WT] = TradeState.Number(issue.LotteryUnit);
                row[PROT_KX_FXSL] = TradeState.Number(issue.Total);
                row[PROT_KX_FXJ] = TradeState.Money(issue.Price);
                row[PROT_KX_SXFL] = issue.FeeRate.ToString(CultureInfo.InvariantCulture);
                row[PROT_KX_SGSLS] = TradeState.Number(applies.Sum(a => a.Amount));
                row[PROT_KX_SGJES] = TradeState.Money(applies.Sum(a => a.Balance));
                row[PROT_KX_SGSXFS] = TradeState.Money(applies.Sum(a => a.Fee));
                row[PROT_KX_ZQSLS] = TradeState.Number(allotted);
                row[PROT_KX_ZQJES] = TradeState.Money(allotted * issue.Price);
                row[PROT_KX_ZQSXFS] = TradeState.Money(allotted * issue.Price * issue.FeeRate);
                row[PROT_KX_SGKSRQ] = issue.StartDate;
                row[PROT_KX_SGZZR] = issue.EndDate;
                row[PROT_KX_MZRQ] = issue.LotteryDate;
                row[PROT_KX_JTRQ] = issue.AllocateDate;
                row[PROT_KX_JSRQ] = issue.MarketDate;
            }
        }

        /// <summary>
        /// 发售申购：品种须可申购，数量在上下限内且为配号单位的整数倍；按发行价与手续费率冻结金额与手续费
        /// </summary>
        private static void SaleSubmit(Call call)
        {
            var account = call.Login;
            var issue = FindIssue(call, call["STOCK_CAP_INFO.STOCK_CODE"]);
            var amount = call.Long("ORIGINAL_SALE_APPLY.APPLY_AMT");
            if (issue.Status != "PREODR")
                throw new TradeException(issue.Name + " 不在申购期");
            if (amount < issue.Min || amount > issue.Max || amount % issue.LotteryUnit != 0)
                throw new TradeException("申购数量须在 " + issue.Min + " 到 " + issue.Max + " 之间，且为 " + issue.LotteryUnit + " 的整数倍");
            var balance = amount * issue.Price;
            var fee = balance * issue.FeeRate;
            if (account.Enable < balance + fee)
                throw new TradeException("可用资金不足");
            account.Frozen += balance + fee;
            var apply = NewApply(call, "OriginalSale", issue.Code);
            apply.Amount = amount;
            apply.Price = issue.Price;
            apply.Balance = balance;
            apply.Fee = fee;
            apply.Status = PROT_VALUE_KX_SGZT_DAISHENGOU;
            call.Row()[PROT_KX_ID] = apply.No;
        }

        /// <summary>
        /// 发售撤单：只撤待申购的，释放冻结并删去申请
        /// </summary>
        private static void SaleCancel(Call call)
        {
            var apply = FindApply(call, a => a.Kind == "OriginalSale" && a.No == call["ORIGINAL_SALE_APPLY.ID"]);
            if (apply.Status != PROT_VALUE_KX_SGZT_DAISHENGOU)
                throw new TradeException("申请已不可撤销");
            call.Login.Frozen -= apply.Balance + apply.Fee;
            call.State.Applies.Remove(apply);
        }

        private static void SaleApplyRows(Call call)
        {
            var code = call["STOCK_CAP_INFO.STOCK_CODE"];
            foreach (var issue in Issues(call, code))
                Allot(call, issue);
            foreach (var apply in call.State.Applies.Where(a => a.Kind == "OriginalSale" && a.Account == call.Login.AccountNo
                && (string.IsNullOrEmpty(code) || a.Code == code) && call.Matches("ORIGINAL_SALE_APPLY.APPLY_STATUS", a.Status)))
            {
                var issue = FindIssue(call, apply.Code);
                // 配售后报配售的数量、金额与手续费，即缴款时所付的
                var amount = apply.Status == PROT_VALUE_KX_SGZT_DAISHENGOU ? apply.Amount : Allotted(apply);
                var row = call.Row();
                row[PROT_KX_ID] = apply.No;
                row[PROT_KX_WTMRZQDM] = apply.Code;
                row[PROT_ZDGM_WT] = TradeState.Number(issue.LotteryUnit);
                row[PROT_KX_SGSL] = TradeState.Number(amount);
                row[PROT_KX_SGJE] = TradeState.Money(amount * apply.Price);
                row[PROT_KX_SGSXF] = TradeState.Money(amount * apply.Price * issue.FeeRate);
                row[PROT_KX_FXSL] = TradeState.Number(issue.Total);
                row[PROT_KX_FXJ] = TradeState.Money(issue.Price);
                row[PROT_KX_SXFL] = issue.FeeRate.ToString(CultureInfo.InvariantCulture);
                row[PROT_KX_SGZT] = apply.Status;
                row[PROT_KX_SGRQ] = apply.Date;
            }
        }

        /// <summary>
        /// 缴款：只缴待缴款的；释放申购时的冻结，按配售数量付款与手续费并得持仓
        /// </summary>
        private static void SalePay(Call call)
        {
            var account = call.Login;
            var apply = FindApply(call, a => a.Kind == "OriginalSale" && a.No == call["ORIGINAL_SALE_APPLY.ID"]);
            if (apply.Status != PROT_VALUE_KX_SGZT_DAIJIAOKUAN)
                throw new TradeException("申请不在待缴款状态");
            var allotted = Allotted(apply);
            var balance = allotted * apply.Price;
            account.Frozen -= apply.Balance + apply.Fee;
            call.State.MovePosition(account, apply.Code, allotted, apply.Price, "发售缴款", apply.No);
            call.State.MoveFunds(account, -(balance + balance * FindIssue(call, apply.Code).FeeRate), "发售缴款", apply.Code, apply.No);
            apply.Status = PROT_VALUE_KX_SGZT_YIJIAOKUAN;
        }

        /// <summary>
        /// 增发直接缴款：品种须可申购，按发行价与手续费率付款并得持仓，记为已缴款
        /// </summary>
        private static void ProductAddPay(Call call)
        {
            var account = call.Login;
            var issue = FindIssue(call, call["STOCK_CAP_INFO.STOCK_CODE"]);
            var amount = call.Long("OFFER_INFO_APPLY.APPLY_AMT");
            if (issue.Status != "PREODR")
                throw new TradeException(issue.Name + " 不在申购期");
            if (amount <= 0 || amount % issue.LotteryUnit != 0)
                throw new TradeException("数量须为 " + issue.LotteryUnit + " 的整数倍");
            var balance = amount * issue.Price;
            var fee = balance * issue.FeeRate;
            if (account.Enable < balance + fee)
                throw new TradeException("可用资金不足");
            call.State.MovePosition(account, issue.Code, amount, issue.Price, "增发缴款");
            call.State.MoveFunds(account, -(balance + fee), "增发缴款", issue.Code);
            var apply = NewApply(call, "OriginalSale", issue.Code);
            apply.Amount = amount;
            apply.Price = issue.Price;
            apply.Balance = balance;
            apply.Fee = fee;
            apply.Status = PROT_VALUE_KX_SGZT_YIJIAOKUAN;
            apply.Info["Allotted"] = TradeState.Number(amount);
            call.Row()[PROT_KX_ID] = apply.No;
        }
    }
}
