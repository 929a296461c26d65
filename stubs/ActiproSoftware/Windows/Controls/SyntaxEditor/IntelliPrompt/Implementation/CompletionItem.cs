// Stand-in for Actipro's WPF SyntaxEditor, written for this project from the calls its parts make.
using System.Windows.Media;

namespace ActiproSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation
{
    public class CompletionItem : ICompletionItem
    {
        public CompletionItem(string text, IImageSourceProvider imageSourceProvider, IContentProvider descriptionProvider)
        {
            Text = text;
            ImageSourceProvider = imageSourceProvider;
            DescriptionProvider = descriptionProvider;
        }

        public string Text { get; private set; }

        public IImageSourceProvider ImageSourceProvider { get; private set; }

        public IContentProvider DescriptionProvider { get; private set; }
    }

    public class PlainTextContentProvider : IContentProvider
    {
        private readonly string _text;

        public PlainTextContentProvider(string text)
        {
            _text = text;
        }

        public object GetContent()
        {
            return _text;
        }
    }

    /// <summary>
    /// Gives the icon of a <see cref="CommonImage"/>. This stand-in ships no icon art, so every
    /// image is blank.
    /// </summary>
    public class CommonImageSourceProvider : IImageSourceProvider
    {
        public CommonImageSourceProvider(CommonImage image)
        {
            Image = image;
        }

        public CommonImage Image { get; private set; }

        public ImageSource GetImageSource()
        {
            return null;
        }
    }
}
