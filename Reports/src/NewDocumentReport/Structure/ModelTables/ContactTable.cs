/*
 * Builds the report table for contacts. GetColumns always opens with a counter column and closes
 * with a deleted-state column. In between it places either the simple layout (one summary pair
 * list plus timestamps, entries, addresses and notes) or the detailed layout (name and
 * organizations, timestamps, entries). Each column turns one contact into a display element
 * through static helpers that read only fields whose HasContent is set, so absent data adds no
 * rows. Reorder sorts contacts by name before the rows are rendered.
 */
namespace Reports.NewDocumentReport.Structure.ModelTables
{
    #region usings

    using Columns;

    using Data;
    using Data.Fields;
    using Data.Models;
    using Data.Models.ContactModels;

    using Elements;
    using Elements.Collections;
    using Elements.Strings;
    using Elements.Strings.WordSimpleElements;

    using Generators.Tables;

    using global::Utils.Collections;

    using Common.Resources;

    using System.Drawing;

    using System.IO;
    using System.Linq;

    using Utils;
    using Reports.Utils;

    using global::ReportBase.ReportSet.SaveLinksHelper;

    #endregion

    [ModelTable(typeof (Contact))]
    class ContactTable : ModelTable<Contact>
    {
        private static string _reportPath;

        public override System.Collections.Generic.IEnumerable<ITableColumn> GetColumns(string title)
        {
            _reportPath = Report == null ? ReportPath : Report.TargetPath;
            // The counter comes first so every row is numbered, starting from StartIndex.
            yield return new CounterColumn(StartIndex);

            // Both layouts end with the same deleted column; only the middle columns differ
            // between the simple and detailed structure.
            if (UseSimpleStructure)
            {
                foreach (var column in GetSimpleColumns())
                {
                    yield return column;
                }
            }
            else
            {
                yield return new ContactNameColumn(170);
                yield return new TableColumn<Contact, IElement>(ResourceService.GetString("GlobalTimestamp"), GetTimeStamps, 150);
                // The path passed to the entries column is the attached report's TargetPath,
                // falling back to ReportPath when no report is set.
                yield return new ContactEntriesColumn(0, Report == null ? ReportPath : Report.TargetPath);
            }

            // The full deleted state is shown when no report is attached, or when the report's
            // ShowFullDeletedState asks for it.
            yield return new DeletedColumn(Report == null || Report.ShowFullDeletedState, 0);
        }

        public override System.Collections.Generic.IEnumerable<Contact> Reorder(System.Collections.Generic.IEnumerable<Contact> items)
        {
            // OrderBy is stable, so contacts with equal names keep their incoming order.
            return items.OrderBy(i => i.Name.Value);
        }


        /// <summary>
        /// Each column pairs a localized header with a lambda or helper that extracts one element
        /// per contact; entries and addresses are formatted by StructureHelper.
        /// </summary>
        public static System.Collections.Generic.IEnumerable<ITableColumn> GetSimpleColumns()
        {
            yield return new TableColumn<Contact, ListOfPairStringElement>(ResourceService.GetString("Model_Contact"),
                                                                       GetGeneralContactInfo);

            yield return new TableColumn<Contact, IElement>(ResourceService.GetString("GlobalTimestamp"),
                                                        GetTimeStamps, 150);
            
            yield return new TableColumn<Contact, IElement>(ResourceService.GetString("ContactEntries"),
                                                        c => StructureHelper.GetEntriesInfo(c.Entries));
           
            yield return new TableColumn<Contact, IElement>(ResourceService.GetString("ContactAddresses"),
                                                        c => StructureHelper.GetAddressesInfo(c.Addresses));

            // The element carries both the Notes field itself and the flattened text built by
            // GetNotes.
            yield return new TableColumn<Contact, StringElement>(ResourceService.GetString("ContactNotes"),
                                                   c => new StringElement(c.Notes, GetNotes(c)));
        }

        

        public class ContactNameColumn : TableColumn<Contact, IElement>
        {
            public ContactNameColumn(double size)
                : base(ResourceService.GetString("GlobalName"), Exraction, size)
            {

            }
            /// <summary>
            /// Adds labeled rows for name, group and localized type, each only when it has content,
            /// then one icon element per organization; a contact with none of these yields an empty
            /// stack.
            /// </summary>
            private static IElement Exraction(Contact contact)
            {
                var stack = new Stack();
                if (contact.Name.HasContent)
                {
                    stack.Add(new PairStringElement(ResourceService.GetString("GlobalName"), contact.Name));
                }
                if (contact.Group.HasContent)
                {
                    stack.Add(new PairStringElement(ResourceService.GetString("GlobalGroup"), contact.Group));
                }
                if (contact.Type.HasContent)
                {
                    stack.Add(new PairStringElement(ResourceService.GetString("GlobalContactType"), contact.Type.Value.ToLocalizedString()));
                }
                stack.AddRange(contact.Organizations.Select(GetOrganization));
                return stack;
            }

            /// <summary>
            /// Lays out the organization name and its position side by side, with the position in
            /// small dark gray text, or an empty string when there is no position; the whole is
            /// tagged with the organization icon at the top left.
            /// </summary>
            public static IElement GetOrganization(Organization org)
            {
                return new IconElement(new Stack(Stack.OrientationType.Horizontal,
                                                        new StringElement(org.Name),
                                                        new Small(org.Position.HasContent ? org.Position.Value : "")
                                                        { Color = Color.DarkGray }),
                                              "organization", IconElement.PositionType.TopLeft);
            }
        }

