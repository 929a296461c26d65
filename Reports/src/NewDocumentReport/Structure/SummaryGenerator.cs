/*
 * Builds the summary section of a structure document report as a sequence of elements.
 * GenerateInternal yields a large caption, then a headerless two-column table, then an
 * educational-license notice when the report is an academic version. The table rows come from
 * GetExtractionInfo, followed by the report's additional fields that have both a name and a value.
 * GetExtractionInfo turns the project's extraction data into localized rows and appends the
 * application version, version type, time zone and, when enabled, translated languages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Data.Core;
using Common.Resources;
using Zalvetor.Common.Services.Infrastructure;
using Services.Application;
using Reports.NewDocumentReport.Generators.Tables;
using Reports.NewDocumentReport.Elements;
using Reports.NewDocumentReport.Elements.Strings;
using Reports.NewDocumentReport.Elements.Collections;
using Reports.NewDocumentReport.Elements.Specialized;
using Reports.Utils;

namespace Reports.NewDocumentReport.Structure
{
	internal class SummaryGenerator : Generator<ReportBase.AdditionalField>
	{
		protected override IEnumerable<IElement> GenerateInternal(StructureDocumentReport documentReport)
		{
			yield return new Caption(ResourceService.GetString("ReportsDocumentReportDocumentReportSummary"), size: Caption.CaptionSize.Big);

			// Names are shown in bold in a column given 0.35 of the width, and values are split
			// into a multi-line stack.
			Table<ReportBase.AdditionalField> table = new Table<ReportBase.AdditionalField>(
				new TableColumn<ReportBase.AdditionalField, Strong>("", x => new Strong(x.Name), 0.35),
				new TableColumn<ReportBase.AdditionalField, Stack>("", x => StringElement.CreateMutilineStack(x.Value))) { NoHeaders = true };

			// Extraction info rows always come first; additional fields missing a name or a value
			// are dropped, but rows from GetExtractionInfo are not filtered here.
			yield return table.Generate(GetExtractionInfo(documentReport)
				.Concat(documentReport.AdditionalFields.Where(f => !String.IsNullOrEmpty(f.Value))
				.Where(n => !String.IsNullOrEmpty(n.Name))));

			if (documentReport.IsAcademicVersion)
			{
				yield return new Strong(ResourceService.GetString("EducationalLicenseForTrainingOnly"));
			}
		}

		private static IEnumerable<ReportBase.AdditionalField> GetExtractionInfo(StructureDocumentReport documentReport)
		{
			// Sort by first letter of name (i.e. in similar way to Extract Information window),
			// then by original order, which is already effectively sorted; use stable sort to keep order.
			List<ReportBase.AdditionalField> fields = documentReport.Set.Project.ExtractionData
				.Select(m => new ReportBase.AdditionalField(ResourceService.GetString(m.Name), m.Value))
				.
				Where(f => !String.IsNullOrEmpty(f.Value))
				.
				OrderBy(f => f.Name.Substring(0, 1)).ToList();

			// add application version
			fields.Add(new ReportBase.AdditionalField(ResourceService.GetString("ReportsNewDocumentReportStructureVersion"), ServiceManager.Get<ApplicationService>().Version.ToString()));

			// add remark for academic version
			fields.Add(new ReportBase.AdditionalField(ResourceService.GetString("GlobalVersionType"), documentReport.IsAcademicVersion
				? ResourceService.GetString("VersionTypeAcademic")
				: ""));

			// add timezone settings used for report
			TimeZoneInfo timeZoneInfo = documentReport.Set.Project.DataStore.TimeZoneInfo;
			string timeZoneName = "";
			if (timeZoneInfo != null)
			{
				if (string.IsNullOrEmpty(timeZoneInfo.Id))
				{
					// Without an Id, the label is built from BaseUtcOffset: an offset of -3:30
					// gives Hours -3 and Minutes -30, so "UTC-3:30", and a zero offset gives
					// "UTC+0".
					timeZoneName = string.Format("{0}{1}", 
						string.Format("UTC{0}{1}", timeZoneInfo.BaseUtcOffset.Hours < 0 ? "-" : "+", Math.Abs(timeZoneInfo.BaseUtcOffset.Hours)), 
						timeZoneInfo.BaseUtcOffset.Minutes != 0 ? string.Format(":{0}", Math.Abs(timeZoneInfo.BaseUtcOffset.Minutes)) : ""
					);
				}
				else
				{
					timeZoneName = timeZoneInfo.DisplayName;
				}
			}
			else
			{
				// When the data store has no time zone, a localized label for the original time
				// zone is shown.
				timeZoneName = ResourceService.GetString("ClientConfigurationGeneralConfigurationPageOriginalTimeZoneValue");
			}

			fields.Add(new ReportBase.AdditionalField(ResourceService.GetString("ClientConfigurationGeneralConfigurationPageTimeZoneSettings"), timeZoneName));

			// show language translation info if enabled
			if (documentReport.Set.IncludeTranslations)
			{
				fields.Add(new ReportBase.AdditionalField(ResourceService.GetString("ReportSummaryTranslatedLanguages_D"), GeneralHelper.GetTranslatedLanguages(documentReport.Set.Project)));

			}

			// Rows keep this order: sorted extraction rows, version, version type, time zone, then
			// translated languages if included.
			return fields;
		}
	}
}
