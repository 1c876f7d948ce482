/*
 * Builds a holdings row from a dictionary keyed by Chinese column names, copying codes and share
 * counts as given and turning the rights-way code into a display label.
 */
using System;
using System.Collections.Generic;
using Ralrorio.Base.Util;

namespace Ralrorio.Client.ViewModel.Model
{
    public class CfQueryPositionModel : GalaSoft.MvvmLight.ViewModelBase
    {
        public CfQueryPositionModel(Dictionary<string, string> dic)
        {
            CfCode = CommonUtil.GetDicValueByKey(dic, "产品代码");
            CfName = CommonUtil.GetDicValueByKey(dic, "产品名称");
            CfRightNumber = CommonUtil.GetDicValueByKey(dic, "持有份额");
            CfEnableNumber = CommonUtil.GetDicValueByKey(dic, "可用份额");
            // The raw code is kept next to its label so callers can still test the code itself.
            CfRightsWayValue = CommonUtil.GetDicValueByKey(dic, "权益方式");
            CfRightsWay = GetRightsWay(CfRightsWayValue);
        }

        /// <summary>
        /// Only "1" and "0" have labels; anything else, including null, yields an empty string.
        /// </summary>
        private string GetRightsWay(string way)
        {
            switch (way)
            {
                case "1": return "每日收益";
                case "0": return "每次分红";
                default: return "";
            }
        }

        public string Index { get; set; }
        public string CfCode { get; set; }
        public string CfName { get; set; }
        public string CfRightNumber { get; set; }    //持有份额
        public string CfEnableNumber { get; set; }    //可用份额
        public string CfRightsWay { get; set; }   //收益方式
        public string CfRightsWayValue { get; set; }   //收益方式
    }
}
