/*
 * Debug window with two actions: opening the app storage folder in Explorer, and switching the
 * saved language setting between zh-cn and en-us, which is saved to settings and followed by an
 * information message.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using Ralrorio.Base.Core;
using Ralrorio.Base.Properties;
using Ralrorio.Base.Util;
using Ralrorio.Expression.Controls;

namespace Ralrorio.Client.View.Status
{
    /// <summary>
    /// Debug.xaml 的交互逻辑
    /// </summary>
    public partial class Debug : FXWindow
    {
        public Debug()
        {
            InitializeComponent();
        }

        private void button1_Click(object sender, RoutedEventArgs e)
        {
            string s = CommonUtil.GetAppStoragePath();
            Process.Start("Explorer.exe", s);
        }

        private void SetLanguage_OnClick(object sender, RoutedEventArgs e)
        {
            // Any button content other than exactly "zh-cn", including null, selects zh-cn.
            Settings.Default.Language = ((string)LangButton.Content == "zh-cn" ? "en-us" : "zh-cn");
            Settings.Default.Save();
            FXMessageManager.Instance().Show("重启生效", "重启软件后生效，是否退出程序？", MessageBoxButton.OK, MessageBoxImage.Information, Expression.MsgDirection.None);
        }
    }
}
