/*
 * Code-behind for the login dialog. It draws a four-digit verification image and stores the
 * expected digits in the view model. It chains Enter presses from account to password to code and
 * then submits. It copies the password box into the view model. Messages sent with the view model
 * as token either close the dialog with a true result or redraw the code and restore the password.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using Ralrorio.Base.Util;
using Ralrorio.Client.ViewModel;
using Ralrorio.Expression.Controls;
using Ralrorio.Quote.Core;

namespace Ralrorio.Client.View.Log
{
    /// <summary>
    /// Login.xaml 的交互逻辑
    /// </summary>
    public partial class Login
    {
        /// <summary>
        /// Font for every verification digit, built in the constructor before the first
        /// IdentifyingCode call reads it.
        /// </summary>
        private Typeface fontTypeface;

        public Login()
        {
           

            InitializeComponent();

            fontTypeface = new Typeface(new FontFamily("Verdana") , FontStyles.Normal, FontWeights.Normal, FontStretches.Normal); 

            IdentifyingCode();

            // Only messages registered under the view model token arrive here. Setting
            // DialogResult ends a ShowDialog call; if the window was not shown modally, WPF
            // throws, and the exception is logged as a warning.
            Messenger.Default.Register<NotificationMessage>(this, ViewModelLogin, message =>
            {
                if (message.Notification ==CommonMessage.FocusClearAccount)
                {
                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        try
                        {
                            DialogResult = true;
                        }
                        catch (Exception ex)
                        {
                            WfLogger.Warn(ex.Message, false);
                        }
                    });
                }
                else if (message.Notification == CommonMessage.Close )
                {
                    IdentifyingCode();
                    // The password box is refilled from the view model, the reverse of
                    // TextPassword_OnPasswordChanged.
                    DispatcherHelper.CheckBeginInvokeOnUI(() => textPassword.Password = ViewModelLogin.Password);
                }
            });
            IsVisibleChanged += (sender, e) =>
            {
                // On becoming visible, focus goes to the account box if it is empty, otherwise to
                // the password box; the inner if/else is the whole body of this if.
                if ((bool)e.NewValue)
             
                    if (textAccount.Text == string.Empty)
                    {
                        textAccount.Focus();
                    }
                    else
                    {
                        textPassword.Focus();
                    }
            };
            // Enter walks account to password to code, and Enter in the code box runs the submit
            // command; Handled stops the key going further.
            textAccount.KeyDown += (sender, e) =>
            {
                if(e.Key== Key.Return)
                {
                    textPassword.Focus();
                    textPassword.SelectAll();
                    e.Handled = true;
                }
            };
            textPassword.KeyDown += (sender, e) =>
            {
                if (e.Key == Key.Return)
                {
                    textIdentifyingCode.Focus();
                    textIdentifyingCode.SelectAll();
                    e.Handled = true;
                }
            };
             textIdentifyingCode.KeyDown += (sender, e) =>
             {
                 if (e.Key == Key.Return)
                 {
                     ViewModelLogin.OnSubmit.Execute(null);
                     e.Handled = true;
                 }
             };
             comboBoxHisAccountList.ItemsSource = ViewModelLogin.HisAccountList;
            
        }

        /// <summary>
        /// 登录成功后如果再次登录，则需要回到输入账户状态
        /// </summary>
        public void FocusClearAccount()
        {
            textAccount.Text = "";
            textAccount.Focus();
        }
        public void ShowLogin()
        {
            // The dialog is owned by the most recently opened FloatOrderSp window, if one exists;
            // ShowDialog blocks until it closes.
            var orderSp = Application.Current.Windows.OfType<OrderSp.FloatOrderSp>().LastOrDefault();
            if (orderSp != null)
                Owner = orderSp;
            ShowDialog();
        }
        /// <summary>
        /// 生成随机数组，以免生成重复值
        /// </summary>
        private int[] RandomNumberArray(int containerCount, int resultCount)
        {
            // Partial Fisher–Yates shuffle: each pick comes from the first containerCount - i
            // slots and is swapped to the end so it cannot be picked again. For (10, 4), picks
            // come from indexes 0–9, then 0–8, 0–7, 0–6, giving four distinct digits. resultCount
            // must not exceed containerCount.
            var source = new int[containerCount];
            var result = new int[resultCount];

            var randomClass = new Random();

            for (var i = 0; i < source.Length; i++)
            {
                source[i] = i;
            }

            for (var i = 0; i < resultCount; i++)
            {
                var index = randomClass.Next(0, source.Length - i);
                var selected = source[index];

                result[i] = selected;

                source[index] = source[source.Length - 1 - i];
                source[source.Length - 1 - i] = selected;
            }

            return result;
        }

        private void IdentifyingCode()
        {
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                StackPanelIdentifyingCode.Background = DrawingColors.GetBrush("White");

                var target = new DrawingVisual();
                var dc = target.RenderOpen();
                var imgMessages = RandomNumberArray(10, 4);
                // cn is a permutation of 0–3, so each of the four brushes colours exactly one
                // digit.
                var cn = RandomNumberArray(4, 4);

                var arrBrushs = new SolidColorBrush[]
                    {
                        (SolidColorBrush)DrawingColors.GetBrush("Red"),
                        (SolidColorBrush)DrawingColors.GetBrush("Blue"),
                        (SolidColorBrush)DrawingColors.GetBrush("Orange"),
                        (SolidColorBrush)DrawingColors.GetBrush("Green")
                    };

                for (int i = 0; i < imgMessages.Length; i++)
                {


                    // Digit i is drawn at x = 12 + 15i, so the glyphs start at 12, 27, 42 and 57,
                    // all at y = 6.
                    dc.DrawText(new FormattedText(imgMessages[i].ToString(CultureInfo.InvariantCulture),
                                                  CultureInfo.CurrentCulture,
                                                  FlowDirection.LeftToRight,
                                                  fontTypeface,
                                                  18,
                                                  arrBrushs[cn[i]]),
                                new System.Windows.Point(12 + i * 15, 6));

                }
                dc.Close();

                // At 96 DPI one layout unit is one pixel, so the bitmap matches the image
                // control's size.
                var rtb = new RenderTargetBitmap((int)ImageIdentifyingCode.Width, (int)ImageIdentifyingCode.Height, 96, 96, PixelFormats.Pbgra32);
                rtb.Render(target);

                var bf = BitmapFrame.Create(rtb);
                ImageIdentifyingCode.Source = bf;
                // The expected answer is the digits in drawing order; 3, 7, 0, 9 gives "3709".
                ViewModelLogin.IdentifyingCodeReal = string.Join("", imgMessages.Select(i => i.ToString(CultureInfo.InvariantCulture)).ToArray());
            });
        }

        private void TextPassword_OnPasswordChanged(object sender, RoutedEventArgs e)
        {
            ViewModelLogin.Password = textPassword.Password;
        }

        private void StackPanelIdentifyingCode_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Clicking the code panel draws a fresh code and replaces the expected answer.
            IdentifyingCode();
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Handled is set, yet the base handler still runs after Close.
            if (e.Key == Key.Escape)
            {
                e.Handled = true;
                Close();
            }
            base.OnKeyDown(e);
        }

        private void ComboBoxHisAccountList_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedValue is null when the selection is cleared; the account box is then left
            // unchanged.
            if (comboBoxHisAccountList.SelectedValue == null)
            {
                return;
            }
            textAccount.Text = comboBoxHisAccountList.SelectedValue.ToString();
            textAccount.Focus();
        }

        private void DeleteAccount_OnClick(object sender, RoutedEventArgs e)
        {
            // The button's Tag carries the account; the account box is cleared only when it holds
            // that same account.
            var account = (string)(sender as Button).Tag;
            ViewModelLogin.DeleteHisAccount(account);
            if (account == textAccount.Text)
            {
                textAccount.Text = "";
            }
        }

        private void BtnResetPwd_OnClick(object sender, RoutedEventArgs e)
        {
            // Shown modeless, so this dialog stays open behind it.
            var w = new ResetPwdWindow()
            {
                Owner = GetWindow(this)
            };
            w.Show();
        }

        
    }
}
