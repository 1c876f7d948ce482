/*
 * Shows a security's share information as one tab per returned entry. When the window loads with
 * RelatedSecurity set, it adds the security's name and code to the title and sends the share-info
 * query through CoreComm. The reply reaches ShareInfoView.ResQueryShareInfo, which hands the
 * dataset to the callback built in the constructor. That callback posts to the UI synchronization
 * context captured at construction, builds a TabItem for each entry and selects the first tab.
 * Closing the window unregisters the ShareInfoView, so RelatedSecurity must be set before Loaded
 * fires or no query is sent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Ralrorio.Base;
using Ralrorio.Base.API;
using Ralrorio.Base.Common;
using Ralrorio.Base.Configuration;
using Ralrorio.Base.Core;
using Ralrorio.Client.Common;
using Ralrorio.Client.Core;
using Ralrorio.Client.Global;
using Ralrorio.Client.View.Toolbar.InfoCenter;
using Ralrorio.Client.ViewModel;
using Ralrorio.Expression.Controls;
using Ralrorio.Expression.Framework;
using System.Threading;

namespace Ralrorio.Client.View.Info
{
    public partial class ShareInfo : FXWindow
    {
        /// <summary>
        /// Receives the query reply for this window; set to null once the window closes so
        /// unregistering happens only once.
        /// </summary>
        private ShareInfoView _shareInfoView;

        public ShareInfo()
        {
            InitializeComponent();

            // 获取当前UI线程的同步上下文对象
            SynchronizationContext synchronizationContext = SynchronizationContext.Current;
            // Objects that are not a WfDataSet are ignored. Posting through the context captured
            // above runs the tab building on the thread that created the window, whichever thread
            // delivers the reply.
            _shareInfoView = new ShareInfoView(obj => {
                var dataset = obj as WfDataSet;
                if (dataset != null)
                {
                    synchronizationContext.Post(state =>
                                                {
                                                    // A nonzero ReturnCode adds no tabs, but the
                                                    // first-tab selection below still runs.
                                                    if (dataset.ReturnCode == 0)
                                                    {
                                                        List<Dictionary<string, string>> list = null;

                                                        if (dataset.Data != null)
                                                        {
                                                            List<object> content = dataset.Data as List<object>;
                                                            if (content != null)
                                                            {
                                                                // Each entry is assumed to be a Dictionary<string,
                                                                // object>; any other element type makes the cast
                                                                // yield null and ToDictionary throws. Values are
                                                                // flattened with ToString; a null value stays
                                                                // null.
                                                                list = content.ConvertAll(tempObject => {
                                                                    return (tempObject as Dictionary<string, object>).ToDictionary(k => k.Key, k => k.Value != null ? k.Value.ToString() : null);
                                                                });
                                                            }
                                                        }

                                                        // list stays null when Data is null or is not a
                                                        // List<object>, and then no tabs are added.
                                                        if (list != null)
                                                        {
                                                            foreach (Dictionary<string, string> item in list)
                                                            {
                                                                // Each entry must have "title" and "content" keys,
                                                                // because the dictionary indexer throws
                                                                // KeyNotFoundException when a key is missing. Title
                                                                // becomes the tab header and content becomes wrapped
                                                                // text with a fixed 20-unit line height.
                                                                TabItem tabItem = new TabItem
                                                                    {
                                                                        Height = 36,
                                                                        Width = 72,
                                                                        Foreground = CoreResource.FindRsource("OffPlate_Foreground") as Brush,
                                                                        Header = item["title"],
                                                                        Style = CoreResource.FindRsource("TabItem_Cell") as Style,
                                                                        Content = new TextBlock {
                                                                                                 Margin=new Thickness(5,2,0,0),
                                                                                                 Text =item["content"],
                                                                                                 TextWrapping =TextWrapping.Wrap,
                                                                                                 LineHeight = 20,
                                                                                                 LineStackingStrategy =LineStackingStrategy.BlockLineHeight
                                                                                    }
                                                                    };
                                                                // Tabs are appended to whatever InfoTab already
                                                                // holds; existing items are not cleared first.
                                                                InfoTab.Items.Add(tabItem);
                                                            }
                                                        }
                                                    }
                                                    
                                                    // This runs after the tabs are added so index 0
                                                    // exists; an empty tab control is left with no
                                                    // selection.
                                                    if (InfoTab.Items.Count > 0)
                                                    {
                                                        InfoTab.SelectedIndex = 0;
                                                    }
                                                }, dataset);
                }
            });
            Loaded += OnShareInfoLoaded;
        }

        /// <summary>
        /// Callers set this before showing the window, and only OnShareInfoLoaded reads it.
        /// </summary>
        public Security RelatedSecurity { private get; set; }

        /// <summary>
        /// The base close logic runs first, and then the view is unregistered so it stops receiving
        /// replies for a window that no longer exists.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            if (_shareInfoView != null)
            {
                _shareInfoView.DoUnRegister();
                _shareInfoView = null;
            }
        }

        /// <summary>
        /// Escape closes the window, and base handling still runs for every key.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                Close();
            }
            base.OnKeyDown(e);
        }

        /// <summary>
        /// For StockName "ABC" and Code "600000", the title gains " - ABC(600000)" and the query is
        /// sent for "600000".
        /// </summary>
        private void OnShareInfoLoaded(object sender, RoutedEventArgs e)
        {
            if (RelatedSecurity != null)
            {
                Title = Title + string.Format(" - {0}({1})", RelatedSecurity.StockName, RelatedSecurity.Code);
                CoreComm.Instance().ReqQueryShareInfo(RelatedSecurity.Code);
            }
        }
    }

    // 复用共用组件之中的实例：用于接收返回结果
    internal class ShareInfoView : CommonQuoteView
    {
        /// <summary>
        /// Stays null when none is given, and then replies only reach the base class.
        /// </summary>
        private readonly ObjectDelegate _responseHandler;

        public ShareInfoView(ObjectDelegate responseHandler)
        {
            _responseHandler = responseHandler;
        }

        /// <summary>
        /// The base handling runs before the callback, so the shared component processes the
        /// dataset first.
        /// </summary>
        public override void ResQueryShareInfo(WfDataSet dataset)
        {
            base.ResQueryShareInfo(dataset);

            if (_responseHandler != null)
            {
                _responseHandler(dataset);
            }
        }

        /// <summary>
        /// Gives the window's OnClosed a way to call the base UnRegister.
        /// </summary>
        public void DoUnRegister()
        {
            UnRegister();
        }
    }
}
