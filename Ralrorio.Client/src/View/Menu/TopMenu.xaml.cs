/*
 * Drives the main top menu from outside calls. A mode string chooses which chart menu items are
 * visible and enabled, and which stock code the view model holds. The saved theme is checked and
 * applied once the control loads. Market lists are filled from the quote cache for the sorting
 * submenus. Dialog messages with the view-model token are shown through the message manager.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using GalaSoft.MvvmLight.Messaging;
using Ralrorio.Base.Common;
using Ralrorio.Client.ViewModel;
using Ralrorio.Expression.Controls;
using Ralrorio.Quote.Core;
using Ralrorio.Quote.Model;
using System.Linq;

namespace Ralrorio.Client.View.Menu
{
    /// <summary>
    /// TopMenu.xaml 的交互逻辑
    /// </summary>
    public partial class TopMenu : UserControl
    {
        public TopMenu()
        {
            InitializeComponent();
            // Only DialogMessages sent with the ViewModelTopMenu token are shown here, passing
            // their content, caption, buttons and icon on unchanged.
            Messenger.Default.Register<DialogMessage>(this, ViewModelTopMenu, dlgmsg => FXMessageManager.Instance().Show(dlgmsg.Content, dlgmsg.Caption, dlgmsg.Button, dlgmsg.Icon));
            // Runs on each Loaded event: every theme item whose CommandParameter text equals the
            // saved ThemeName gets its radio icon checked and sends ApplyTheme; with no match
            // nothing is applied.
            this.Loaded += (sender, args) =>
            {
                foreach (var item in ThemeSetItem.Items.OfType<MenuItem>())
                {
                    if (item.CommandParameter.ToString() == Properties.Settings.Default.ThemeName)
                    {
                        var radioButton = item.Icon as RadioButton;
                        if (radioButton != null)
                        {
                            radioButton.IsChecked = true;
                        }
                        Messenger.Default.Send(CtrlMessage.CreateMessage(MessageType.ApplyTheme));
                    }
                }
            };
        }

        /// <summary>
        /// Expects "MODE-CODE", for example "SHOW_STOCK_K-ABC" gives paraMeters[0] "SHOW_STOCK_K"
        /// and paraMeters[1] "ABC"; stock modes need the part after the dash, and a mode not listed
        /// leaves the menu unchanged.
        /// </summary>
        public void SetMenu(string parameter)
        {
            string[] paraMeters = parameter.Split('-');
            // The home view hides all chart items and clears the stock code.
            if (paraMeters[0] == "SHOW_HOME")
            {
                SetMenuItemsVisible(Visibility.Collapsed);
                ViewModelTopMenu.StockCode = "";
            }
            else if (paraMeters[0] == "SHOW_STOCK_TREND")
            {
                // In the trend view the trend item is disabled and the F7 label moves to the
                // candle item, so F7 is always shown on the view the user can switch to.
                TrendItem.IsEnabled = false;
                TrendItem.InputGestureText = "";
                CandleItem.IsEnabled = true;
                CandleItem.InputGestureText = "F7";

                var mSecurity = QuoteCacheInstance.Instance().GetSecurity(paraMeters[1]);
                // Index securities get tick, price distribution and section statistics disabled; a
                // code missing from the cache is treated like a non-index.
                if (mSecurity != null && mSecurity.IsIndex())
                {
                    TickItem.IsEnabled = false;
                    PriceDistributeItem.IsEnabled = false;
                    SectionStatisticalItem.IsEnabled = false;
                }
                else
                {
                    TickItem.IsEnabled = true;
                    PriceDistributeItem.IsEnabled = true;
                    SectionStatisticalItem.IsEnabled = true;
                }
                SetMenuItemsVisible(Visibility.Visible);
                ViewModelTopMenu.StockCode = paraMeters[1];
            }
            else if (paraMeters[0] == "SHOW_STOCK_K")
            {
                TrendItem.IsEnabled = true;
                TrendItem.InputGestureText = "F7";
                CandleItem.IsEnabled = false;
                CandleItem.InputGestureText = "";

                var mSecurity = QuoteCacheInstance.Instance().GetSecurity(paraMeters[1]);
                if (mSecurity != null && mSecurity.IsIndex())
                {
                    TickItem.IsEnabled = false;
                    PriceDistributeItem.IsEnabled = false;
                }
                else
                {
                    TickItem.IsEnabled = true;
                    PriceDistributeItem.IsEnabled = true;
                }
                // Unlike the trend view, section statistics stay enabled here even for an index.
                SectionStatisticalItem.IsEnabled = true;
                SetMenuItemsVisible(Visibility.Visible);
                ViewModelTopMenu.StockCode = paraMeters[1];
            }
            else if (paraMeters[0] == "SHOW_HISTORY_TREND")
            {
                TrendItem.IsEnabled = true;
                TrendItem.InputGestureText = "F7";
                CandleItem.IsEnabled = true;
                CandleItem.InputGestureText = "";

                // History trend allows price distribution but not tick; history tick below is the
                // reverse.
                TickItem.IsEnabled = false;
                PriceDistributeItem.IsEnabled = true;
                SetMenuItemsVisible(Visibility.Visible);
                // Must follow SetMenuItemsVisible, which just made it visible; the history modes
                // hide section statistics.
                SectionStatisticalItem.Visibility = Visibility.Collapsed;
                ViewModelTopMenu.StockCode = paraMeters[1];
            }
            else if (paraMeters[0] == "SHOW_HISTORY_TICK")
            {
                TrendItem.IsEnabled = true;
                TrendItem.InputGestureText = "F7";
                CandleItem.IsEnabled = true;
                CandleItem.InputGestureText = "";

                TickItem.IsEnabled = true;
                PriceDistributeItem.IsEnabled = false;
                SetMenuItemsVisible(Visibility.Visible);
                SectionStatisticalItem.Visibility = Visibility.Collapsed;
                ViewModelTopMenu.StockCode = paraMeters[1];
            }
            else if (paraMeters[0] == "SHOW_CHART_LEVEL2" || paraMeters[0] == "SHOW_DETAILTICK")
            {
                // 隐藏菜单显示
                SetMenuItemsVisible(Visibility.Collapsed);
            }
            else if (paraMeters[0] == "SHOW_HISTORY_LEVEL2")
            {
                // 隐藏菜单显示
                SetMenuItemsVisible(Visibility.Collapsed);
            }
        }

        /// <summary>
        /// Sets visibility only, never IsEnabled, for eight items including both separators.
        /// </summary>
        private void SetMenuItemsVisible(Visibility visibleFlag)
        {
            TrendItem.Visibility = visibleFlag;
            CandleItem.Visibility = visibleFlag;
            TickItem.Visibility = visibleFlag;
            PriceDistributeItem.Visibility = visibleFlag;
            SeparatorItem.Visibility = visibleFlag;
            SectionStatisticalItem.Visibility = visibleFlag;
            MultiPeriodChartItem.Visibility = visibleFlag;
            SeparatorItem1.Visibility = visibleFlag;
        }

        /// <summary>
        /// Checks the clicked item's radio icon, matching how the saved theme is marked on load;
        /// items without a RadioButton icon are ignored.
        /// </summary>
        private void MenuItemWithRadioButtons_Click(object sender, RoutedEventArgs e)
        {
            MenuItem item = sender as MenuItem;
            if (item != null)
            {
                RadioButton rb = item.Icon as RadioButton;
                if (rb != null)
                {
                    rb.IsChecked = true;
                }
            }
        }

        /// <summary>
        /// 设置行情菜单
        /// </summary>
        /// <param name="menuList"></param>
        public void SetQuoteMenu(List<string> menuList)
        {
            // The market list is rebuilt from the given names in order, and duplicate names are
            // kept.
            ViewModelTopMenu.QuoteMarketList.Clear();
            foreach (string menu in menuList)
            {
                MarketModel menuItem = new MarketModel { MarketName = menu };
                ViewModelTopMenu.QuoteMarketList.Add(menuItem);
            }
            // Both sort lists come from the same market types minus 0x1200 and differ only in the
            // second argument to GetShortcutsByMarketType (6 here, 8 below), which supplies the
            // gesture text; each call replaces the previous ItemsSource.
            var list = (from a in QuoteCacheInstance.Instance().MarketTypeList where a!= 0x1200 select new MarketModel { MarketName = QuoteCacheInstance.Instance().GetMarketTypeName(a), InputGestureText = QuoteCacheInstance.Instance().GetShortcutsByMarketType(a, 6), MarKetType = a }).ToList();
            SortByIncreaseMenuItem.ItemsSource = list;

            var listUpAndDown = (from a in QuoteCacheInstance.Instance().MarketTypeList where a != 0x1200 select new MarketModel { MarketName = QuoteCacheInstance.Instance().GetMarketTypeName(a), InputGestureText = QuoteCacheInstance.Instance().GetShortcutsByMarketType(a, 8), MarKetType = a }).ToList();
            GeneralSorMenuItem.ItemsSource = listUpAndDown;
        }
    }
}
