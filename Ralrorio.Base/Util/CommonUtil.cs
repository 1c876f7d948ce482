using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Input;
using Ralrorio.Base.Common;

namespace Ralrorio.Base.Util
{
    /// <summary>
    /// 通用工具：取值、格式化与校验
    /// </summary>
    public static class CommonUtil
    {
        /// <summary>
        /// 应用程序存储目录（用户应用数据目录下的 Ralrorio），不存在时创建
        /// </summary>
        public static string GetAppStoragePath()
        {
            string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Ralrorio");
            Directory.CreateDirectory(path);
            return path;
        }

        /// <summary>
        /// 按键取值，没有此键时返回空串
        /// </summary>
        public static string GetValue(this Dictionary<string, string> dict, string key)
        {
            string value;
            return dict.TryGetValue(key, out value) ? value : string.Empty;
        }

        /// <summary>
        /// 取应答第一行中此键的值，没有数据行或没有此键时返回空串
        /// </summary>
        public static string GetValue(WfDataSet dataset, string key)
        {
            return dataset.Value != null && dataset.Value.Count > 0 ? GetValue(dataset.Value[0], key) : string.Empty;
        }

        /// <summary>
        /// 按键取值，没有此键时返回空串
        /// </summary>
        public static string GetDicValueByKey(this Dictionary<string, string> dict, string key)
        {
            return GetValue(dict, key);
        }

        /// <summary>
        /// 按小数位数四舍五入
        /// </summary>
        public static double FormatPriceDouble(this double value, int decimals)
        {
            return Math.Round(value, decimals, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// 价格文本，缺省两位小数
        /// </summary>
        public static string FormatPrice(double value, string format = null)
        {
            return value.ToString(format ?? "0.00", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// 百分比文本，如 0.0123 为 1.23%
        /// </summary>
        public static string FormatPercent(double value)
        {
            return (value * 100).ToString("0.00", CultureInfo.InvariantCulture) + "%";
        }

        /// <summary>
        /// 可转为数值的文本原样返回，否则返回 "0"
        /// </summary>
        public static string CheckDoubleString(string value)
        {
            double d;
            return double.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out d) ? value : "0";
        }

        /// <summary>
        /// 文本转为数值，不能转换时为 0
        /// </summary>
        public static decimal GetDecimalValue(string value)
        {
            decimal d;
            return decimal.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out d) ? d : 0m;
        }

        /// <summary>
        /// 文本按当前区域转为数值，不能转换时为 0
        /// </summary>
        public static double GetDoubleValue(string value)
        {
            double d;
            return double.TryParse(value, out d) ? d : 0;
        }

        /// <summary>
        /// 是否含有汉字
        /// </summary>
        public static bool HasChinese(string text)
        {
            return !string.IsNullOrEmpty(text) && Regex.IsMatch(text, "[\u4e00-\u9fa5]");
        }

        /// <summary>
        /// 是否为手机号码（1 开头的 11 位数字）
        /// </summary>
        public static bool IsMobile(string text)
        {
            return !string.IsNullOrEmpty(text) && Regex.IsMatch(text, @"^1\d{10}$");
        }

        /// <summary>
        /// 是否为固定电话号码（可带区号，如 010-12345678）
        /// </summary>
        public static bool IsTelephone(string text)
        {
            return !string.IsNullOrEmpty(text) && Regex.IsMatch(text, @"^(0\d{2,3}-?)?\d{7,8}$");
        }

        /// <summary>
        /// 字母键对应的快捷键文本；按着 Ctrl、Alt 或 Shift 时为空串
        /// </summary>
        public static string ResolveKeyInput(KeyEventArgs keyEventArgs)
        {
            if (Keyboard.Modifiers != ModifierKeys.None)
            {
                return string.Empty;
            }
            return keyEventArgs.Key.ToString();
        }
    }
}
