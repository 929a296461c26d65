/*
 * Lays out timeline entries of mixed model types as one report table, reading every cell through
 * GetTimeLineFieldValue with a TimeLineFields key rather than through typed properties.
 * UseSimpleStructure chooses between separate type and direction text columns and a single type
 * column marked with a direction arrow icon. The remaining cells show the attachment count, a mark
 * for a position, the timestamp, the parties and the description. Reorder sorts the rows by
 * timestamp in ascending order.
 */
using System.Collections.Generic;
using System.Linq;
using Data.Fields;
using Data.Models;
using Reports.NewDocumentReport.Elements;
using Reports.NewDocumentReport.Elements.Specialized;
using Reports.NewDocumentReport.Elements.Strings;
using ReportBase.ReportSet;
using Reports.NewDocumentReport.Columns;
using Reports.NewDocumentReport.Generators.Tables;
using Utils.Types;
using ViewModels;


namespace Reports.NewDocumentReport.Structure.ModelTables
{
    [ModelTable(typeof(TimeLineModel))]
    class TimeLineTable : ModelTable<TimeLineModel>
    {
        
        public override IEnumerable<ITableColumn> GetColumns(string title)
        {
            yield return new CounterColumn(StartIndex);
            if (UseSimpleStructure)
            {
                // The type column shows the plural display name of the model's runtime type.
                yield return new TableColumn<TimeLineModel, StringElement>(Common.Resources.ResourceService.GetString("GlobalType"), s => new StringElement(ViewModelService.GetPluralName(s.GetType())), 75);
                yield return new TableColumn<TimeLineModel, StringElement>(Common.Resources.ResourceService.GetString("GlobalDirection"), GetDirectionSimple, 75);    
            }
            else
            {
                // Direction must be a string or null; it is matched against the TimeLineDirections
                // member names to pick an icon.
                yield return new TableColumn<TimeLineModel, IElement>(Common.Resources.ResourceService.GetString("GlobalType"), d => GetTypeWithDirection((string)d.GetTimeLineFieldValue(TimeLineFields.Direction), ViewModelService.GetPluralName(d.GetType())), 150);
            }
            yield return new TableColumn<TimeLineModel, StringElement>(Common.Resources.ResourceService.GetString("DataModelsAttachmentPlural"), GetAttachmentCount, 40);  
            yield return new TableColumn<TimeLineModel, StringElement>(Common.Resources.ResourceService.GetString("DataModelsLocationPlural"), GetHasPosition, 40);
            yield return new TableColumn<TimeLineModel, TwoLinesTimeStampElement>(Common.Resources.ResourceService.GetString("GlobalTimestamp"), d => new TwoLinesTimeStampElement((TimeStamp)d.GetTimeLineFieldValue(TimeLineFields.Timestamp)), 150);
            // A null Parties value gives an empty cell; otherwise GetPartiesString formats it.
            yield return new TableColumn<TimeLineModel, StringElement>(Common.Resources.ResourceService.GetString("CallLogParty"), d => new StringElement((d.GetTimeLineFieldValue(TimeLineFields.Parties)) == null ? "" : GetPartiesString(d.GetTimeLineFieldValue(TimeLineFields.Parties))), 150);
            yield return new TableColumn<TimeLineModel, StringElement>(Common.Resources.ResourceService.GetString("GlobalDescription"), GetDescriptionElement);
            yield return new DeletedColumn(Report == null || Report.ShowFullDeletedState);
        }

        private static StringElement GetAttachmentCount(TimeLineModel timeLineModel)
        {
            // Anything other than a List<Attachment> counts as no attachments; a count of zero
            // shows an empty cell rather than "0", while three attachments show "3".
            var attachments = timeLineModel.GetTimeLineFieldValue(TimeLineFields.Attachments) as List<Attachment>;
            if (attachments == null || attachments.Count == 0)
            {
                return StringElement.Empty;
            }
            return new StringElement(attachments.Count.ToString());
        }

        private static StringElement GetHasPosition(TimeLineModel model)
        {
            // Only presence is reported: any non-empty position string shows the localised "yes"
            // text, not the position itself.
            var position = (string)model.GetTimeLineFieldValue(TimeLineFields.Position);
            if (string.IsNullOrEmpty(position))
            {
                return StringElement.Empty;                
            }
            return new StringElement(Common.Resources.ResourceService.GetString("GlobalYes"));                
        }

        private static StringElement GetDescriptionElement(TimeLineModel timeLineModel)
        {
            var descriptionElement = new StringElement((timeLineModel.GetTimeLineFieldValue(TimeLineFields.Description))==null ? "" :  timeLineModel.GetTimeLineFieldValue(TimeLineFields.Description).ToString());
            var descriptionFieldName = timeLineModel.GetTimeLineField(TimeLineFields.Description);
            // When the model maps Description to a named field, that field is added to the cell's
            // RelatedFields.
            if (descriptionFieldName != string.Empty)
            {
                var descriptionField = timeLineModel.GetFieldByName(descriptionFieldName);
                descriptionElement.RelatedFields.Add(descriptionField);

            }
            return descriptionElement;

        }

        public override IEnumerable<TimeLineModel> Reorder(IEnumerable<TimeLineModel> items)
        {
            // The key is typed object, so the default comparer orders the rows by the stored
            // timestamp's own IComparable implementation; the oldest entries come first.
            var list = items.ToList();
            return list.OrderBy(i => i.GetTimeLineFieldValue(Data.Models.TimeLineFields.Timestamp));
        }

        private static StringElement GetDirectionSimple(TimeLineModel model)
        {
            var direction = (string)model.GetTimeLineFieldValue(Data.Models.TimeLineFields.Direction);
            // The string is compared with the Incoming and Outgoing enum names; for example
            // "Incoming" gives the CallLogIncoming text, and null or any other value gives an
            // empty cell.
            var text = direction == Data.Models.TimeLineDirections.Incoming.ToString() ? Common.Resources.ResourceService.GetString("CallLogIncoming") : direction == Data.Models.TimeLineDirections.Outgoing.ToString() ? Common.Resources.ResourceService.GetString("CallLogOutgoing") : "";
            return new StringElement(text);
        }

        private static IElement GetTypeWithDirection(string direction, string typeName)
        {
            // Incoming maps to the FromArrow image and Outgoing to ToArrow; with no match the
            // plain type name is returned without an icon.
            var image = direction == Data.Models.TimeLineDirections.Incoming.ToString() ? "FromArrow" : direction == Data.Models.TimeLineDirections.Outgoing.ToString() ? "ToArrow" : null;
            return image == null ? new StringElement(typeName) : new IconElement(new StringElement(typeName), image); 
        }

        private static string GetPartiesString(object parties)
        {
            // Only a List<string> is handled, with one party per line, e.g. ["a", "b"] gives
            // "a\nb"; any other type gives an empty string.
            if(parties is List<string>)
            {
                return string.Join("\n", ((List<string>)parties).Select(x => string.Format("{0}", x)).ToArray());
            }
            return string.Empty;

        }
    }
}
