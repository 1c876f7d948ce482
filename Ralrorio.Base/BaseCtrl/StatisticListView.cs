/*
 * ListView with a FooterObj dependency property. Its style comes from a resource dictionary that
 * is loaded on first construction and then kept in a static field shared by all instances.
 */
using System;
using System.Windows;

namespace Ralrorio.Base.BaseCtrl
{
    /// <summary>
    /// 带统计行的列表：FooterObj 按同样的列显示在列表下方
    /// </summary>
    public class StatisticListView : SortListView
    {
        public static readonly DependencyProperty FooterObjProperty =
            DependencyProperty.Register("FooterObj", typeof(object), typeof(StatisticListView));

        private static ResourceDictionary _resources;

        public StatisticListView()
        {
            if (_resources == null)
            {
                _resources = (ResourceDictionary)Application.LoadComponent(new Uri("/Ralrorio.Base;component/BaseCtrl/StatisticListView.xaml", UriKind.Relative));
            }
            // A Style set on an instance in markup is applied after the constructor and replaces
            // this one.
            Style = (Style)_resources["StatisticListViewStyle"];
        }

        /// <summary>
        /// 统计行对象
        /// </summary>
        public object FooterObj
        {
            get { return GetValue(FooterObjProperty); }
            set { SetValue(FooterObjProperty, value); }
        }
    }
}
