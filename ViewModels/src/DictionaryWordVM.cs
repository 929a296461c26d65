/*
 * Presents a dictionary word record: the word itself is the title, the subtitle is always empty,
 * and the singular and plural names come from the resource service.
 */
using System.Text;
using Data.Models;
using Utils;
using Utils.Collections;
using System.Drawing;

namespace ViewModels
{
    [ViewModel(typeof(DictionaryWord))]
    public class DictionaryWordVM : ModelVM<DictionaryWord>
    {
        public DictionaryWordVM(DictionaryWord content)
            : base(content)
        {
        }

        public override System.Drawing.Bitmap ClassIcon
        {
            get { return ViewModels.Resources.Icons.dictionary_word_32; }
        }
        /// <summary>
        /// Both icon paths resolve to the same Icons class inside the ViewModels namespace; with
        /// Icon set, ModelVM's SmallClassIcon returns this 16 pixel image.
        /// </summary>
        public override System.Drawing.Bitmap Icon { get { return Resources.Icons.dictionary_word_16; } }

        public override string Title
        {
            get { return Content.Word.Value; }
        }
        public override string Subtitle
        {
            get
            {
                return "";
            }
        }

        public override string Name
        {
            get
            {
                return Common.Resources.ResourceService.GetString("DataModelsDictionaryWordSingle");
            }
        }
        public override string PluralName
        {
            get
            {
                return Common.Resources.ResourceService.GetString("DataModelsDictionaryWordPlural");
            }
        }
    }
}
