/*
 * Places view contents into Infragistics dock panes and finds, selects or removes panes by their
 * content. Each docked pane wraps the view content and is kept out of saved layouts.
 * CloseViewContentOnPaneClose ties closing a pane to closing its view, subscribing once per call
 * and unsubscribing after the first close.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Infragistics.Windows.DockManager;
using Infragistics.Windows.DockManager.Events;
using Presentation.Core;
using System.Collections.Generic;

namespace Presentation.Services.Layout
{
    public static class DockService
    {
        public static ContentPane Dock(SplitPane splitPane, IViewContent viewContent)
        {
            var contentPane = new ContentPane {Content = viewContent, SaveInLayout = false};
            splitPane.Panes.Add(contentPane);
            return contentPane;
        }

        public static ContentPane Dock(TabGroupPane tabGroupPane, IViewContent viewContent)
        {
            var contentPane = new ContentPane {Content = viewContent, SaveInLayout = false};
            // Inserting at Items.Count appends the pane as the last tab.
            tabGroupPane.Items.Insert(tabGroupPane.Items.Count, contentPane);
            return contentPane;
        }

        public static void Close(TabGroupPane tabGroupPane, object obj)
        {
            // Matching is by reference on the pane's Content; if nothing matches, nothing is
            // removed.
            var pane = tabGroupPane.Items.Cast<ContentPane>().FirstOrDefault(p => p.Content == obj);
            if (pane != null) tabGroupPane.Items.Remove(pane);
        }

        public static void Select(TabGroupPane tabGroupPane, object obj)
        {
            foreach (ContentPane pane in tabGroupPane.Items)
            {
                if (pane.Content == obj)
                {
                    // A hidden pane is made visible before it becomes the selected tab; only the
                    // first pane with that content is selected.
                    pane.Visibility = Visibility.Visible;
                    tabGroupPane.SelectedItem = pane;
                    break;
                }
            }
        }

        public static void CloseViewContentOnPaneClose(ContentPane contentPane)
        {
            contentPane.Closed += ContentPaneClosed;
        }

        private static void ContentPaneClosed(object sender, PaneClosedEventArgs e)
        {
            var contentPane = sender as ContentPane;
            if (contentPane == null) return;
            var viewContent = contentPane.Content;
            var view = viewContent as IViewContent;
            // The view is closed with force set to true; a pane whose content is not an
            // IViewContent is only unsubscribed.
            if (view != null) view.Close(true);
            contentPane.Closed -= ContentPaneClosed;
        }
    }
}
