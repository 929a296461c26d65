/*
 * Builds a document report as an ordered list of IElement objects and passes that list to a
 * subclass's Generate to write the output. SaveInternal drives the flow. It may switch an HTML
 * report to split output, copies a downscaled logo into the Resources folder, and rebuilds the
 * structure only when needed. It then yields the path that Generate returns. Building the
 * structure refreshes the static PageRepo and fills IconRepo.Instance, and Dispose clears both.
 * Single reports get a header plus one generator chosen by the first active group's type; full
 * reports run a fixed sequence of section generators.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Zalvetor.Common.Services.Infrastructure;
using Zalvetor.Logger;
using Common.Resources;
using Data;
using Data.Analytics;
using Data.Files;
using Data.Models;
using Data.Store;
using Helpers.Types;
using Logic.Services.Reports;
using Reports.NewDocumentReport.Elements;
using Reports.NewDocumentReport.Structure;
using ReportBase;
using ReportBase.ReportSet;
using Services;
using Services.Logger;


namespace Reports.NewDocumentReport
{
	/// <summary>
	/// Generators receive this instance and read the report's properties and Set through it, so it
	/// is the state they all share.
	/// </summary>
	public abstract class StructureDocumentReport : Report
	{
		protected StructureDocumentReport()
		{
			// Registers the configurable options under keys that match the property names below.
			// Only some of them get a DefaultValue, and this first one uses the same resource
			// string for both its name and its description.
			ConfigurationOptions["DisableCategorization"] = new ConfigOption(ResourceService.GetString(@"PresentationConfigurationConfigurationPagesDisableCategorization")) { Description = ResourceService.GetString(@"PresentationConfigurationConfigurationPagesDisableCategorization"), DefaultValue = true };
			ConfigurationOptions["Header"] = new ConfigOption(ResourceService.GetString(@"ReportsDocumentReportDocumentReportLogoHeader")) { Description = ResourceService.GetString(@"ReportsDocumentReportDocumentReportLogoHeaderDescription") };
			ConfigurationOptions["Logo"] = new ConfigOption(ResourceService.GetString(@"ReportsDocumentReportDocumentReportLogo")) { Description = ResourceService.GetString(@"ReportsDocumentReportDocumentReportLogoDescription") };
			ConfigurationOptions["Footer"] = new ConfigOption(ResourceService.GetString(@"ReportsDocumentReportDocumentReportLogoFooter")) { Description = ResourceService.GetString(@"ReportsDocumentReportDocumentReportLogoFooterDescription") };
			ConfigurationOptions["ShowNonIncludedItems"] = new ConfigOption(ResourceService.GetString(@"ReportsDocumentReportDocumentReportShowNonIncludedItems")) { DefaultValue = true };
			ConfigurationOptions["ShowFullDeletedState"] = new ConfigOption(ResourceService.GetString(@"ReportsDocumentReportDocumentReportShowFullDeletedState")) { DefaultValue = false };
			ConfigurationOptions["NumberOfLinesPerMail"] = new ConfigOption(ResourceService.GetString(@"ReportsDocumentReportDocumentReportNumberOfLinesForEmailPreview")) { DefaultValue = 10 };
			ConfigurationOptions["NumberOfMessagesPerChat"] = new ConfigOption(ResourceService.GetString(@"ReportsDocumentReportDocumentReportNumberOfMessagesForChat")) { DefaultValue = -10 };
			ConfigurationOptions["IncludeMapAddress"] = new ConfigOption(ResourceService.GetString(@"ReportBaseIncludeMapAddress")) { DefaultValue = true };
		}

		/// <summary>
		/// Applies only to an HTMLReport that is not already split, and never resets SplitHtml to
		/// false. The count sums active groups, and a chat group counts each chat plus all of its
		/// messages. For example, chats holding 30 and 50 messages plus a group of 100 contacts
		/// give 2+80+100=182; with a limit of 150, SplitHtml becomes true.
		/// </summary>
		private void GetWarning()
		{
			var r = this as HTMLReport;
			if (r != null && !r.SplitHtml)
			{
				var limit = ServiceManager.Get<ReportService>().LimitHtml;
				r.SplitHtml = (Set.Groups.Where(g => g.Active).Sum(i => i.Type == typeof(Chat) ? i.Count + (i).Cast<Chat>().Sum(c => c.Messages.Count) : i.Count) > limit);
			}
		}


		/// <summary>
		/// This is an iterator, so none of the body runs until the caller enumerates the result.
		/// GetWarning must run before GenerateStructure so that the split decision is in place when
		/// the elements are built.
		/// </summary>
		protected override IEnumerable<string> SaveInternal(string path)
		{
			GetWarning();
			// The logo is optional; a missing path or a file that does not exist skips this step
			// without logging anything.
			if (Logo != null && !string.IsNullOrEmpty(Logo.Path) && File.Exists(Logo.Path))
			{
				var ext = Path.GetExtension(Logo.Path);
				// The copy keeps the source's extension, so a logo at C:\x\brand.png becomes
				// TargetPath\Resources\logo.png.
				var logo = Path.Combine(Path.Combine(TargetPath, "Resources"), "logo" + ext);
				// Any exception while opening or decoding the logo is swallowed, so report
				// generation continues without the copied logo.
				try
				{
					using (var buffer = new FileStream(Logo.Path, FileMode.Open, FileAccess.Read))
					{
						// 700 is the maximum length in pixels of the logo's longer side.
						ResizeFromStream(logo, 700, buffer);
					}
				}
				catch (Exception)
				{
				}
			}

			ServiceLog.Info(@"Generating report structure:");
			GenerateStructure();

			// Exactly one path is yielded: the one Generate returns.
			yield return Generate(path);
		}

		/// <summary>
		/// Scales the image so that its longer side is at most maxSideSize, keeping the aspect
		/// ratio. Smaller images keep their size but are still re-encoded. For example, 1400x700
		/// with a limit of 700 gives a scale of 0.5 and a result of 700x350.
		/// </summary>
		private static void ResizeFromStream(string imageSavePath, int maxSideSize, Stream buffer)
		{
			var image = System.Drawing.Image.FromStream(buffer);
			// The format is read from the source image, so the saved file uses the source's
			// encoding rather than the new bitmap's.
			var imageFormat = image.RawFormat;

			var oldWidth = image.Width;
			var oldHeight = image.Height;

			var maxSide = oldWidth >= oldHeight ? oldWidth : oldHeight;

			int maxWidthSize;
			int maxHeightSize;

			if (maxSide > maxSideSize)
			{
				var scale = (double)maxSideSize / maxSide;
				// Convert.ToInt32 rounds to the nearest integer. For example, 1000x333 scaled by
				// 0.7 gives 700x233.1, which is saved as 700x233.
				maxWidthSize = Convert.ToInt32(scale * oldWidth);
				maxHeightSize = Convert.ToInt32(scale * oldHeight);
			}
			else
			{
				maxWidthSize = oldWidth;
				maxHeightSize = oldHeight;
			}

			using (var resizedImage = new System.Drawing.Bitmap(image, maxWidthSize, maxHeightSize))
			{
				try
				{
					resizedImage.Save(imageSavePath, imageFormat);
				}
				catch (Exception e)
				{
					// Save failures are only logged, so the caller sees no exception from this
					// step.
					LoggerService.WriteError(@"Failed to resize logo image: {0}", e);
				}
			}
			image.Dispose();
			// Also closes the stream the caller passed in, so that stream cannot be read again
			// after this call.
			buffer.Close();
		}

		#region Properties

		public HtmlData Header { get; set; }

		public ImageData Logo { get; set; }

		public HtmlData Footer { get; set; }

		public bool ShowNonIncludedItems { get; set; }
		public bool ShowFullDeletedState { get; set; }
		public double NumberOfLinesPerMail { get; set; }
		public double NumberOfMessagesPerChat { get; set; }
		public bool DisableCategorization { get; set; }
		/// <summary>
		/// Only subclasses can set this value.
		/// </summary>
		public StructureDocumentReportType ReportType { get; protected set; }

		/// <summary>
		/// The title a single report's table takes instead of the model type's plural name.
		/// </summary>
		public string AlternativeReportTitle { get; set; }

		/// <summary>
		/// The members from here to the end of the region read straight through to Set and cache
		/// nothing.
		/// </summary>
		public bool IncludeTranslations
		{
			get { return Set.IncludeTranslations; }
		}

		public IEnumerable<ISetGroup> ModelGroups
		{
			get { return Set.ModelGroups; }
		}

		public IEnumerable<ISetGroup> AllModelGroups
		{
			get { return Set.AllModelGroups; }
		}
		#endregion

		#region Methods

		/// <summary>
		/// Disposes each element that implements IDisposable before emptying the list. The empty
		/// list then makes the next GenerateStructure call rebuild the structure.
		/// </summary>
		public override void Clear()
		{
			if (Structure != null)
			{
				foreach (var element in Structure)
				{
					var disposable = element as IDisposable;
					if (disposable != null)
					{
						disposable.Dispose();
					}
				}
				Structure.Clear();
			}

			base.Clear();
		}

		public override void Dispose()
		{
			base.Dispose();
			// PageRepo and IconRepo are cleared through their types, not through this instance.
			PageRepo.Clear();
			IconRepo.Clear();
		}
		#endregion

		#region Protected methods

		protected static void FillIconRepo()
		{
			// The deleted-state keys are built from the enum name, so DeletedState.Deleted gives
			// the key "Deleted-icon". Several keys share one resource; for example organization,
			// work, office and address all use building.
			IconRepo.Instance.Add(new Icon(DeletedState.Unknown + @"-icon", ReportResource.unknown));
			IconRepo.Instance.Add(new Icon(DeletedState.Intact + @"-icon", ReportResource.intact));
			IconRepo.Instance.Add(new Icon(DeletedState.Deleted + @"-icon", ReportResource.deleted));
			IconRepo.Instance.Add(new Icon(@"warning-icon", ReportResource.notice));
			IconRepo.Instance.Add(new Icon(@"map-icon", ReportResource.kml));
			IconRepo.Instance.Add(new Icon(@"calendar", ReportResource.calendar_entries));
			IconRepo.Instance.Add(new Icon(@"chat", ReportResource.chat_16));
			IconRepo.Instance.Add(new Icon(@"organization", ReportResource.building));
			IconRepo.Instance.Add(new Icon(@"email-entry", ReportResource.emailAddress));
			IconRepo.Instance.Add(new Icon(@"mobile-entry", ReportResource.phone));
			IconRepo.Instance.Add(new Icon(@"home-entry", ReportResource.house));
			IconRepo.Instance.Add(new Icon(@"work-entry", ReportResource.building));
			IconRepo.Instance.Add(new Icon(@"office-entry", ReportResource.building));
			IconRepo.Instance.Add(new Icon(@"car-entry", ReportResource.car));
			IconRepo.Instance.Add(new Icon(@"fax-entry", ReportResource.fax));
			IconRepo.Instance.Add(new Icon(@"web-address-entry", ReportResource.webAddress));
			IconRepo.Instance.Add(new Icon(@"general-entry", ReportResource.vcard));
			IconRepo.Instance.Add(new Icon(@"pager-entry", ReportResource.vcard));
			IconRepo.Instance.Add(new Icon(@"address-entry", ReportResource.building));
			IconRepo.Instance.Add(new Icon(@"notes-entry", ReportResource.note));
			IconRepo.Instance.Add(new Icon(@"attachment", ReportResource.attachment));
			IconRepo.Instance.Add(new Icon(@"email-read", ReportResource.email_read));
			IconRepo.Instance.Add(new Icon(@"email-sent", ReportResource.email_sent));
			IconRepo.Instance.Add(new Icon(@"email", ReportResource.email));
			IconRepo.Instance.Add(new Icon(@"google-maps", ReportResource.map));
			IconRepo.Instance.Add(new Icon(@"google-earth", ReportResource.kml));
			IconRepo.Instance.Add(new Icon(@"sub-element", ReportResource.toc_sub_item));
			IconRepo.Instance.Add(new Icon(@"data-files", ReportResource.data_files));
			IconRepo.Instance.Add(new Icon(@"star", ReportResource.star));
			IconRepo.Instance.Add(new Icon(@"goto", ReportResource.desc));
			IconRepo.Instance.Add(new Icon(@"ipconnection", ReportResource.ipconnection_16));
			IconRepo.Instance.Add(new Icon(@"FromArrow", ReportResource.FromArrow));
			IconRepo.Instance.Add(new Icon(@"ToArrow", ReportResource.ToArrow));
			IconRepo.Instance.Add(new Icon(@"infected", ReportResource.infected));
			IconRepo.Instance.Add(new Icon(@"call", ReportResource.call_16));
			IconRepo.Instance.Add(new Icon(@"activityAnalytics", ReportResource.activityAnalytics ));
			IconRepo.Instance.Add(new Icon(@"skype", ReportResource.skype));
		}

		/// <summary>
		/// The idea is to set structure only once.
		/// Every Report should add to the Structure a full set of IElements.
		/// </summary>
		protected virtual void GenerateStructure()
		{
			// Runs on every call, even when the cached structure is kept.
			Reports.NewDocumentReport.Structure.PageRepo.Refresh(false);
			// A cached structure is reused unless the set has changed or the list is empty.
			if (SetChanged || Structure.Count() == 0)
			{
				// Unlike Clear, this empties the list without disposing the old elements.
				Structure.Clear();

				FillIconRepo();

				ServiceLog.Info(@"Structure generation: Header ");
				Structure.AddRange(new HeaderGenerator().Generate(this));

				// In a single report, the first active group's type picks one generator. The early
				// returns below keep only the header, and they skip the null filter and the final
				// log line.
				if (IsSingleReport)
				{
					var firstGroup = Set.ActiveGroups.FirstOrDefault();
					if (firstGroup == null) return;
					var type = firstGroup.Type;
					
					// Data files are saved before any branch is chosen, including branches that
					// then add nothing.
					SaveDataFiles(true);

					// The model check comes first, so any type derived from Model never reaches
					// the branches that follow.
					if (IsModel(type))
					{
						var modelsGenerator = new ModelTablesGenerator();
						Structure.AddRange(modelsGenerator.Generate(this));
						modelsGenerator.Clear();
					}
					else if (type == typeof(InfectedExportedNode))
					{
						Structure.AddRange(new InfectedFilesGenerator().Generate(this));
					}
					else if (type == typeof(ExportedNode))
					{
						// The group's IsCarved flag chooses between the carved and the normal
						// data-file table.
						var group = firstGroup as TaggedNodeGroup;
						if (group == null) return;
						
						if (IsFailed || Canceled) return;

						Structure.AddRange(new DataFilesGenerator(group.IsCarved).Generate(this));
					}
					else if (type == typeof(ManualEvidenceExportedNode))
					{
						// The evidence type comes from the first node only. An empty group adds
						// nothing beyond the header.
						var node = firstGroup.OfType<ManualEvidenceExportedNode>().FirstOrDefault();
						if (node != null)
						{
							Structure.AddRange(new ManualEvidenceGenerator(node.ManualEvidence.EvidenceType).Generate(this));
						}
					}
					else if (type == typeof(EntityBookmark))
					{
						Structure.AddRange(new EntityBookmarksGenerator(true).Generate(this));
					}
					else if (type == typeof(AnalyticsActivity))
					{
						Structure.AddRange(new AnalyticsActivitiesGenerator().Generate(this));
					}
					else if (type == typeof(AnalyticsActivityEmail))
					{
						Structure.AddRange(new AnalyticsEmailsGenerator().Generate(this));
					}
					else if (typeof(AnalyticsActivityOther).IsAssignableFrom(type))
					{
						var node = firstGroup.OfType<AnalyticsActivityOther>().FirstOrDefault();
						if (node != null)
						{
							Structure.AddRange(new AnalyticsOtherGenerator(node.Type).Generate(this));
						}
					}
					else if (type == typeof(AnalyticsActivityPhone))
					{
						Structure.AddRange(new AnalyticsPhonesGenerator().Generate(this));
					}
					else
					{
						return;
					}
				}
				else
				{
					// The order of these calls is the order of the sections in the output.
					SaveDataFiles(true);
					ServiceLog.Info(@"Structure generation: Custom header");
					Structure.AddRange(new CustomHeaderGenerator().Generate(this));
					ServiceLog.Info(@"Structure generation: Summary table");
					Structure.AddRange(new SummaryGenerator().Generate(this));
					ServiceLog.Info(@"Structure generation: Device info table");
					Structure.AddRange(new DeviceInfoGenerator().Generate(this));
					ServiceLog.Info(@"Structure generation: Images table");
					Structure.AddRange(new ImagesGenerator().Generate(this));
					ServiceLog.Info(@"Structure generation: Plugins table");
					Structure.AddRange(new PluginsGenerator().Generate(this));
					ServiceLog.Info(@"Structure generation: Contents table");
					Structure.AddRange(new TableOfContentGenerator().Generate(this));
					ServiceLog.Info(@"Structure generation: Model tables");
					var modelsGenerator = new ModelTablesGenerator();
					Structure.AddRange(modelsGenerator.Generate(this));
					modelsGenerator.Clear();
					ServiceLog.Info(@"Structure generation: Data files tables");
					Structure.AddRange(new DataFilesGenerator(false).Generate(this));
					ServiceLog.Info(@"Structure generation: Carved data files table");
					Structure.AddRange(new DataFilesGenerator(true).Generate(this));
					ServiceLog.Info(@"Structure generation: Manual evidence collection - Camera");
					// Manual evidence runs twice, once for photo and once for infoNotes.
					Structure.AddRange(new ManualEvidenceGenerator(ManualEvidenceType.photo).Generate(this));
					ServiceLog.Info(@"Structure generation: Manual evidence collection - Phone");
					Structure.AddRange(new ManualEvidenceGenerator(ManualEvidenceType.infoNotes).Generate(this));
					ServiceLog.Info(@"Structure generation: Infected files table");
					Structure.AddRange(new InfectedFilesGenerator().Generate(this));
					ServiceLog.Info(@"Structure generation: Analytics Activities");
					Structure.AddRange(new AnalyticsActivitiesGenerator().Generate(this));
					ServiceLog.Info(@"Structure generation: Analytics Phones");
					Structure.AddRange(new AnalyticsPhonesGenerator().Generate(this));
					ServiceLog.Info(@"Structure generation: Analytics Emails");
					Structure.AddRange(new AnalyticsEmailsGenerator().Generate(this));
					ServiceLog.Info(@"Structure generation: Analytics WhatsApp");
					Structure.AddRange(new AnalyticsOtherGenerator(ActivityType.Whatsapp).Generate(this));
					ServiceLog.Info(@"Structure generation: Analytics Skype");
					Structure.AddRange(new AnalyticsOtherGenerator(ActivityType.Skype).Generate(this));
					ServiceLog.Info(@"Structure generation: Analytics BlackBerry Messenger");
					Structure.AddRange(new AnalyticsOtherGenerator(ActivityType.Bbm).Generate(this));
					// The bookmarks table is added only when the set itself contains
					// EntityBookmark data.
					if (HasEntityBookmarks)
					{
						ServiceLog.Info(@"Structure generation: Entity bookmarks table");
						Structure.AddRange(new EntityBookmarksGenerator(false).Generate(this));
					}
				}

				// Drops any null elements the generators returned, and replaces Structure with a
				// new list.
				Structure = Structure.Where(e => e != null).ToList();
				ServiceLog.Info(@"Structure was generated.");
			}
		}

		/// <summary>
		/// Returns false when the project has no bookmarks at all, or has a null bookmark list.
		/// When the set contains bookmarks, only those count; otherwise every bookmark in the
		/// project counts.
		/// </summary>
		public bool IsAnyBookmarked(IEnumerable<IIdentifiable> entities)
		{
			if (Set.Project.EntityBookmarks == null)
			{
				return false;
			}
			if (Set.Project.EntityBookmarks.Count == 0)
			{
				return false;
			}

			var bookmarkedIds = HasEntityBookmarks
								? Set.Get<EntityBookmark>().Select(e => e.Entity.Id)
								: Set.Project.EntityBookmarks.Select(e => e.Entity.Id);

			// The Select is deferred, so it is evaluated again for each entity that is checked.
			return entities.Any(e => bookmarkedIds.Contains(e.Id));
		}

		public bool HasEntityBookmarks
		{
			get { return Set.HasData<EntityBookmark>(); }
		}

		/// <summary>
		/// A bookmark's star links to its row of the bookmarks table, so not when the report has none.
		/// </summary>
		public bool DisableBookmarkLinks
		{
			// Single reports always disable bookmark links, whatever bookmarks exist.
			get { return IsSingleReport || !HasEntityBookmarks; }
		}
		#endregion

		#region Protected properties

		/// <summary>
		/// The keys are the category strings from ModelTablesGenerator.GetCategoryForModel. The
		/// grouping is recomputed on every read.
		/// </summary>
		public IEnumerable<IGrouping<string, ISetGroup>> ModelsWithCategories { get { return ModelGroups.GroupBy(i => GetCategoryForModel(i.Type)); } }
		public IEnumerable<IGrouping<string, ISetGroup>> AllModelsWithCategories { get { return AllModelGroups.GroupBy(i => GetCategoryForModel(i.Type)); } }

		/// <summary>
		/// Holds the elements in output order. GenerateStructure fills it and may replace it with a
		/// new list.
		/// </summary>
		protected List<IElement> Structure = new List<IElement>();
		#endregion

		public string GetPluralName(Type type)
		{
			return ViewModels.ViewModelService.GetPluralName(type);
		}

		internal string GetCategoryForModel(Type type)
		{
			return ModelTablesGenerator.GetCategoryForModel(type);
		}

		/// <summary>
		/// Looks only in ModelGroups, not AllModelGroups, and requires an exact type match. A
		/// missing group or an inactive one yields an empty sequence.
		/// </summary>
		public IEnumerable<object> GetSetType(Type type)
		{
			var set = Set.ModelGroups;
			var group = set.FirstOrDefault(t => t.Type == type);
			if (group != null && group.Active)
			{
				return group.Cast<object>();
			}

			return Enumerable.Empty<object>();
		}

		/// <summary>
		/// Walks up the base-type chain. For example, Contact : Person : Model is true because
		/// Person's base is Model. Model itself, and any interface, return false.
		/// </summary>
		protected static bool IsModel(Type type)
		{
			if (type.BaseType == typeof(Model))
			{
				return true;
			}
			if (type.BaseType == null)
			{
				return false;
			}
			return IsModel(type.BaseType);
		}

		#region Abstract methods

		/// <summary>
		/// Writes Structure to path. The string it returns is what SaveInternal yields.
		/// </summary>
		protected abstract string Generate(string path);
		#endregion
	}
}
