/*
 * Wraps a project's active watch lists as an IDataContent, holding either all of them or a single
 * one picked by id. The wrapper returns itself as its data and exposes the project's Guid.
 */
using System.Collections.Generic;
using System.Linq;
using Data;
using Infrastructure.Interfaces.Data;

namespace Presentation.DataBinding.WatchListResults
{
    class WatchListResultsBinder
    {
        public static WatchListSearchDataContent GetData(ProjectState project, string watchListGuid = null)
        {
            if (string.IsNullOrEmpty(watchListGuid))
            {
                return new WatchListSearchDataContent(project.ActiveWatchLists, project);
            }
            // The id is compared as text with exact, case-sensitive equality. If nothing matches,
            // FirstOrDefault yields null and the list holds that single null entry.
            return new WatchListSearchDataContent(new List<WatchListData> { project.ActiveWatchLists.Where(w => w.WatchListId.ToString() == watchListGuid).FirstOrDefault() }, project);
        }

        internal class WatchListSearchDataContent : IDataContent
        {
            private readonly ProjectState _projectState;

            public WatchListSearchDataContent(IEnumerable<WatchListData> watchListDatas, ProjectState project)
            {
                Results = watchListDatas;
                _projectState = project;
            }
            public string Name { get { return "Watch list(s) results"; } }
            /// <summary>
            /// Returns the wrapper itself, so consumers reach Results and ProjectId through it.
            /// </summary>
            object IDataContent.Data { get { return this; } }
            public IEnumerable<WatchListData> Results { get; private set; }
			public System.Guid ProjectId { get { return _projectState.Guid; } }
        }
    }
}
