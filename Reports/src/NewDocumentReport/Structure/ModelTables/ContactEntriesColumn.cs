/*
 * Builds a report column whose cell for each contact is a vertical stack of captioned sections for
 * entries, street addresses, photos and notes, each added only when its source has items. The cell
 * function Exraction calls the static table builders in that fixed order. Each builder assembles
 * its column list, runs it through Table<T>.Generate and sets ReturnReportPdfElement on the
 * result. Photo cells get their image paths from the report set's link helper by photo id.
 * SavePhoto separately writes a photo as a JPEG under a "contact_photos" folder of a report path
 * and returns its relative path.
 */
#region

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows.Media.Imaging;
using Data;
using Data.Fields;
using Data.Memory;
using Data.Models;
using Data.Models.ContactModels;
using Reports.NewDocumentReport.Columns;
using Reports.NewDocumentReport.Elements;
using Reports.NewDocumentReport.Elements.Collections;
using Reports.NewDocumentReport.Elements.Specialized;
using Reports.NewDocumentReport.Elements.Strings;
using Reports.NewDocumentReport.Elements.Tables;
using Reports.NewDocumentReport.Generators.Tables;
using Services.Logger;

#endregion

namespace Reports.NewDocumentReport.Structure.ModelTables
{
    /// <summary>
    ///     Generates the entries, addresses, photos and notes of a contact.
    /// </summary>
    public class ContactEntriesColumn : Generators.Tables.TableColumn<Contact, IElement>
    {
        #region Constructor

        /// <summary>
        /// Static, so every instance shares one value; each constructor call overwrites it, and the
        /// static Exraction reads whichever path was set last.
        /// </summary>
        private static string _reportPath;

        public ContactEntriesColumn(double size, string reportPath)
            : base(Common.Resources.ResourceService.GetString("ContactEntries"), Exraction, size)
        {
            _reportPath = reportPath;
        }

        /// <summary>
        /// Cell function handed to the base constructor; it turns one contact into a stack of
        /// captioned sections and leaves out any section whose source is empty.
        /// </summary>
        private static IElement Exraction(Contact contact)
        {
            var elements = new List<IElement>();

            // The section is added when the contact has any entries, while both the caption count
            // and the rows come from only the entries with HasContent.
            if (contact.Entries.Count() > 0)
            {
                elements.AddRange(new IElement[]
                {
                    new Caption(Common.Resources.ResourceService.GetString("ContactEntries"),
                        contact.Entries.Where(e => e.HasContent).Count(), size: Caption.CaptionSize.SuperSmall),
                    GetEntriesTable(contact.Entries.Where(e => e.HasContent), false)
                });
            }

            if (contact.Addresses.Count() > 0)
            {
                elements.AddRange(new IElement[]
                {
                    new Caption(Common.Resources.ResourceService.GetString("ContactAddresses"),
                        contact.Addresses.Count(), size: Caption.CaptionSize.SuperSmall),
                    GetAddressesTable(contact.Addresses)
                });
            }

            // Keeps only photos that have a node, a source and content, so the photo table never
            // receives one it cannot show.
            var photoes = contact.Photos.Where(p => p.PhotoNode != null && p.PhotoNode.Source != null && p.PhotoNode.HasContent);

            if (photoes.Count() > 0)
            {
                elements.AddRange(new IElement[]
                {
                    new Caption(Common.Resources.ResourceService.GetString("ContactPhotos"),
                        contact.Photos.Count(), size: Caption.CaptionSize.SuperSmall),
                    GetPhotoesTable(photoes, _reportPath)
                });
            }

            if (contact.Notes.Count > 0)
            {
                var notes = GetNotesTable(contact.Notes.Values);
                // The stack holds only the note strings, so the notes field itself is attached
                // through RelatedFields.
                notes.RelatedFields.Add(contact.Notes);

                elements.AddRange(new IElement[]
                {
                    new Caption(Common.Resources.ResourceService.GetString("ContactNotes"),
                        contact.Notes.Count, size: Caption.CaptionSize.SuperSmall),
                    notes
                });
            }

            // With no sections the result is an empty vertical stack rather than null.
            return new Stack(Stack.OrientationType.Vertical, elements.ToArray());
        }

