/*
 * Builds a subscription record from a dictionary keyed by Chinese column names; each field is
 * copied as given except the fund account column, which is reduced to one of two account labels.
 */
using System;
using System.Collections.Generic;
using Ralrorio.Base.Util;

namespace Ralrorio.Client.ViewModel.Model
{
    public class CfQuerySubscribeModel : GalaSoft.MvvmLight.ViewModelBase
    {
        public CfQuerySubscribeModel(Dictionary<string, string> dic)
        {
            CfCode = CommonUtil.GetDicValueByKey(dic, "产品代码");
            CfName = CommonUtil.GetDicValueByKey(dic, "产品名称");
            CfSubscribeNum = CommonUtil.GetDicValueByKey(dic, "预约份额");
            CfSubscribeMoney = CommonUtil.GetDicValueByKey(dic, "预约金额");
            CfSubscribeTime = CommonUtil.GetDicValueByKey(dic, "预约时间");
            CfSubscribeDate = CommonUtil.GetDicValueByKey(dic, "预约日期");
            CfMoneyType = GetMoneyType( CommonUtil.GetDicValueByKey(dic, "资金账号"));
        }

        /// <summary>
        /// Only an empty string selects the first label; "0", null and every other value, including
        /// an actual account number, reach the second label, because case "0" shares the default
        /// branch.
        /// </summary>
        private string GetMoneyType(string type)
        {
            switch (type)
            {
                case "": return "借款账户";
                case "0":
                default: return "放款账户";
            }
        }

        public string Index { get; set; }
        public string CfCode { get; set; }
        public string CfName { get; set; }
        public string CfSubscribeNum { get; set; }    //预约份额
        public string CfSubscribeMoney { get; set; }    //预约金额
        public string CfSubscribeTime { get; set; }   //预约时间
        public string CfSubscribeDate { get; set; }   //预约日期
        public string CfMoneyType { get; set; }    //资金账户
    }
}
