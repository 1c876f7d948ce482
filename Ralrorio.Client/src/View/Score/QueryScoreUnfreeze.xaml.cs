/*
 * A list of score unfreeze records backed by its own view model, which the constructor creates and
 * binds only to the list view, not to the whole control. Each time the control turns visible it
 * runs the model's query command, so the list is reloaded on every show.
 */
using Ralrorio.Base.BaseCtrl;
using Ralrorio.Client.Common;
using Ralrorio.Client.Core;
using Ralrorio.Client.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace Ralrorio.Client.View.Score
{
    /// <summary>
    /// QueryScoreUnfreeze.xaml 的交互逻辑
    /// </summary>
    public partial class QueryScoreUnfreeze : UserControl
    {
        private QueryScoreUnfreezeViewModel _viewModel;
        public QueryScoreUnfreeze()
        {
            InitializeComponent();
            _viewModel = new QueryScoreUnfreezeViewModel();
            listViewScoreUnfreeze.DataContext = _viewModel;
            this.IsVisibleChanged += new DependencyPropertyChangedEventHandler(QueryScoreUnfreeze_IsVisibleChanged);
        }
        void QueryScoreUnfreeze_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                _viewModel.ReqQuery.Execute(null);
            }
        }
    }
}
