/*
 * Describes one project as a selectable extraction: its name, project id, an Active flag that
 * notifies bindings, and a UFDR path found by looking the project up in ProjectService. IsUfdr is
 * true only when that path is non-empty.
 */
using System;
using Zalvetor.Logger;
using Logic.Services.Project;
using WPFComponents.ViewModels;

namespace WPFComponents.OpenLA
{
    public class ExtractionInfo : BaseViewModel
    {
        private bool _active;

        public string Name { get; private set; }

	    public string UfdrPath { get; set; }

        public Guid ProjectId { get; private set; }

        public bool Active
        {
            get { return _active; }
            set
            {
                if (value == _active)
	                return;

                _active = value;
                OnPropertyChanged("Active");
            }
        }

	    public bool IsUfdr { get { return !String.IsNullOrEmpty(UfdrPath); } }

        public ExtractionInfo() : this("", Guid.NewGuid())
        {
        }

        public ExtractionInfo(string name, Guid guid, bool active = false)
        {
            Name = name;
            ProjectId = guid;
            _active = active;
            var projectState = ProjectService.GetProject(guid);

            if (projectState != null)
            {
                try
                {
                    // Takes the last five characters of the file path and keeps the path only if
                    // they equal ".ufdr" in any case, e.g. "a\b.UFDR" keeps the path and "a\b.zip"
                    // gives empty; a path under five characters makes Substring throw, which is
                    // logged and leaves UfdrPath null.
                    string examType = projectState.FilePath.Substring(projectState.FilePath.Length - 5);

                    UfdrPath = examType.IndexOf(".ufdr", 0, StringComparison.InvariantCultureIgnoreCase) == 0
                                   ? projectState.FilePath
                                   : string.Empty;
                }
                catch (Exception exception)
                {
                    LoggerService.WriteError(exception);
                }
            }
        }
    }
}
