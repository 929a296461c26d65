using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using DataFilesConfig.DataSignature;
using WPFComponents.Utils.MVVM;

namespace WPFComponents.ConfigurationViews
{
    /// <summary>
    /// Edits a data file entry's signatures in place: Add appends a new, active signature and
    /// Remove takes the selected ones out of the entry's collection.
    /// </summary>
    public class DataSignaturesDialogViewModel
    {
        private readonly ICollection<DataSignatureDescriptor> _signatures;

        public DataSignaturesDialogViewModel(ICollection<DataSignatureDescriptor> signatures)
        {
            _signatures = signatures;
            Signatures = new ObservableCollection<DataSignatureDescriptorViewModel>(signatures.Select(s => new DataSignatureDescriptorViewModel(s)));
            AddCommand = new ActionCommand(Add);
            RemoveCommand = new ActionCommand(Remove);
        }

        public ObservableCollection<DataSignatureDescriptorViewModel> Signatures { get; private set; }

        public ICommand AddCommand { get; private set; }

        public ICommand RemoveCommand { get; private set; }

        private void Add()
        {
            var signature = new DataSignatureDescriptor { Active = true };
            _signatures.Add(signature);
            Signatures.Add(new DataSignatureDescriptorViewModel(signature));
        }

        private void Remove()
        {
            foreach (var selected in Signatures.Where(s => s.IsSelected).ToList())
            {
                _signatures.Remove(selected.DataSignatureDescriptor);
                Signatures.Remove(selected);
            }
        }
    }
}
