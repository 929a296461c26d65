/*
 * Fills in cross-reference data across the store once the license check passes. It runs three
 * passes in a fixed order: contacts, then wireless MAC addresses, then MCC/MNC network names. Each
 * pass creates one helper object. That helper is fed the collection of a model type from
 * DataStore.Models and then the matching collection from DataStore.TempModels, so both sets go
 * through the same instance. No state is shared between the passes except the store itself.
 */
using System.Globalization;
using Data.Models;
using Data.Models.ContactModels;
using Data.Models.LocationModels;
using Data.Models.TelephonyModels;
using Data.Store;
using Plugins.Data;
using Services.Licensing;

namespace ContactsXref
{
	[DataPlugin("ContactsCrossReference", false, true)]
	public class ContactsXrefPlugin : PluginBase
	{
		const string PLUGIN_NAME = "ContactsCrossReference";

		public override void Run()
		{
			// The license check comes before any pass, so a denied plugin throws before any
			// collection is read or changed.
			if (!PluginsLicensingService.IsPluginAllowed(PLUGIN_NAME))
				throw new PluginFeatureNotAllowedException(PLUGIN_NAME);

			// The three passes run one after another on the same store. Any pass that reads fields
			// set by an earlier one depends on this order.
			TreatContacts();
			TreatMacAddress();
			TreatMccMnc();

		}

		private void TreatMccMnc()
		{
			// A new helper is made for each run. Its lookup tables are static, so they are built
			// only once per process and reused here.
			var mccMncBuilder = new MccMncCrossReference();

			// Cross Ref Calls
			var calls = DataStore.Models[typeof(Call)] as ModelCollection<Call>;
			var tempCalls = DataStore.TempModels[typeof(Call)] as ModelCollection<Call>;
			// Calls are handled before locations. Both steps only fill names that are still empty,
			// so values already present in either collection are kept.
			mccMncBuilder.FindCallMccMncCrossRefs(calls);
			mccMncBuilder.FindCallMccMncCrossRefs(tempCalls);


			// Cross Ref Locations
			var locations = DataStore.Models[typeof(Location)] as ModelCollection<Location>;
			var tempLocations = DataStore.TempModels[typeof(Location)] as ModelCollection<Location>;
			mccMncBuilder.FindCellTowerMccMnc(locations);
			mccMncBuilder.FindCellTowerMccMnc(tempLocations);

		}

		private void TreatMacAddress()
		{
			var macAddCrossRef = new MacAddressCrossReference();

			var wlNetworks = DataStore.Models[typeof(WirelessNetwork)] as ModelCollection<WirelessNetwork>;
			var tempWLNetworks = DataStore.TempModels[typeof(WirelessNetwork)] as ModelCollection<WirelessNetwork>;
			// Both wireless network collections are handed to the helper before any location
			// lookup. The location steps below therefore run after every network from both stores
			// has been collected.
			macAddCrossRef.CollectMacAddresses(wlNetworks);
			macAddCrossRef.CollectMacAddresses(tempWLNetworks);

			// Location
			var locations = DataStore.Models[typeof(Location)] as ModelCollection<Location>;
			var tempLocations = DataStore.TempModels[typeof(Location)] as ModelCollection<Location>;
			macAddCrossRef.FindLocationCrossRefs(locations);
			macAddCrossRef.FindLocationCrossRefs(tempLocations);
		}

		private void TreatContacts()
		{
			// One builder handles every contact-related type, so what it gathers from the contact
			// collections stays on that single instance for all the cross-reference calls that
			// follow.
			var contactBuilder = new ContactsCrossReference();

			var contacts = DataStore.Models[typeof(Contact)] as ModelCollection<Contact>;
			var tempContacts = DataStore.TempModels[typeof(Contact)] as ModelCollection<Contact>;
			// Contacts from the permanent and the temporary store are both passed in before any
			// Find call. Moving a Find call above these two lines would run it before they are
			// collected.
			contactBuilder.BuildContactsCollections(contacts);
			contactBuilder.BuildContactsCollections(tempContacts);

			// Cross Ref Calls
			var calls = DataStore.Models[typeof(Call)] as ModelCollection<Call>;
			var tempCalls = DataStore.TempModels[typeof(Call)] as ModelCollection<Call>;
			// Every message-like type below repeats one pattern: the permanent collection first,
			// then the temporary one, on the same builder.
			contactBuilder.FindCallsCrossRefs(calls);
			contactBuilder.FindCallsCrossRefs(tempCalls);

			// Cross Ref VoiceMails
			var voiceMails = DataStore.Models[typeof(Voicemail)] as ModelCollection<Voicemail>;
			var tempVoiceMails = DataStore.TempModels[typeof(Voicemail)] as ModelCollection<Voicemail>;
			contactBuilder.FindVoiceMailCrossRefs(voiceMails);
			contactBuilder.FindVoiceMailCrossRefs(tempVoiceMails);

			// Cross Ref SMS
			var smsSet = DataStore.Models[typeof(SMS)] as ModelCollection<SMS>;
			var tempSmsSet = DataStore.TempModels[typeof(SMS)] as ModelCollection<SMS>;
			contactBuilder.FindSMSCrossRefs(smsSet);
			contactBuilder.FindSMSCrossRefs(tempSmsSet);

			// Cross Ref MMS
			var mmsSet = DataStore.Models[typeof(MMS)] as ModelCollection<MMS>;
			var tempMmsSet = DataStore.TempModels[typeof(MMS)] as ModelCollection<MMS>;
			contactBuilder.FindMMSCrossRefs(mmsSet);
			contactBuilder.FindMMSCrossRefs(tempMmsSet);

			// Cross Ref Calendar
			var calendarEntries = DataStore.Models[typeof(CalendarEntry)] as ModelCollection<CalendarEntry>;
			var tempCalendarEntries = DataStore.TempModels[typeof(CalendarEntry)] as ModelCollection<CalendarEntry>;
			contactBuilder.FindCalendarCrossRefs(calendarEntries);
			contactBuilder.FindCalendarCrossRefs(tempCalendarEntries);

			// Cross Ref Chat
			var chatMessages = DataStore.Models[typeof(Chat)] as ModelCollection<Chat>;
			var tempChatMessages = DataStore.TempModels[typeof(Chat)] as ModelCollection<Chat>;
			contactBuilder.FindChatCrossRefs(chatMessages);
			contactBuilder.FindChatCrossRefs(tempChatMessages);

			// Cross Ref Instant Messages
			var InstantMessages = DataStore.Models[typeof(InstantMessage)] as ModelCollection<InstantMessage>;
			var tempInstantMessages = DataStore.TempModels[typeof(InstantMessage)] as ModelCollection<InstantMessage>;
			contactBuilder.FindIMCrossRefs(InstantMessages);
			contactBuilder.FindIMCrossRefs(tempInstantMessages);

			// Cross Ref Email
			var Emails = DataStore.Models[typeof(Email)] as ModelCollection<Email>;
			var tempEmails = DataStore.TempModels[typeof(Email)] as ModelCollection<Email>;
			contactBuilder.FindEmailCrossRefs(Emails);
			contactBuilder.FindEmailCrossRefs(tempEmails);

			// Cross Ref Shared Files
			var SharedFiles = DataStore.Models[typeof(SharedFile)] as ModelCollection<SharedFile>;
			var tempSharedFiles = DataStore.TempModels[typeof(SharedFile)] as ModelCollection<SharedFile>;
			contactBuilder.FindSharedFilesCrossRefs(SharedFiles);
			contactBuilder.FindSharedFilesCrossRefs(tempSharedFiles);

		}
	}
}
