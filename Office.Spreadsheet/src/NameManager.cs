/*
 * Tracks the workbook's defined names and hands out one NameNode per name. A node is created on
 * first request and cached under its exact, case-sensitive name. Adding or removing entries in
 * definedNames calls Touch on the existing nodes for those names.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace Office.Spreadsheet
{
    internal class NameManager
    {
        public Workbook Workbook { get; private set; }

        private readonly Dictionary<string, NameNode> NameNodes =
            new Dictionary<string, NameNode>();

        internal readonly ObservableCollection<DefinedName> definedNames;
        public NameManager(Workbook workbook)
        {
            Workbook = workbook;
            definedNames = new ObservableCollection<DefinedName>();
            definedNames.CollectionChanged += definedNames_CollectionChanged;
        }

        private void definedNames_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // A Replace supplies both old and new items, so both names are touched; a Reset
            // supplies neither, so nothing is touched.
            if (e.OldItems != null)
            {
                foreach (DefinedName dname in e.OldItems)
                {
                    Touch(dname.Name);
                }
            }
            if (e.NewItems != null)
            {
                foreach (DefinedName dname in e.NewItems)
                {
                    Touch(dname.Name);
                }
            }
        }

        private void Touch(string name)
        {
            // A name that was never requested has no node, so there is nothing to touch.
            if (!NameNodes.ContainsKey(name))
                return;
            NameNode ds = NameNodes[name];
            ds.Touch();
        }

        internal NameNode GetNameNode(string name)
        {
            if (NameNodes.ContainsKey(name))
            {
                return NameNodes[name];
            }
            else
            {
                NameNode newNameNode = new NameNode(name);
                // The new node is handed this manager through UpdateRange before it is cached and
                // returned.
                newNameNode.UpdateRange(this);
                NameNodes.Add(name, newNameNode);
                return newNameNode;
            }
        }

        
    }
}
