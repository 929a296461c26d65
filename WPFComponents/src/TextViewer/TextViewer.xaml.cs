/*
 * Shows a DataFileItem's stream in a user control, choosing by file extension between a rich-text
 * document built by a format provider and an HTML string, with an error page when loading fails.
 * Setting Source clears the cached temporary copy and queues LoadDocument on the timer service.
 * LoadDocument then sets Extension, IsHtml and either HtmlText or Document, raising change
 * notifications for the bound view. The open command writes the item's bytes to the application
 * folder and hands the file to the shell, and the save command copies them to a path picked in a
 * save dialog. An encoding list, with six fixed entries and every other system encoding grouped
 * under an Other entry, is built once and exposed for the view.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Resources;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;
using System.Xml;
using Common.Resources;
using Services.DialogSavePath;
using Services.IsolatedStorage;
using Services.Logger;
using Services.Messages;
using Telerik.Windows.Documents.FormatProviders;
using Telerik.Windows.Documents.FormatProviders.Html;
using Telerik.Windows.Documents.FormatProviders.OpenXml.Docx;
using Telerik.Windows.Documents.FormatProviders.Rtf;
using Telerik.Windows.Documents.FormatProviders.Txt;
using Telerik.Windows.Documents.FormatProviders.Xaml;
using Telerik.Windows.Documents.Model;
using Telerik.Windows.Documents.Utils;
using Utils.Streams;
using Logic.Services.Media;
using Application = System.Windows.Application;
using FileDialog = System.Windows.Forms.FileDialog;
using UserControl = System.Windows.Controls.UserControl;
using WPFComponents.Utils;
using WPFComponents.Utils.MVVM;

namespace WPFComponents.TextViewer
{
    /// <summary>
    /// Interaction logic for TextViewer.xaml
    /// </summary>
    public partial class TextViewer : UserControl, INotifyPropertyChanged
    {
        private const string BADHTML_RESOURCE = "BadHtml";

        /// <summary>
        /// Every change of Source, including one made through a binding, runs
        /// OnDataFileItemChanged, which is what triggers a reload.
        /// </summary>
        public static readonly DependencyProperty SourceProperty = DependencyProperty.Register("Source", typeof(DataFileItem), typeof(TextViewer),
                                                                                               new PropertyMetadata(OnDataFileItemChanged));
        
        /// <summary>
        /// Loads are queued through this service instead of running inside the property-change
        /// callback; each viewer owns its own instance.
        /// </summary>
        private readonly DelayedTimerService _delayedTimerService = new DelayedTimerService(200);
        
        #region const
        /// <summary>
        /// Catch-all pattern for the save dialog; SaveFile puts a type-specific pair in front of
        /// it, so that pair is listed first.
        /// </summary>
        private const string Filter = "All files (*.*)|*.*";
        #endregion


        #region Private fields

        private TextFileExtension _extension;
        private static TextEncoding _currentEncoding;
        private RadDocument _document;
        private bool _rightAlignment;
        private string _htmlText;
        /// <summary>
        /// Path of the last temporary copy written by OpenFile; empty means no copy yet. It is
        /// cleared on each Source change, so a new item is never opened through the previous item's
        /// file.
        /// </summary>
        private string _savedPath;
        private bool _isHtml;
        /// <summary>
        /// Error page markup read from the assembly resources, shown when an item cannot be parsed.
        /// </summary>
        private string _invalidHtml;
        /// <summary>
        /// The same error page with a bold unsupported-format notice inserted, shown for PDF items.
        /// </summary>
        private string _unsupportedFile;
        /// <summary>
        /// Encoding list built by GetPrimaryEncodings: six fixed entries followed by one Other node
        /// holding the rest.
        /// </summary>
        private ObservableCollection<TextEncoding> _primaryEncodings;

        #endregion


        #region Constructor

        public TextViewer()
        {
            // The encoding list and the commands are created before InitializeComponent, so they
            // already exist when the markup is loaded.
            _primaryEncodings = new ObservableCollection<TextEncoding>(GetPrimaryEncodings());
            _savedPath = "";
            InitializeCommands();
            InitializeComponent();
            _invalidHtml = GetBadHtmlContent();
            // Adding 6, the length of "<head>", places the notice paragraph right after that
            // opening tag; the notice text comes from the localized resources.
            _unsupportedFile = _invalidHtml.Insert(_invalidHtml.IndexOf("<head>") + 6,
                                                   string.Format("<p class=MsoNormal dir=RTL><b>{0}</b></p>",
                                                                 ResourceService.GetString("TextViewerUnsupportedFormat")));
        }

        private static void OnDataFileItemChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            // The callback is static per dependency property, so the instance is recovered from
            // the sender.
            TextViewer textViewer = (TextViewer)dependencyObject;
            textViewer._savedPath = "";
            if (textViewer.PrimaryEncodings != null)
            {
                // Hands LoadDocument to the timer service instead of loading synchronously; the
                // PrimaryEncodings getter builds the list on demand, so it is in place before any
                // load.
                textViewer._delayedTimerService.SetTimer(textViewer.LoadDocument);
            }
        }
        #endregion
        
        #region Properties

        /// <summary>
        /// Setting this is the only way a load starts; see OnDataFileItemChanged.
        /// </summary>
        public DataFileItem Source {
            get { return (DataFileItem)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }


        /// <summary>
        /// The setter raises PropertyChanged on every assignment, even for the same instance,
        /// unlike HtmlText and IsHtml, which skip unchanged values.
        /// </summary>
        public RadDocument Document
        {
            get { return _document; }
            set
            {
                _document = value; 
                OnPropertyChanged("Document");
            }
        }

        public string HtmlText
        {
            get { return _htmlText; }
            set
            {
                if (value == _htmlText) return;
                _htmlText = value;
                OnPropertyChanged("HtmlText");
            }
        }

        /// <summary>
        /// True when the view should show HtmlText instead of the rich-text Document; LoadDocument
        /// sets it for each item.
        /// </summary>
        public bool IsHtml
        {
            get { return _isHtml; }
            set
            {
                if (value == _isHtml) return;
                _isHtml = value;
                OnPropertyChanged("IsHtml");
            }
        }

        /// <summary>
        /// Type chosen by LoadDocument from the file name; SaveFile reads it to pick the dialog
        /// filter.
        /// </summary>
        public TextFileExtension Extension
        {
            get { return _extension; }
            set
            {
                _extension = value;
                OnPropertyChanged("Extension");
            }
        }

        public ObservableCollection<TextEncoding> PrimaryEncodings
        {
            // Builds the list if the field is still null, so callers never receive null.
            get { return _primaryEncodings ?? (_primaryEncodings = new ObservableCollection<TextEncoding>(GetPrimaryEncodings())); }
        }
        #endregion

        #region Commands

        /// <summary>
        /// Bound to OpenFile and SaveFile by InitializeCommands; the private setters keep them
        /// fixed after construction.
        /// </summary>
        public ICommand OpenFileCommand { get; private set; }

        public ICommand SaveFileCommand { get; private set; }
        #endregion

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged only when at least one handler is attached; with none, the call
        /// does nothing.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        #region Private methods
        private void InitializeCommands()
        {
            OpenFileCommand = new ActionCommand(OpenFile);
            SaveFileCommand = new ActionCommand(SaveFile);
        }

        /// <summary>
        /// Reuses the existing temporary copy while its file still exists. Otherwise it writes the
        /// item's stream, or an empty stream when Data is null, to the application folder under the
        /// item's file name and records that path. It then asks the shell to open the file with its
        /// associated program.
        /// </summary>
        private void OpenFile()
        {
            var saveDirectory = "";
            if (!String.IsNullOrEmpty(_savedPath) && File.Exists(_savedPath))
            {
                saveDirectory = _savedPath;
            }
            else
            {
                try
                {
                    saveDirectory = Path.Combine(IsolatedStorageService.AppFolder, Path.GetFileName(Source.Name));
                    Stream sourceStream = (Stream)Source.Node.Data ?? new MemoryStream(new byte[0]);
                    // FileMode.Create truncates any file of the same name, so an older copy is
                    // overwritten.
                    using (var destinationStream = new FileStream(saveDirectory, FileMode.Create, FileAccess.Write, FileShare.Write) as Stream)
                    {
                        StreamUtil.CopyToStream(sourceStream, destinationStream);
                    }
                    // Set only after a successful copy, so after a failed write the next call
                    // tries the copy again.
                    _savedPath = saveDirectory;
                }
                catch (Exception err)
                {
                    Trace.TraceError("Saving file failed");
                    ServiceLog.Error(string.Format("TextViewer.OpenFile(): {0}", err.StackTrace));
                }
            }
            
            // Errors from both the copy and the launch are logged with their stack traces and
            // never reach the caller.
            try
            {
                Process.Start(saveDirectory);
            }
            catch (Exception err)
            {
                Trace.TraceError("Opening file failed");
                ServiceLog.Error(string.Format("TextViewer.OpenFile(): {0}", err.StackTrace));
            }
        }

        /// <summary>
        /// Proposes the item's file name in the last directory used by this control, or in My
        /// Documents when none was stored. It copies the raw item bytes to the chosen file,
        /// remembers that file's folder for next time and offers to open the folder.
        /// </summary>
        private void SaveFile()
        {
            try
            {
                // Stored paths are keyed by this control's type and the OpenFileDialog type;
                // SavePath below writes under the same key.
                var lastSavedPath = DialogSavePathService.GetSavedPath(GetType(), typeof(OpenFileDialog));
                var fileName = Path.GetFileName(Source.Name);
                var savedPath = String.IsNullOrEmpty(lastSavedPath)
                    ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), fileName)
                    : Path.Combine(lastSavedPath, fileName);

                // A null Data is treated as an empty stream, so the saved file is then empty.
                Stream sourceStream = (Stream)Source.Node.Data ?? new MemoryStream(new byte[0]);
                var saveDirectory = Path.GetDirectoryName(savedPath);
                string filter = Filter;
                // Each case puts a description|pattern pair in front of the catch-all. For Txt the
                // filter becomes "Text files (*.txt)|*.txt|All files (*.*)|*.*", so the text pair
                // is the dialog's first entry.
                switch (Extension)
                {
                    case TextFileExtension.Txt:
                        {
                            filter = "Text files (*.txt)|*.txt|" + filter;
                        }
                        break;
                    case TextFileExtension.Html:
                        {
                            filter = "HTML files (*.htm, *.html)|*.htm,*.html|" + filter;
                        }
                        break;
                    case TextFileExtension.Xml:
                        {
                            filter = "XML files (*.xml)|*.xml|" + filter;
                        }
                        break;
                    case TextFileExtension.Rtf:
                        {
                            filter = "RTF files (*.rtf)|*.rtf|" + filter;
                        }
                        break;
                    case TextFileExtension.Pdf:
                        {
                            filter = "PDF documents (*.pdf)|*.pdf|" + filter;
                        }
                        break;
                    case TextFileExtension.Docx:
                        {
                            filter = "Word documents (*.docx)|*.docx|" + filter;
                        }
                        break;
                    case TextFileExtension.Xaml:
                        {
                            filter = "XAML files (*.xaml)|*.xaml|" + filter;
                        }
                        break;
                }

                var saveFileDialog = new SaveFileDialog
                                         {
                                             FileName = Path.GetFileName(savedPath),
                                             InitialDirectory = saveDirectory,
                                             Filter = filter
                                         };
                // Cancelling the dialog skips the copy, and no file is written.
                if (saveFileDialog.ShowDialog() == DialogResult.OK)
                {
                    using (var destinationStream = new FileStream(saveFileDialog.FileName, FileMode.Create, FileAccess.Write, FileShare.Write))
                    {
                        StreamUtil.CopyToStream(sourceStream, destinationStream);
                    }

                    var savedDirectory = Path.GetDirectoryName(saveFileDialog.FileName);
                    // GetDirectoryName returns null or empty for a root path; in that case nothing
                    // is remembered and no folder prompt appears.
                    if (!String.IsNullOrEmpty(savedDirectory))
                    {
                        DialogSavePathService.SavePath(savedDirectory, GetType(), typeof (OpenFileDialog));
                        // Only a Yes answer opens the folder in the shell.
                        var response = MessageService.Show(ResourceService.GetString("TextViewerOpenContainingFolder"), "",
                            MessageInput.YesNo, MessageType.Info);
                        if (response == MessageResponse.Yes)
                        {
                            Process.Start(savedDirectory);
                        }
                    }
                }
            }
            catch (Exception err)
            {
                // Any failure, including a null Source, is logged rather than shown to the user.
                Trace.TraceError("Saving file failed");
                ServiceLog.Error(string.Format("TextViewer.SaveFile(): {0}", err.StackTrace));
            }
        }

        /// <summary>
        /// Picks a display path from the node's file extension: rich-text formats are imported into
        /// Document through a format provider, HTML is decoded into HtmlText, and PDF gets the
        /// unsupported-format page. The match is exact and case-sensitive, so ".HTML" or ".TXT"
        /// fall to the default text branch.
        /// </summary>
        private void LoadDocument()
        {
            try
            {
                IDocumentFormatProvider documentFormatProvider = null;
                var extension = Path.GetExtension(Source.Node.Name);
                // Reset first, so a previous HTML item does not leave the view in HTML mode.
                IsHtml = false;
                switch (extension)
                {
                    
                    // XML is shown as plain text through the text provider, not rendered.
                    case ".xml":
                        {
                            Extension = TextFileExtension.Xml;
                            documentFormatProvider = new TxtFormatProvider();
                        }
                        break;
                    case ".html":
                    case ".htm":
                        {
                            Extension = TextFileExtension.Html;
                            // When reading fails, LoadHtmlText returns false; IsHtml stays false
                            // and the provider stays null, so the check below shows the error
                            // page.
                            IsHtml = LoadHtmlText();
                        }
                        break;
                    case ".pdf":
                        {
                            Extension = TextFileExtension.Pdf;
                            // No provider is set here; the branch after the switch shows the
                            // unsupported-format page.
                            IsHtml = true;
                        }
                        break;
                    case ".rtf":
                        {
                            Extension = TextFileExtension.Rtf;
                            documentFormatProvider = new RtfFormatProvider();
                        }
                        break;
                    case ".xaml":
                        {
                            Extension = TextFileExtension.Xaml;
                            documentFormatProvider = new XamlFormatProvider();
                        }
                        break;
                    case ".docx":
                    // .doc files are also handed to the DOCX provider.
                    case ".doc":
                        {
                            Extension = TextFileExtension.Docx;
                            documentFormatProvider = new DocxFormatProvider();
                        }
                        break;
                    default:
                        {
                            Extension = TextFileExtension.Txt;
                            documentFormatProvider = new TxtFormatProvider();
                        }
                        break;
                }
                if (!IsHtml)
                {

                    // Reached only for an HTML item whose text could not be read.
                    if (documentFormatProvider == null)
                    {
                        HtmlText = _invalidHtml;
                        return;
                    }
                    // Rewinds the shared stream before import; ReadFully rewinds again and reads
                    // to the end.
                    Source.Node.Data.Position = 0;
                    Document = documentFormatProvider.Import(ReadFully(Source.Node.Data));
                    // Also assigns the document straight to the viewer control, in addition to
                    // raising the Document notification.
                    viewer.Document = Document;

                }
                else if (Extension==TextFileExtension.Pdf)
                {
                    HtmlText = _unsupportedFile;
                }

            }
            catch (Exception ex)
            {
                ServiceLog.Error(
                                 "TextViewer - Error importing file ''{0}'': {1} \n{2}",
                                 (Source != null ? Source.Name : null) ?? "",
                                 ex.Message,
                                 ex.StackTrace);
                // Any import error switches the view to HTML mode with the error page; the log
                // records the item's name, or an empty string when there is none.
                IsHtml = true;
                HtmlText = _invalidHtml;
            }
        }
        /// <summary>
        /// Looks up the BadHtml entry in the Properties.Resources of the calling assembly. The
        /// resource base name uses the assembly's simple name, which is the text of FullName before
        /// its first comma. Returns an empty string when the entry is missing.
        /// </summary>
        private string GetBadHtmlContent()
        {
            const string RESOURCE_NAME = "BadHtml";

            System.Reflection.Assembly containingAssembly = System.Reflection.Assembly.GetCallingAssembly();
            var assemlbyName = containingAssembly.FullName.Substring(0, containingAssembly.FullName.IndexOf(','));

            // Get the Resource File
            var resourceManager = new ResourceManager(assemlbyName + ".Properties.Resources", containingAssembly);

            // Get the Object
            var obj = resourceManager.GetObject(RESOURCE_NAME);
            if (obj != null)
                return obj.ToString();

            return string.Empty;
        }

        #region Static Methods


        /// <summary>
        /// Builds six fixed encodings, with UTF-8 preselected, then appends one Other entry whose
        /// children are every other system encoding, sorted by display name.
        /// </summary>
        private static IEnumerable<TextEncoding> GetPrimaryEncodings()
        {
            var primaryEncodings = new List<TextEncoding>
                                       {
                    new TextEncoding
                        {
                            CodePage = Encoding.ASCII.CodePage,
                            DisplayName = Encoding.ASCII.EncodingName,
                            Name = Encoding.ASCII.HeaderName,
                            Preamble = Encoding.ASCII.GetPreamble(),
                            Title = "",
                            Encoding = Encoding.ASCII,
                            GroupTitle = "",
                            WindowsCodePage = Encoding.ASCII.WindowsCodePage
                        },
                    new TextEncoding
                        {
                            CodePage = Encoding.BigEndianUnicode.CodePage,
                            DisplayName = Encoding.BigEndianUnicode.EncodingName,
                            Name = Encoding.BigEndianUnicode.HeaderName,
                            Preamble = Encoding.BigEndianUnicode.GetPreamble(),
                            Title = "",
                            Encoding = Encoding.BigEndianUnicode,
                            GroupTitle = "",
                            WindowsCodePage = Encoding.BigEndianUnicode.WindowsCodePage
                        },
                    new TextEncoding
                        {
                            CodePage = Encoding.Unicode.CodePage,
                            DisplayName = Encoding.Unicode.EncodingName,
                            Name = Encoding.Unicode.HeaderName,
                            Preamble = Encoding.Unicode.GetPreamble(),
                            Title = "",
                            Encoding = Encoding.Unicode,
                            GroupTitle = "",
                            WindowsCodePage = Encoding.Unicode.WindowsCodePage
                        },
                        new TextEncoding
                        {
                            CodePage = Encoding.UTF8.CodePage,
                            DisplayName = Encoding.UTF8.EncodingName,
                            Name = Encoding.UTF8.HeaderName,
                            Preamble = Encoding.UTF8.GetPreamble(),
                            Title = "",
                            Encoding = Encoding.UTF8,
                            GroupTitle = "",
                            WindowsCodePage = Encoding.UTF8.WindowsCodePage,
                            IsSelected = true
                        },
                    new TextEncoding
                        {
                            CodePage = Encoding.UTF7.CodePage,
                            DisplayName = Encoding.UTF7.EncodingName,
                            Name = Encoding.UTF7.HeaderName,
                            Preamble = Encoding.UTF7.GetPreamble(),
                            Title = "",
                            Encoding = Encoding.UTF7,
                            GroupTitle = "",
                            WindowsCodePage = Encoding.UTF7.WindowsCodePage
                        },
                    new TextEncoding
                        {
                            CodePage = Encoding.UTF32.CodePage,
                            DisplayName = Encoding.UTF32.EncodingName,
                            Name = Encoding.UTF32.HeaderName,
                            Preamble = Encoding.UTF32.GetPreamble(),
                            Title = "",
                            Encoding = Encoding.UTF32,
                            GroupTitle = "",
                            WindowsCodePage = Encoding.UTF32.WindowsCodePage
                        },
                                       };
            // Node with no encoding of its own; it only groups the remaining encodings.
            var otherEncodings = new TextEncoding { DisplayName = "Other" };

            // Code pages already in the fixed list are filtered out, so no encoding appears twice.
            var primaryCodePages = primaryEncodings.Select(e => e.CodePage);
            var requestedEncodings = Encoding.GetEncodings();
            // GroupTitle keeps the encoding name up to and including the first '(', and Title
            // keeps the text between the parentheses. For "Western European (Windows)" these are
            // "Western European (" and "Windows". A name with no '(' gets IndexOf -1, so both
            // become empty.
            IOrderedEnumerable<TextEncoding> sortedEncodings =
                requestedEncodings.Where(i => !primaryCodePages.Contains(i.CodePage))
                                  .Select(e => new {info = e, Encoding = e.GetEncoding()})
                                  .Select(e => new TextEncoding
                                                   {
                                                       Encoding = e.Encoding,
                                                       DisplayName = e.info.DisplayName,
                                                       CodePage = e.Encoding.CodePage,
                                                       Name = e.info.Name,
                                                       GroupTitle = e.Encoding.EncodingName.Substring(0, e.Encoding.EncodingName.IndexOf('(') + 1),
                                                       Title = e.Encoding.EncodingName.IndexOf("(") >= 0
                                                                   ? e.Encoding.EncodingName.Substring(e.Encoding.EncodingName.IndexOf('(') + 1,
                                                                                                       e.Encoding.EncodingName.IndexOf(')') -
                                                                                                        e.Encoding.EncodingName.IndexOf('(') - 1)
                                                                   : "",
                                                       Preamble = e.Encoding.GetPreamble(),
                                                       WindowsCodePage = e.Encoding.WindowsCodePage,
                                                   }).OrderBy(i => i.DisplayName);
            otherEncodings.Children.AddRange(sortedEncodings);
            // The Other node goes last, after the six fixed entries.
            primaryEncodings.Add(otherEncodings);
            return primaryEncodings;
        }

        #endregion

        /// <summary>
        /// Fills HtmlText from the item's stream and returns false instead of throwing when reading
        /// fails. When Extension is Xml, the stream is parsed and rendered through a stylesheet.
        /// Otherwise the bytes are decoded as UTF-8, whatever encoding is selected.
        /// </summary>
        private bool LoadHtmlText()
        {
            byte[] bytes;

            if (Extension == TextFileExtension.Xml)
            {
                try
                {
                    var document = new XmlDocument();
                    // A null resolver keeps Load from fetching external DTDs or entities.
                    document.XmlResolver = null;
                    Source.Node.Data.Position = 0;
                    document.Load(Source.Node.Data);
                    HtmlText = RenderXmlToHtml.Render(document, XlsResources.XmlToHtmlStyleSheet);
                }
                catch (Exception)
                {
                    return false;
                }

            }
            else
            {
                try
                {
                    bytes = ReadFully(Source.Node.Data);
                    HtmlText = Encoding.UTF8.GetString(bytes);
                }
                catch (Exception)
                {
                    return false;
                }

            }
            return true;
        }

        /// <summary>
        /// Rewinds the stream, then copies it through a 16 KB buffer until Read returns 0. A
        /// 40,000-byte stream is read as 16,384, 16,384 and 7,232 bytes. The stream must be
        /// seekable.
        /// </summary>
        private static byte[] ReadFully(Stream input)
        {
            input.Position = 0;
            var bytes = new byte[16 * 1024];
            using (var memoryStream = new MemoryStream())
            {
                int byteCount;
                while ((byteCount = input.Read(bytes, 0, bytes.Length)) > 0)
                {
                    memoryStream.Write(bytes, 0, byteCount);
                }
                return memoryStream.ToArray();
            }
        }

        #endregion
    }
}
