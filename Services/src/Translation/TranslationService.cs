/*
 * Wraps a translation engine and keeps in-memory translation state for items. Initialize must run
 * first: it fetches the event aggregator, sets up the engine and, only if that succeeds, loads
 * from an embedded Fields.xml which fields of each owner type are translatable. Two concurrent
 * caches hold the state: ItemTranslationData marks items and owners as translated, and
 * FieldTranslationData holds per-field results keyed by ItemKey. Translate stores a placeholder
 * for each request, runs the engine asynchronously, and then on a pool thread either removes the
 * placeholders on fault or cancellation, or fills them in and publishes TranslationChangedEvent.
 * DeleteTranslation and ImportTranslationData edit the same caches.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using Zalvetor.Common.Services.Infrastructure;
using Zalvetor.Common.Services.Interfaces.Licensing;
using Common.Translation;
using Microsoft.Practices.Prism.Events;
using Services.Configuration;
using Services.Logger;
using DraroVex;
using Zalvetor.Logger;

namespace Services.Translation
{
    public static class TranslationService
    {
        #region Fields

        /// <summary>
        /// Assigned in Initialize before the engine's own initialization runs.
        /// </summary>
        static TranslationManager TranslationManager;
        static IEventAggregator EventAggregator;
        /// <summary>
        /// Set to false when engine setup returns false or throws.
        /// </summary>
        static bool _canTranslate;

        /// <summary>
        /// Maps an owner type to its translatable field names; it is filled only in Initialize and
        /// only read afterwards.
        /// </summary>
        static readonly Dictionary<String, HashSet<String>> FieldsToTranslate = new Dictionary<string, HashSet<string>>();
        /// <summary>
        /// An entry for a Guid marks that item or owner as translated; see IsTranslated.
        /// </summary>
        static readonly ConcurrentDictionary<Guid, ItemTranslationData> ItemTranslationData = new ConcurrentDictionary<Guid, ItemTranslationData>();
        static readonly ConcurrentDictionary<ItemKey, TranslationData> FieldTranslationData = new ConcurrentDictionary<ItemKey, TranslationData>();

        #endregion

        #region Methods

        public static void Initialize()
        {
            // Fetched before engine setup, so it is set even when translation is unavailable.
            EventAggregator = ServiceManager.Get<IEventAggregator>();

            // Starts out true; both failure paths below reset it and return before the field list
            // is loaded.
            _canTranslate = true;
            try
            {
                var translator = new GalneTorPremiumTextTranslator(ServiceLog.Instance);
                TranslationManager = new TranslationManager(translator);
                if (!translator.Initialize())
                {
                    LoggerService.WriteWarning("Couldn't initialize translation service.");
                    _canTranslate = false;
                    return;
                }
            }
            catch (Exception e)
            {
                _canTranslate = false;
                LoggerService.WriteWarning("Couldn't initialize translation service.");
                LoggerService.WriteError(e);
                return;
            }

            // This call sits outside the try, so a missing resource propagates to the caller. A
            // repeated OwnerType makes Dictionary.Add throw, and a missing attribute makes .Value
            // throw.
            XDocument doc = System.Xml.Linq.XDocument.Load(GetFieldsXmlStream());

            foreach (XElement element in doc.Descendants("Fields"))
            {
                String ownerType = element.Attribute("OwnerType").Value;
                HashSet<String> fields = new HashSet<string>();
                FieldsToTranslate.Add(ownerType, fields);

                // <Field Name="Description"></Field>
                foreach (XElement fieldElement in element.Elements("Field"))
                {
                    String fieldName = fieldElement.Attribute("Name").Value;
                    fields.Add(fieldName);
                }
            }
        }

        public static bool CanTranslate
        {
            get
            {
                return _canTranslate;
            }
        }

        /// <summary>
        /// Returns true only when the service is available and some item wants translation and has
        /// no translated marker yet; an empty sequence gives false.
        /// </summary>
        public static bool CanTranslateItems(IEnumerable<ITranslatable> items)
        {
            // Service is not available
            if (!CanTranslate)
                return false;

            // At least one item may be translated
            return items.Any(i => i.ShouldTranslate() && GetItemTranslationData(i.Id) == null);
        }

        public static string Version
        {
            get
            {
                return TranslationManager.LanguageManager.Version;
            }
        }

        public static bool ShowTranslationByDefault
        {
            // Read from configuration on every call, not cached.
            get { return ConfigurationService.GetSection<ViewsConfiguration>().ShowTranslationByDefault; }
        }

        /// <summary>
        /// Returns at once and delivers results through callback. requests must contain at least
        /// one item, and the whole batch uses the first request's languages.
        /// </summary>
        public static void Translate(IEnumerable<TranslationRequest> requests, IProgress<double> progress, CancellationToken cancellationToken, System.Action<IEnumerable<TranslationRequestResult>> callback)
        {
            TranslateInternal(requests, progress, cancellationToken, callback);
        }

        public static void DeleteTranslation(params ITranslatable[] translatables)
        {
            var ids = new HashSet<Guid>();
            var innerIds = new HashSet<Guid>();

            // Collects each translatable's own id and the ids of the items that own its fields;
            // only the latter have their field data removed.
            foreach (ITranslatable translatable in translatables)
            {
                ids.Add(translatable.Id);
                foreach (var keyValuePair in translatable.GetFieldsToTranslate())
                {
                    ids.Add(keyValuePair.Key.Id);
                    innerIds.Add(keyValuePair.Key.Id);
                }
            }
            foreach (Guid tItemId in ids)
            {
                ItemTranslationData dataOut;
                ItemTranslationData.TryRemove(tItemId, out dataOut);
            }
            foreach (Guid itemId in innerIds)
            {
                // ToArray takes a snapshot, so entries can be removed while looping; the cost is
                // the number of inner ids times the number of cached fields.
                foreach (var pair in FieldTranslationData.ToArray())
                {
                    if (pair.Key.TargetItemId == itemId)
                    {
                        TranslationData dataOut;
                        FieldTranslationData.TryRemove(pair.Key, out dataOut);
                    }
                }
            }

            // Owners is left empty; every affected id goes into Others.
            EventAggregator.GetEvent<TranslationChangedEvent>().Publish(new TranslationChangedEventArgs(ids.Union(innerIds)));
        }

        public static String GenerateOneBasedIndexedName(string name, int index)
        {
            // Example: ("Name", 2) gives "Name___2".
            return String.Format("{0}___{1}", name, index);
        }

        public static void ImportTranslationData(Guid id, String propertyName, TranslationData translationData)
        {
            // TryAdd keeps any existing marker for the item and for its owner.
            ItemTranslationData.TryAdd(id, new ItemTranslationData());
            ItemTranslationData.TryAdd(translationData.OwnerID, new ItemTranslationData());
            // For an existing key, UpdateTranslationData copies the values into the old object but
            // returns translationData, so the dictionary ends up holding the new object.
            FieldTranslationData.AddOrUpdate(
                new ItemKey(id, propertyName),
                translationData,
                (k, d) => UpdateTranslationData(k, d, translationData));
        }

        #endregion

        #region Private Methods

        public static bool ShouldTranslate(string ownerType)
        {
            // True for any owner type listed in Fields.xml, even if it lists no fields.
            return FieldsToTranslate.ContainsKey(ownerType);
        }

        public static bool ShouldTranslate(string ownerType, string name)
        {
            HashSet<string> fields;
            return FieldsToTranslate.TryGetValue(ownerType, out fields)
                   && fields.Contains(name);
        }

        /// <summary>
        /// Lazy iterator: CanTranslate and the licence lookups run only when the result is
        /// enumerated. A language named "fr" is allowed when the feature "Tr-fr" is.
        /// </summary>
        public static IEnumerable<TranslationLanguage> GetLicensedLanguages()
        {
            if (!CanTranslate)
                yield break;

            var magicSerivce = ServiceManager.Get<ILicenseService>();

            var installedLanguages = GetInstalledLanguages();
            foreach (var installedLanguage in installedLanguages)
            {
                if (magicSerivce.IsFeatureAllowed("Tr-" + installedLanguage.Language.Name))
                {
                    yield return installedLanguage;
                }
            }
        }

        private static IEnumerable<TranslationLanguage> GetInstalledLanguages()
        {
            try
            {
                return TranslationManager.LanguageManager.GetInstalledLanguages();
            }
            catch (Exception ex)
            {
                LoggerService.WriteError("Translation: Couldn't retrieve installed languages.");
                LoggerService.WriteError(ex);
                // The error is logged here and then passed on to the enumerating caller.
                throw;
            }
        }

        public static ItemTranslationData GetItemTranslationData(Guid id)
        {
            ItemTranslationData result;
            if (ItemTranslationData.TryGetValue(id, out result))
                return result;
            return null;
        }

        public static bool IsTranslated(Guid id)
        {
            var itemPresentModel = GetItemTranslationData(id);
            // Presence of a marker, not its ShowOriginal value, counts as translated.
            return itemPresentModel != null;
        }

        public static TranslationData GetTranslationData(Guid id, string name)
        {
            TranslationData result;
            if (FieldTranslationData.TryGetValue(new ItemKey(id, name), out result))
                return result;
            return null;
        }

        public static IEnumerable<KeyValuePair<ItemKey, TranslationData>> GetAllTranslationData()
        {
            // Returns the live dictionary, so enumeration sees concurrent changes and is not a
            // snapshot.
            return FieldTranslationData;
        }

        private static Stream GetFieldsXmlStream()
        {
            Assembly assembly = Assembly.GetExecutingAssembly();
            // The resource name is the assembly name followed by ".Translation.Fields.xml".
            Stream stream = assembly.GetManifestResourceStream(string.Format("{0}.{1}", assembly.GetName().Name, "Translation.Fields.xml"));
            if (stream == null)
                throw new Exception(string.Format("Missing resource '{0}'", "Fields.xml"));
            return stream;
        }

        public static bool IsLicensedLanguage(CultureInfo cultureInfo, IEnumerable<TranslationLanguage> languages,
            bool useTwoLetter)
        {
            // With useTwoLetter only the language part is compared, so "en-GB" matches a licensed
            // "en-US"; otherwise the full culture names must be equal.
            return languages.Any(c => useTwoLetter ? c.Language.TwoLetterISOLanguageName == cultureInfo.TwoLetterISOLanguageName : c.Language.Name == cultureInfo.Name);
        }

        public static bool IsLicensedLanguage(CultureInfo cultureInfo, bool useTwoLetter)
        {
            return IsLicensedLanguage(cultureInfo, GetLicensedLanguages(), useTwoLetter);
        }

        private static void TranslateInternal(IEnumerable<TranslationRequest> requests, IProgress<double> progress, CancellationToken cancellationToken, Action<IEnumerable<TranslationRequestResult>> callback)
        {
            // The engine receives each request's text keyed by an ItemKey; it may return a task
            // that has not been started yet, which is handled below.
            Task<MultiRequestResult<TranslationResult>> task = TranslationManager.TranslateAsync(cancellationToken, progress,
                                                requests.Select(r => new ItemWithRequestId<String>(new ItemKey(r.Id, r.PropertyName), r.Text)),
                                                requests.First().SourceLanguage,
                                                requests.First().TargetLanguage);

            // Placeholders stay in the same order as requests; both the fault cleanup and
            // ProcessTranslationResults index into this list by request position.
            var dataList = new List<TranslationData>();

            foreach (TranslationRequest r in requests)
            {
                var data = new TranslationData
                {
                    SourceLanguage = r.SourceLanguage,
                    TargetLanguage = r.TargetLanguage
                };
                dataList.Add(data);
                // Any earlier data for the field is replaced by an untranslated placeholder while
                // the request runs.
                FieldTranslationData.AddOrUpdate(
                    new ItemKey(r.Id, r.PropertyName),
                    data,
                    (key, translationData) => data);
            }
            //If the translation wasn't started at this point, that means we are at the same state as we were when we called TranslateAsync
            if (task.Status == TaskStatus.Created)
            {
                task.Start();
            }
            //else, we are in the thread of Starting translation, we need to create our own task, and return the original result when we are done initializing
            else
            {
                var currentResult = task;
                // The continuation only forwards the original result, so the chain below works the
                // same in both branches.
                task = task.ContinueWith((t) => currentResult.Result);
            }

            // The callback runs on a pool thread and receives null when the engine returned no
            // results or the translation did not complete.
            task.ContinueWith((t) =>
                               {
                                   if (t.IsFaulted || t.IsCanceled)
                                   {
                                       if (t.IsFaulted)
                                           LoggerService.WriteError(t.Exception);
                                       int index = 0;
                                       foreach (TranslationRequest r in requests)
                                       {
                                           ((ICollection<KeyValuePair<ItemKey, TranslationData>>)FieldTranslationData).Remove(
                                               new KeyValuePair<ItemKey, TranslationData>(new ItemKey(r.Id, r.PropertyName), dataList[index++]));
                                       }
                                       if (callback != null)
                                           callback(null);
                                       return;
                                   }

                                   // The cancellation flag is passed through even when the task
                                   // itself completed normally.
                                   IEnumerable<TranslationRequestResult> xresult =
                                       ProcessTranslationResults(requests, t.Result, dataList,
                                                                 cancellationToken.IsCancellationRequested);

                                   if (callback != null)
                                       callback(xresult);
                               });
        }

        /// <summary>
        /// Matches results to requests by position and writes successful translations into the
        /// placeholders. It marks the item and its owner as translated and publishes one change
        /// event; the returned list omits skipped requests.
        /// </summary>
        private static IEnumerable<TranslationRequestResult> ProcessTranslationResults(IEnumerable<TranslationRequest> requests,
            MultiRequestResult<TranslationResult> results, IList<TranslationData> dataList, bool wasCancelled)
        {
            var retResults = new List<TranslationRequestResult>();

            List<ItemWithRequestId<TranslationResult>> realResults = results.Results.ToList();

            // With no results nothing is published and the caller receives null.
            if (realResults.Count == 0)
                return null;

            var modifiedOwners = new HashSet<Guid>();
            var modifiedIndividuals = new HashSet<Guid>();

            int i = -1;

            TranslationRequest lastTRequest = null;
            // On cancellation, the last returned result may belong to an owner whose other fields
            // never finished, so every request of that owner is skipped. Example: 5 requests, 3
            // results; requests[2]'s owner is skipped, and so are requests 3 and 4, through the
            // count check below.
            if (wasCancelled)
                lastTRequest = requests.ElementAt(realResults.Count - 1);

            var licensedLanguages = GetLicensedLanguages().ToArray();

            foreach (TranslationRequest request in requests)
            {
                i++;
                if (realResults.Count <= i)
                    continue;

                if (lastTRequest != null && request.OwnerID == lastTRequest.OwnerID)
                    continue;

                TranslationResult xresult = realResults[i].Item;

                // Pending or cancelled results add no entry to the returned list.
                if ((xresult.State == TranslationResultState.Pending || xresult.State == TranslationResultState.Cancelled))
                    continue;

                var status = TranslationResultStatus.UnknownError;
                CultureInfo detectedLanguageInfo = realResults[i].Item.DetectedLanguage;

                if (xresult.State == TranslationResultState.Success)
                {
                    // Only the first candidate translation is used.
                    var top = xresult[0];

                    // An unchanged or blank translation is skipped with no entry, and its
                    // placeholder stays untranslated.
                    if (top.Translation == request.Text || String.IsNullOrWhiteSpace(top.Translation))
                        continue;

                    TranslationData data = dataList[i];

                    if (detectedLanguageInfo != null)
                    {
                        // A detected language replaces the source language of the request.
                        data.SourceLanguage = detectedLanguageInfo;
                    }

                    if (data.SourceLanguage != CultureInfo.InvariantCulture || !String.IsNullOrEmpty(top.Translation))
                    {
                        status = TranslationResultStatus.Success;

                        if (data.SourceLanguage != CultureInfo.InvariantCulture &&
                            !IsLicensedLanguage(data.SourceLanguage, licensedLanguages, true))
                        {
                            status = TranslationResultStatus.NoLicenseForSource;
                        }
                        else
                        {
                            // TryAdd keeps existing markers, so an owner already marked keeps its
                            // ShowOriginal setting.
                            ItemTranslationData.TryAdd(request.OwnerID, new ItemTranslationData());
                            ItemTranslationData.TryAdd(request.Id, new ItemTranslationData());
                            data.TranslatedText = top.Translation;
                            data.IsTranslated = true;
                            data.OwnerID = request.OwnerID;

                            modifiedOwners.Add(request.OwnerID);
                            modifiedIndividuals.Add(request.Id);
                        }
                    }
                }

                // The status is Success, NoLicenseForSource, or UnknownError for any other
                // non-pending state.
                retResults.Add(new TranslationRequestResult(request, status, detectedLanguageInfo));
            }

            // Published even when both sets are empty.
            EventAggregator.GetEvent<TranslationChangedEvent>().Publish(new TranslationChangedEventArgs(modifiedOwners, modifiedIndividuals));

            return retResults;
        }

        /// <summary>
        /// Copies everything except OwnerID into the existing object; the dictionary then stores
        /// newData, the returned value.
        /// </summary>
        private static TranslationData UpdateTranslationData(ItemKey key, TranslationData existingData, TranslationData newData)
        {
            existingData.IsTranslated = newData.IsTranslated;
            existingData.SourceLanguage = newData.SourceLanguage;
            existingData.TargetLanguage = newData.TargetLanguage;
            existingData.TranslatedText = newData.TranslatedText;
            return newData;
        }

        #endregion
    }
}
