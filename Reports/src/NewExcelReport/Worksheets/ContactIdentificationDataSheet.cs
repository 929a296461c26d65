/*
 * Gathers name, data and source strings from contacts, SMS, MMS, e-mail, calendar entries, calls
 * and chats into one three-column worksheet. GetRows walks each model type in a fixed order,
 * adding tuples to a single list, then turns the de-duplicated tuples into rows and records their
 * count for ItemsCount. HasContent decides from the two constructor flags and from which model
 * types hold data, and does not depend on GetRows having run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Reports.NewExcelReport.Infra;
using ReportBase.ReportSet;
using Common.Resources;

namespace Reports.NewExcelReport.Worksheets
{
    /// <summary>
    /// Lists every (name, data, source) triple found in contacts, SMS, MMS, e-mail, calendar, call
    /// and chat data, with exact duplicates removed.
    /// </summary>
    public class ContactIdentificationDataSheet : IModelSheet
    {
        /// <summary>
        /// Both flags are set only in the constructor and read only by HasContent, where either one
        /// alone can hide the sheet.
        /// </summary>
        private readonly bool _isExportReport;
        private readonly bool _isIncludedIntoReport;
        /// <summary>
        /// Written by GetRows and returned by ItemsCount, so it holds the row count of the most
        /// recent GetRows call.
        /// </summary>
        private int _rowsCount;

        /// <summary>
        /// Column order matches the tuple order: Item1 is the name, Item2 the data and Item3 the
        /// source.
        /// </summary>
        public IEnumerable<IModelColumn> GetColumns()
        {
            yield return new StringColumn(ResourceService.GetString("GlobalName"));
            yield return new StringColumn(ResourceService.GetString("GlobalData"));
            yield return new StringColumn(ResourceService.GetString("GlobalSource"));
        }

        public ContactIdentificationDataSheet(bool isExportReport = false, bool isIncludedIntoReport = false)
        {
            _isExportReport = isExportReport;
            _isIncludedIntoReport = isIncludedIntoReport;
            // Sheet position is always 3 for this sheet.
            SheetNumber = 3;
        }

       
        public IEnumerable<IModelRow> GetRows(Set set)
        {
            var allContactNameAndData = new List<Tuple<string, string, string>>();
            var contacts = set.Get<Data.Models.ContactModels.Contact>();
            // Each model type is skipped when the set returns null for it, so a missing type adds
            // no rows.
            if (contacts != null)
            {
                foreach (var contact in contacts)
                {
                    // A contact with no entries, addresses, notes or organizations gets one row
                    // with empty data.
                    if (!contact.Entries.Any() && !contact.Addresses.Any() && !contact.Notes.Any() && !contact.Organizations.Any())
                    {
                        // The source labels are fixed literal strings, unlike the localized column
                        // headers, so they read the same in every language.
                        allContactNameAndData.Add(CreateTuple(contact.Name.ToString(), string.Empty, "Contacts"));
                        continue;
                    }
                    
                    foreach (var entry in contact.Entries)
                    {
                        // Each entry, address, note and organization becomes its own tuple under
                        // the contact's name, so a contact with two phone numbers and one address
                        // gives three rows.
                        allContactNameAndData.Add(CreateTuple(contact.Name.ToString(), entry.Value.ToString(), "Contacts"));
                    }

                    foreach (var entry in contact.Addresses)
                    {
                        allContactNameAndData.Add(CreateTuple(contact.Name.ToString(), entry.ToString(), "Contacts"));
                    }
                    foreach (var entry in contact.Notes)
                    {
                        allContactNameAndData.Add(CreateTuple(contact.Name.ToString(), entry.ToString(), "Contacts"));
                    }
                    foreach (var entry in contact.Organizations)
                    {
                        allContactNameAndData.Add(CreateTuple(contact.Name.ToString(), entry.ToString(), "Contacts"));
                    }
                }
            }

            var SMSs = set.Get<Data.Models.SMS>();
            if (SMSs != null)
            {
                foreach (var sms in SMSs)
                {
                    foreach (var party in sms.Parties)
                    {
                        // For parties the name goes in the first column and the identifier in the
                        // data column.
                        allContactNameAndData.Add(CreateTuple(party.Name.ToString(), party.Identifier.ToString(), "SMS"));
                    }

                }


            }
            var MMSs = set.Get<Data.Models.MMS>();
            if (MMSs != null)
            {
                foreach (var mms in MMSs)
                {
                    // The sender is read only when From has content. A sender who also appears in
                    // To gives the same name, identifier and "MMS" triple twice, and the later
                    // Distinct step turns that into one row.
                    if (mms.From.HasContent)
                    {
                        allContactNameAndData.Add(CreateTuple(mms.From.Value.Name.ToString(), mms.From.Value.Identifier.ToString(), "MMS"));
                    }

                    // Union removes a party that appears in more than one of To, Cc and Bcc.
                    var peopelInMMS = mms.To.Union(mms.Cc).Union(mms.Bcc);

                    foreach (var party in peopelInMMS)
                    {

                        allContactNameAndData.Add(CreateTuple(party.Name.ToString(), party.Identifier.ToString(), "MMS"));
                    }
                }
            }
            var emails = set.Get<Data.Models.Email>();
            if (emails != null)
            {

                foreach (var email in emails)
                {
                    if (email.From.HasContent)
                        allContactNameAndData.Add(CreateTuple(email.From.Value.Name.ToString(), email.From.Value.Identifier.ToString(), "Email"));
                    // The grouping differs from the MMS case but gives the same parties, with To
                    // first, then Cc, then Bcc.
                    var peopelInEmail = email.To.Union(email.Cc.Union(email.Bcc));
                    foreach (var party in peopelInEmail)
                    {

                        allContactNameAndData.Add(CreateTuple(party.Name.ToString(), party.Identifier.ToString(), "Email"));
                    }
                }
            }

            var events = set.Get<Data.Models.CalendarEntry>();
            if (events != null)
            {

                foreach (var chat in events)
                {

                    // Each attendee of each calendar entry is added with the "CalendarEntry"
                    // source.
                    foreach (var party in chat.Attendees) allContactNameAndData.Add(CreateTuple(party.Name.ToString(), party.Identifier.ToString(), "CalendarEntry"));
                }

            }

            var calls = set.Get<Data.Models.TelephonyModels.Call>();
            if (calls != null)
            {

                foreach (var call in calls)
                {
                    foreach (var party in call.Parties)
                    {
                        // Each party of each call is added with the "Call" source. Calls with no
                        // parties add nothing.
                        allContactNameAndData.Add(CreateTuple(party.Name.ToString(), party.Identifier.ToString(), "Call"));
                    }
                }
            }

            var chats = set.Get<Data.Models.Chat>();
            if (chats != null)
            {

                foreach (var chat in chats)
                {

                    // Chat participants are added with the "Chat" source. Message senders and
                    // recipients inside the chats are not read here.
                    foreach (var party in chat.Participants) allContactNameAndData.Add(CreateTuple(party.Name.ToString(), party.Identifier.ToString(), "Chat"));
                }


            }
         
            // Distinct compares the three strings by value, so the same name, data and source
            // found in many items gives one row.
            var explicitResults = 
                allContactNameAndData.Distinct().Select(t =>
                new ModelRow(new List<ICellValue>
{
                        new StringCellValue(t.Item1),
                        new StringCellValue(t.Item2),
                        new StringCellValue(t.Item3)
                })
            );
            // Count runs the query, and the caller runs it again when it enumerates. ItemsCount
            // stays 0 until GetRows has been enumerated.
            _rowsCount = explicitResults.Count();
            // The returned sequence is lazy and built from the list above, so enumerating it again
            // gives the same rows without reading the set a second time.
            return explicitResults;
            
            
        }

        public bool OriginalOrder { get; set; }
        public int SheetNumber { get; private set; }

        public bool HasContent(Set set)
        {
            // The sheet is left out of export reports and of any report it was not explicitly
            // included in.
            if (_isExportReport || !_isIncludedIntoReport)
                return false;

            // Data of any one of these seven model types is enough for the sheet to appear, once
            // the flag checks above pass.
            return set.HasData<Data.Models.ContactModels.Contact>()
               || set.HasData<Data.Models.SMS>()
               || set.HasData<Data.Models.MMS>()
               || set.HasData<Data.Models.Email>()
               || set.HasData<Data.Models.CalendarEntry>()
               || set.HasData<Data.Models.TelephonyModels.Call>()
               || set.HasData<Data.Models.Chat>();

        }

        public string Title
        {
            get { return ResourceService.GetString("GlobalContactIdentificationData"); }
        }

        public int ItemsCount
        {
            // Returns 0 until GetRows has been called. After that it returns the distinct row
            // count from the last call.
            get { return _rowsCount; }
        }

        public bool DefaultSorting { get; set; }

        public NewExcelReport Report { get; set; }

        /// <summary>
        /// Tuple equality compares its three strings by value, which is what lets Distinct in
        /// GetRows merge identical triples.
        /// </summary>
        static Tuple<string, string, string> CreateTuple(string name, string data, string source)
        {
            return new Tuple<string, string, string>(name, data, source);

        }



    }
}
