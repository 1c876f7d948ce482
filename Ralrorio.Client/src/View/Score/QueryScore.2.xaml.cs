/*
 * Score query view that reruns the score query command each time it becomes visible and clears its
 * values through a reset command at construction, while a button forwards a maximize request to
 * the shared message center.
 */
using System.Windows;
using Ralrorio.Base.Common;
using Ralrorio.Base.Core;
using Ralrorio.Client.Common;

namespace Ralrorio.Client.View.Score
{
    /// <summary>
    /// QueryScore.xaml 的交互逻辑
    /// </summary>
    public partial class QueryScore : CommonQuoteView
    {
        public QueryScore()
        {
            InitializeComponent();

            // Only the change to visible triggers a query, so hiding the view sends nothing.
            this.IsVisibleChanged += (sender, e) =>
            {
                if ((bool)e.NewValue)
                {
                    ModelQueryScore.ReqQuery.Execute(null);
                }
            };
            Reset();
        }

        public override void Reset()
        {
            ModelQueryScore.ResetValue.Execute(null);
        }

        //视图的缩放
        private void buttonMaximize_Click(object sender, RoutedEventArgs e)
        {
            MessageCenter.Instance().GotMessage(CtrlMessage.CreateMessage(MessageType.MaximizeTrade, null));
        }
    }
}
