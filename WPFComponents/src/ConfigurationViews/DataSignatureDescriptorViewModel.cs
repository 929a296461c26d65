/*
 * Pairs a DataSignatureDescriptor with a settable IsSelected flag so a list can track selection
 * without altering the descriptor.
 */
using DataFilesConfig.DataSignature;

namespace WPFComponents.ConfigurationViews
{
    public class DataSignatureDescriptorViewModel
    {
        public DataSignatureDescriptor DataSignatureDescriptor { get; private set; }

        public bool IsSelected { get; set; }

        public DataSignatureDescriptorViewModel(DataSignatureDescriptor descriptor)
        {
            DataSignatureDescriptor = descriptor;
        }
    }
}
