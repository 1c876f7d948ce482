/*
 * Returns the prompt texts used by the deposit and withdrawal screens from a fixed built-in table,
 * and falls back to CoreResource for any key not in the table.
 */
using System.Collections.Generic;
using Ralrorio.Base.Core;

namespace Ralrorio.Base.Util
{
    /// <summary>
    /// 出入金界面的提示文字
    /// </summary>
    public static class ResourceUtil
    {
        /// <summary>
        /// Keys are matched exactly and case-sensitively by the default string comparer, and a
        /// built-in text wins over a resource with the same key.
        /// </summary>
        private static readonly Dictionary<string, string> Messages = new Dictionary<string, string>
        {
            { "Tips", "提示" },
            { "Hint", "提示" },
            { "EnterBankCustomTips", "请选择银行账户" },
            { "OutOrIn", "该银行账户尚未签约，不能出入金" },
            { "InputValidAmount", "请输入有效的金额" },
            { "InputBankPassword", "请输入资金密码" },
            { "ConfimInTran", "确认入金，金额：" },
            { "InConfirmTip", "入金确认" },
            { "SafpayTips", "请在打开的支付页面中完成支付" },
            { "SafpaySucc", "入金申请成功" }
        };

        /// <summary>
        /// 按键取提示文字；没有此键时规则同 CoreResource.GetString
        /// </summary>
        public static string GetMessage(string key)
        {
            string text;
            return Messages.TryGetValue(key, out text) ? text : CoreResource.GetString(key);
        }
    }
}
