/*
 * Shows a security's share information as a set of tabs, one per key/value row. The constructor
 * builds a ShareInfoView whose delegate receives each WfDataSet and posts its handling to the
 * constructing thread's SynchronizationContext, where the rows become TabItems. When the window
 * loads, the title gains RelatedSecurity's name and code and that code is sent in a share-info
 * query. Closing the window unregisters the view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Ralrorio.Base.API;
using Ralrorio.Base.Common;
using Ralrorio.Base.Core;
using Ralrorio.Client.Common;
using Ralrorio.Client.Core;
using MessageBox = Ralrorio.Expression.Controls.FXMessageManager;

namespace Ralrorio.Client.View.Info
{
    /// <summary>
    /// ShareInfo.xaml 的交互逻辑
    /// </summary>
    public partial class ShareInfo
    {
        private ShareInfoView _shareInfoView;

        public ShareInfo()
        {
            InitializeComponent();
            // Captured here, on the thread building the window, so the delegate below can hand
            // work back to it from whatever thread delivers the dataset; TabItems may only be
            // created and added on that thread.
            var synchronizationContext = SynchronizationContext.Current;
            _shareInfoView = new ShareInfoView(delegate(object obj)
            {
                var dataset = obj as WfDataSet;
                if (dataset != null)
                {
                    synchronizationContext.Post(delegate(object state)
                    {
                        var dataset2 = dataset;
                        if (dataset2.ReturnCode == 0)
                        {
                            var data = dataset2.Data;
                            List<Dictionary<string, string>> list = null;

                            if (data != null)
                            {
                                // Each element must be a Dictionary<string, object>; its values
                                // become strings, with null values kept as null. For example,
                                // {key: "Profile", value: 123} turns into {key: "Profile", value:
                                // "123"}.
                                var list2 = data as List<object>;
                                if (list2 != null)
                                    list = list2.ConvertAll(tempObject =>
                                                            (tempObject as Dictionary<string, object>).ToDictionary(
                                                                k => k.Key, k => k.Value != null ? k.Value.ToString() : null));
                            }
                            if (list != null)
                            {
                                // Each row needs both a "key" entry (the tab header) and a "value"
                                // entry (the wrapped body text), or the indexer throws. Nothing
                                // here clears InfoTab, so a later dataset appends more tabs after
                                // the existing ones.
                                foreach (var dic in list)
                                {
                                    var item = new TabItem()
                                    {
                                        Height = 36,
                                        Width = 72,
                                        Foreground =
                                            CoreResource.FindRsource("RalrorioDefaultText") as
                                            System.Windows.Media.Brush,
                                        Header = dic["key"],
                                        Style = CoreResource.FindRsource("SharedTabItemStyle") as Style,
                                        Content = new TextBlock()
                                        {
                                            Margin = new Thickness(5, 2, 0, 0),
                                            Text = dic["value"],
                                            TextWrapping = TextWrapping.Wrap,
                                            LineHeight = 20,
                                            LineStackingStrategy = LineStackingStrategy.BlockLineHeight,
                                        }
                                    };
                                    InfoTab.Items.Add(item);
                                }
                            }
                        }
                        // Runs even when ReturnCode is not zero, so whatever tabs exist still get
                        // the first one selected.
                        if (InfoTab.Items.Count > 0)
                        {
                            InfoTab.SelectedIndex = 0;
                        }


                    }, dataset);
                }
            });
            Loaded += Window_Loaded;
        }

        /// <summary>
        /// Set by whoever opens the window, before it loads; its getter is private, and when it is
        /// null Window_Loaded sends no query and leaves the title alone.
        /// </summary>
        private Ralrorio.Base.Common.Security _relatedSecurity;

        public Ralrorio.Base.Common.Security RelatedSecurity
        {
            private get { return _relatedSecurity; }
            set { _relatedSecurity = value; }
        }

        /// <summary>
        /// 关闭事件
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            // Nulling the field after DoUnRegister keeps a second close from unregistering again.
            if (_shareInfoView != null)
            {
                _shareInfoView.DoUnRegister();
                _shareInfoView = null;
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                Close();
            }
            base.OnKeyDown(e);
        }
        void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (RelatedSecurity != null)
            {
                // For example, Title "Info", StockName "ABC" and Code "123456" give "Info - ABC
                // 123456".
                Title = Title + " - " + RelatedSecurity.StockName + " " + RelatedSecurity.Code;
                CoreComm.Instance().ReqQueryShareInfo(RelatedSecurity.Code);
            }
        }
    }
}
