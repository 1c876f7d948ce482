/*
 * A WPF numeric box that keeps two dependency properties in step: Text mirrors the template's text
 * box, and Value holds the parsed, range-clamped number. Typing flows text box → Text →
 * OnTextChanged → Value, while arrow keys, the wheel and the template buttons go through Step,
 * which changes Value and rewrites Text via WriteText. The syncing flag marks which side is
 * writing, so a change from one path is not fed back into the other. While the user types, an
 * out-of-range or unparseable entry stays in the box until focus leaves or Enter is pressed.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Ralrorio.Control.NumericUpDown.Implementation
{
    /// <summary>
    /// 双精度数字输入框：在文本框中输入数值，上下方向键、鼠标滚轮与增减按钮按 Increment 增减，
    /// 数值限定在 Minimum 与 Maximum 之间；文本为空时数值为 null。
    /// </summary>
    [TemplatePart(Name = "PART_TextBox", Type = typeof(TextBox))]
    [TemplatePart(Name = "PART_IncreaseButton", Type = typeof(ButtonBase))]
    [TemplatePart(Name = "PART_DecreaseButton", Type = typeof(ButtonBase))]
    public class DoubleUpDown : System.Windows.Controls.Control
    {
        /// <summary>数值依赖属性。</summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            "Value", typeof(double?), typeof(DoubleUpDown),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged, OnCoerceValue));

        /// <summary>文本依赖属性。</summary>
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register(
            "Text", typeof(string), typeof(DoubleUpDown),
            new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnTextChanged));

        /// <summary>最小值依赖属性。</summary>
        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register(
            "Minimum", typeof(double), typeof(DoubleUpDown), new FrameworkPropertyMetadata(double.MinValue, OnRangeChanged));

        /// <summary>最大值依赖属性。</summary>
        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register(
            "Maximum", typeof(double), typeof(DoubleUpDown), new FrameworkPropertyMetadata(double.MaxValue, OnRangeChanged));

        /// <summary>步长依赖属性。</summary>
        public static readonly DependencyProperty IncrementProperty = DependencyProperty.Register(
            "Increment", typeof(double), typeof(DoubleUpDown), new FrameworkPropertyMetadata(1d));

        /// <summary>
        /// Template text box; null until OnApplyTemplate finds PART_TextBox, and stays null if the
        /// template has none.
        /// </summary>
        private TextBox textBox;
        /// <summary>
        /// True while code, not the user, writes Text or Value; OnTextChanged skips parsing and
        /// OnValueChanged skips rewriting the text while it is set.
        /// </summary>
        private bool syncing;

        static DoubleUpDown()
        {
            // Makes WPF pick the default style keyed by this type from the assembly's theme
            // dictionary, which supplies the PART_ elements.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DoubleUpDown), new FrameworkPropertyMetadata(typeof(DoubleUpDown)));
        }

        /// <summary>数值；文本为空时为 null。</summary>
        public double? Value
        {
            get { return (double?)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        /// <summary>文本框中的文本。</summary>
        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        /// <summary>最小值。</summary>
        public double Minimum
        {
            get { return (double)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        /// <summary>最大值。</summary>
        public double Maximum
        {
            get { return (double)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        /// <summary>每次增减的步长。</summary>
        public double Increment
        {
            get { return (double)GetValue(IncrementProperty); }
            set { SetValue(IncrementProperty, value); }
        }

        /// <summary>
        /// 取模板中的文本框与增减按钮。
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            if (textBox != null)
            {
                // Detaches from the previous template's box so a replaced template no longer
                // writes into Text.
                textBox.TextChanged -= OnTextBoxTextChanged;
            }
            textBox = GetTemplateChild("PART_TextBox") as TextBox;
            if (textBox != null)
            {
                // Copied before subscribing, so this initial copy does not run
                // OnTextBoxTextChanged.
                textBox.Text = Text;
                textBox.TextChanged += OnTextBoxTextChanged;
            }
            var increase = GetTemplateChild("PART_IncreaseButton") as ButtonBase;
            if (increase != null)
            {
                increase.Click += (sender, e) => Step(Increment);
            }
            var decrease = GetTemplateChild("PART_DecreaseButton") as ButtonBase;
            if (decrease != null)
            {
                decrease.Click += (sender, e) => Step(-Increment);
            }
        }

        /// <summary>
        /// 控件本身获得焦点时把焦点交给文本框，以便直接输入。
        /// </summary>
        protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnGotKeyboardFocus(e);
            // GotKeyboardFocus also bubbles up from the inner text box; checking NewFocus limits
            // this to focus landing on the control itself.
            if (textBox != null && Equals(e.NewFocus, this))
            {
                textBox.Focus();
                textBox.SelectAll();
            }
        }

        /// <summary>
        /// 焦点离开时按数值重写文本，去掉无法解析或超出范围的输入。
        /// </summary>
        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnLostKeyboardFocus(e);
            // Moving focus between the control and its own text box raises this too; only when
            // focus has left the whole control is the text rewritten.
            if (!IsKeyboardFocusWithin)
            {
                WriteText();
            }
        }

        /// <summary>
        /// 上下方向键增减数值，回车按数值重写文本（不拦截，调用方仍收到回车）。
        /// </summary>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            base.OnPreviewKeyDown(e);
            // Runs in the tunnelling phase, before the text box sees the key, so marking Up and
            // Down handled keeps them from reaching it.
            switch (e.Key)
            {
                case Key.Up:
                    Step(Increment);
                    e.Handled = true;
                    break;
                case Key.Down:
                    Step(-Increment);
                    e.Handled = true;
                    break;
                case Key.Enter:
                    // Example: with Maximum 100 and "150" typed, Value is already 100 but the box
                    // shows 150 until this rewrite.
                    WriteText();
                    break;
            }
        }

        /// <summary>
        /// 有焦点时滚轮增减数值。
        /// </summary>
        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            base.OnMouseWheel(e);
            // Only a box with focus inside reacts, so the wheel over an unfocused one changes
            // nothing; a positive Delta steps up.
            if (IsKeyboardFocusWithin)
            {
                Step(e.Delta > 0 ? Increment : -Increment);
                e.Handled = true;
            }
        }

        private void Step(double delta)
        {
            // An empty box counts as 0, so with Increment 1 the first Up gives 1; the sum is then
            // clamped by OnCoerceValue.
            Value = (Value ?? 0d) + delta;
            // Needed because a clamped result equal to the old Value raises no change callback:
            // with Value 100 at Maximum 100 and "150" typed, Up yields 100 again and only this
            // call replaces 150 with 100.
            WriteText();
        }

        private void WriteText()
        {
            // Formats with CurrentCulture, the same culture OnTextChanged parses with, so the text
            // round-trips; syncing keeps that parse from running on text written here.
            syncing = true;
            Text = Value.HasValue ? Value.Value.ToString(CultureInfo.CurrentCulture) : string.Empty;
            syncing = false;
        }

        private void OnTextBoxTextChanged(object sender, TextChangedEventArgs e)
        {
            // Setting Text runs OnTextChanged, which parses the typed text into Value.
            Text = textBox.Text;
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var upDown = (DoubleUpDown)d;
            // A Value set while parsing typed text must not rewrite the text under the user's
            // caret; other changes, such as a binding or re-coercion, refresh the text.
            if (!upDown.syncing)
            {
                upDown.WriteText();
            }
        }

        private static object OnCoerceValue(DependencyObject d, object baseValue)
        {
            var upDown = (DoubleUpDown)d;
            var value = (double?)baseValue;
            if (!value.HasValue)
            {
                return null;
            }
            // With Minimum 0 and Maximum 10, 12 becomes 10 and -3 becomes 0; if Minimum exceeds
            // Maximum the result is Minimum.
            return Math.Max(upDown.Minimum, Math.Min(upDown.Maximum, value.Value));
        }

        private static void OnRangeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Re-runs OnCoerceValue so a stored Value outside the new range is clamped at once:
            // Value 50 with Maximum set to 20 becomes 20, and the text follows through
            // OnValueChanged.
            d.CoerceValue(ValueProperty);
        }

        private static void OnTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var upDown = (DoubleUpDown)d;
            var text = (string)e.NewValue;
            // Writes into the box only when the text differs, so text that came from the box is
            // not written back into it.
            if (upDown.textBox != null && upDown.textBox.Text != text)
            {
                upDown.textBox.Text = text;
            }
            // Text written by WriteText already matches Value, so it is not parsed again.
            if (upDown.syncing)
            {
                return;
            }
            // 用户输入的文本：能解析时更新数值（超出范围的被限定），空文本为 null，其余保留原值。
            double parsed;
            // Kept set while Value is assigned, so OnValueChanged leaves the typed text as it is.
            upDown.syncing = true;
            if (string.IsNullOrWhiteSpace(text))
            {
                upDown.Value = null;
            }
            else if (double.TryParse(text, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.CurrentCulture, out parsed))
            {
                // Example in en-US: "1,234.5" parses to 1234.5 because AllowThousands accepts the
                // group separator.
                upDown.Value = parsed;
            }
            upDown.syncing = false;
        }
    }
}
