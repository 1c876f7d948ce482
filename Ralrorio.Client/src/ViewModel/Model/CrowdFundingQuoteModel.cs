/*
 * Builds a row for a crowdfunding quote or order list out of a string dictionary of returned
 * fields. The constructor reads each field through CommonUtil.GetDicValueByKey, using a key from
 * ReadBackValue. The occur-type and order-state codes go through the two static resolvers, which
 * turn a code into display text. The properties are plain auto-properties, so setting one after
 * construction raises no PropertyChanged, even though the class derives from ViewModelBase.
 */
using Ralrorio.Base.Util;
using System.Collections.Generic;

namespace Ralrorio.Client.ViewModel.Model
{

    public class CrowdFundingQuoteModel : GalaSoft.MvvmLight.ViewModelBase
    {
        /// <summary>
        /// The constructor never assigns Index, so it stays null until the caller numbers the row.
        /// </summary>
        public string Index { get; set; }
        public string CfCode { get; set; }
        public string CfName { get; set; }
        public string CfRightNumber { get; set; }
        public string CfMoney { get; set; }
        public string CfEntrustBs { get; set; }
        public string CfEntrustStatus { get; set; }
        public string CfEntrustNum { get; set; }
        public string CfOccurDate { get; set; }

        /// <summary>
        /// Every property is read from dic once, here. The dictionary is not kept, so later changes
        /// to it do not reach this object.
        /// </summary>
        public CrowdFundingQuoteModel(Dictionary<string,string> dic)
            : base()
        {
            CfCode = CommonUtil.GetDicValueByKey(dic, Ralrorio.Base.Config.ReadBackValue.LOCALSTOCKCODE);
            CfName = CommonUtil.GetDicValueByKey(dic, Ralrorio.Base.Config.ReadBackValue.NAME);
            CfRightNumber = CommonUtil.GetDicValueByKey(dic, Ralrorio.Base.Config.ReadBackValue.B_NUMBER);
            CfMoney = CommonUtil.GetDicValueByKey(dic, Ralrorio.Base.Config.ReadBackValue.OCCUR_BALANCE);
            // Direction and state are stored as resolved display text rather than raw codes, so
            // the raw codes cannot be read back from this object.
            CfEntrustBs = ResolveEntrustBs(CommonUtil.GetDicValueByKey(dic, Ralrorio.Base.Config.ReadBackValue.ACTUAL_OCCUR_TYPE));
            CfEntrustStatus = ResolveEntrustStatus(CommonUtil.GetDicValueByKey(dic, Ralrorio.Base.Config.ReadBackValue.ORDER_STATE));
            CfEntrustNum = CommonUtil.GetDicValueByKey(dic, Ralrorio.Base.Config.ReadBackValue.ENTRUST_NO);
            CfOccurDate = CommonUtil.GetDicValueByKey(dic, Ralrorio.Base.Config.ReadBackValue.ARRIVE_DATE);
        }

        protected static string ResolveEntrustBs(string bs)
        {
            // A code equal to ConstDefine.ORDER_BUY gives the subscription text and ORDER_SELL
            // gives the redemption text. Any other code, including null, falls to default and
            // gives an empty string.
            switch (bs)
            { 
                case Ralrorio.Base.Constant.ConstDefine.ORDER_BUY:
                    return Ralrorio.Base.Constant.ConstString.ICOpt_Subs;
                case Ralrorio.Base.Constant.ConstDefine.ORDER_SELL :
                    return Ralrorio.Base.Constant.ConstString.ICOpt_Redem;
                default:
                    return "";
            }
        }

        /// <summary>
        /// 委托状态 
        /// 撤单相关有：待撤、部撤、已撤 
        /// </summary>
        protected static string ResolveEntrustStatus(string state)
        {
            // The state is compared against the same ConstDefine order constants that
            // ResolveEntrustBs uses, and each is mapped to its own ICOpt text. The literal "1999"
            // is the one case written inline, and any unmatched or null state becomes an empty
            // string.
            switch (state)
            {
                case Ralrorio.Base.Constant.ConstDefine.ORDER_BUY:
                    return Ralrorio.Base.Constant.ConstString.ICOpt_Unsub;
                case Ralrorio.Base.Constant.ConstDefine.ORDER_SELL:
                    return Ralrorio.Base.Constant.ConstString.ICOpt_PartUnsub;
                case Ralrorio.Base.Constant.ConstDefine.ORDER_UNKNOW :
                    return Ralrorio.Base.Constant.ConstString.ICOpt_AllUnsub;
                case Ralrorio.Base.Constant.ConstDefine.ORDER_EXCEPTION :
                    return Ralrorio.Base.Constant.ConstString.ICOpt_ExceptionString;
                case "1999": //已成交
                    return "已成交";
                default:
                    return "";
            }
        }
    }
}
