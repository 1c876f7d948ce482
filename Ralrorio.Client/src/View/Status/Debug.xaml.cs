/*
 * A debug window with two actions. One opens the application's storage folder in Windows Explorer.
 * The other flips the saved language between zh-CN and en-US and asks the user to restart, because
 * this handler only saves the setting.
 */
using Ralrorio.Base.Common;
using Ralrorio.Base.Core;
using Ralrorio.Base.Util;
using Ralrorio.Client.Common;
using Ralrorio.Client.Core;
using Ralrorio.Expression;
using Ralrorio.Expression.Controls;
using System.Windows;
using System.Windows.Controls;
using Ralrorio.Base.Properties;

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
            string dir = CommonUtil.GetAppStoragePath();
            System.Diagnostics.Process.Start("explorer", dir);
        }

        private void SetLanguage_OnClick(object sender, RoutedEventArgs e)
        {

            // A caption of zh-CN switches to en-US; any other caption, including en-US, selects
            // zh-CN.
            Settings.Default.Language = (string)LangButton.Content == "zh-CN" ? "en-US" : "zh-CN";
            Settings.Default.Save();
            FXMessageManager.Instance().Show("Setting has changed, please restart this application.", "About", System.Windows.MessageBoxButton.OK, MessageBoxImage.Asterisk, MsgDirection.None);
        }
    }
}
