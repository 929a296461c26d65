using System;
using System.ComponentModel;

namespace Logic.Chains
{
    /// <summary>
    /// One declared input of a contract: its name, type, default and whether it may be left out.
    /// </summary>
    public class ParamDef : IParamDef
    {
        private string _name;
        private Type _type;
        private bool _optional;
        private object _default;
        private string _description;
        private bool _isDumpName;

        public ParamDef()
        {
        }

        public ParamDef(string name, Type type)
        {
            _name = name;
            _type = type;
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; OnPropertyChanged("Name"); }
        }

        public Type Type
        {
            get { return _type; }
            set { _type = value; OnPropertyChanged("Type"); }
        }

        public bool Optional
        {
            get { return _optional; }
            set { _optional = value; OnPropertyChanged("Optional"); }
        }

        public object Default
        {
            get { return _default; }
            set { _default = value; OnPropertyChanged("Default"); }
        }

        public string Description
        {
            get { return _description; }
            set { _description = value; OnPropertyChanged("Description"); }
        }

        public bool IsDumpName
        {
            get { return _isDumpName; }
            set { _isDumpName = value; OnPropertyChanged("IsDumpName"); }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propName)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propName));
            }
        }
    }
}
