/*
 * Turns one row of a product query result, given as a dictionary keyed by Chinese column names,
 * into display strings for binding. The constructor reads each column once and sends state, raise
 * totals, expected rate and progress through the private helpers. Each helper catches parse
 * failures and falls back to a string, so a malformed row still yields a model.
 */
using System;
using System.Collections.Generic;
using Ralrorio.Base.Util;
using Ralrorio.Quote.Core;

namespace Ralrorio.Client.ViewModel.Model
{
    public class CfItemQueryModel : GalaSoft.MvvmLight.ViewModelBase
    {
        public CfItemQueryModel(Dictionary<string, string> dic)
        {
            CfCode = CommonUtil.GetDicValueByKey(dic, "产品代码");
            CfName = CommonUtil.GetDicValueByKey(dic, "产品名称");
            CfState = ResolveState(CommonUtil.GetDicValueByKey(dic, "产品状态"));
            CfSunscribePrice = CommonUtil.GetDicValueByKey(dic, "认购份额");
            CfSunscribeMin = CommonUtil.GetDicValueByKey(dic, "申购起点金额");
            CfSunscribeMax = CommonUtil.GetDicValueByKey(dic, "申购上限金额");
            // The raw totals stay in locals because they feed both the formatted money strings and
            // the progress percentage, which needs the unformatted numbers.
            var totalAmount = CommonUtil.GetDicValueByKey(dic, "计划募集总数量");
            var totalAmountReal = CommonUtil.GetDicValueByKey(dic, "目前募集总数量");
            CfExpectRaise = GetMoney(totalAmount);
            CfRealRaise = GetMoney(totalAmountReal);
            CfExpectRate = GetExpectRate(CommonUtil.GetDicValueByKey(dic, "预期年化收益"));
            CfItemCycle = CommonUtil.GetDicValueByKey(dic, "项目周期");
            CfSunscribeStartDate = CommonUtil.GetDicValueByKey(dic, "预约开始日期");
            CfSunscribeEndDate = CommonUtil.GetDicValueByKey(dic, "预约结束日期");
            CfUrl = CommonUtil.GetDicValueByKey(dic, "宣传页面URL");
            CfRateOfProgress = GetRateOfProgress(totalAmount, totalAmountReal);
        }

        /// <summary>
        /// An empty code gets its own label, while any code not listed here falls through to an
        /// empty string.
        /// </summary>
        protected static string ResolveState(string bs)
        {
            switch (bs)
            {
                case "": return "未知";
                case "1": return "预约中";
                case "0": return "被删除";
                case "3": return "预约完成";
                case "x": return "预约暂停";
                case "s": return "预约停止";
               
            }
            return "";
        }

        /// <summary>
        /// Treats the input as a fraction: "0.0525" becomes 5.25 after scaling and rounding, then
        /// "5.25%". Any parse failure, including null, returns the input unchanged.
        /// </summary>
        private string GetExpectRate(string rate)
        {
            try
            {
                var tempRate = double.Parse(rate);
                var result = "{0:N}%";
                var value = Math.Round(tempRate*100, 2);
                // value is already a string, so the pattern only appends the percent sign; the N
                // format gives two decimals and culture-dependent group separators.
                return string.Format(result, value.ToString("N"));
            }
            catch (Exception)
            {
                return rate;
            }
        }

        /// <summary>
        /// Raised amount over planned amount as a percentage: planned "200000" and raised "50000"
        /// give "25.00%". A zero plan is caught before dividing, which would otherwise give
        /// infinity or NaN, and unparseable input also reports "0.00%".
        /// </summary>
        private string GetRateOfProgress(string expect, string real)
        {
            try
            {
                var excpect = double.Parse(expect);
                var real2 = double.Parse(real);
                if (excpect == 0)
                {
                    return "0.00%";
                }
                var result = "{0:N}%";
                var value = Math.Round((real2 / excpect) * 100, 2);
                return string.Format(result, value.ToString("N"));
            }
            catch (Exception)
            {
                return "0.00%";
            }
        }

        /// <summary>
        /// Null or empty input and unparseable numbers both give an empty string, so a missing
        /// total shows blank rather than zero.
        /// </summary>
        private string GetMoney(string money)
        {
            try
            {
                if (string.IsNullOrEmpty(money))
                {
                    return "";
                }
                var str = QuoteUtil.GetTotalMoney(double.Parse(money), 1, "", 0);
                return str;
            }
            catch (Exception)
            {
                return "";
            }
        }

        public string Index { get; set; }
        public string CfCode { get; set; }
        public string CfName { get; set; }
        public string CfState { get; set; }    //产品状态
        public string CfSunscribePrice { get; set; }
        public string CfSunscribeMin { get; set; }

        public string CfSunscribeMax { get; set; }

        public string CfExpectRaise { get; set; }

        public string CfRealRaise { get; set; }

        public string CfExpectRate { get; set; }

        public string CfItemCycle { get; set; }

        public string CfSunscribeStartDate { get; set; }

        public string CfSunscribeEndDate { get; set; }

        public string CfUrl { get; set; }

        public string CfRateOfProgress { get; set; }
    }
}
