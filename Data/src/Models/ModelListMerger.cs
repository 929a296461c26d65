using System;
using System.Collections.Generic;
using System.Linq;
using Data.Fields;
using Data.Files;
using Data.Models.ContactModels;

namespace Data.Models
{
    // A ListMerger that can Merge two ModelLists, keeping only unique Models.
    public class ModelListMerger
    {
        /// <summary>
        /// Every function table is keyed by the exact runtime type, so a function registered for a
        /// base class is never used for its subclasses.
        /// </summary>
        private readonly Dictionary<Type, Func<Model, Model, bool>> _modelEqualityFunctions;
        private readonly Dictionary<Type, Func<Model, int>> _modelHashFunctions;
        private readonly Dictionary<Type, Action<Model, Model>>  _modelMergeIntoFunctions;
        private readonly Dictionary<Type, Func<Model, Model, bool>> _isBetterFunctions;
        private readonly bool _useDefaultBetterFunction;
        private readonly bool _alwaysPreseveIntact;

        // Initialize the Merger, setting the default behavior for if a Model is better than another
        public ModelListMerger(bool useDefaultBetterFunction = true, bool alwaysPreseveIntact = false)
        {
            _modelEqualityFunctions = new Dictionary<Type, Func<Model, Model, bool>>();
            _modelHashFunctions = new Dictionary<Type, Func<Model, int>>();
            _modelMergeIntoFunctions = new Dictionary<Type, Action<Model, Model>>();
            _isBetterFunctions = new Dictionary<Type, Func<Model, Model, bool>>();
            _useDefaultBetterFunction = useDefaultBetterFunction;
            _alwaysPreseveIntact = alwaysPreseveIntact;
        }

        // Provide a new Equality Compare function for a Type that is a subclass of Model
        public void UpdateModelEqualityFunction(Type modelType, Func<Model, Model, bool> equalityFunc)
        {
            // IsSubclassOf is false for Model itself, so functions cannot be registered for
            // typeof(Model).
            if (!modelType.IsSubclassOf(typeof (Model)))
            {
                throw new ArgumentException(String.Format("The Type '{0}' is not a subclass of Model", modelType));
            }
            _modelEqualityFunctions[modelType] = equalityFunc;
        }

        // Shortcut for comparing two Models using custom equality functions
        private bool EqualModels(Model a, Model b)
        {
            // Models of different exact types are never duplicates, even if one derives from the
            // other.
            if (a.GetType() != b.GetType())
            {
                return false;
            }
            Func<Model, Model, bool> eqFunc;
            // A registered equality function takes precedence over the preserve-intact rule below.
            if (_modelEqualityFunctions.TryGetValue(a.GetType(), out eqFunc))
            {
                return eqFunc(a, b);
            }
            // With this option set and no custom equality function, two intact models always stay
            // separate, even when Equals would match them.
            if (_alwaysPreseveIntact)
            {
                if (a.Deleted == DeletedState.Intact && b.Deleted == DeletedState.Intact)
                {
                    return false;
                }
            }
            return a.Equals(b);
        }


        // Provide a new Hashcode function for a Type that is a subclass of Model
        public void UpdateModelHashFunction(Type modelType, Func<Model, int> hashFunc)
        {
            if (!modelType.IsSubclassOf(typeof(Model)))
            {
                throw new ArgumentException(String.Format("The Type '{0}' is not a subclass of Model", modelType));
            }
            _modelHashFunctions[modelType] = hashFunc;
        }

        // Provide a new merge function for a Type that is a subclass of Model
        public void UpdateModelMergeIntoFunction(Type modelType, Action<Model,Model> mergeIntoFunc)
        {
            if (!modelType.IsSubclassOf(typeof(Model)))
            {
                throw new ArgumentException(String.Format("The Type '{0}' is not a subclass of Model", modelType));
            }
            _modelMergeIntoFunctions[modelType] = mergeIntoFunc;
        }

