using Services.Configuration;

namespace Presentation.DataDisplay.Hex.Jump
{
    class RecentJumpConfiglet : Configlet
    {
        string _value;
        [PropertySettings]
        public string Value
        {
            get { return _value; }
            set { _value = value; OnPropertyChanged("Name"); }
        }
    }
}
