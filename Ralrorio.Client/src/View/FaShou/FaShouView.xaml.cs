/*
 * Code-behind for FaShouView, a CommonQuoteView subclass whose constructor only builds the
 * XAML-defined content; no other behaviour is added here.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using GalaSoft.MvvmLight.Messaging;
using Ralrorio.Base.Common;
using Ralrorio.Base.Core;
using Ralrorio.Base.Util;
using Ralrorio.Client.Common;
using Ralrorio.Client.ViewModel;
using Ralrorio.Expression;
using Ralrorio.Expression.Controls;
using Ralrorio.Quote.Core;

namespace Ralrorio.Client.View.FaShou {
    /// <summary>
    /// FaShouView.xaml 的交互逻辑
    /// </summary>
    public partial class FaShouView : CommonQuoteView {
        public FaShouView() {
            InitializeComponent();
        }
    }
}