        // Provide a new function for a Type that is a subclass of Model that determines if one instance is better than another
        public void UpdateIsBetterFunction(Type modelType, Func<Model, Model, bool> isBetterFunction)
        {
            if (!modelType.IsSubclassOf(typeof(Model)))
            {
                throw new ArgumentException(String.Format("The Type '{0}' is not a subclass of Model", modelType));
            }
            _isBetterFunctions[modelType] = isBetterFunction;
        }

        // Shortcut to get the hashcode, using a custom hash function if provided
        private int ModelHashCode(Model model)
        {
            Func<Model, int> hashFunc;
            // A custom hash function must agree with the equality used for that type. Duplicates
            // whose hashes differ land in different buckets and are never compared.
            return _modelHashFunctions.TryGetValue(model.GetType(), out hashFunc) ? hashFunc(model) : model.GetHashCode();
        }

        // Get the list as a IEnumerable with duplicates removed
        public IEnumerable<Model> GetUnique(IEnumerable<Model> models)
        {
            // With an empty first list, every model goes through the duplicate check, including
            // duplicates within the input.
            return MergeLists(new Model[0], models);
        }

        // Get the list as a List with duplicates removed
        public List<Model> GetUniqueList(IEnumerable<Model> models)
        {
            return GetUnique(models).ToList();
        }

        // This method take's two Model Lists and removes duplicate Models
        public IEnumerable<Model> MergeLists(IEnumerable<Model> listA, IEnumerable<Model> listB)
        {
            // This is an iterator, so nothing runs until it is enumerated. Enumerating it again
            // repeats the whole merge, including any merge functions that change models. Types
            // with an equality function but no hash function are scanned linearly against all
            // earlier models of that type, which is quadratic in their count.
            var notHashableModels = new Dictionary<Type, List<Model>>();
            var hashableModels = new Dictionary<Type, Dictionary<int, List<Model>>>();

            //Process listA first without checking for duplicates.
            foreach (var model in listA)
            {
                Type modelType = model.GetType();
                // This routing rule must match the one used for listB so that both lists of a type
                // share the same cache.
                if (_modelEqualityFunctions.ContainsKey(modelType) && !_modelHashFunctions.ContainsKey(modelType))
                {
                    if (!notHashableModels.ContainsKey(modelType))
                        notHashableModels.Add(modelType, new List<Model>());
                    notHashableModels[modelType].Add(model);
                }
                else
                {
                    if (!hashableModels.ContainsKey(modelType))
                        hashableModels.Add(modelType, new Dictionary<int, List<Model>>());
                    int hashCode = ModelHashCode(model);
                    List<Model> cachedModels;
                    bool hashTableHasItems = hashableModels[modelType].TryGetValue(hashCode, out cachedModels);
                    if (!hashTableHasItems)
                    {
                        hashableModels[modelType].Add(hashCode, new List<Model>());
                        hashableModels[modelType][hashCode].Add(model);
                    }
                    else
                    {
                        hashableModels[modelType][hashCode].Add(model);
                    }
                }
            }

            //Process listB now and look for duplicates along the way.
            //This emits uniques as well since they are stored in the dictionary
            //state so they can be compared against before they are emitted.
            foreach (var model in listB)
            {
                Type modelType = model.GetType();
                if (_modelEqualityFunctions.ContainsKey(modelType) && !_modelHashFunctions.ContainsKey(modelType))
                {
                    if (!notHashableModels.ContainsKey(modelType))
                    {
                        notHashableModels.Add(modelType, new List<Model>());
                    }
                    List<Model> modelCache = notHashableModels[modelType];
                    AddUniqueNotHashable(model, modelCache, modelType);
                }
                else
                {
                    if (!hashableModels.ContainsKey(modelType))
                    {
                        hashableModels.Add(modelType, new Dictionary<int, List<Model>>());
                    }
                    Dictionary<int, List<Model>> modelCache = hashableModels[modelType];
                    AddUniqueHashable(model, modelCache, modelType);
                }
            }

            //Emit uniques.
            
            // Emit all of the not hashable model types found in the dictionary
            foreach (KeyValuePair<Type, List<Model>> values in notHashableModels)
            {
                foreach (Model result in values.Value)
                {
                    yield return result;
                }
            }

            // Emit all of the hashable model types found in the dictionary
            foreach (KeyValuePair<Type, Dictionary<int, List<Model>>> entry in hashableModels)
            {
                foreach (List<Model> models in entry.Value.Values)
                {
                    foreach (Model result in models)
                    {
                        yield return result;
                    }
                }
            }
        }