        /// <summary>
        ///     Get a tables for contact entries.
        /// </summary>
        /// <returns>A generated table.</returns>
        public static TableElement GetEntriesTable(IEnumerable<ContactEntry> entries, bool hideDelColumn = false)
        {
            // Columns are domain icon, category and value, in that order; the value column is
            // built without a width argument.
            List<ITableColumn> columns =
                new List<ITableColumn>()
                {
                    new Generators.Tables.TableColumn<ContactEntry, IconElement>(
                        Common.Resources.ResourceService.GetString("GlobalDomain"),
                        GetDomainIcon, 90),
                    new Generators.Tables.TableColumn<ContactEntry, StringElement>(
                        Common.Resources.ResourceService.GetString("GlobalCategory"),
                        d => new StringElement(d.Category), 100),
                    new Generators.Tables.TableColumn<ContactEntry, StringElement>(
                        Common.Resources.ResourceService.GetString("GlobalValue"),
                        d => new StringElement(d.Value))
                };

            // The deleted-state column is appended unless the caller passes true; Exraction passes
            // false, so contact cells include it.
            if (hideDelColumn == false)
            {
                columns.Add(new DeletedColumn());
            }

            var table = new Table<ContactEntry>(columns.ToArray())
            {
                IsRegularHeader = true,
            };

            var result = table.Generate(entries);
            result.ReturnReportPdfElement = true;

            return result;
        }

        /// <summary>
        ///     Get a table for addresses.
        /// </summary>
        /// <returns>A generated table.</returns>
        public static TableElement GetAddressesTable(IMultiModelField addresses)
        {
            // A plain cast, so a field that does not implement IEnumerable<StreetAddress> throws
            // InvalidCastException here.
            var items = (IEnumerable<StreetAddress>) addresses;

            // The address column passes the whole addresses field along with each row's
            // ShortFormat into the string element.
            List<ITableColumn> columns =
                new List<ITableColumn>()
                {
                    new Generators.Tables.TableColumn<StreetAddress, StringElement>(
                        Common.Resources.ResourceService.GetString("GlobalCategory"),
                        d => new StringElement(d.Category), 100),
                    new Generators.Tables.TableColumn<StreetAddress, StringElement>(
                        Common.Resources.ResourceService.GetString("GlobalAddress"),
                        d => new StringElement(addresses, d.ShortFormat)),
                    new DeletedColumn()
                };

            var table = new Table<StreetAddress>(columns.ToArray())
                        {
                            IsRegularHeader = true,
                        };

            var result = table.Generate(items);
            result.ReturnReportPdfElement = true;

            return result;
        }

        /// <summary>
        ///     Get a table for notes.
        /// </summary>
        /// <returns>A generated stack.</returns>
        public static Stack GetNotesTable(IEnumerable<string> notes)
        {
            // Each note becomes its own size-9 string element in a vertical stack rather than a
            // table row; an empty sequence gives an empty stack.
            var result = new Stack(Stack.OrientationType.Vertical, 
                notes.Select(n => new StringElement(n) {Size = 9}).ToArray());

            return result;
        }

