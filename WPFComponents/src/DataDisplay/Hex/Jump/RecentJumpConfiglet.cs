/*
 * One stored recent jump: the text entered in the jump box, with a change notification raised on
 * every set.
 */
using Services.Configuration;

namespace WPFComponents.DataDisplay.Hex.Jump
{
    class RecentJumpConfiglet : Configlet
    {
        private string _value;
        
        [PropertySettings]
        public string Value
        {
            get { return _value; }
            set
            {
                _value = value;
                OnPropertyChanged(@"Name");
            }
        }
    }
}
