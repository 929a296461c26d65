/*
 * Presents one contact's communication activity for analytics charts and decides whether a
 * timeline record involves that contact. FromAnalyticsActivity builds the view model from an
 * AnalyticsActivity, copying its three counts and placing its entries into phone, email and other
 * collections. ToModel turns it back into an AnalyticsActivity. The base class builds the pie and
 * chart lists from virtual methods on first read, caches them and rebuilds them only after
 * RefreshAnalytics. Matches checks call, SMS, MMS and email parties against those entry
 * collections, normalizing phone numbers on some paths.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Data;
using Data.Analytics;
using Data.Core;
using Data.Models;
using Data.Models.ContactModels;
using WPFComponents.VMCustomSort;

namespace WPFComponents.ModelPresenter
{
    /// <summary>
    /// One chart slice or bar: a display label and the count it represents.
    /// </summary>
    public class AnaliticsChartData : IComparable<AnaliticsChartData>
    {
        public string Description { get; set; }
        public double Value { get; set; }


        public int CompareTo(AnaliticsChartData other)
        {
            // The comparison is reversed, so sorting puts larger values first: values 3, 10 and 5
            // sort as 10, 5, 3.
            return other.Value.CompareTo(Value);
        }
    }

    public class AnalyticsActivityModelVMBase : PAItemVM, IAnalyticsVM
    {
        /// <summary>
        /// Cache for the sorted pie list; null means it has not been built yet. _analyticsInfo
        /// caches the chart list the same way.
        /// </summary>
        private List<AnaliticsChartData> _analyticsData = null;
        private List<AnaliticsChartData> _analyticsInfo = null;
        private bool _isFiltered;

        public AnalyticsActivityModelVMBase()
            : base(null)
        {
        }

        public bool IsFiltered
        {
            get { return _isFiltered; }
            set
            {
                _isFiltered = value; 
                OnPropertyChanged("IsFiltered");
            }
        }

        /// <summary>
        /// Built once and cached; later count changes are reflected only after RefreshAnalytics
        /// resets the cache.
        /// </summary>
        public List<AnaliticsChartData> AnalyticsPieData
        {
            get
            {
                if (_analyticsData == null)
                {
                    _analyticsData = GetAnalyticsPieData();
                    // Sorted once, in place, largest count first; every later read returns this
                    // same list instance until RefreshAnalytics clears it.
                    _analyticsData.Sort();
                }
                return _analyticsData;
            }
        }

        public List<AnaliticsChartData> AnalyticsChartData
        {
            get
            {
                if (_analyticsInfo == null)
                {
                    // The chart list is not sorted, so it keeps the order the builder method gives
                    // it.
                    _analyticsInfo = GetAnalyticsChartData();
                }
                return _analyticsInfo;
            }
        }

        public void RefreshAnalytics()
        {
            // Clears both caches so the next read rebuilds them from the current counts.
            _analyticsData = null;
            _analyticsInfo = null;
            // These notifications make bound views read the getters again, which rebuilds the
            // cleared lists; without them views keep showing the old data.
            OnPropertyChanged("AnalyticsPieData");
            OnPropertyChanged("AnalyticsChartData");
        }

        protected static string GetFormatedDescription(string description, int value)
        {
            // For ("Email", 4) this gives "Email|4|", with a trailing separator after the count.
            return string.Format("{0}|{1}|", description, value);
        }

        public virtual List<AnaliticsChartData> GetAnalyticsPieData()
        {
            return null;
        }

        public virtual List<AnaliticsChartData> GetAnalyticsChartData()
        {
            return null;
        }

        public virtual IAnalyticsType ToModel()
        {
            return null;
        }

        
    }

    [CustomSort(typeof(AnalyticsActivityVMCustomSort))]
    public class AnalyticsActivityModelVM : AnalyticsActivityModelVMBase
    {
        /// <summary>
        /// Loaded model for the contact, or for the single representative entry when the activity
        /// has no contact.
        /// </summary>
        private ModelVM _modelVM;

        public Contact Contact { get; private set; }

        /// <summary>
        /// Sets up three empty entry collections; the public constructor and FromAnalyticsActivity
        /// both rely on them existing before entries are added.
        /// </summary>
        protected AnalyticsActivityModelVM()
        {
            PhoneEntries = new CollectionVM();
            EmailEntries = new CollectionVM();
            OtherEntries = new CollectionVM();
        }

        public AnalyticsActivityModelVM(Contact contact)
            : this()
        {
            Contact = contact;

            _modelVM = new ModelVM(contact);
            _modelVM.Load();

            // A direct cast, so a field value of another type throws; only a null value skips the
            // loop.
            var entriesVM = (ModelsFieldVM)_modelVM.Fields["Entries"];
            if (entriesVM != null)
            {
                foreach (var entry in entriesVM.Items)
                {
                    // Each entry's Domain is compared as text with the phone and email constants,
                    // and any other domain goes to OtherEntries. The counts are not derived from
                    // these collections and stay 0 until set, as FromAnalyticsActivity does.
                    string value = entry.Fields["Domain"].Instance.ToString();
                    if (value == global::Data.Models.ContactModels.ContactDomain.Phone)
                    {
                        PhoneEntries.Add(entry);
                    }
                    else if (value == global::Data.Models.ContactModels.ContactDomain.Email)
                    {
                        EmailEntries.Add(entry);
                    }
                    else
                    {
                        OtherEntries.Add(entry);
                    }
                }
            }
        }

        public bool IsContact
        {
            get { return Contact != null; }
        }

        public string Name
        {
            get
            {
                if (Contact != null)
                {
                    return Contact.Name.ToString();
                }

                // With no contact, the name is the first entry's value, taking phone entries
                // before email entries before other entries.
                var contactEntry = PhoneEntries.Union(EmailEntries).Union(OtherEntries).FirstOrDefault();
                return ((ContactEntry)contactEntry.Data).Value.ToString();
            }
        }

        public CollectionVM PhoneEntries { get; private set; }
        public CollectionVM EmailEntries { get; private set; }
        public CollectionVM OtherEntries { get; private set; }

        /// <summary>
        /// Computed on each read from the three counts, whose auto setters raise no change
        /// notification.
        /// </summary>
        public int TotalCount
        {
            get { return PhoneCount + EmailCount + OthersCount; }
        }

        public int PhoneCount { get; set; }
        public int EmailCount { get; set; }
        public int OthersCount { get; set; }

        public override List<AnaliticsChartData> GetAnalyticsPieData()
        {
            // Only non-zero counts produce a slice. With Phone 3, Email 0 and Other 7 this yields
            // "<phone label>|3|" then "<other label>|7|", and the sort in AnalyticsPieData then
            // puts Other first.
            List<AnaliticsChartData> result = new List<AnaliticsChartData>();
            if (PhoneCount > 0)
            {
                result.Add(new AnaliticsChartData { Description = GetFormatedDescription(Common.Resources.ResourceService.GetString("ClientConfigurationHexViewConfigurationPagePhone"),
                                                                                          PhoneCount),
                                                    Value = PhoneCount });
            }

            if (EmailCount > 0)
            {
                result.Add(new AnaliticsChartData
                {
                    Description = GetFormatedDescription(Common.Resources.ResourceService.GetString("GlobalEmail"),
                                                          EmailCount),
                    Value = EmailCount
                });
            }

            if (OthersCount > 0)
            {
                result.Add(new AnaliticsChartData
                {
                    Description = GetFormatedDescription(
                        Common.Resources.ResourceService.GetString("ClientConfigurationHexViewConfigurationPageOther"), OthersCount),
                    Value = OthersCount
                });
            }

            return result;
        }

        public override List<AnaliticsChartData> GetAnalyticsChartData()
        {
            // Same selection as the pie data, but the labels carry no count, and the phone, email,
            // other order is kept.
            List<AnaliticsChartData> result = new List<AnaliticsChartData>();
            if (PhoneCount > 0)
            {
                result.Add(new AnaliticsChartData
                {
                    Description = Common.Resources.ResourceService.GetString("ClientConfigurationHexViewConfigurationPagePhone"),
                    Value = PhoneCount
                });
            }

            if (EmailCount > 0)
            {
                result.Add(new AnaliticsChartData
                {
                    Description = Common.Resources.ResourceService.GetString("GlobalEmail"),
                    Value = EmailCount
                });
            }

            if (OthersCount > 0)
            {
                result.Add(new AnaliticsChartData
                {
                    Description = Common.Resources.ResourceService.GetString("ClientConfigurationHexViewConfigurationPageOther"),
                    Value = OthersCount
                });
            }

            return result;
        }
        public static AnalyticsActivityModelVM FromAnalyticsActivity(AnalyticsActivity activity, int index)
        {
            AnalyticsActivityModelVM result;

            // A contact's activity loads all of that contact's entries through the contact
            // constructor.
            if (activity.Contact != null)
            {
                result = new AnalyticsActivityModelVM(activity.Contact) { Index = index };
            }
            else
            {
                // Without a contact, one entry stands for the whole activity, taken from phone,
                // then email, then other entries; First throws if all three lists are empty.
                ContactEntry firstEntry = activity.PhoneEntries.Union(activity.EmailEntries.Union(activity.OtherEntries)).First();
                result = new AnalyticsActivityModelVM() { _modelVM = new ModelVM(firstEntry), Index = index };
                result._modelVM.Load();

                // The representative model goes into the first category that is non-empty in the
                // activity, which is the category it was taken from.
                if (activity.PhoneEntries.Any())
                    result.PhoneEntries.Add(result._modelVM);
                else if (activity.EmailEntries.Any())
                    result.EmailEntries.Add(result._modelVM);
                else if (activity.OtherEntries.Any())
                    result.OtherEntries.Add(result._modelVM);
            }

            // Counts and Id come straight from the activity, not from the entry collections.
            result.PhoneCount = activity.PhoneCount;
            result.EmailCount = activity.EmailCount;
            result.OthersCount = activity.OthersCount;
            result.Id = activity.ID;

            
            return result;
        }
        
        public override IAnalyticsType ToModel()
        {
            return ToAnalyticsActivity();
        }

        public AnalyticsActivity ToAnalyticsActivity()
        {
            // Entry lists are rebuilt from each model's Data, so converting a contactless view
            // model back gives only the one representative entry, plus the original counts.
            AnalyticsActivity result = new AnalyticsActivity
            {
                Contact = this.Contact,
                PhoneEntries = new List<ContactEntry>(PhoneEntries.Select(p => p.Data).Cast<ContactEntry>()),
                EmailEntries = new List<ContactEntry>(EmailEntries.Select(p => p.Data).Cast<ContactEntry>()),
                OtherEntries = new List<ContactEntry>(OtherEntries.Select(p => p.Data).Cast<ContactEntry>()),
                PhoneCount = PhoneCount,
                EmailCount = EmailCount,
                OthersCount = OthersCount,
            };
            return result;
        }

        public bool Matches(TimeLineModel data)
        {
            var call = data as Data.Models.TelephonyModels.Call;
            if (call != null)
            {
                // When Source has a non-empty value, raw party identifiers are checked against
                // OtherEntries only, and phone entries are not consulted.
                if (call.Source.HasContent && !string.IsNullOrEmpty(call.Source.Value))
                {
                    return call.Parties.Any(p => MatchesEntries(p.Identifier.Value, OtherEntries));
                }

                // Otherwise only the party identifier is normalized and each phone entry is
                // compared as stored, so an entry matches only if it is already stored in
                // normalized form.
                return call.Parties.Any(p => MatchesEntries(AnalyticsHelper.NormalizePhoneNumber(p.Identifier.Value), 
                                                            PhoneEntries));

            }

            var sms = data as Data.Models.SMS;
            if (sms != null)
            {
                if (sms.Source.HasContent && !string.IsNullOrEmpty(sms.Source.Value))
                {
                    return sms.Parties.Any(p => MatchesEntries(p.Identifier.Value, OtherEntries));
                }

                return sms.Parties.Any(p => MatchesEntries(AnalyticsHelper.NormalizePhoneNumber(p.Identifier.Value), 
                                                            PhoneEntries));
            }

            var mms = data as Data.Models.MMS;
            if (mms != null)
            {
                // MMS parties and phone entries are both normalized before they are compared.
                if (mms.From.HasContent && MatchesPhoneEntries(mms.From.Value.Identifier.Value,PhoneEntries))
                {
                    return true;
                }

                if (mms.To.HasContent && mms.To.Any(p=>MatchesPhoneEntries(p.Identifier.Value,PhoneEntries)))
                {
                    return true;
                }

                if (mms.Cc.HasContent && mms.Cc.Any(p => MatchesPhoneEntries(p.Identifier.Value, PhoneEntries)))
                {
                    return true;
                }

                if (mms.Bcc.HasContent && mms.Bcc.Any(p => MatchesPhoneEntries(p.Identifier.Value, PhoneEntries)))
                {
                    return true;
                }
            }


            var email = data as Data.Models.Email;
            if (email != null)
            {
                // Email parties are compared as raw text with EmailEntries; a record of any other
                // type ends at the final return false.
                if (email.From.HasContent && MatchesEntries(email.From.Value.Identifier.Value, EmailEntries))
                {
                    return true;
                }

                if (email.To.HasContent && email.To.Any(p => MatchesEntries(p.Identifier.Value, EmailEntries)))
                {
                    return true;
                }

                if (email.Cc.HasContent && email.Cc.Any(p => MatchesEntries(p.Identifier.Value, EmailEntries)))
                {
                    return true;
                }

                if (email.Bcc.HasContent && email.Bcc.Any(p => MatchesEntries(p.Identifier.Value, EmailEntries)))
                {
                    return true;
                }
            }

            return false;
        }

        private static bool MatchesEntries(string value, IEnumerable<ModelVM> entries)
        {
            // String == is exact ordinal equality, so there is no trimming and no case folding:
            // addresses that differ only in letter case do not match.
            return entries.Any(e => ((ContactEntry) ((ModelVM) e).Data).Value.Value == value);
        }

        /// <summary>
        /// Like MatchesEntries, but the value and each entry are normalized first, so
        /// "+1 555-123-4567" matches an entry "15551234567" and one "+1 (555) 123-4567".
        /// </summary>
        private static bool MatchesPhoneEntries(string value, IEnumerable<ModelVM> entries)
        {
            var phone = AnalyticsHelper.NormalizePhoneNumber(value);
            // Every entry is normalized again on each call, so both sides are compared in the same
            // normalized form.
            return entries.Any(e => AnalyticsHelper.NormalizePhoneNumber(((ContactEntry) e.Data).Value.Value) == phone);
        }
    }
}