        // THis function will first equality check a newly processed model against one's present in a cache
        private void AddUniqueNotHashable(Model model, List<Model> modelCache, Type modelType)
        {
            // The first stored model that matches wins. The chosen model takes that slot, so a
            // later model that only matches the discarded one is not caught.
            for (int i = 0; i < modelCache.Count; i++)
            {
                Model otherModel = modelCache[i];
                if (EqualModels(otherModel, model))
                {
                    //Found A duplicate, skip this one
                    //Pick / Merge with the "best" model and skip this one.
                    modelCache[i] = GetBestModel(otherModel, model, modelType);
                    return;
                }
            }

            //Verified this model is unique so add it into the cache.
            modelCache.Add(model);
        }

        // this function will insure an added model is not already in the cache before adding it
        private void AddUniqueHashable(Model model, Dictionary<int, List<Model>> modelCache, Type modelType)
        {
            // Within a bucket the first equal model wins, as in the list-based path.
            int hashCode = ModelHashCode(model);
            List<Model> cachedModels;

            //Does Any Models exist with this hashcode?
            bool hashTableHasItems = modelCache.TryGetValue(hashCode, out cachedModels);
            if (!hashTableHasItems)
            {
                //Hash table does not have any items with this hashcode.
                modelCache.Add(hashCode, new List<Model>());
                modelCache[hashCode].Add(model);
                //Model is safe to emit after all values are processed.
                return;
            }

            //Only Test for uniqueness if a model with the same hashcode exists in the dictionary
            for (int i = 0; i < cachedModels.Count; i++)
            {
                Model otherModel = cachedModels[i];
                if (EqualModels(otherModel, model))
                {
                    cachedModels[i] = GetBestModel(otherModel, model, modelType);
                    return;
                }
            }

            //Verified this model is unique so add it into the cache.
            modelCache[hashCode].Add(model);
        }

        // After determining which Model is better determine which Data take Priority whether it is better or worse
        private Model GetBestModel(Model existingModel, Model newModel, Type modelType)
        {
            // The existing model is kept unless the new one is judged better, so ties favour
            // whatever was stored first.
            Model best = existingModel;
            Model other = newModel;

            // A registered better-function replaces the default completely. The default is used
            // only when no function is registered for the type and the option is on.
            if (_isBetterFunctions.ContainsKey(modelType))
            {
                if (_isBetterFunctions[modelType](newModel, existingModel))
                {
                    best = newModel;
                    other = existingModel;
                }
            }
            else if (_useDefaultBetterFunction && DefaultIsBetterFunction(newModel, existingModel))
            {
                best = newModel;
                other = existingModel;
            }

            // The merge function receives (best, other). It may change best, and other is then
            // dropped from the output.
            if (_modelMergeIntoFunctions.ContainsKey(modelType))
            {
                _modelMergeIntoFunctions[modelType](best, other);
            }

            return best;
        }

        // Default function for determining which Model is bettern, DELETED or INTACT
        private static bool DefaultIsBetterFunction(Model modelA, Model modelB)
        {
            // Only intact over deleted counts as better. Every other combination keeps the
            // existing model.
            return modelA.Deleted == DeletedState.Intact && modelB.Deleted == DeletedState.Deleted;
        }

        #region Preset Merger Functions

        // Provides Functions for each model type that determines equality between two Models
        public static class EqualityFunctions
        {
            // Determines if Contacts are equal based on Source and Name (ignoring Phone Number)
            public static bool ContactNameEquality(Model a, Model b)
            {
                if (!(a is Contact) || !(b is Contact))
                {
                    return false;
                }
                var contA = (Contact)a;
                var contB = (Contact)b;

                // If either source is empty, the sources are ignored and only names are compared.
                // For example, A (source X) equals B (no source), and B equals C (source Y), but A
                // does not equal C. Which model survives can therefore depend on input order.
                if (string.IsNullOrEmpty(contA.Source.Value) || string.IsNullOrEmpty(contB.Source.Value))
                {
                    return contA.Name.Value == contB.Name.Value;
                }
                return contA.Source.Value == contB.Source.Value && contA.Name.Value == contB.Name.Value;
            }

