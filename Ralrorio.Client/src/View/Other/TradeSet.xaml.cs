using System.Globalization;
using System.Windows;
using Ralrorio.Client.Properties;
using Ralrorio.Expression.Controls;

namespace Ralrorio.Client.View.Other
{
    /// <summary>
    /// TradeSet.xaml 的交互逻辑：下单数量的缺省方式与固定数量
    /// </summary>
    public partial class TradeSet : FXWindow
    {
        public TradeSet()
        {
            InitializeComponent();
            int index;
            ComboBoxBuyCountType.SelectedIndex = int.TryParse(Settings.Default.BuyCountType, out index) ? index : 0;
            ComboBoxSellCountType.SelectedIndex = int.TryParse(Settings.Default.SellCountType, out index) ? index : 0;
            TextFixBuyCount.Text = Settings.Default.FixBuyCount.ToString(CultureInfo.InvariantCulture);
            TextFixSellCount.Text = Settings.Default.FixSellCount.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// 保存设置并关闭；固定数量不是数字时提示，不保存
        /// </summary>
        private void OnConfirmClick(object sender, RoutedEventArgs e)
        {
            double fixBuyCount, fixSellCount;
            if (!double.TryParse(TextFixBuyCount.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out fixBuyCount) ||
                !double.TryParse(TextFixSellCount.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out fixSellCount))
            {
                FXMessageManager.Instance().Show("固定数量必须是数字", "交易设置", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            Settings.Default.BuyCountType = ComboBoxBuyCountType.SelectedIndex.ToString(CultureInfo.InvariantCulture);
            Settings.Default.SellCountType = ComboBoxSellCountType.SelectedIndex.ToString(CultureInfo.InvariantCulture);
            Settings.Default.FixBuyCount = fixBuyCount;
            Settings.Default.FixSellCount = fixSellCount;
            Settings.Default.Save();
            Close();
        }
    }
}
