/*
 * Builds one holding row from a string dictionary. Code, name and the two share counts are copied
 * as they come. The rights-way code is stored twice: raw in CfRightsWayValue and as a display
 * label in CfRightsWay. The raw value is read first because the label is derived from it. Index is
 * left for the caller to set.
 */
using System;
using System.Collections.Generic;
using Ralrorio.Base.Util;

namespace Ralrorio.Client.ViewModel.Model
{
    public class CfQueryPositionModel:GalaSoft.MvvmLight.ViewModelBase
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
        /// 权益实有份额
        /// </summary>
        public string CfRightNumber { get; set; }
        /// <summary>
        /// 可用份额
        /// </summary>
        public string CfEnableNumber { get; set; }
        /// <summary>
        /// 收益方式
        /// </summary>
        public string CfRightsWay { get; set; }

        /// <summary>
        /// 原始收益方式
        /// </summary>
        public string CfRightsWayValue { get; set; }
        #endregion

        public CfQueryPositionModel(Dictionary<string, string> dic)
        {
            CfCode = CommonUtil.GetDicValueByKey(dic, "code");
            CfName = CommonUtil.GetDicValueByKey(dic, "name");
            CfRightNumber = CommonUtil.GetDicValueByKey(dic, "rightNumber");
            CfEnableNumber = CommonUtil.GetDicValueByKey(dic, "enableNumber");
            CfRightsWayValue=CommonUtil.GetDicValueByKey(dic, "rightsWay");
            CfRightsWay = GetRightsWay(CfRightsWayValue);
        }

        /// <summary>
        /// "0" gives the guaranteed-income label and "1" gives the floating-income label. Any other
        /// value, including empty or null, gives an empty label, while the raw code is still kept
        /// in CfRightsWayValue.
        /// </summary>
        private string GetRightsWay(string way)
        {
            switch (way)
            {
                case "0": return "保证收益";
                case "1": return "浮动收益";
                default: return "";
            }
        }
    }
}
