/*
 * Extends a numeric up-down box with a drop-down list of preset values and letter shortcuts that
 * pick one of them. When the template is applied, the control looks up its combo box and text box
 * parts by name, hooks their events, then raises OnApplyTemplateEvent so outside code can reach
 * the parts. Letter keys typed in the text box are turned into a key string and matched against
 * the ShortKey of the QuickPrice or QuickNumber items in ItemsSource; the first match sets Value.
 * Opening or closing the drop-down returns focus to the control, and closing it also clears the
 * list's selection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Remoting.Messaging;
using System.Security.AccessControl;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Ralrorio.Base.Util;
using Ralrorio.Client.ViewModel.Model;
using Ralrorio.Control.NumericUpDown.Implementation;
using Ralrorio.Control.WatermarkTextBox.Implementation;

namespace Ralrorio.Client.Core
{
    /// <summary>
    /// 扩展的数字输入文本框，扩展功能有：快速按钮列表。
    /// </summary>
    public class DoubleUpDownEx:DoubleUpDown
    {
         /// <summary>列表依赖属性。</summary>
         public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(
            "ItemsSource", typeof(IEnumerable), typeof(DoubleUpDownEx),
            new FrameworkPropertyMetadata(null));

        /// <summary>列表选中项依赖属性。</summary>
        public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register(
            "SelectedItem", typeof(object), typeof(DoubleUpDownEx),
            new FrameworkPropertyMetadata(null));

        /// <summary>小数位数依赖属性。</summary>
        public static readonly DependencyProperty DecimalsProperty = DependencyProperty.Register(
            "Decimals", typeof(int), typeof(DoubleUpDownEx),
            new FrameworkPropertyMetadata(default(int)));

        /// <summary>列表属性。</summary>
        public IEnumerable ItemsSource
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                // Assigning null through this wrapper removes the local value instead of storing
                // null, which also drops any binding set on the property; the property then reads
                // its registered default null or a value from a lower-precedence source such as a
                // style.
                if (value == null)
                {
                    ClearValue(ItemsSourceProperty);
                }
                else
                {
                    SetValue(ItemsSourceProperty,value);
                }
            }
        }

        /// <summary>列表选中项属性。</summary>
        public object SelectedItem
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return GetValue(SelectedItemProperty); }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { SetValue(SelectedItemProperty, value); }
        }

        /// <summary>小数位数属性。</summary>
        public int Decimals
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return (int)GetValue(DecimalsProperty); }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { SetValue(DecimalsProperty, value); }
        }

        /// <summary>
        /// 样式OnApplyTemplate后激活事件。
        /// </summary>
        public event RoutedEventHandler OnApplyTemplateEvent;
        /// <summary>
        /// Applies the style.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            
            // Each lookup throws ArgumentException if the template has no part of that name, so
            // any style keyed DoubleUpDownEx must supply PART_PriceList as a ComboBox and
            // PART_TextBox as a WatermarkTextBox.
            GetTemplatedChild<ComboBox>("PART_PriceList").SelectionChanged +=OnSelectionChanged;
            GetTemplatedChild<ComboBox>("PART_PriceList").DropDownOpened += OnDropDownOpened;
            GetTemplatedChild<ComboBox>("PART_PriceList").DropDownClosed += OnDropDownClosed;

            // PreviewKeyDown runs before the text box handles the key, which lets OnPreviewKeyDown
            // swallow letter keys before they become text.
            GetTemplatedChild<WatermarkTextBox>("PART_TextBox").PreviewKeyDown += OnPreviewKeyDown;

            // Raised only after every handler is attached, and with null event args; subscribers
            // can call GetTextBox from here because the template parts are available from this
            // point.
            if (OnApplyTemplateEvent != null)
            {
                OnApplyTemplateEvent.Invoke(this,null);
            }
        }

        /// <summary>
        /// 下拉菜单展开事件。
        /// </summary>
        /// <param name="sender">触发控件</param>
        /// <param name="eventArgs">运行时事件</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnDropDownOpened(object sender, EventArgs eventArgs)
        {
            Focus();
        }

        /// <summary>
        /// 下拉菜单折叠事件。
        /// </summary>
        /// <param name="sender">触发控件</param>
        /// <param name="eventArgs">运行时事件</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnDropDownClosed(object sender, EventArgs eventArgs)
        {
            // The handler is attached only to PART_PriceList, so the cast succeeds for its events;
            // the null check covers any other sender.
            ComboBox comboBox = sender as ComboBox;
            if (comboBox != null)
            {
                // Clearing the selection after every close leaves the list with no chosen entry,
                // so choosing the same entry on the next opening is again a selection change.
                comboBox.SelectedItem = null;
                // Focus returns to this control whether or not an entry was chosen.
                Focus();
            }
        }

        /// <summary>
        /// 选中单元发生变化。
        /// </summary>
        /// <param name="sender">触发控件</param>
        /// <param name="selectionChangedEventArgs">运行时事件</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnSelectionChanged(object sender, SelectionChangedEventArgs selectionChangedEventArgs)
        {
        }

        /// <summary>
        /// 获取内部 TextBox。
        /// </summary>
        /// <returns>TextBox 对象。</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public TextBox GetTextBox()
        {
            // Before the template is applied the part lookup finds nothing and this throws
            // ArgumentException rather than returning null; the WatermarkTextBox is handed out
            // through its TextBox base type.
            return GetTemplatedChild<WatermarkTextBox>("PART_TextBox");
        }

        /// <summary>
        /// 按下键盘预处理事件。
        /// </summary>
        /// <param name="sender">触发控件</param>
        /// <param name="keyEventArgs">运行时事件</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnPreviewKeyDown(object sender, KeyEventArgs keyEventArgs)
        {
            //过滤非字符
            if (keyEventArgs.Key >= Key.A && keyEventArgs.Key <= Key.Z)
            {
                // CommonUtil.ResolveKeyInput turns the key event into the shortcut text; an empty
                // result means no shortcut is looked up.
                string text = CommonUtil.ResolveKeyInput(keyEventArgs);
                //过滤shift+相关动作后的键码
                if (text != String.Empty)
                {
                    ProcessShortKey(text);
                }

                // Every letter key from Key.A to Key.Z is marked handled, matched or not, so
                // letters never reach the text box as input; digits and editing keys fail the
                // outer check and pass through untouched.
                keyEventArgs.Handled = true;
            }
        }

        /// <summary>
        /// 处理文本框快捷键。
        /// </summary>
        /// <param name="key">快捷键</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ProcessShortKey(string key)
        {
            // With no list set there is nothing to match, so the key is dropped.
            if (ItemsSource == null)
            {
                return;
            }
            // Items are scanned in list order and the first whose ShortKey equals the key wins;
            // for example, if two entries both use "a", only the earlier one's Value is applied.
            foreach (object item in ItemsSource)
            {
                // Items of any other type are skipped; the match is plain string equality, so case
                // must agree with what ResolveKeyInput produces.
                if (item is QuickPrice)
                {
                    QuickPrice price = item as QuickPrice;
                    if (price.ShortKey == key)
                    {
                        // Returning right after the assignment keeps a later entry with the same
                        // ShortKey from overwriting Value.
                        Value = price.Value;
                        Focus();
                        return;
                    }
                }
                if (item is QuickNumber)
                {
                    QuickNumber num = item as QuickNumber;
                    if (num.ShortKey == key)
                    {
                        Value = num.Value;
                        Focus();
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// 获取内置元素。
        /// </summary>
        /// <param name="elementName">元素名</param>
        /// <typeparam name="TElement">元素类型</typeparam>
        /// <returns>子元素</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected TElement GetTemplatedChild<TElement>(string elementName) where TElement : DependencyObject
        {
            // GetTemplateChild searches only the applied template, so this finds a part only once
            // the template is in place.
            var templatedChild = GetTemplateChild(elementName);
            if (templatedChild == null)
            {
                throw new ArgumentException("找不到组件：", elementName);
            }

            // The direct cast throws InvalidCastException when the named part exists but is of
            // another type.
            return (TElement)templatedChild;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void OnInitialized(EventArgs e)
        {
            // Binds Style to the resource keyed DoubleUpDownEx as a dynamic reference, so it is
            // resolved from the resource tree and follows later changes to that resource; it is
            // set before base.OnInitialized raises Initialized.
            SetResourceReference(StyleProperty, "DoubleUpDownEx");
            base.OnInitialized(e);
        }
    }
}
