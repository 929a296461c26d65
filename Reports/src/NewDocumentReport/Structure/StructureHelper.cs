/*
 * Static helpers that turn data-model values into report elements: parties, attachments, contact
 * entries, street addresses, blank lines and an inferred-name warning. Most helpers return an
 * empty StringElement when nothing has content, so callers can place the result without checks.
 * GetInferredWarning is the exception and returns null instead. GetPartiesElement wraps the lazy
 * sequence from GetParties in a Stack whose orientation follows isVertical.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Data;
using Data.Fields;
using Data.Models;
using Data.Models.ContactModels;

using Reports.NewDocumentReport.Elements;
using Reports.NewDocumentReport.Elements.Collections;
using Reports.NewDocumentReport.Elements.Specialized;
using Reports.NewDocumentReport.Elements.Strings;
using Reports.NewDocumentReport.Elements.Strings.WordSimpleElements;

using Services.Logger;

using Stack = Reports.NewDocumentReport.Elements.Collections.Stack;

namespace Reports.NewDocumentReport.Structure
{
    public static class StructureHelper
    {
        #region Parties

        public static IEnumerable<IElement> GetParties(IEnumerable<Party> parties, bool isVertical = true)
        {
            // Null parties and parties without content are skipped; if none remain, the sequence
            // yields nothing.
            if (parties.Any(r => r != null && r.HasContent))
            {
                var items = parties.Where(r => r != null && r.HasContent);
                // The count of kept parties is needed to leave out the separator after the last
                // party.
                var count = items.Count();

                var j = 0;

                foreach (var item in items)
                {
                    if (item.Identifier.HasContent)
                    {
                        yield return new StringElement(item.Identifier);
                    }

                    // In horizontal layout a space goes before a name that has content, even when
                    // the identifier is empty.
                    if ((isVertical == false) && (item.Name.HasContent))
                    {
                        yield return new StringElement(" ");
                    }

                    if (item.Name.HasContent)
                    {
                        yield return new StringElement(item.Name);
                    }

                    // In horizontal layout j counts parties, so ";" follows every party but the
                    // last. For example, two parties yield "x", " ", "N", ";", " ", "M".
                    if (!isVertical && j++ < count - 1)
                    {
                        yield return new StringElement(";");
                    }
                }
            }
        }

        public static IElement GetPartiesElement(IEnumerable<Party> parties, bool isVertical = true)
        {
            var items = StructureHelper.GetParties(parties, isVertical);
            // GetParties is a lazy iterator, so Any and then ToArray run it twice over the input.
            if (items.Any())
            {
                return new Stack(isVertical ? Stack.OrientationType.Vertical : Stack.OrientationType.Horizontal, items.ToArray());
            }

            return new StringElement("");
        }
        #endregion

        public static IElement GetAttachments(IEnumerable<Attachment> attachments)
        {
            try
            {
                if (attachments == null)
                {
                    return new StringElement("");
                }

                var elements = new List<IElement>();
                var attachs = attachments.Where(a => a != null && a.HasContent);

                foreach (var attch in attachs)
                {
                    // Item2 of the returned pair is used as the attachment's full file path.
                    Tuple<string, string> path = ReportBase.ReportSet.SaveLinksHelper.Helper.GetPath(attch.Id);

                    // Without a path, the localized generic attachment label is shown instead of a
                    // file name.
                    var attachmentFileName = path != null ? System.IO.Path.GetFileName(path.Item2) : Common.Resources.ResourceService.GetString("MailMessageAttachment");

                    var fullPath = path != null ? path.Item2 : "";

                    // A link is made only when a non-empty path exists; otherwise the name is
                    // shown as plain text.
                    if (!string.IsNullOrEmpty(fullPath))
                    {
                        elements.Add(new ExternalReference(new StringElement(attachmentFileName), fullPath, true));
                    }
                    else
                    {
                        elements.Add(new StringElement(attachmentFileName));
                    }
                }

                if (!elements.Any())
                {
                    return new StringElement("");
                }

                return new Stack(Stack.OrientationType.Vertical, elements.ToArray());
            }
            catch (Exception ex)
            {
                ServiceLog.Error(string.Format("StructureHelper.GetAttachments() : {0}", ex.StackTrace));
                return new StringElement("");
            }
        }


        public static IElement GetEntriesInfo(IEnumerable<ContactEntry> entries)
        {
            if (entries != null && entries.Count() > 0)
            {
                // Entries are grouped by domain text, and entries with no domain go under the
                // localized "unknown" label.
                var entryGroups = entries.GroupBy(a => a.Domain.HasContent ? a.Domain.ToString() : Common.Resources.ResourceService.GetString("GlobalUnknown"));
                var elements = new List<PairStringElement>();
                foreach (var entryGroup in entryGroups)
                {
                    var entriesContent = new List<string>();
                    foreach (var item in entryGroup)
                    {
                        if (item.HasContent)
                        {
                            // Each entry becomes "Category Value" when it has a category, or just
                            // "Value" otherwise.
                            entriesContent.Add(string.Format("{0}{1}", item.Category.HasContent ? string.Format("{0} ", item.Category) : "", item.Value));
                        }
                    }
                    // A group whose entries all lack content still adds a pair, with an empty
                    // value list.
                    elements.Add(new PairStringElement(entryGroup.Key, entriesContent) { CaptionAsTitle = true });
                }

                if (elements.Count() > 0)
                {
                    return new ListOfPairStringElement(elements.ToArray());
                }
            }

            return new StringElement("");
        }

        public static IElement GetAddressesInfo(MultiModelField<StreetAddress> addresses)
        {
            if ((addresses != null) && (addresses.Any()))
            {
                var all = new List<PairStringElement>();

                // The addresses are read by index through ElementAt, and entries without content
                // are skipped.
                for (int i = 0; i < addresses.Count; i++)
                {
                    StreetAddress item = addresses.ElementAt(i);

                    if (item.HasContent)
                    {
                        all.Add(new PairStringElement(item.Category.ToString(),  item.FullAddress) { CaptionAsTitle = true });
                    }                    
                }                

                if (all.Count > 0)
                {
                    // The source field is attached as RelatedFields, which ties the element to the
                    // addresses it shows.
                    return new ListOfPairStringElement(all.ToArray()) { RelatedFields = { addresses } };
                }

            }

            return new StringElement("");
        }
        public static IElement GetEmptyLine(int size = 0)
        {
            var result = new StringElement(" ");

            // A size of zero or less leaves the element's default size unchanged.
            if (size > 0)
            {
                result.Size = size;
            }

            return result;
        }

        public static IElement GetInferredWarning(IEnumerable<Party> items)
        {
            if (items != null)
            {
                if (items.Any(i => i != null && i.Name.IsInferred))
                {
                    return new Warning(Common.Resources.ResourceService.GetString("ReportsDocumentReportDocumentReportCrossReferenceRemark"));
                }
            }

            // Unlike the other helpers this returns null, so callers must handle a missing
            // warning.
            return null;
        }
    }
}
