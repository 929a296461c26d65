/*
 * Tree node contract with change notification: identity, data, child and parent links, check,
 * mark, selection and expansion flags, and refresh, mark and item-selection calls. IsChecked is a
 * nullable bool, so besides true and false it has a third, null state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace WPFComponents.WPFTreeView {
    public interface ITreeviewNode : INotifyPropertyChanged {

        event EventHandler<TreeViewNodeEventArgs> FolderCheckedChanged;

        Guid Id { get; }
        IEnumerable Data { get; }

        ObservableCollection<ITreeviewNode> Nodes { get; }
        ITreeviewNode Parent { get; }
        Nullable<bool> IsChecked { get; set; }
        bool IsMarked { get; set; }
        bool IsSelected { get; set; }
        bool IsExpanded { get; set; }
         
        IEnumerable<Guid> ItemIds { get;}

        string Text { get; }

        void Refresh();
        void SelectItems(ICollection<object> items,bool isChecked);

        Type DataType { get; }
       
        void Mark(string text);

        void InsureVisible();
    }
}
