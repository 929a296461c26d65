/*
 * Builds the data content for a project's watch-list results: either all of its active watch lists
 * or the single one whose id matches a given string. The nested content type exposes those lists
 * as Results, returns itself as Data and takes ProjectId from the project's Guid.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using Data;
using Infrastructure.Interfaces.Data;

namespace WPFComponents.DataBinding.WatchListResults
{
    class WatchListResultsBinder
    {
        #region Getters

        /// <summary>
        /// A null or empty id selects all active watch lists; otherwise ids are compared as strings
        /// through ToString, and when none matches, the result holds one FirstOrDefault default
        /// entry.
        /// </summary>
        public static WatchListSearchDataContent GetData(ProjectState project, string watchListGuid = null)
        {
            if (string.IsNullOrEmpty(watchListGuid))
            {
                return new WatchListSearchDataContent(project.ActiveWatchLists, project);
            }

            var watchList = project
                .ActiveWatchLists
                .Where(w => w.WatchListId.ToString() == watchListGuid)
                .FirstOrDefault();

            return new WatchListSearchDataContent(new List<WatchListData>() { watchList }, project);
        }

        #endregion

        internal class WatchListSearchDataContent : IDataContent
        {
            readonly Data.ProjectState _projectState;

            public WatchListSearchDataContent(IEnumerable<WatchListData> watchListDatas, Data.ProjectState project)
            {
                Results = watchListDatas;
                _projectState = project;
            }

            public string Name
            {
                get { return "Watch list(s) results"; }
            }

            /// <summary>
            /// Returns the content object itself, so consumers read Results and ProjectId from it.
            /// </summary>
            object IDataContent.Data
            {
                get { return this; }
            }

            public IEnumerable<WatchListData> Results { get; private set; }

            public Guid ProjectId => _projectState.Guid;
        }
    }
}