            // Determines if MultiModelAttachmentFields are equal based on Attachment Hashcodes
            public static bool MultiModelAttachmentFieldEquality(MultiModelField<Attachment> list1,
                                                              MultiModelField<Attachment> list2)
            {
                // XOR makes the result independent of attachment order. Lists count as equal
                // whenever their combined hashes match.
                int hashCode1 = 0, hashCode2 = 0;
                foreach (Attachment att in list1)
                {
                    hashCode1 ^= HashFunctions.AttachmentHash(att);
                }

                foreach (Attachment att in list2)
                {
                    hashCode2 ^= HashFunctions.AttachmentHash(att);
                }

                return hashCode1 == hashCode2;
            }

            // Determines if SMS Messages are equal based on teh BODY, TIMESTAMP, PARTIES, and SMSC
            public static bool SMSEquality(Model a, Model b)
            {
                if (!(a is SMS) || !(b is SMS))
                {
                    return false;
                }
                var smsA = (SMS)a;
                var smsB = (SMS)b;
                // Both bodies must be present or both absent, and their values equal. Timestamps
                // must be both absent, or both present and equal. Parties and SMSC are compared
                // only by hash code.
                if (smsA.Body.HasContent == smsB.Body.HasContent && smsA.Body.Value == smsB.Body.Value && // Bodies are equal (if any)
                    ((smsA.TimeStamp.HasContent && smsB.TimeStamp.HasContent && smsA.TimeStamp.Value.Equals(smsB.TimeStamp.Value))
                     || (!smsA.TimeStamp.HasContent && !smsB.TimeStamp.HasContent)) && //Timestamps are equal (if any)
                    smsA.Parties.GetHashCode() == smsB.Parties.GetHashCode() && //Parties are equal
                    smsA.SMSC.HasContent == smsB.SMSC.HasContent && smsA.SMSC.GetHashCode() == smsB.SMSC.GetHashCode()) //SMSC are equal (if any)
                {
                    return true;
                }
                return false;
            }

            // Determines if MMS Messages are equal based on teh BODY, TIMESTAMP, TO, FROM, STATUS and ATTACHMENTS
            public static bool MMSEquality(Model a, Model b)
            {
                if (!(a is MMS) || !(b is MMS))
                {
                    return false;
                }
                var mmsA = (MMS)a;
                var mmsB = (MMS)b;
                if (mmsA.Body.HasContent == mmsB.Body.HasContent && mmsA.Body.Value == mmsB.Body.Value && // Check Body
                    mmsA.To.GetHashCode() == mmsB.To.GetHashCode() && // Check To
                    mmsA.From.GetHashCode() == mmsB.From.GetHashCode() && // Check From
                    mmsA.TimeStamp.HasContent == mmsB.TimeStamp.HasContent && // Check If timestamp exists
                    mmsA.TimeStamp.GetHashCode() == mmsB.TimeStamp.GetHashCode() && // Check Timestamp 
                    mmsA.Status.GetHashCode() == mmsB.Status.GetHashCode() && // Check Status
                    MultiModelAttachmentFieldEquality(mmsA.Attachments, mmsB.Attachments)) // Check Attachments
                {
                    return true;
                }
                return false;
            }
        }

        // Provide the functions for determining the Hashcode of models
        public static class HashFunctions
        {
            // calculates a hashcode from a Contact using its Name Value
            public static int ContactNameHash(Model model)
            {
                if (!(model is Contact))
                {
                    return 0;
                }
                var contact = (Contact) model;
                // Hashes by name only. This agrees with ContactNameEquality, which always requires
                // equal names.
                return contact.Name.Value.GetHashCode();
            }

