/*
 * Builds one display row from a string dictionary record. The constructor reads each field by key
 * through CommonUtil.GetDicValueByKey. Some values pass through unchanged, and the rest become a
 * status label, a percentage or money text. Each helper is static in effect: it only turns its
 * input into the string that goes into one property. Number-parsing errors are caught inside the
 * helpers and replaced with fallback text, so a bad number never stops the row from being built.
 */
using System;
using System.Collections.Generic;
using Ralrorio.Base.Util;

namespace Ralrorio.Client.ViewModel.Model
{
    public class CfItemQueryModel:GalaSoft.MvvmLight.ViewModelBase
    {
        #region properties
        public string Index { get; set; }

        public string CfCode { get; set; }

        public string CfName { get; set; }

        public string CfState { get; set; }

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
        #endregion

        /// <summary>
        /// Index is not assigned here, so it stays null until the caller sets it.
        /// </summary>
        public CfItemQueryModel(Dictionary<string,string> dic)
        {
            CfCode = CommonUtil.GetDicValueByKey(dic, "code");
            CfName = CommonUtil.GetDicValueByKey(dic, "name");
            CfState = ResolveState(CommonUtil.GetDicValueByKey(dic, "state"));
            CfSunscribePrice = CommonUtil.GetDicValueByKey(dic, "securitiesPrice");
            CfSunscribeMin = CommonUtil.GetDicValueByKey(dic, "singleSubscription");
            CfSunscribeMax = CommonUtil.GetDicValueByKey(dic, "singleSubscriptionUpper");
            // The raw amounts are kept in locals because GetRateOfProgress has to parse them as
            // numbers. Passing it the text that GetMoney produces would mean parsing formatted
            // output instead.
            string exp=CommonUtil.GetDicValueByKey(dic, "expectRaise");
            string real = CommonUtil.GetDicValueByKey(dic, "haveRaise");
            CfExpectRaise = GetMoney(exp);
            CfRealRaise = GetMoney(real);
            CfExpectRate = GetExpectRate(CommonUtil.GetDicValueByKey(dic, "expectRate"));
            CfItemCycle = CommonUtil.GetDicValueByKey(dic, "itemCycle");
            CfSunscribeStartDate = CommonUtil.GetDicValueByKey(dic, "advanceStTime");
            CfSunscribeEndDate = CommonUtil.GetDicValueByKey(dic, "advanceEndTime");
            CfUrl = CommonUtil.GetDicValueByKey(dic, "protocoUrl");
            CfRateOfProgress = GetRateOfProgress(exp, real);
        }

        /// <summary>
        /// Maps the status code to a display label. An empty code gets the "unknown" label, and any
        /// code other than 0 to 4, including null, gets an empty string.
        /// </summary>
        protected  static string ResolveState(string bs)
        {
            switch (bs)
            {
                case "": return "未知";
                case "0": return "未开始";
                case "1": return "认购中";
                case "2": return "已售罄";
                case "3": return "已到期";
                case "4": return "已收益";
                default: return "";
            }
        }

        /// <summary>
        /// Treats the input as a fraction. For example, "0.0525" becomes 5.25 and then "5.25%",
        /// shaped by RalrorioConst.DecimalFormat. Math.Round uses midpoint-to-even rounding by
        /// default, and double.Parse follows the current culture. Unparseable input, including
        /// null, is returned unchanged.
        /// </summary>
        private string GetExpectRate(string rate)
        {
            try
            {
                double dbRate=double.Parse(rate);
                return string.Format("{0}%", (Math.Round(dbRate * (double)100,2)).ToString(RalrorioConst.DecimalFormat));
            }
            catch (Exception)
            {
                return rate;
            }
        }

        /// <summary>
        /// Computes raised divided by expected, times 100, rounded to two places. For example,
        /// expect "200000" and real "50000" give 25, which becomes "25%" after formatting. If
        /// either value fails to parse, the result is "--".
        /// </summary>
        private string GetRateOfProgress(string expect,string real)
        {
            try
            {
                double dbExpect = double.Parse(expect);
                double dbReal = double.Parse(real);
                return string.Format("{0}%", (Math.Round(dbReal / dbExpect * (double)100, 2)).ToString(RalrorioConst.DecimalFormat));
            }
            catch (Exception)
            {
                return "--";
            }
        }

        /// <summary>
        /// Null or empty input returns "" without calling QuoteUtil. Parse or formatting errors
        /// also give "".
        /// </summary>
        private string GetMoney(string money)
        {
            try
            {
                if (string.IsNullOrEmpty(money))
                {
                    return "";
                }
                return Ralrorio.Quote.Core.QuoteUtil.GetTotalMoney(double.Parse(money), 1, "", 0);
            }
            catch (Exception)
            {
                return "";
            }
        }
    }
}