        /// <summary>
        ///     Get a table for photoes.
        /// </summary>
        /// <returns>A generated tables.</returns>
        public static TableElement GetPhotoesTable(IEnumerable<ContactPhoto> photoes, string reportPath)
        {
            List<ITableColumn> columns =
                new List<ITableColumn>()
                {
                    new Generators.Tables.TableColumn<ContactPhoto, IElement>(
                        Common.Resources.ResourceService.GetString("ContactPhoto"),
                        (ContactPhoto d) => 
                        {
                            // GetPath returns a pair or null: Item1 is used as the link URI and
                            // Item2 as the local path.
                            var photoFilePath = ReportBase.ReportSet.SaveLinksHelper.Helper.GetPath(d.Id);
                            string localUri = photoFilePath != null ? photoFilePath.Item2 : "";
                            string uri = photoFilePath != null ? photoFilePath.Item1 : "";
                            
                            // Without a local path the cell shows StringElement.Empty instead of
                            // an image.
                            if (!string.IsNullOrEmpty(localUri))
                            {
                                // Shows a 55 by 55 image and wraps it in a reference to the local
                                // file.
                                IElement result = new ExternalReference(new ImageSrc(localUri, uri, 55, 55), localUri, true);

                                return result;
                            }

                            return StringElement.Empty;
                        }, 200),
                    new Generators.Tables.TableColumn<ContactPhoto, StringElement>(
                        Common.Resources.ResourceService.GetString("GlobalName"),
                        (ContactPhoto d) => new StringElement(d.Name.Value ?? ""), 0),
                    new DeletedColumn()
                };

            var table = new Table<ContactPhoto>(columns.ToArray())
                        {
                            IsRegularHeader = true,
                        };

            var result = table.Generate(photoes);
            result.ReturnReportPdfElement = true;

            return result;
        }

        #endregion

        /// <summary>
        /// Returns the photo's relative path on success; it returns an empty string when there is
        /// no node, no source or no content, or when writing fails.
        /// </summary>
        public static string SavePhoto(ContactPhoto photo, string reportPath)
        {
            if (photo.PhotoNode == null || photo.PhotoNode.Source == null)
            {
                return string.Empty;
            }

            if (!photo.PhotoNode.HasContent)
            {
                return string.Empty;
            }

            MemoryRange source = photo.PhotoNode.Source;
            // Rewinds the memory range so the decoder reads the image from its first byte.
            source.seek(0);
            try
            {
                var root = System.IO.Path.Combine(reportPath, "contact_photos");

                if (!System.IO.Directory.Exists(root))
                {
                    System.IO.Directory.CreateDirectory(root);
                }

                // The returned path is relative to the report folder and the write path is
                // absolute; for photo id 42 the returned path is "contact_photos\42.jpg" and the
                // file goes to root\42.jpg.
                var uri = string.Format(@"{0}\{1}{2}", "contact_photos", photo.Id.ToString(), ".jpg");
                var resizedPhotoPath = string.Format(@"{0}\{1}{2}", root, photo.Id.ToString(), ".jpg");

                // FileMode.Create replaces any earlier file for the same photo id.
                using (System.IO.FileStream newFileStream = new System.IO.FileStream(resizedPhotoPath, System.IO.FileMode.Create))
                {
                    var encoder = new JpegBitmapEncoder();
                    // The source is decoded and re-encoded as JPEG whatever its original format;
                    // OnLoad decodes all pixels during this call.
                    encoder.Frames.Add(BitmapFrame.Create(source, BitmapCreateOptions.IgnoreImageCache, BitmapCacheOption.OnLoad));

                    encoder.Save(newFileStream);
                }

                return uri;
            }
            catch (Exception e)
            {
                // Failures are logged and swallowed, and control falls through to return an empty
                // string.
                ServiceLog.Error(e);
            }

            return string.Empty;
        }

        private static IconElement GetDomainIcon(ContactEntry entry)
        {
            // Builds an icon name from the domain, lower-cased with spaces turned into hyphens;
            // for example "Social Network" becomes "social-network-entry".
            var icon = entry.Domain.Value.ToLower().Replace(" ", "-") + "-entry";

            // Domains without a matching icon in the repository fall back to "general-entry".
            if (!IconRepo.Instance.Has(icon))
            {
                icon = "general-entry";
            }

            return new IconElement(null, icon);
        }
    }
}
