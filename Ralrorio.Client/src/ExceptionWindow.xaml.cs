/*
 * Metro-styled window that App shows modally for a terminating exception. SetMessage writes the
 * text into ExceptionBox on the UI thread, running immediately there or queued when called from
 * elsewhere.
 */
namespace Ralrorio.Client
{
    using GalaSoft.MvvmLight.Threading;

    using MahApps.Metro.Controls;

    /// <summary>
    /// Interaction logic for ExceptionWindow.xaml
    /// </summary>
    public partial class ExceptionWindow : MetroWindow
    {
        public ExceptionWindow()
        {
            InitializeComponent();
        }

        public void SetMessage(string message)
        {
            DispatcherHelper.CheckBeginInvokeOnUI(() => this.ExceptionBox.Text = message);
        }
    }
}
