/*
 * Controller type for AnalyticsFilterTableViewContent. It declares no members of its own, so all
 * its behaviour comes from AbstractController, with that view content as the type argument.
 */
using System.Windows.Threading;
using Data.Query;
using Plugins;
using Core.Enums.General;
using Logic.Services.Carving;
using Logic.Services.Project;
using Presentation.Commands.CommandControllers;
using Presentation.Core;
using Presentation.DataControllers;
using Common.Services.Interfaces;
using Logic.Services.Query;
using Plugins.Search.ResultsFilters;
using Presentation.DataDisplay.Queries.AnalyticsResult;
using Presentation.DataDisplay.Queries.Historic;
using Presentation.Workspace;
using System.Windows;
using Common.Resources;
using Data;
using Logic.Analytics.RunHistory;
using Presentation.ConfigurationSettings.ViewModels;
using Presentation.Services.Commands.Enums;
using Logic.Services.Analytics;

namespace Presentation.DataDisplay.Analytics
{
    internal class AnalyticsFilterTableController : AbstractController<AnalyticsFilterTableViewContent>
    {
    }
}
