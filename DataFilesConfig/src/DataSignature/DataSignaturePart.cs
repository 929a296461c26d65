/*
 * Keeps a signature part's text and its parsed element list in step in both directions. Assigning
 * StringRepresentation validates the text with DataSignatureService and, when it is valid,
 * replaces the elements with the parsed result. Editing the element list instead joins the
 * elements' texts and assigns the result back through the same setter. A flag stops the rebuild
 * inside the setter from feeding back into the handler.
 */
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using Utils.Collections;

namespace DataFilesConfig.DataSignature
{
    /// <summary>
    /// Describes a part of a Signature (header or footer),- assembles a programmed signature object using a user friendly signature string representation.
    /// </summary>
    public class DataSignaturePart : IDataErrorInfo, INotifyPropertyChanged
    {
        /// <summary>
        /// Set while the setter rebuilds SignatureElements, so collection changes it causes are
        /// ignored rather than rewriting the text mid-parse.
        /// </summary>
        private bool _isInitializing;
        private string _stringRepresentation = string.Empty;
        /// <summary>
        /// Starts false, so a new part reports invalid until a string is assigned.
        /// </summary>
        private bool _isValid;

        public DataSignaturePart()
        {
            SignatureElements = new ObservableCollectionEx<ISignatureElement>();
            SignatureElements.CollectionChanged += SignatureElementsCollectionChanged;
        }

        /// <summary>
        /// Concatenates every element's text in order and reassigns it. The setter then
        /// re-validates and re-parses that text, so the elements are rebuilt from it.
        /// </summary>
        private void SignatureElementsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (_isInitializing) return;
            var sb = new System.Text.StringBuilder();
            foreach (var signatureElement in SignatureElements)
            {
                sb.Append(signatureElement.StringRepresentation);
            }
            StringRepresentation = sb.ToString();
        }

        public ObservableCollectionEx<ISignatureElement> SignatureElements { get; private set; }
        
        public bool IsValid
        {
            get { return _isValid; }
            private set
            {
                _isValid = value;
                InvokePropertyChanged("IsValid");
            }
        }

        /// <summary>
        /// Total bit length over all elements; an empty list gives 0.
        /// </summary>
        public int GetSignatureBitsLength
        {
            get { return SignatureElements.Sum(element => element.ElementBitsLength); }
        }

        public string StringRepresentation
        {
            get { return _stringRepresentation; }
            set
            {
                _isInitializing = true;

                _stringRepresentation = value;
                // Invalid text is still stored, but the previous elements are left untouched, so
                // text and elements can disagree while IsValid is false.
                IsValid = DataSignatureService.CheckSignature(value);
                if (IsValid)
                {
                    SignatureElements.Clear();
                    DataSignatureService.AssembleSignatureInternal(value, SignatureElements);
                }
                // Raised on every assignment because a new element list changes the summed length.
                InvokePropertyChanged("GetSignatureBitsLength");
                InvokePropertyChanged("StringRepresentation");

                _isInitializing = false;
            }
        }

        public override string ToString()
        {
            return StringRepresentation;
        }

        #region IDataErrorInfo members

        public string Error
        {
            get { return null; }
        }

        public string this[string columnName]
        {
            get
            {
                if (columnName == "StringRepresentation" && !IsValid) return "Signature is invalid.";
                return null;
            }
        }
        
        #endregion

        #region INotifyPropertyChanged members
        
        public event PropertyChangedEventHandler PropertyChanged;

        public void InvokePropertyChanged(string propertyName)
        {
            var invoker = PropertyChanged;
            if (invoker != null) invoker(this, new PropertyChangedEventArgs(propertyName));
        }
        
        #endregion
    }
}