        /// <summary>
        /// When none of the four fields has content the cell gets an empty string element instead
        /// of an empty list. Otherwise the present fields are added in fixed order: created,
        /// modified, last contacted, times contacted. Each caption is rendered as a title.
        /// </summary>
        private static IElement GetTimeStamps(Contact contact)
        {
            if (!contact.TimeCreated.HasContent && !contact.TimeModified.HasContent && !contact.TimeContacted.HasContent && !contact.TimesContacted.HasContent)
            {
                return new StringElement("");
            }

            var list = new System.Collections.Generic.List<PairStringElement>();

            if (contact.TimeCreated.HasContent)
            {
                list.Add(new PairStringElement(ResourceService.GetString("GlobalCreated"), contact.TimeCreated.Value){CaptionAsTitle = true});
            }

            if (contact.TimeModified.HasContent)
            {
                list.Add(new PairStringElement(ResourceService.GetString("GlobalModified"), contact.TimeModified.Value) { CaptionAsTitle = true });
            }

            if (contact.TimeContacted.HasContent)
            {
                list.Add(new PairStringElement(ResourceService.GetString("ContactLastTimeContacted"), contact.TimeContacted.Value) { CaptionAsTitle = true });
            }

            if (contact.TimesContacted.HasContent)
            {
                list.Add(new PairStringElement(ResourceService.GetString("ContactTimesContacted"), contact.TimesContacted.Value) { CaptionAsTitle = true });
            }

            return new ListOfPairStringElement(list.ToArray());
        }

        private static ListOfPairStringElement GetGeneralContactInfo(Contact contact)
        {
            var contactSource = contact.Source.ToString();

            var type = contact.Type.HasContent ? contact.Type.Value.ToLocalizedString() : string.Empty;

            var organizations = string.Empty;
            if (contact.Organizations.HasContent)
            {
                // Each organization becomes its name followed by its position in parentheses when
                // one is set. Organizations without content become empty strings, and all results
                // are joined by newlines, so two organizations give two lines.
                organizations = contact.Organizations.Select(o =>
                        ((Model)o).HasContent
                            ? $"{o.Name} {(o.Position.HasContent ? $" ({o.Position})" : "")}"
                            : ""
                    ).Aggregate((o1, o2) => o1 + "\n" + o2);
            }

            // Name and type rows are always added but flagged HideIfEmpty. Group, source,
            // organizations and photos are appended only when they have something to show.
            var tableWithGeneralInfo = new ListOfPairStringElement
                {
                    new PairStringElement(ResourceService.GetString("GlobalName"), contact.Name) {HideIfEmpty = true},
                    new PairStringElement(ResourceService.GetString("GlobalContactType"), type) {HideIfEmpty = true}
                };
            if (contact.Group.HasContent)
            {
                tableWithGeneralInfo.Add(new PairStringElement(ResourceService.GetString("GlobalGroup"), contact.Group));
            }
            // The source row depends on the text of Source's ToString; an empty result omits the
            // row.
            if (!string.IsNullOrEmpty(contactSource))
            {
                tableWithGeneralInfo.Add(new PairStringElement(ResourceService.GetString("GlobalSource"),
                                                               contactSource));
            }
            if (!string.IsNullOrEmpty(organizations))
            {
                var organization = new PairStringElement(ResourceService.GetString("ContactOrganizations"),
                                                         organizations);
                // RelatedFields ties the flattened text row back to the Organizations field it was
                // built from.
                organization.RelatedFields.Add(contact.Organizations);
                tableWithGeneralInfo.Add(organization);
            }

            // Each photo id is resolved through Helper.GetPath. The file name of Item2 is shown,
            // and the full Item2 path becomes the link target. The two lists are filled together
            // so names and links stay index-aligned. Photos without a resolved path are skipped,
            // yet the row is still added even if every photo was skipped.
            if (contact.Photos.HasContent && contact.Photos.Count > 0)
            {
                var pathes = new System.Collections.Generic.List<string>();
                var links = new System.Collections.Generic.List<string>();
                foreach (var photo in contact.Photos)
                {
                    var path = Helper.GetPath(photo.Id);
                    var name = path != null ? Path.GetFileName(path.Item2) : "";
                    if (!string.IsNullOrEmpty(name))
                    {
                        var link = path != null ? path.Item2 : "";
                        pathes.Add(name);
                        links.Add(link);
                    }
                }
                tableWithGeneralInfo.Add(new PairStringElement(ResourceService.GetString("ContactPhotos"), pathes) { LinkTargets = links });
            }

            return tableWithGeneralInfo;
        }
        /// <summary>
        /// Returns an empty string when there are no notes or all are empty. Otherwise the
        /// non-empty note values are joined with newlines, so notes "a", "" and "b" give "a\nb".
        /// </summary>
        private static string GetNotes(Contact contact)
        {
            if (!contact.Notes.HasContent || !contact.Notes.Any(n => !string.IsNullOrEmpty(n.Value)))
            {
                return "";
            }
            return string.Join("\n", contact.Notes.Select(n => n.Value).Where(no => !string.IsNullOrEmpty(no)));
        }
    }
}
