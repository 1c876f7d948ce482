/*
 * A score-query view that drives its model only through commands. Construction resets the model's
 * values, and each time the view turns visible it runs the model's query, so the data is reloaded
 * on every show. The maximize button sends a MaximizeTrade message through the shared message
 * center.
 */
using Ralrorio.Base.Common;
using Ralrorio.Base.Core;
using Ralrorio.Base.ResKeys;
using Ralrorio.Client.Common;
using Ralrorio.Client.Core;
using System.Windows;
using System.Windows.Controls;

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
            this.IsVisibleChanged += new DependencyPropertyChangedEventHandler(QueryScore_IsVisibleChanged);
            Reset();
        }

        public override void Reset()
        {
            ModelQueryScore.ResetValue.Execute(null);
        }



        private void buttonMaximize_Click(object sender, RoutedEventArgs e)
        {
            MessageCenter.Instance().GotMessage(CtrlMessage.CreateMessage(MessageType.MaximizeTrade, null));
        }

        void QueryScore_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // NewValue is true only on the change to visible; hiding the view sends no query.
            if (((bool)e.NewValue))
            {
                ModelQueryScore.ReqQuery.Execute(null);
            }
        }
    }
}
