/*
 * Builds a conversation report's structure from the report set and hands it to a Word, HTML or PDF
 * writer. GenerateStructure adds the header and then, when the set has a model group other than
 * the conversation group, adds a participants section, a caption with the item count, and the
 * conversation body from AddConversationStructure. SaveInternal runs that build and then the
 * concrete report's Generate, which picks the file extension and the writer. ModelType is set
 * during the build and lets the PDF report choose a chat layout for instant messages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Resources;
using Helpers;
using Reports.NewDocumentReport.Elements;
using Reports.NewDocumentReport.Elements.Collections;
using Reports.NewDocumentReport.Elements.Specialized;
using Reports.NewDocumentReport.Elements.Strings;
using Reports.NewDocumentReport.Elements.Tables;
using Reports.NewDocumentReport.Generators.Tables;
using Reports.NewDocumentReport.Structure;
using ReportBase.ReportSet;
using ReportBase;
using Data.Models;
using Services.Logger;
using Reports.NewDocumentReport.Writers.PDF;
using iTextSharp.text;

using Services;
using Utils.Extensions;
using Zalvetor.Logger;
using System.IO;
using Aspose.Words;

namespace Reports.NewDocumentReport
{
    public abstract class StructureConversationReport : StructureDocumentReport
    {
        /// <summary>
        /// Null until GenerateStructure runs, and still null after it when the set holds only
        /// conversation groups.
        /// </summary>
        public Type ModelType { get; private set; }

        protected override void GenerateStructure()
        {
            // The conversation group itself is skipped; the first other group supplies the item
            // type and the count shown in the caption.
            var modelGroup = Set.ModelGroups.FirstOrDefault(g => g.Type != typeof(ExportedConversationItem));
            int count = modelGroup == null ? 0 : modelGroup.Count;
            ModelType = modelGroup == null ? null : modelGroup.Type;

            // The page repository is refreshed and the structure emptied, so a repeated build does
            // not append to an earlier one.
            PageRepo.Refresh(false);
            Structure.Clear();

            FillIconRepo();
            ServiceLog.Info("Structure generation: Header ");
            Structure.AddRange(new HeaderGenerator().Generate(this));

            // Without a model group, the report holds only the header.
            if (ModelType == null)
                return;

            AddParticipants();
            string caption = string.Format("{0} - {1}", ResourceService.GetString("GlobalConversation"), GetPluralName(ModelType));
            Structure.Add(new Caption(caption, count, size: Caption.CaptionSize.Big));

            AddConversationStructure();
        }

        protected virtual void AddConversationStructure()
        {
            // This check looks at any group, including the conversation group; the generator is
            // cleared after its output is added.
            var modelGroup = Set.ModelGroups.FirstOrDefault();
            if (modelGroup == null)
                return;

            var modelTablesGenerator = new ModelTablesGenerator();
            Structure.AddRange(modelTablesGenerator.Generate(this));
            modelTablesGenerator.Clear();
        }

        /// <summary>
        /// As an iterator, this runs nothing until the sequence is enumerated; then it builds the
        /// structure and yields the single string from Generate.
        /// </summary>
        protected override IEnumerable<string> SaveInternal(string path)
        {
            ServiceLog.Info("Generating conversation report structure:");
            this.GenerateStructure();

            yield return Generate(path);
        }

        private void AddParticipants()
        {
            // The direct cast throws InvalidCastException if the conversation group is of another
            // type.
            var conversationGroupe = (ConversationSetGroup)Set.Get<ExportedConversationItem>();
            var stack = new Stack(Stack.OrientationType.Vertical);
            foreach (var participant in conversationGroupe.Participants)
            {
                // A participant is listed when its identifier or its name has non-blank text.
                if (((participant.Identifier.HasContent && !string.IsNullOrWhiteSpace(participant.Identifier.Value)) ||
                    (participant.Name.HasContent && !string.IsNullOrWhiteSpace(participant.Name.Value)))
                )
                {
                    // When the name has content, it is joined to the identifier with two spaces,
                    // so a name A and an identifier B give "A  B".
                    string value = string.Format("{0}{1}{2}", participant.Name, (participant.Name.HasContent ? "  " : ""),
                                                 participant.Identifier);
                    stack.Add(new StringElement(value) { Size = 12 });
                }
            }
            // The caption gets a count of 0, and StringElement.Empty is added when no participant
            // qualifies, so the section always has a body.
            Structure.Add(new Caption(ResourceService.GetString("ChatParticipants"), 0,
                                      size: Caption.CaptionSize.Big));
            if (stack.Any())
                Structure.Add(stack);
            else
                Structure.Add(StringElement.Empty);
        }
    }

    [ReportInfo("doc_conversation")]
    public class ConversationDocReport : StructureConversationReport
    {
        private Writers.DOC.DocWriter _writer;

        public ConversationDocReport()
        {
            ReportType = StructureDocumentReportType.WordConversation;
        }

        protected override string Generate(string path)
        {
            try
            {
                // A license failure is logged and rethrown, so no document is written.
                Aspose.Words.License license = new Aspose.Words.License();
                license.SetLicense("Aspose.Words.lic");
            }
            catch (Exception ex)
            {
                ServiceLog.Error(string.Format("Aspose.Words license applying: {0}", ex.Message));
                throw;
            }
            string full_path = Path.Combine(path, string.Format("{0}.docx", FileName));
            ServiceLog.Info("Parsing conversation report structure to WORD", full_path);
            _writer = new Writers.DOC.DocWriter(Structure, this);

            ServiceLog.Info("Saving file as {0}", full_path);
            var success = _writer.WriteToFile(full_path, Password);
            // A failed write returns an empty string instead of the path.
            if (!success)
                return "";

            return full_path;
        }
    }

    [ReportInfo("html_conversation")]
    public class ConversationHtmlReport : StructureConversationReport
    {
        public ConversationHtmlReport()
        {
            ReportType = StructureDocumentReportType.HtmlConversation;
        }

        protected override string Generate(string path)
        {
            string full_path = Path.Combine(path, string.Format("{0}.html", FileName));
            // This sets a flag on the shared PageRepo instance before the HTML writer runs, and
            // the flag stays set after Generate returns.
            PageRepo.Instance.IsFullMailBody = true;
            ServiceLog.Info("Parsing conversation report structure to HTML");
            ServiceLog.Info("Saving file as {0}", full_path);
            new Writers.HTML.HtmlWriter(Structure, this).WriteToFile(full_path);
            return full_path;
        }
    }

    [ReportInfo("pdf_conversation")]
    public class ConversationPdfReport : StructureConversationReport
    {
        private PDFWriter _writer;
        public ConversationPdfReport()
        {
            ReportType = StructureDocumentReportType.PdfConversation;
        }

        protected override void AddConversationStructure()
        {
            // Instant messages get the chat layout, with the project's ContainsGarbage flag passed
            // to its generator; any other model type falls back to the model tables.
            bool isChat = ModelType == typeof(InstantMessage);
            if (isChat)
            {
                Structure.AddRange(new ChatConversationGenerator(Set.Project.ContainsGarbage).Generate(this));
            }
            else
            {
                base.AddConversationStructure();
            }
        }
        protected override string Generate(string path)
        {
            string full_path = Path.Combine(path, string.Format("{0}.pdf", FileName));

            ServiceLog.Info("Parsing conversation report structure to PDF");
            _writer = new PDFWriter(Structure, this);
            // The document is written and then saved in two calls, and the path is returned
            // without checking a result from either.
            _writer.WriteToFile(full_path, Password, false);

            ServiceLog.Info("Saving file as {0}", full_path);
            _writer.SaveDocumentToFile();

            return full_path;
        }
    }
}
