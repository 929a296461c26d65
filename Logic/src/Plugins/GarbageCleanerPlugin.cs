/*
 * Filters likely garbage out of the data store's temporary models and merges what survives. Run
 * first passes every non-null intact model of both stores to four test objects. It then scores
 * each deleted temporary model with a weighted sum of five tests and keeps those at or above the
 * threshold, with one model per carve source for carved ones. Deleted temporary chats also lose
 * low-scoring messages and are removed when none remain. The tests are recreated on each Run, so
 * scanning always precedes scoring.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Data.Models;
using Data.Store;
using Plugins.Data;
using Utils.Collections;
using Utils.Types;

namespace Logic.Plugins
{
    public class GarbageCleanerPlugin : PluginBase
    {

        #region Public Interface
        /// <summary>
        /// Entry point for callers without a plugin host: it initializes a fresh instance with
        /// newly constructed parameters and environment, then runs it.
        /// </summary>
        public static void Run(DataStore ds)
        {
            var plugin = new GarbageCleanerPlugin();
            plugin.Init(ds, new Data.Core.Parameters(), new Data.Core.Environment());
            plugin.Run();
        }

        public override void Run()
        {

            // With no temporary models there is nothing to score, so the store is left untouched.
            if (DataStore.TempModels.IsEmpty)
                return;

            _timeStampTest = new TimeStampTest();
            _contactPartyTest = new ContactPartyTest();
            _wordDictTest = new WordDictTest();
            _slidingWindowTest = new SlidingWindowDictTest();
            _subModelTest = new SubModelTest();

            foreach (var collection in DataStore.Models.ModelCollections)
            {
                ScanModels(collection as IEnumerable<Model>);
            }

            foreach (var collection in DataStore.TempModels.ModelCollections)
            {
                ScanModels(collection as IEnumerable<Model>);
            }

            var tempChats = DataStore.TempModels[typeof(Chat)] as IEnumerable<Chat>;
            if (tempChats != null)
            {
                var emptyChats = new List<Chat>();
                foreach (var chat in tempChats)
                {
                    if (chat.Deleted == Data.Files.DeletedState.Deleted)
                    {
                        // Messages go through the same scoring as other models, and Cast requires
                        // every kept message to be an InstantMessage.
                        var cleanedMessages = CleanCollection(chat.Messages).Cast<InstantMessage>();
                        chat.Messages.Clear();
                        chat.Messages.AddRange(cleanedMessages);
                        if (chat.Messages.Count == 0)
                            emptyChats.Add(chat);
                    }
                }

                // If the collection is not an ObservableList<Chat>, the removal goes to a new
                // empty list and no chat is removed.
                var chatsToModify = DataStore.TempModels[typeof(Chat)] as ObservableList<Chat> ?? new ObservableList<Chat>();
                chatsToModify.RemoveRange(emptyChats);
            }

            // Kept models are gathered before any collection is cleared, since CleanCollection
            // reads from those collections.
            var cleaned = new List<Model>();

            foreach (var modelCollection in DataStore.TempModels.ModelCollections)
            {
                cleaned.AddRange(CleanCollection(modelCollection as IEnumerable<Model>));
            }

            foreach (var modelCollection in DataStore.TempModels)
            {
                modelCollection.Clear();
            }


            // The kept models are put back into the emptied temporary store before MergeTempModels
            // is called.
            DataStore.TempModels.AddRange(cleaned);
            DataStore.MergeTempModels();
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Null models and any model that is not Intact are skipped, and the sub-model test is
        /// never fed here.
        /// </summary>
        private void ScanModels(IEnumerable<Model> models)
        {
            foreach (var model in models)
            {
                if (model == null || model.Deleted != Data.Files.DeletedState.Intact)
                    continue;

                _wordDictTest.AddModel(model);
                _contactPartyTest.AddModel(model);
                _timeStampTest.AddModel(model);
                _slidingWindowTest.AddModel(model);
            }
        }
        /// <summary>
        /// Returns the models to keep from one collection. Models that are not both deleted and
        /// temporary pass through unscored.
        /// </summary>
        private IEnumerable<Model> CleanCollection(IEnumerable<Model> models)
        {
            var maxScorePerFile = new Dictionary<CarveSource, TestedModel>();
            var cleaned = new List<Model>();
            if (models == null)
                return cleaned;

            var resultsArr = models as Model[] ?? models.ToArray();
            foreach (var model in resultsArr)
            {
                if (model == null)
                    continue;

                if (model.Deleted != Data.Files.DeletedState.Deleted || !model.IsTemp)
                {
                    cleaned.Add(model);
                    continue;
                }

                // This is reset first so that a dropped model is left with None, while every kept
                // one is set to Possible further down.
                model.DecodingConfidence = Data.Files.DecodingConfidence.None;

                // Example: word 0, sliding window 1, timestamp 1, contact 0 and sub-model 0 give
                // 0+1+5+0+0 = 6, which meets the threshold of 5. The sliding-window result is
                // added unweighted.
                int score = WORD_DICT_TEST_COEF * _wordDictTest.TestModel(model) +
                            _slidingWindowTest.TestModel(model) +
                            TIMESTAMP_TEST_COEF * _timeStampTest.TestModel(model) +
                            CONTACT_PARTY_TEST_COEF * _contactPartyTest.TestModel(model) +
                            SUB_MODEL_TEST_COEF * _subModelTest.TestModel(model);

                if (score < GARBAGE_THRESHOLD)
                    continue;

                if (model.IsCarved)
                {
                    // Only the highest score per carve source survives, and on a tie the strict
                    // comparison keeps the model seen first.
                    if (!maxScorePerFile.ContainsKey(model.CarveSource) || maxScorePerFile[model.CarveSource].Score < score)
                    {
                        maxScorePerFile[model.CarveSource] = new TestedModel { Model = model, Score = score };
                    }
                }
                else
                {
                    cleaned.Add(model);
                }
            }

            foreach (TestedModel maxScoreModel in maxScorePerFile.Values)
            {
                cleaned.Add(maxScoreModel.Model);
            }

            // This also marks the pass-through models, not only the scored ones.
            foreach (var model in cleaned)
            {
                model.DecodingConfidence = Data.Files.DecodingConfidence.Possible;
            }

            // When the project state reports garbage, the whole input is returned instead, though
            // confidence values were already changed above.
            if (DataStore.ProjectState.ContainsGarbage)
                return resultsArr;
            else
                return cleaned;
        }
        #endregion

        #region Inner Classes
        private class TestedModel
        {
            public Model Model;
            public int Score;
        }
        #endregion

        #region Fields
        private TimeStampTest _timeStampTest;
        private ContactPartyTest _contactPartyTest;
        private WordDictTest _wordDictTest;
        private SlidingWindowDictTest _slidingWindowTest;
        private SubModelTest _subModelTest;

        private const int WORD_DICT_TEST_COEF = 5;
        private const int CONTACT_PARTY_TEST_COEF = 10;
        private const int TIMESTAMP_TEST_COEF = 5;
        private const int SLIDING_WINDOW_TEST_COEF = 1; // Sliding window test result cannot be trusted at its own, thus the low coef
        private const int SUB_MODEL_TEST_COEF = 5;

        private const int GARBAGE_THRESHOLD = 5;
        #endregion
    }
}