            // Calculate the Attachment Hashcode from its data, filename, contenttype, charset and MetaData
            public static int AttachmentHash(Model model)
            {
                int hashCode = 0;
                if (!(model is Attachment))
                {
                    // A non-attachment gives -1, and an attachment with no content gives 0.
                    return -1;
                }
                var att = (Attachment)model;
                if (!att.HasContent)
                {
                    return hashCode;
                }
                if (att.Data.HasContent)
                {
                    // Hashes the result of reading the data source, so each call reads the data
                    // again.
                    hashCode ^= att.Data.Source.read().GetHashCode();
                }
                if (att.Filename.HasContent)
                {
                    hashCode ^= att.Filename.GetHashCode();
                }
                if (att.ContentType.HasContent)
                {
                    hashCode ^= att.ContentType.GetHashCode();
                }
                if (att.Charset.HasContent)
                {
                    hashCode ^= att.Charset.GetHashCode();
                }
                if (att.MetaData.HasContent)
                {
                    hashCode ^= att.MetaData.GetHashCode();
                }
                return hashCode;
            }

            // Calculate the SMS Hashcode from its BODY, TIMESTAMP, PARTIES and SMSC .. providing a seed
            public static int SMSHash(Model model)
            {
                if (!(model is SMS))
                {
                    return 0;
                }
                var sms = (SMS) model;
                // Fields without content are skipped, so an SMS with no content hashes to the seed
                // alone. SMSEquality requires matching HasContent for these fields, so equal
                // messages hash alike.
                int hashCode = 1593937627;
                if (sms.Body.HasContent)
                {
                    hashCode ^= sms.Body.GetHashCode();
                }
                if (sms.TimeStamp.HasContent)
                {
                    hashCode ^= sms.TimeStamp.GetHashCode();
                }
                if (sms.Parties.HasContent)
                {
                    hashCode ^= sms.Parties.GetHashCode();
                }
                if (sms.SMSC.HasContent)
                {
                    hashCode ^= sms.SMSC.GetHashCode();
                }
                return hashCode;
            }

            // Calculate the MMS Hashcode from its BODY, TIMESTAMP, TO, FROM, SUBJECT and all ATTACHMENTS .. providing a different seed
            public static int MMSHash(Model model)
            {
                if (!(model is MMS))
                {
                    return 0;
                }
                var mms = (MMS)model;
                // Fields without content leave the hash unchanged. Attachments are XORed in, so
                // their order does not matter.
                int hashCode = 1456834570;
                if (mms.Body.HasContent)
                {
                    hashCode ^= mms.Body.GetHashCode();
                }
                if (mms.TimeStamp.HasContent)
                {
                    hashCode ^= mms.TimeStamp.GetHashCode();
                }
                if (mms.To.HasContent)
                {
                    hashCode ^= mms.To.GetHashCode();
                }
                if (mms.From.HasContent)
                {
                    hashCode ^= mms.From.GetHashCode();
                }
                if (mms.Subject.HasContent)
                {
                    hashCode ^= mms.Subject.GetHashCode();
                }
                if (mms.Attachments.HasContent)
                {
                    foreach (Attachment att in mms.Attachments)
                    {
                        hashCode ^= AttachmentHash(att);
                    }
                }
                return hashCode;
            }

            // Calculate the Instant Message Hashcode from its BODY, TIMESTAMP, TO, FROM, SUBJECT and all ATTACHMENTS .. providing a different seed
            public static int IMHash(InstantMessage model)
            {
                // The parameter is InstantMessage, not Model. Registering this as a Func<Model,
                // int> needs a wrapper that casts.
                if (model == null)
                {
                    return 0;
                }

                InstantMessage im = model;
                int hashCode = 1411834511;
                if (im.Body.HasContent)
                {
                    hashCode ^= im.Body.GetHashCode();
                }
                if (im.TimeStamp.HasContent)
                {
                    hashCode ^= im.TimeStamp.GetHashCode();
                }
                if (im.To.HasContent)
                {
                    hashCode ^= im.To.GetHashCode();
                }
                if (im.From.HasContent)
                {
                    hashCode ^= im.From.GetHashCode();
                }
                if (im.Subject.HasContent)
                {
                    hashCode ^= im.Subject.GetHashCode();
                }
                if (im.Attachments.HasContent)
                {
                    foreach (Attachment att in im.Attachments)
                    {
                        hashCode ^= AttachmentHash(att);
                    }
                }
                return hashCode;
            }
        }

