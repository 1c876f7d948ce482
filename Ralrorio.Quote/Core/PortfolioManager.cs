/*
 * Holds the marked product codes in one shared list: Init replaces the list with the
 * comma-separated user setting Portfolio, and SaveMarked writes the list back the same way and
 * saves the settings.
 */
using System;
using System.Collections.Generic;
using Ralrorio.Quote.Properties;

namespace Ralrorio.Quote.Core
{
    /// <summary>
    /// 自选商品：启动时从行情设置读出，退出时写回。
    /// </summary>
    public class PortfolioManager
    {
        private static readonly PortfolioManager instance = new PortfolioManager();

        private readonly List<string> marked = new List<string>();

        /// <summary>
        /// 获取唯一实例。
        /// </summary>
        public static PortfolioManager Instance()
        {
            return instance;
        }

        /// <summary>
        /// 读出保存的自选商品代码。
        /// </summary>
        public void Init()
        {
            marked.Clear();
            // RemoveEmptyEntries drops blanks, so an empty setting gives an empty list and a stray
            // ",," adds no empty code.
            marked.AddRange(Settings.Default.Portfolio.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
        }

        /// <summary>
        /// 保存自选商品代码。
        /// </summary>
        public void SaveMarked()
        {
            Settings.Default.Portfolio = string.Join(",", marked);
            Settings.Default.Save();
        }
    }
}
