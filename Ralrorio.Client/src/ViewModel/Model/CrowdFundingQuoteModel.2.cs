/*
 * Builds a display row for a crowdfunding order from a string dictionary keyed by server field
 * names. The constructor pulls each value through CommonUtil.GetDicValueByKey and stores it in a
 * plain property. The direction and status codes first pass through the two static resolvers,
 * which turn known codes into Chinese display text and anything else into an empty string. The
 * properties only hold values and raise no change notification, so assigning one later does not by
 * itself refresh a bound view.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Ralrorio.Base.Util;

namespace Ralrorio.Client.ViewModel.Model
{
    public class CrowdFundingQuoteModel : GalaSoft.MvvmLight.ViewModelBase
    {
        /// <summary>
        /// Index is not read from the dictionary, so it stays null until a caller assigns it.
        /// </summary>
        string index;

        /// <summary>
        /// 序号
        /// </summary>
        public string Index
        {
            get { return index; }
            set { index = value; }
        }
        string cfCode;

        /// <summary>
        /// 众筹代码
        /// </summary>
        public string CfCode
        {
            get { return cfCode; }
            set { cfCode = value; }
        }
        string cfName;

        /// <summary>
        /// 众筹名称
        /// </summary>
        public string CfName
        {
            get { return cfName; }
            set { cfName = value; }
        }
        string cfRightNumber;

        /// <summary>
        /// 众筹权益
        /// </summary>
        public string CfRightNumber
        {
            get { return cfRightNumber; }
            set { cfRightNumber = value; }
        }
        string cfMoney;

        /// <summary>
        /// 众筹金额
        /// </summary>
        public string CfMoney
        {
            get { return cfMoney; }
            set { cfMoney = value; }
        }
        string cfEntrustBs;

        /// <summary>
        /// 买卖方向
        /// </summary>
        public string CfEntrustBs
        {
            get { return cfEntrustBs; }
            set { cfEntrustBs = value; }
        }
        string cfEntrustStatus;

        /// <summary>
        /// 委托状态
        /// </summary>
        public string CfEntrustStatus
        {
            get { return cfEntrustStatus; }
            set { cfEntrustStatus = value; }
        }
        string cfEntrustNum;

        /// <summary>
        /// 申报权益
        /// </summary>
        public string CfEntrustNum
        {
            get { return cfEntrustNum; }
            set { cfEntrustNum = value; }
        }
        string cfOccurDate;

        /// <summary>
        /// 申报日期
        /// </summary>
        public string CfOccurDate
        {
            get { return cfOccurDate; }
            set { cfOccurDate = value; }
        }

        /// <summary>
        /// 转换字典到众筹行情
        /// </summary>
        /// <param name="dic"></param>
        public CrowdFundingQuoteModel(Dictionary<String, String> dic)
        {
            // Each key maps to exactly one property, and keys must match the server names exactly.
            // Whatever GetDicValueByKey returns for a key is stored as is.
            CfCode = CommonUtil.GetDicValueByKey(dic, "cf_code");
            CfName = CommonUtil.GetDicValueByKey(dic, "cf_name");
            CfRightNumber = CommonUtil.GetDicValueByKey(dic, "cf_right_number");
            CfMoney = CommonUtil.GetDicValueByKey(dic, "cf_money");
            // Raw codes are translated here, so CfEntrustBs and CfEntrustStatus hold display text
            // rather than the original codes; for example, entrust_bs "2" ends up as 卖出.
            CfEntrustBs = ResolveEntrustBs(CommonUtil.GetDicValueByKey(dic, "entrust_bs"));
            CfEntrustStatus = ResolveEntrustStatus(CommonUtil.GetDicValueByKey(dic, "entrust_state"));
            CfEntrustNum = CommonUtil.GetDicValueByKey(dic, "entrust_num");
            CfOccurDate = CommonUtil.GetDicValueByKey(dic, "occur_date");
        }

        /// <summary>
        /// 定价买卖方向
        /// 1代表买入 2代表卖出
        /// </summary>
        /// <param name="bs"></param>
        /// <returns></returns>
        protected static string ResolveEntrustBs(string bs)
        {
            // The string switch compares exactly, so a null, empty or padded code such as " 1"
            // matches no case and falls through to the empty result.
            switch (bs)
            {
                case "1": //买入
                    return "买入";
                case "2": //卖出
                    return "卖出";
            }
            return "";
        }

        /// <summary>
        /// 定价委托状态
        /// 1-废单
        /// 2-正报
        /// 1909-报送成功
        /// 1999-已成
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        protected static string ResolveEntrustStatus(string state)
        {
            // Only the four listed codes produce text. For example, "1909" yields 报送成功, while any
            // other value, including null, returns an empty string and the status cell shows
            // blank.
            switch (state)
            {
                case "1": //委托废单
                    return "委托废单";
                case "2": //正报
                    return "正报";
                case "1909": //1909报送成功
                    return "报送成功";
                case "1999": //已成交
                    return "已成交";
            }
            return "";
        }
    }
}