        //Provides the functions for Merging two models into each other by updateing fields based on status or imroving fields
        public static class MergeIntoFunctions
        {
            // Update the duplicated SMS Models, preferring the intact and read state
            public static void MergeSMS(Model smsModel, Model smsOtherModel)
            {
                var sms = smsModel as SMS;
                var smsOther = smsOtherModel as SMS;
                if (sms == null || smsOther == null)
                {
                    return;
                }

                // The preferred copy is already intact, so nothing is taken from the other.
                if (sms.Deleted == DeletedState.Intact)
                {
                    return;
                }

                // The deleted preferred copy becomes intact and takes the intact copy's status.
                // This can only happen when a custom better-function chose the deleted copy.
                if (smsOther.Deleted == DeletedState.Intact)
                {
                    sms.Deleted = DeletedState.Intact;
                    sms.Status.Init(smsOther.Status);
                    return;
                }

                // Neither copy is intact, so a Read status is kept, or taken from the other copy.
                if (sms.Status.Value == MessageStatus.Read)
                {
                    return;
                }

                if (smsOther.Status.Value == MessageStatus.Read)
                {
                    sms.Status.Init(smsOther.Status);
                }
            }

            // Merge Two contacts together by merging their unique photos, entries, notes, addresses and organizations.
            public static void ContactMergeInto(Model model, Model update)
            {
                if (!(model is Contact) || !(update is Contact))
                {
                    return;
                }

                var contactModel = (Contact) model;
                var otherContact = (Contact) update;

                // Each collection is merged without duplicates. Photos are keyed by
                // PhotoNode.Value, entries by entry.Value.Value, notes by value, addresses by
                // FullAddress, and organizations by their own equality.
                var photos = new HashSet<Node>();
                foreach (ContactPhoto photo in contactModel.Photos)
                {
                    photos.Add(photo.PhotoNode.Value);
                }
                // Iterates over a copy, so additions to contactModel cannot disturb the
                // enumeration.
                foreach (ContactPhoto photo in otherContact.Photos.ToArray())
                {
                    if (!photos.Contains(photo.PhotoNode.Value))
                    {
                        contactModel.Photos.Add(photo);
                        photos.Add(photo.PhotoNode.Value);
                    }
                }

                var entries = new HashSet<string>();
                foreach (ContactEntry entry in contactModel.Entries)
                {
                    entries.Add(entry.Value.Value);
                }
                foreach (ContactEntry entry in otherContact.Entries.ToArray())
                {
                    if (!entries.Contains(entry.Value.Value))
                    {
                        contactModel.Entries.Add(entry);
                        entries.Add(entry.Value.Value);
                    }
                }

                var notes = new HashSet<string>();
                foreach (SourceValuePair<string> note in contactModel.Notes)
                {
                    notes.Add(note.Value);
                }
                foreach (SourceValuePair<string> note in otherContact.Notes.ToArray())
                {
                    if (!notes.Contains(note.Value))
                    {
                        contactModel.Notes.Add(note);
                        notes.Add(note.Value);
                    }
                }

                var addresses = new HashSet<string>();
                foreach (StreetAddress address in contactModel.Addresses)
                {
                    addresses.Add(address.FullAddress);
                }
                foreach (StreetAddress address in otherContact.Addresses.ToArray())
                {
                    if (!addresses.Contains(address.FullAddress))
                    {
                        contactModel.Addresses.Add(address);
                        addresses.Add(address.FullAddress);
                    }
                }

                // Organizations are deduplicated by their Equals and GetHashCode, not by a chosen
                // key.
                var organizations = new HashSet<Organization>();
                foreach (Organization organization in contactModel.Organizations)
                {
                    organizations.Add(organization);
                }
                foreach (Organization organization in otherContact.Organizations.ToArray())
                {
                    if (!organizations.Contains(organization))
                    {
                        contactModel.Organizations.Add(organization);
                        organizations.Add(organization);
                    }
                }
            }


        }

        #endregion
    }
}
