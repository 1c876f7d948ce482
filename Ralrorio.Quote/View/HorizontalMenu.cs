/*
 * Builds a row of toggle buttons and keeps one text as the selection. A click goes through Select,
 * which sets IsChecked on every button from that text and so also undoes the toggle the click
 * made. Select raises MenuSelected only when the selection changes, and the click handler raises
 * it itself when the clicked item was already selected. Each click therefore raises MenuSelected
 * once.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Ralrorio.Quote.View
{
    /// <summary>
    /// 横排菜单：每项一个按钮，点击时选中该项并发出 MenuSelected；由代码选中别的项时也发出。
    /// </summary>
    public class HorizontalMenu : UserControl
    {
        private readonly StackPanel panel = new StackPanel { Orientation = Orientation.Horizontal };

        /// <summary>
        /// Text of the selected item. It is null until the first Select, so the first click on any
        /// item counts as a change.
        /// </summary>
        private string selected;

        public HorizontalMenu()
        {
            MenuLength = 60;
            Content = panel;
        }

        /// <summary>
        /// 点击某项时发出，参数为该项文字。
        /// </summary>
        public event Action<string> MenuSelected;

        /// <summary>
        /// 每项的宽度。
        /// </summary>
        public double MenuLength { get; set; }

        /// <summary>
        /// 依次加入菜单项。
        /// </summary>
        /// <param name="menus">各项文字</param>
        public void Add(IEnumerable<string> menus)
        {
            foreach (var text in menus)
            {
                var item = new ToggleButton { Content = text, Width = MenuLength };
                item.Click += (sender, e) =>
                {
                    var same = text == selected;
                    Select(text);
                    if (same && MenuSelected != null)
                    {
                        MenuSelected(text);
                    }
                };
                panel.Children.Add(item);
            }
        }

        /// <summary>
        /// 选中文字为 text 的项，其余取消选中；选中的项有变时发出 MenuSelected。
        /// </summary>
        public void Select(string text)
        {
            foreach (ToggleButton item in panel.Children)
            {
                // Items are matched by Content equality, so two items with the same text are
                // checked together. A text that matches no item unchecks every button but still
                // becomes the selection.
                item.IsChecked = Equals(item.Content, text);
            }
            if (text != selected)
            {
                selected = text;
                if (MenuSelected != null)
                {
                    MenuSelected(text);
                }
            }
        }
    }
}
