/*
 * Base for configuration items: each instance gets a new random Guid when constructed and can
 * raise property-change notifications, which ConfigletCollection subscribes to so that edits mark
 * its section dirty.
 */
using System;
using System.ComponentModel;


namespace Services.Configuration
{
    public abstract class Configlet : IConfiglet
    {
        #region Properties

        public Configlet()
        {
            Id = Guid.NewGuid();
        }

        public Guid Id { get; private set; }

        #endregion

        #region Notify

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string propName)
        {
            if (PropertyChanged!= null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propName));
            }
        }

        public void OnPropertyChanged()
        {
            // An empty property name tells listeners that every property of the object may have
            // changed.
            OnPropertyChanged(string.Empty);

        }

        #endregion

    }
}
