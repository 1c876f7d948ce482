/*
 * Score unfreeze list view that creates its own view model, binds it to the list only, and reruns
 * the view model's query command whenever the control turns visible.
 */
using System.Windows;
using System.Windows.Controls;
using Ralrorio.Client.ViewModel;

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

            this.IsVisibleChanged += (sender, e) =>
            {
                if ((bool)e.NewValue)
                {
                    _viewModel.ReqQuery.Execute(null);
                }
            };
        }
    }
}
