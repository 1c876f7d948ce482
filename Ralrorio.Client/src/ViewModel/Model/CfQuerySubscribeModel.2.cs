/*
 * Builds one subscription record row from a string dictionary. Code, name, share count, amount,
 * time and date are copied as raw strings with no formatting. Only the currency is resolved, from
 * the bandNo key, into a display label. Index is not set by the constructor and stays null until
 * the caller assigns it.
 */
using System;
using System.Collections.Generic;
using Ralrorio.Base.Util;

namespace Ralrorio.Client.ViewModel.Model
{
    public class CfQuerySubscribeModel : GalaSoft.MvvmLight.ViewModelBase
    {
        #region Propeties
        /// <summary>
        /// 序号
        /// </summary>
        public string Index { get; set; }
        /// <summary>
        /// 产品代码
        /// </summary>
        public string CfCode { get; set; }
        /// <summary>
        /// 产品名称
        /// </summary>
        public string CfName { get; set; }
        /// <summary>
        /// 认购份额
        /// </summary>
        public string CfSubscribeNum { get; set; }
        /// <summary>
        /// 认购金额
        /// </summary>
        public string CfSubscribeMoney { get; set; }
        /// <summary>
        /// 认购时间
        /// </summary>
        public string CfSubscribeTime { get; set; }
        /// <summary>
        /// 认购日期
        /// </summary>
        public string CfSubscribeDate { get; set; }
        /// <summary>
        /// 认购方式
        /// </summary>
        public string CfMoneyType { get; set; }
        #endregion

        public CfQuerySubscribeModel(Dictionary<string, string> dic)
        {
            CfCode = CommonUtil.GetDicValueByKey(dic, "code");
            CfName = CommonUtil.GetDicValueByKey(dic, "name");
            CfSubscribeNum = CommonUtil.GetDicValueByKey(dic, "entrustAmount");
            // The subscription amount is read from the cashBanknoteFrost key and kept as the raw
            // string. It is not passed through any money formatting.
            CfSubscribeMoney = CommonUtil.GetDicValueByKey(dic, "cashBanknoteFrost");
            CfSubscribeTime = CommonUtil.GetDicValueByKey(dic, "entrustTime");
            CfSubscribeDate = CommonUtil.GetDicValueByKey(dic, "entrustDate");
            CfMoneyType = GetMoneyType(CommonUtil.GetDicValueByKey(dic, "bandNo"));
        }

        /// <summary>
        /// Only an empty code gives the RMB label. "1" and every other value, including null, which
        /// falls to default in a string switch, give the US dollar label. So the explicit "1" case
        /// returns the same result as default.
        /// </summary>
        private string GetMoneyType(string type)
        {
            switch (type)
            {
                case "": return "人民币";
                case "1": return "美元";
                default: return "美元";
            }
        }
    }
}
