using System;
using System.Collections.ObjectModel;
using Components.TraceView;
using Services.Configuration;

namespace WPFComponents.ViewModels
{
    /// <summary>
    /// The messages of the trace window, oldest first. Only the last Lines messages of the trace
    /// view settings are kept.
    /// </summary>
    public class TraceViewModel : BaseViewModel
    {
        public TraceViewModel()
        {
            Entries = new ObservableCollection<TraceEntry>();
        }

        public ObservableCollection<TraceEntry> Entries { get; private set; }

        public void Add(string level, string message)
        {
            Entries.Add(new TraceEntry(DateTime.Now, level, message));

            var lines = ConfigurationService.GetSection<TraceViewConfiguration>().Lines;
            while (lines > 0 && Entries.Count > lines)
            {
                Entries.RemoveAt(0);
            }
        }

        /// <summary>
        /// One message of the trace window.
        /// </summary>
        public class TraceEntry
        {
            public TraceEntry(DateTime time, string level, string message)
            {
                Time = time;
                Level = level;
                Message = message;
            }

            public DateTime Time { get; private set; }

            public string Level { get; private set; }

            public string Message { get; private set; }
        }
    }
}
