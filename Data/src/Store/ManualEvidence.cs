/*
 * Describes one piece of manually added evidence: a node plus a note, file type, length, creation
 * date, MD5 text and evidence kind. Search matches a term against the note, length and
 * creation-date texts and adds the node's own matches. GetManualEvidenceTypeString returns the
 * display title for an evidence kind.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using Common.Resources;

using Data.Core;
using Data.Files;
using Data.Models;

using Utils.Search;
using Utils.Types;

namespace Data.Store
{
    public class ManualEvidence : INotifyPropertyChanged
    {
        public ManualEvidence(ManualEvidenceType evidenceType, Node node, string type, string note, string fileType,
                              TimeSpan length, TimeStamp creationDate, string originalMD5)
        {
            Node = node;
            // When type is null, ModelType stays null; otherwise Model.GetType resolves the name.
            if(type != null)
                ModelType = Model.GetType(type);
            Note = note;
            FileType = fileType;
            Length = length;
            CreationDate = creationDate;
            EvidenceType = evidenceType;
            OriginalMD5 = originalMD5;
        }

        public Node Node { get; private set; }
        public Type ModelType { get; private set; }
        public string Note { get; private set; }
        public string FileType { get; private set; }
        public string OriginalMD5 { get; private set; }
        public TimeSpan Length { get; private set; }
        public TimeStamp CreationDate { get; private set; }
        public ManualEvidenceType EvidenceType { get; private set; }


        public SearchResult Search(SearchTerm searchTerm)
        {
            var matches = new List<SearchMatch>();

            // Length and CreationDate are searched as their ToString text, so both Node and
            // CreationDate must be non-null for Search to run.
            var fieldsToSearch = new Dictionary<string, string>()
                                     {
                                         {"Note",Note},
                                         {"Length",Length.ToString()},
                                         {"CreationDate",CreationDate.ToString()}
                                     };

            foreach (var field in fieldsToSearch)
            {
               SearchMatch searchMatch = SearchMatch.SearchTerm(field.Value, searchTerm);
               if(searchMatch != null)
               {
                   // Each match is labeled with the field it came from, for example "Note".
                   searchMatch.FieldName = field.Key;
                   matches.Add(searchMatch);
               }
            }

            matches.AddRange(Node.SearchMatch(searchTerm));

            // Returns null rather than an empty result when neither the fields nor the node
            // matched.
            if(matches.Count > 0)
            {
                return new SearchResult(this, searchTerm){Matches = matches};
            }

            return null;
        }

        public static string GetManualEvidenceTypeString(ManualEvidenceType type)
        {
            // Only Camera and Phone have titles; any other value throws.
            switch (type)
            {
                case ManualEvidenceType.Camera:
                    return ResourceService.GetString("CameraEvidenceTitle_D");
                case ManualEvidenceType.Phone:
                    return ResourceService.GetString("PhoneEvidenceTitle_D");

                default:
                    throw new InvalidOperationException("No resource for evidence type.");
            }

        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion
    }
}
