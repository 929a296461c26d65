/*
 * Builds the report table for user accounts, with rows sorted by account name. GetColumns always
 * starts with a counter column and ends with a deleted-state column. In between, the simple
 * structure uses four text-oriented columns fed by GetAccountInfo, GetNotes and shared helpers.
 * The full structure instead uses UserAccountInfoColumn and UserAccountEntriesColumn, which stack
 * labeled fields and captioned sub-tables. Photo cells get their file paths from the report's link
 * helper, looked up by each photo's Id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Data.Models;
using Data.Models.ContactModels;
using Reports.NewDocumentReport.Columns;
using Reports.NewDocumentReport.Elements;
using Reports.NewDocumentReport.Elements.Collections;
using Reports.NewDocumentReport.Elements.Specialized;
using Reports.NewDocumentReport.Elements.Strings;
using Reports.NewDocumentReport.Elements.Strings.WordSimpleElements;
using Reports.NewDocumentReport.Generators.Tables;
using Common.Resources;
using Data.Fields;
using Utils.Collections;
using ReportBase;

namespace Reports.NewDocumentReport.Structure.ModelTables
{
    [ModelTable(typeof(UserAccount))]
    class UserAccountTable : ModelTable<UserAccount>
    {
        private static String _reportPath;

        /// <summary>
        /// Columns are produced lazily by the iterator, so UseSimpleStructure and Report are read
        /// when the caller enumerates the result, not when it calls this method.
        /// </summary>
        public override IEnumerable<ITableColumn> GetColumns(String title)
        {
            _reportPath = Report == null ? ReportPath : Report.TargetPath;
            yield return new CounterColumn(StartIndex);
            if (UseSimpleStructure)
            {
                yield return new TableColumn<UserAccount, ListOfPairStringElement>(ResourceService.GetString("DataModelsUserAccountSingle"), GetAccountInfo, 200);
                yield return new TableColumn<UserAccount, IElement>(ResourceService.GetString("ContactEntries"), (c) => StructureHelper.GetEntriesInfo(c.Entries), 200);
                yield return new TableColumn<UserAccount, IElement>(ResourceService.GetString("ContactAddresses"), (c) => StructureHelper.GetAddressesInfo(c.Addresses), 150);
                yield return new TableColumn<UserAccount, StringElement>(ResourceService.GetString("ContactNotes"),  (c) => new StringElement(c.Notes, GetNotes(c)));
            }
            else
            {
                yield return new UserAccountInfoColumn(200);
                // The report path comes from the report's target path when a report is present,
                // otherwise from ReportPath; the entries column hands it to its photo tables.
                yield return new UserAccountEntriesColumn(0, Report == null ? ReportPath : Report.TargetPath);
            }
            // The full deleted state is shown when there is no report or when the report asks for
            // it.
            yield return new DeletedColumn(Report == null || Report.ShowFullDeletedState);
        }

        public override IEnumerable<UserAccount> Reorder(IEnumerable<UserAccount> items)
        {
            // Sorts by the account name's value; the default string comparer places null names
            // first.
            return items.OrderBy((i) => i.Name.Value);
        }

        /// <summary>
        /// Builds the simple-structure info cell: five label/value rows, each hidden when empty,
        /// followed by an optional group row and an optional photo row.
        /// </summary>
        private static ListOfPairStringElement GetAccountInfo(UserAccount account)
        {
            ListOfPairStringElement result = new ListOfPairStringElement()
                {
                     new PairStringElement(ResourceService.GetString("GlobalUsername"), account.Username) { HideIfEmpty = true },
                     new PairStringElement(ResourceService.GetString("UserAccountAccountName"), account.Name) { HideIfEmpty = true },
                     new PairStringElement(ResourceService.GetString("GlobalPassword"), account.Password) { HideIfEmpty = true },
                     new PairStringElement(ResourceService.GetString("UserAccountServiceType"), account.ServiceType) { HideIfEmpty = true },
                     new PairStringElement(ResourceService.GetString("UserAccountServerAddress"), account.ServerAddress) { HideIfEmpty = true },
                };
            
            // Joins one line per organization: its name, followed by its position in parentheses
            // when the position has content. Organizations without content add an empty line. For
            // two organizations the result is the first line, a newline, then the second.
            String url = account.Organizations.HasContent ? account.Organizations.Select((o => !o.HasContent ? "" : String.Format("{0} {1}", o.Name, o.Position.HasContent ? String.Format(" ({0})",o.Position) : ""))).Aggregate((o1, o2) => o1 + "\n" + o2) : "";

            if (!String.IsNullOrEmpty(url))
            {
                result.Add(new PairStringElement(ResourceService.GetString("GlobalGroup"), url, account.Organizations));
            }
            if (account.Photos.HasContent && account.Photos.Count > 0)
            {
                var photoNames = new List<string>();
                var photoPaths = new List<string>();
                // Only photos whose saved path resolves to a non-empty file name are listed.
                // photoNames and photoPaths grow together, so each shown name lines up by index
                // with its link target.
                foreach (var photo in account.Photos)
                {
                    var photoPath = ReportBase.ReportSet.SaveLinksHelper.Helper.GetPath(photo.Id);
                    var photoName = photoPath != null ?  System.IO.Path.GetFileName(photoPath.Item2) : "";
                    if (!String.IsNullOrEmpty(photoName) && photoPath != null)
                    {
                        photoNames.Add(photoName);
                        photoPaths.Add(photoPath.Item2);
                    }
                }

                // The row is added even when no photo resolved, in which case both lists are
                // empty.
                result.Add(new PairStringElement(ResourceService.GetString("ContactPhotos"), (object)photoNames) { LinkTargets = photoPaths });
            }
            return result;
        }

        /// <summary>
        /// Joins the non-empty note values with newlines, so notes "a", "", "b" yield "a\nb". The
        /// guard returns an empty string first when no note has a value, because Aggregate throws
        /// on an empty sequence.
        /// </summary>
        private static String GetNotes(UserAccount account)
        {
            if (!account.Notes.HasContent || !account.Notes.Any((n)=> !String.IsNullOrEmpty(n.Value)))
            {
                return "";
            }
            return account.Notes.Select((n) => n.Value).Where((no) => !String.IsNullOrEmpty(no)).Aggregate((n1, n2) => n1 + "\n" + n2);
        }
    }

    public class UserAccountInfoColumn : TableColumn<UserAccount, IElement>
    {
        public UserAccountInfoColumn(Double size)
            : base(ResourceService.GetString("DataModelsUserAccountSingle"), Exraction, size)
        {
        }

        /// <summary>
        /// Stacks a bold label above the value of each filled field, in the same field order as
        /// GetAccountInfo. Empty fields add nothing, so an account with no filled fields gives an
        /// empty vertical stack.
        /// </summary>
        private static IElement Exraction(UserAccount account)
        {
            var elements = new List<IElement>();

            if (account.Username.HasContent)
            {
                elements.Add(new Strong(ResourceService.GetString("GlobalUsername")));
                elements.Add(new StringElement(account.Username));
            }
            if (account.Name.HasContent)
            {
                elements.Add(new Strong(ResourceService.GetString("UserAccountAccountName")));
                elements.Add(new StringElement(account.Name));
            }
            if (account.Password.HasContent)
            {
                elements.Add(new Strong(ResourceService.GetString("GlobalPassword")));
                elements.Add(new StringElement(account.Password));
            }
            if (account.ServiceType.HasContent)
            {
                elements.Add(new Strong(ResourceService.GetString("UserAccountServiceType")));
                elements.Add(new StringElement(account.ServiceType));
            }
            if (account.ServerAddress.HasContent)
            {
                elements.Add(new Strong(ResourceService.GetString("UserAccountServerAddress")));
                elements.Add(new StringElement(account.ServerAddress));
            }

            return new Stack(Stack.OrientationType.Vertical, elements.ToArray());
        }
    }

    public class UserAccountEntriesColumn : TableColumn<UserAccount, IElement>
    {
        /// <summary>
        /// This field is static, so all instances share it: the path from the most recently
        /// constructed column is the one the static Exraction uses when it builds photo tables.
        /// </summary>
        private static String _reportPath;

        public UserAccountEntriesColumn(Double size, String reportPath) : base(ResourceService.GetString("ContactEntries"), Exraction, size) 
        {
            _reportPath = reportPath;
        }

        /// <summary>
        /// Builds up to five captioned sections in a fixed order: entries, addresses,
        /// organizations, photos, notes. Each section appears only when its collection has items,
        /// and its caption carries the item count.
        /// </summary>
        private static IElement Exraction(UserAccount account)
        {
            var elements = new List<IElement>();
            if (account.Entries.Count() > 0)
            {
                // The section appears when any entry exists, but the caption count and the table
                // cover only entries with content, so the caption can show zero.
                elements.AddRange(new IElement[]
                    {
                        new Caption(ResourceService.GetString("ContactEntries"), account.Entries.Where(e => e.HasContent).Count(), null, Caption.CaptionSize.SuperSmall),
                        ContactEntriesColumn.GetEntriesTable(account.Entries.Where(e =>e.HasContent), false),
                    });
            }
            if (account.Addresses.Count() > 0)
            {
                elements.AddRange(new IElement[]
                    {
                        new Caption(ResourceService.GetString("ContactAddresses"), account.Addresses.Count(), null, Caption.CaptionSize.SuperSmall),
                        ContactEntriesColumn.GetAddressesTable(account.Addresses),
                    });
            }
            if (account.Organizations.Count() > 0)
            {
                elements.AddRange(new IElement[]
                    {
                        new Caption(ResourceService.GetString("ContactOrganizations"), account.Organizations.Count(), null, Caption.CaptionSize.SuperSmall),
                        GetOrganizationsTable(account.Organizations)
                    });
            }
            // Only photos with a node, a source and content are counted and put in the table.
            var photos = account.Photos.Where((p) => p.PhotoNode != null && p.PhotoNode.Source != null && p.PhotoNode.HasContent);
            if (photos.Count() > 0)
            {
                elements.AddRange(new IElement[]
                {
                    new Caption(ResourceService.GetString("ContactPhotos"), photos.Count(), null, Caption.CaptionSize.SuperSmall),
                    ContactEntriesColumn.GetPhotoesTable(photos, _reportPath),
                });
            }
            if (account.Notes.Count > 0)
            {
                var table = ContactEntriesColumn.GetNotesTable(account.Notes.Values); 
                // Registers the notes collection as a related field of the generated table.
                table.RelatedFields.Add(account.Notes);

                elements.AddRange(new IElement[]
                {
                    new Caption(ResourceService.GetString("ContactNotes"), account.Notes.Count(), null, Caption.CaptionSize.SuperSmall),
                    table,
                });
            }

            return new Stack(Stack.OrientationType.Vertical, elements.ToArray());
        }

        /// <summary>
        /// Builds the organizations sub-table from a category column and a deleted column that
        /// passes false for the full deleted state. It generates the table over the given
        /// organizations with a regular header and sets ReturnReportPdfElement on the result.
        /// </summary>
        private static Elements.Tables.TableElement GetOrganizationsTable(IEnumerable<Organization> organizations)
        {
            var columns = new List<ITableColumn>
            {
                new TableColumn<Organization, IElement>(ResourceService.GetString("GlobalCategory"),   ContactTable.ContactNameColumn.GetOrganization, 0),
                new DeletedColumn(false),
            };

            Table<Organization> table = new Table<Organization>(columns.ToArray()) { IsRegularHeader = true };
            var element = table.Generate(organizations, false);
            element.ReturnReportPdfElement = true;
            return element;
        }
    }
}
