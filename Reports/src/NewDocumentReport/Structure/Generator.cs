/*
 * Turns a StructureDocumentReport into report elements through overridable steps. Generate runs
 * GenerateInternal only when HasData allows it, and otherwise returns an empty list. Subclasses
 * override ExtractData to supply grouped data and can pass it through SplitSetGroups, which chunks
 * oversized groups only for split multi-part HTML reports. By default, data is reported present,
 * nothing is extracted and nothing is generated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zalvetor.Common.Services.Infrastructure;
using Logic;
using Logic.Services.Reports;
using ReportBase.ReportSet;
using Reports.NewDocumentReport.Elements;

namespace Reports.NewDocumentReport.Structure
{
    /// <summary>
    /// Abstract class for report document generators.
    /// </summary>
    internal abstract class Generator<T> : IGenerator where T : class 
    {
        public IEnumerable<IElement> Generate(StructureDocumentReport report)
        {
            return HasData( report ) ? GenerateInternal(report) : new List<IElement>();
        }

        protected virtual bool HasData(StructureDocumentReport report)
        {
            return true;
        }

        protected virtual IEnumerable<ISetGroup> ExtractData(StructureDocumentReport report)
        {
            return null;
        }

        protected virtual IEnumerable<IElement> GenerateInternal(StructureDocumentReport report)
        {
            yield break;
        }

        /// <summary>
        /// Extracts data and, for split HTML reports, splits it to groups with size at most defined by ReportService.LimitHtml.
        /// </summary>
        /// <param name="report">A report.</param>
        /// <returns>A group of ISetGroup instances obtained from limited extracted data.</returns>
        protected virtual IEnumerable<ISetGroup> SplitSetGroups(StructureDocumentReport report)
        {
            IEnumerable<ISetGroup> data = ExtractData(report);
            if (data == null)
            {
                yield break;
            }

            // Splitting applies only to an HTMLReport that is not a single report and has
            // SplitHtml set. Every other report gets the groups unchanged, including null ones.
            var isHTMl = report is HTMLReport && !report.IsSingleReport && ((HTMLReport)report).SplitHtml;

            if (isHTMl == false)
            {
                foreach(ISetGroup group in data)
                {
                    yield return group;
                }

                yield break;
            }

            var reportService = ServiceManager.Get<ReportService>();
            int limit = reportService.LimitHtml;
            
            foreach (var group in data)
            {
                if (group == null)
                {
                    continue;
                }
                if (group.Count <= limit)
                {
                    yield return group;
                    continue;
                }
                
                // Cast throws if an item is not a T, so T must match the items of every group that
                // exceeds the limit.
                var groupData = group.Cast<T>().ToList();
                int groupCount = 0;
                while (groupData.Any())
                {
                    groupCount++;
                    var limitData = groupData.Take(limit);
                    // A SetGroup of the group's own item type is built through reflection, because
                    // that type is known only at run time.
                    var newGroupType = typeof(SetGroup<>).MakeGenericType(new[] {group.Type});

                    // With limit 100, a group named Files with 250 items yields Files with 100,
                    // Files(2) with 100 and Files(3) with 50.
                    var groupName = groupCount > 1 ? string.Format("{0}({1})", group.Name, groupCount) : group.Name;
                    var newGroupInctance = (ISetGroup)Activator.CreateInstance(newGroupType,
                        new object[] { groupName, limitData, limitData.Count(), 0 });
                    newGroupInctance.Active = group.Active;

                    yield return newGroupInctance;

                    groupData = groupData.Skip(limit).ToList();
                }
            }
        }
    }
}
