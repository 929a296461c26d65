/*
 * Builds the contacts worksheet: one row per contact with its name, group, type, timestamps,
 * entries, notes, organizations, addresses, source, deleted state and bookmark note, followed by
 * one link column per photo. HasContent must run before GetColumns, because it stores in
 * _photoCount the largest photo count over all contacts, and that count sets how many link columns
 * are added. GetRows looks up each photo's path in SaveLinksHelper's cache to build its link.
 * SavePhoto separately writes a contact photo as a JPEG under the report folder and returns its
 * relative path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Media.Imaging;
using Data;
using Data.Fields;
using Data.Memory;
using Data.Models;
using Data.Models.ContactModels;
using Reports.NewExcelReport.Infra;
using ReportBase.ReportSet;
using SaveLinksHelper = ReportBase.ReportSet.SaveLinksHelper;
using Contact = Data.Models.ContactModels.Contact;
using Common.Resources;
using Services.Logger;
using Reports.Utils;

namespace Reports.NewExcelReport.Worksheets
{
    [ModelTable(typeof(Contact))]
    public class ContactsModelSheet : ModelSheet<Contact>
    {
        public override Func<Set, IEnumerable<Contact>> ExtractionFunction
        {
            get { return (set) => set.Get<Contact>(); }
        }

        public override IEnumerable<Contact> DefaultOrder(IEnumerable<Contact> items)
        {
            return items.OrderBy(i => i.Name.Value);
        }

        public override IEnumerable<IModelColumn> GetColumns()
        {
            // These 17 fixed columns must stay in the same order as the 17 cells added per row in
            // GetRows. Each timestamp takes a date column followed by a time column.
            var columns = new List<IModelColumn>
            {
                new StringColumn(ResourceService.GetString("GlobalName")),
                new StringColumn(ResourceService.GetString("GlobalGroup")),
                new StringColumn(ResourceService.GetString("GlobalContactType")),
                new DateTimeColumn(string.Format("{0}-{1}",ResourceService.GetString("GlobalCreated"),ResourceService.GetString("GlobalDate"))),
                new DateTimeColumn(string.Format("{0}-{1}",ResourceService.GetString("GlobalCreated"),ResourceService.GetString("GlobalTime"))),
                new DateTimeColumn(string.Format("{0}-{1}",ResourceService.GetString("GlobalModified"),ResourceService.GetString("GlobalDate"))),
                new DateTimeColumn(string.Format("{0}-{1}",ResourceService.GetString("GlobalModified"),ResourceService.GetString("GlobalTime"))),
                new BigStringColumn(ResourceService.GetString("ContactEntries")),
                new BigStringColumn(ResourceService.GetString("ContactNotes")),
                new BigStringColumn(ResourceService.GetString("ContactOrganizations")),
                new BigStringColumn(ResourceService.GetString("ContactAddresses")),
                new DateTimeColumn(string.Format("{0}-{1}",ResourceService.GetString("ContactLastTimeContacted"),ResourceService.GetString("GlobalDate"))),
                new DateTimeColumn(string.Format("{0}-{1}",ResourceService.GetString("ContactLastTimeContacted"),ResourceService.GetString("GlobalTime"))),
                new StringColumn(ResourceService.GetString("ContactTimesContacted")),
                new StringColumn(ResourceService.GetString("GlobalSource")),
                new StringColumn(ResourceService.GetString("GlobalDeleted")),
                new BigStringColumn(ResourceService.GetString("EntityBookmarkBookmarkNote")),
            };

            // Adds link columns numbered from 1 to _photoCount, so with a maximum of 3 photos the
            // headers end in #1, #2 and #3. _photoCount stays 0 until HasContent finds contacts,
            // which gives no link columns.
            for (int i = 1; i <= _photoCount; i++)
            {
                columns.Add(new StringColumn(string.Format("{0} #{1}", ResourceService.GetString("ReportTemplateLink"), i)));
            }

            return columns;
        }

        public override IEnumerable<IModelRow> GetRows(Set set)
        {
            var items = GetItemsFromSet(set);

            foreach (var contact in items)
            {
                var row = new ModelRow(contact);
                row.BookmarkId = EntityBookmarkService.GetBookmarkId(contact);
                // Each timestamp fills two cells, a local date/time cell and a UTC cell, under its
                // paired headers. Contact type and times contacted fall back to an empty string
                // when the field has no content. The deleted cell shows the full state when no
                // report is attached or the report asks for it.
                row.AddCells(new StringCellValue(contact.Name), new StringCellValue(contact.Group),
                    new StringCellValue(contact.Type.HasContent ? contact.Type.Value.ToLocalizedString() : ""), new RealDateTimeCellValue(contact.TimeCreated.Value),
                    new UtcCellValue(contact.TimeCreated.Value), new RealDateTimeCellValue(contact.TimeModified.Value), new UtcCellValue(contact.TimeModified.Value),
                    new ContactEntriesCellValue(contact.Entries), ExcelHelper.GetNotesValue(contact.Notes), new OrganizationsCellValue(contact.Organizations),
                    new StreetAddressCellValue(contact.Addresses), new RealDateTimeCellValue(contact.TimeContacted.Value), new UtcCellValue(contact.TimeContacted.Value), new StringCellValue(contact.TimesContacted.HasContent ? contact.TimesContacted.ToString() : ""),
                    new StringCellValue(contact.Source), new DeletedStateCellValue(contact.Deleted, Report == null || Report.ShowFullDeletedState),
                    new EntityBookmarkInfoCellValue(contact)
                    );
                // One cell per photo, in the contact's own order, appended after the fixed cells
                // so that photo n falls under link column #n.
                foreach (var item in contact.Photos)
                {
                    var contactPhoto = (ContactPhoto) item;
                    var photoCached = SaveLinksHelper.Helper.GetPath(contactPhoto.Id);
                    
                    // A cached path gives a hyperlink that shows only the file name and points at
                    // the full path. An uncached photo still fills its column, with an empty cell.
                    if (photoCached != null)
                    {
                        var fileName = Path.GetFileName(photoCached.Item2);
                        var url = photoCached.Item2;
                        row.AddCells(new HyperlinkCellValue(fileName, url));
                    }
                    else
                    {
                        row.AddCells(StringCellValue.Empty);
                    }
                }
                yield return row;
            }
        }

        /// <summary>
        /// Largest number of photos on any single contact. HasContent writes it and GetColumns
        /// reads it.
        /// </summary>
        private int _photoCount;
        public override bool HasContent(Set set)
        {
            var result = set.HasData<Contact>();
            if (result)
            {
                // Max over an empty sequence throws, so it runs only after HasData reports
                // contacts.
                _photoCount = set.Get<Contact>().Max(i => i.Photos.Count);
            }
            return result;
        }

        public override string Title
        {
            get { return ResourceService.GetString("GlobalContacts"); }
        }

        public static string SavePhoto(ContactPhoto photo, string reportPath)
        {
            // Returns an empty string, and writes nothing, when the photo has no node, no source
            // or no content.
            if (photo.PhotoNode == null || photo.PhotoNode.Source == null)
            {
                return string.Empty;
            }

            if (!photo.PhotoNode.HasContent)
            {
                return string.Empty;
            }

           MemoryRange source = photo.PhotoNode.Source;
            // Rewinds the source to its start so the decoder reads the whole image.
            source.seek(0L);

            try
            {
                string mediaDir = Path.Combine(reportPath, "contact_photos");
                if (!Directory.Exists(mediaDir))
                {
                    Directory.CreateDirectory(mediaDir);
                }

                // The returned path is relative to reportPath, for example contact_photos\42.jpg
                // for photo id 42, while the file is written to the absolute path beside it.
                // FileMode.Create replaces any existing file with that name.
                var htmlPathToImage = string.Format(@"{0}\{1}{2}", "contact_photos", photo.Id.ToString(), ".jpg");
                var fullPathToImage = string.Format(@"{0}\{1}{2}", mediaDir, photo.Id.ToString(), ".jpg");

                using (var stream = new FileStream(fullPathToImage, FileMode.Create))
                {
                    // OnLoad decodes the whole image when the frame is created, and
                    // IgnoreImageCache skips any cached copy. The frame is then re-encoded as JPEG
                    // into the file stream.
                    var image = new JpegBitmapEncoder { Frames = { BitmapFrame.Create(source, BitmapCreateOptions.IgnoreImageCache, BitmapCacheOption.OnLoad) } };
                    image.Save(stream);
                }

                return htmlPathToImage;
            }
            catch (Exception ex)
            {
                // A failure while creating the folder, decoding or writing is logged, and the
                // method returns an empty string, as in the no-content cases.
                ServiceLog.Error(ex);
            }

            return string.Empty;
        }
    }
}
