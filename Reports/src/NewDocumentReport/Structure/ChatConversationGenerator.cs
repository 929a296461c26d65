/*
 * Turns each exported conversation item of a conversation report into its own borderless,
 * headerless one-row table, styled as a chat bubble. The generator builds the columns for each
 * item: a bookmark star, then the avatar and the message body, in an order set by the item's
 * direction. Each column class turns the item into an element through a static value function. The
 * body column keeps its flags and the current item in static fields, so a new column instance
 * changes them for every instance. Icons looked up by name in the shared IconRepo are registered
 * by the generator's constructor.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Media.Imaging;
using Zalvetor.Common.Services.Infrastructure;
using Data.Fields;
using Data.Files;
using Data.Models;
using Logic.Services.Reports;
using Reports.NewDocumentReport.Elements;
using Reports.NewDocumentReport.Elements.Content;
using Reports.NewDocumentReport.Elements.Grids;
using Reports.NewDocumentReport.Elements.Specialized;
using Reports.NewDocumentReport.Elements.Strings;
using Reports.NewDocumentReport.Elements.Strings.WordSimpleElements;
using Reports.NewDocumentReport.Generators.Tables;
using Reports.NewDocumentReport.Structure.ModelTables;
using ReportBase;
using WPFComponents.MessageConversationView;
using Zalvetor.Mobile.UI.Controls.Annotations;
using Common.Resources;
using Reports.NewDocumentReport.Elements.Collections;
using Icon = Reports.NewDocumentReport.Elements.Icon;
using Image = Reports.NewDocumentReport.Elements.Specialized.Image;
using Stack = Reports.NewDocumentReport.Elements.Collections.Stack;

namespace Reports.NewDocumentReport.Structure
{
    /// <summary>
    /// Produces one element per exported conversation item, each rendered as a single-row table.
    /// </summary>
    internal class ChatConversationGenerator : Generator<Chat>
    {
        private readonly bool _showDecodingConfidence;

        public ChatConversationGenerator(bool showDecodingConfidence = false)
        {
            _showDecodingConfidence = showDecodingConfidence;

            // Registers every icon the column classes below fetch by name; IconRepo.Instance is
            // shared, so each constructed generator adds them again.
            IconRepo.Instance.Add(new Icon("checked", ReportResource.checkbox_checked));
            IconRepo.Instance.Add(new Icon("unchecked", ReportResource.checkbox_unchecked));
            IconRepo.Instance.Add(new Icon("bookmarked", ReportResource.star_full_16));
            IconRepo.Instance.Add(new Icon("unbookmarked", ReportResource.star_empty_16));
            IconRepo.Instance.Add(new Icon("unknownUser", ReportResource.unknownUser));
            IconRepo.Instance.Add(new Icon("up", ReportResource.up));
            IconRepo.Instance.Add(new Icon("down", ReportResource.down));
            IconRepo.Instance.Add(new Icon("Deleted1", ReportResource.Deleted1));
            IconRepo.Instance.Add(new Icon("Earth", ReportResource.Earth));
        }

        protected override IEnumerable<IElement> GenerateInternal(StructureDocumentReport report)
        {
            // The report must be a StructureConversationReport; the cast throws
            // InvalidCastException otherwise, here and in HasData.
            var items = ((StructureConversationReport)report).Set.Get<ExportedConversationItem>();
            // Lazy: each item's table is built only when the sequence is enumerated.
            return items.Select(i => GetMessageTable(i, report.IncludeTranslations));
        }

        protected override bool HasData(StructureDocumentReport report)
        {
            return ((StructureConversationReport)report).Set.Get<ExportedConversationItem>().Any();
        }

        private IElement GetMessageTable(ExportedConversationItem item, bool includeTranslations)
        {
            // Every row starts with the 35-wide bookmark column.
            var columns = new List<ITableColumn> { new ConversationBookmarkColumn(35) };
            // Outgoing rows place the 47-wide avatar before the body, and incoming rows place it
            // after, so the two directions mirror each other.
            if (item.Direction == ExportedConversationItemDirection.Outgoing)
            {
                columns.AddRange(new TableColumn<ExportedConversationItem, IElement>[] { new ConversationProfileImageColumn(47), new ConversationBodyColumn(0, includeTranslations, _showDecodingConfidence) });
            }
            else
            {
                columns.AddRange(new TableColumn<ExportedConversationItem, IElement>[] { new ConversationBodyColumn(0, includeTranslations, _showDecodingConfidence), new ConversationProfileImageColumn(47) });
            }

            var table = new Table<ExportedConversationItem>(columns.ToArray())
            {
                NoHeaders = true,
                BorderWidth = 0,
                IncludeTranslations = includeTranslations
            };

            // The table gets exactly one item, so each conversation item becomes its own one-row
            // table.
            return table.Generate(new[] { item }, false);
        }
    }

    /// <summary>
    /// Renders the message bubble: the sender and time header, the body with an optional
    /// translation, and any attachments.
    /// </summary>
    public class ConversationBodyColumn : TableColumn<ExportedConversationItem, IElement>
    {
        /// <summary>
        /// These fields are static, so the flags passed to the most recently constructed instance
        /// apply to all instances.
        /// </summary>
        private static bool _showDecodingConfidence;
        private static ExportedConversationItem _conversationItem;
        private static bool _includeTranslations;

        public ConversationBodyColumn(double size, bool includeTranslations = false, bool showDecodingConfidence = false)
            : base(string.Empty, GetValue, size)
        {
            _includeTranslations = includeTranslations;
            _showDecodingConfidence = showDecodingConfidence;
        }

        [NotNull]
        private static IElement GetValue([NotNull]ExportedConversationItem item)
        {
            // Chooses the rendering by the model type's name, not by its runtime type.
            string type = item.ModelType.Name;
            // GetInstantMessageBody reads the item from this static field, so it must be set
            // before that call.
            _conversationItem = item;

            switch (type)
            {
                case "InstantMessage":
                {
                    var instantMessage = item.Data as InstantMessage;
                    if (instantMessage == null)
                    {
                        return StringElement.Empty;
                    }
                    return GetInstantMessageBody(instantMessage);
                }
                // These kinds, and any unknown type name, render as an empty cell.
                case "SMS":
                case "MMS":
                case "Call":
                case "Email":
                default:
                    return StringElement.Empty;
            }
        }

        private static IElement GetParticipantNameGrid(ExportedConversationItem item)
        {
            var columns = new List<double>();
            var row = new Row();

            // The identifier and the name are joined by a space only when the identifier has
            // content, e.g. identifier "+100" and name "Ann" give "+100 Ann", and a missing
            // identifier gives "Ann".
            var participantName = string.Format("{0}{1}{2}", item.Participant.Identifier.HasContent ? item.Participant.Identifier.Value : "",
            item.Participant.Identifier.HasContent ? " " : "", item.Participant.Name.HasContent ? item.Participant.Name.Value : "");
            var deleted = item.Data.Deleted == DeletedState.Deleted;

            // When the message is deleted and confidence is shown, both markers are needed: a
            // 5%/95% split holds the deleted icon and then the name with an up/down confidence
            // icon.
            if (deleted && _showDecodingConfidence)
            {
                columns.AddRange(new double[] { 0.05, 0.95 });

                row.Add(new IconElement(null, "Deleted1") { IconWidth = 8 });
                row.Add(new IconElement(new StringElement(participantName) { Size = 9 } , item.Data.DecodingConfidence == DecodingConfidence.High ? "up" : "down") { IconWidth = 8 });
            }
            else if (!deleted && !_showDecodingConfidence)
            {
                // When the message is neither deleted nor showing confidence, the cell holds only
                // the plain name.
                columns.Add(1);
                row.Add(new StringElement(participantName) { Size = 9 });
            }
            else
            {
                // The remaining cases need one marker: the deleted icon if deleted, otherwise up
                // for High confidence and down for any other level.
                columns.Add(1);
                string iconName = (deleted ? "Deleted1" : item.Data.DecodingConfidence == DecodingConfidence.High ? "up" : "down");
                row.Add(new IconElement(new StringElement(participantName) { Size = 9 }, iconName) { IconWidth = 8 });
            }

            return new Grid(new ColumnDefs(columns.ToArray()), new[] { row });
        }

        private static Grid GetTimeStampGrid(ExportedConversationItem item)
        {
            // For a non-instant message, the grid has a single empty cell, which
            // GetInstantMessageBody detects by its cell count.
            var message = item.Data as InstantMessage;
            if (message == null)
            {
                var columnDefners = new ColumnDefs(new double[] { 1 });
                return new Grid(columnDefners, new[] { new Row(StringElement.Empty) });
            }

            var row = new Row();
            IElement dateElement = new StringElement(message.TimeStamp.ToString()) { Size = 9, HorizontalAlignment = "Right" };

            // The position, when present, is shown with the globe icon in the left cell; otherwise
            // an empty cell keeps the date in the right cell.
            if (message.Position.HasContent)
            {
                row.Add(new IconElement(new StringElement(string.Format("({0})", LocationTable.CoordinateToString(message.Position.Value))) { Size = 9 }, "Earth") { IconWidth = 8 });
            }
            else
            {
                row.Add(StringElement.Empty);
            }

            row.Add(dateElement);

            // The split is 30% for the location and 70% for the right-aligned timestamp.
            var columnDefs = new ColumnDefs(new double[] { 0.3, 0.7 });
            return new Grid(columnDefs, new[] { row });
        }

        [NotNull]
        private static IElement GetInstantMessageBody([NotNull]InstantMessage message)
        {
            var participantGrid = GetParticipantNameGrid(_conversationItem);
            var timestampGrid = GetTimeStampGrid(_conversationItem);

            // Two cells in the first timestamp row mean a real instant-message timestamp grid,
            // giving a 55%/45% name/time split; otherwise a single full-width column is used.
            var columnsDefs = timestampGrid.First().Count == 2
                ? new ColumnDefs(new[] { 0.55, 0.45 })
                : new ColumnDefs(new[] { 1d });
            var spacedGrid = new Grid(columnsDefs, new[] { new Row(participantGrid, timestampGrid) });

            IElement attachmentsTable = InstantMessageTable.InstantMessageColumn.GetAttachmentsTable(message, 5);

            var attachmentsBorderInfo = new BorderInfo(Color.Gray, 0.6);

            IElement contentElement = null;

            IElement baseMessageBody = new StringElement(message.Body) {Size = 12};

            // The translation block is added only when translations are requested, a translation
            // model exists and it covers a field being exported.
            if (_includeTranslations)
            {
                var fields = new HashSet<IField>();
                var translationModel = TableHelper.GetTranslationModel(message, fields);
                if (translationModel != null)
                {
                    var translatedMessageBody = new StringElement(((InstantMessage)translationModel).Body) { Size = 12 };
                    // The fields set was filled by GetTranslationModel and is compared with the
                    // fields the translated body relies on.
                    var translatedFields = translatedMessageBody.GetAllRelatedFields();
                    // if someone added a translation, but the translation didn't translate any field that we're currently exporting
                    // we don't need to to the translation stuff
                    if (translatedFields.Intersect(fields).Any())
                    {
                        // The original body, a blank line, the translation caption and the
                        // translated body are stacked vertically.
                        contentElement = new Stack
                                    {
                                        baseMessageBody,
                                        new StringElement(" "),
                                        new PairStringElement(ResourceService.GetString("ReportTranslationPartHeader_D"), string.Empty)
                                        {
                                            CaptionAsTitle = true
                                        },
                                        translatedMessageBody
                                    };
                    }
                }
            }

            // The plain body is used when translations are off, no model exists, or no exported
            // field overlaps.
            if (contentElement == null)
            {
                contentElement = baseMessageBody;
            }

            // Only the bottom edge can be visible: a gray line separates the body from the
            // attachments when there are any.
            var outerBorder = new Border(Color.Transparent, contentElement)
                    {
                        Top = new BorderInfo(Color.White, 0),
                        Left = new BorderInfo(Color.Transparent, 0),
                        Right = new BorderInfo(Color.Transparent, 0),
                        Bottom = attachmentsTable == null ? new BorderInfo(Color.Transparent, 0) : attachmentsBorderInfo,
                        Padding = 4
                    };

            // The outer gray frame on all four sides forms the bubble around the header, the body
            // and the attachments; an empty string stands in when there are no attachments.
            return new Border(Color.Transparent, new Stack(Stack.OrientationType.Vertical, spacedGrid, outerBorder, attachmentsTable ?? StringElement.Empty))
                       {
                           Bottom = attachmentsBorderInfo,
                           Top = attachmentsBorderInfo,
                           Left = attachmentsBorderInfo,
                           Right = attachmentsBorderInfo,
                           Padding = 5
                       };
        }
    }

    /// <summary>
    /// Shows the participant's profile picture, or a colored placeholder avatar.
    /// </summary>
    public class ConversationProfileImageColumn : TableColumn<ExportedConversationItem, IElement>
    {
        public ConversationProfileImageColumn(double size)
            : base(string.Empty, GetValue, size)
        {
        }

        [NotNull]
        private static IElement GetValue([NotNull] ExportedConversationItem exportedConversationItem)
        {
            if (exportedConversationItem.ProfileImage != null &&
                exportedConversationItem.ProfileImage.HasContent)
            {
                // Any failure while decoding the image falls through to the placeholder avatar
                // instead of failing the row.
                try
                {
                    Bitmap bmpImg;
                    using (var mem = new MemoryStream())
                    {
                        var encoder = new BmpBitmapEncoder();

                        var sourceImage = new BitmapImage();
                        sourceImage.BeginInit();
                        // OnLoad reads the whole stream during EndInit, so the image no longer
                        // depends on the source stream afterwards.
                        sourceImage.CacheOption = BitmapCacheOption.OnLoad;
                        sourceImage.StreamSource = exportedConversationItem.ProfileImage.Source;
                        sourceImage.EndInit();

                        encoder.Frames.Add(BitmapFrame.Create(sourceImage));
                        // The WPF image is re-encoded as BMP into memory so that a GDI+ Bitmap can
                        // be built from it.
                        encoder.Save(mem);

                        using (var streamBitmap = new Bitmap(mem))
                        {
                            // A GDI+ Bitmap made from a stream needs that stream kept open;
                            // copying it into a new Bitmap lets the MemoryStream be disposed.
                            bmpImg = new Bitmap(streamBitmap);
                        }
                    }

                    return new Image(bmpImg, "", 20, 20);
                }
                catch (Exception)
                {
                }
            }

            // take colors from WPF implementation
            var colors = new ConversationParticipantColorConverter().ColorDescriptions;
            int colorLength = colors.Length;

            // Silver is used for a participant index of zero or below.
            Color color = Color.Silver;
            int colorPosition = exportedConversationItem.ParticipantIndex;
            if (colorPosition > 0)
            {
                // list of colors starts from index 1 in colors array
                // but list contains default opponent color, so:
                while (colorPosition > colorLength)
                {
                    // This wraps the index into 1..colorLength, e.g. with 8 colors, index 10
                    // becomes 2 and picks colors[1], while index 8 stays 8 and picks colors[7].
                    colorPosition -= colorLength;
                }

                color = Color.FromArgb(colors[colorPosition - 1].R, colors[colorPosition - 1].G, colors[colorPosition - 1].B);
            }

            // The placeholder is the unknown-user icon drawn over the participant color.
            var imageForeground = IconRepo.Instance.Get("unknownUser");
            return new Image(imageForeground.Data, "", 20, 20) { BackgroundColor = color };
        }
    }

    /// <summary>
    /// Shows a filled star for bookmarked entities and an empty star otherwise.
    /// </summary>
    public class ConversationBookmarkColumn : TableColumn<ExportedConversationItem, IElement>
    {
        /// <summary>
        /// The manager is fetched once, when the type is first used, and then shared by all
        /// instances.
        /// </summary>
        private static readonly ExclusionManager _bookmarkManager = ServiceManager.Get<ReportService>().EntityFavoritesManager;

        public ConversationBookmarkColumn(double size)
            : base(string.Empty, GetValue, size)
        {
        }

        [NotNull]
        private static IElement GetValue([NotNull]ExportedConversationItem item)
        {
            // The favorites manager reports a bookmarked entity as excluded, so IsExcluded here
            // means the item is bookmarked.
            bool isBookmark = _bookmarkManager.IsExcluded(item.Data.Id);
            return new Image(IconRepo.Instance.Get(isBookmark ? "bookmarked" : "unbookmarked").Data, "", 12, 12);
        }
    }

    /// <summary>
    /// A spacer column whose cell always holds an empty string element.
    /// </summary>
    public class ConversationEmptyColumn : TableColumn<ExportedConversationItem, IElement>
    {
        public ConversationEmptyColumn(double size)
            : base(string.Empty, i => StringElement.Empty,  size)
        {
        }
    }
}
