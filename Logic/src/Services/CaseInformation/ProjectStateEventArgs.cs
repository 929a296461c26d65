/*
 * Event data that carries the ProjectState whose case information changed, set once in the
 * constructor.
 */
using System;
using Data;

namespace Logic.Services.CaseInformation
{
    public class ProjectStateEventArgs : EventArgs
    {
        public ProjectState Project { get; private set; }

        public ProjectStateEventArgs(ProjectState projectState)
        {
            Project = projectState;
        }
    }
}
