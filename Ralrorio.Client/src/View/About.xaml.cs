/*
 * Code-behind for an About window that closes itself on Escape, marking the key handled before the
 * base key handler still runs.
 */
using System.Windows;
using System.Windows.Input;
using Ralrorio.Expression.Controls;

namespace Ralrorio.Client.View
{
    /// <summary>
    /// About.xaml 的交互逻辑
    /// </summary>
    public partial class About
    {
        public About()
        {
            InitializeComponent();
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Escape:
                    e.Handled = true;
                    this.Close();
                    break;
            }

            base.OnKeyDown(e);
        }
    }
}
