/*
 * A view model for one chat message that carries a group name and exposes a Brush colour. On first
 * read the colour is looked up from ChatColorsService using the group name and the message's From
 * field value.
 */
using System.Windows.Media;
using Data.Models;
using WPFComponents.Utils;

namespace WPFComponents.ModelPresenter.Chat
{
    public class InstantMessageModelVM : ModelVM
    {
        private Brush _brush;
        private string _groupName = string.Empty;

        public InstantMessageModelVM(Model model, string groupName)
            : base(model)
        {
            _groupName = groupName;
        }

        public Brush Color
        {
            get
            {
                if (_brush == null)
                {
                    _brush = ChatColorsService.GetColor(_groupName,
                          Fields["From"].Instance.ToString());
                }

                return _brush;
            }
            set
            {
                // Color change is raised only when the reference differs. Setting null makes the
                // next read look the colour up again.
                if (_brush != value)
                {
                    _brush = value;
                    OnPropertyChanged("Color");
                }
            }
        }
    }
}
