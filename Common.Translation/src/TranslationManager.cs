/*
 * Adapts a blocking ITextTranslator to the task-based ITextTranslationService. Each method checks
 * its arguments before any task exists, so null arguments throw at call time rather than inside a
 * task. Blank single texts are answered at once with an already-completed task and never reach the
 * translator. Every other call returns a task built with new Task that has not been started, so
 * the caller must call Start or RunSynchronously on it, or awaiting it never completes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;

namespace Common.Translation
{
    public class TranslationManager : ITextTranslationService
    {
        /// <summary>
        /// Receives every non-blank request; LanguageManager also delegates to it.
        /// </summary>
        private readonly ITextTranslator _textTranslator;

        public TranslationManager(ITextTranslator textTranslator)
        {
            if (textTranslator == null)
            {
                throw new ArgumentNullException("textTranslator");
            }

            _textTranslator = textTranslator;
        }

        public ILanguageManager LanguageManager
        {
            get { return _textTranslator.LanguageManager; }
        }

        public Task<TranslationResult> TranslateAsync(CancellationToken cancellationToken, string text, CultureInfo sourceLanguage, CultureInfo targetLanguage)
        {
            if (text == null)
            {
                throw new ArgumentNullException("text");
            }

            if (sourceLanguage == null)
            {
                throw new ArgumentNullException("sourceLanguage");
            }

            if (targetLanguage == null)
            {
                throw new ArgumentNullException("targetLanguage");
            }

            // Whitespace such as "   " yields one item holding the text unchanged with score 100,
            // no detected language and state NoTranslationRequired.
            if (string.IsNullOrWhiteSpace(text))
            {
                // TaskCompletionSource gives a task that is already complete, so this path needs
                // no Start call.
                var tcs = new TaskCompletionSource<TranslationResult>();
                tcs.SetResult(new TranslationResult(new[] { new TranslationResultItem(text, 100) }, null, TranslationResultState.NoTranslationRequired));
                return tcs.Task;
            }

            // Passing the token to the Task constructor makes the task cancel without running if
            // the token is cancelled before it starts. The same token also goes to the translator.
            return new Task<TranslationResult>(() => _textTranslator.Translate(cancellationToken, text, sourceLanguage, targetLanguage), cancellationToken);
        }

        /// <summary>
        /// Only the sequence is checked. Blank or null texts inside it are not screened here and go
        /// straight to the translator.
        /// </summary>
        public Task<MultiRequestResult<TranslationResult>> TranslateAsync(CancellationToken cancellationToken, IProgress<double> progress, IEnumerable<ItemWithRequestId<string>> texts, CultureInfo sourceLanguage, CultureInfo targetLanguage)
        {
            if (progress == null)
            {
                throw new ArgumentNullException("progress");
            }

            if (texts == null)
            {
                throw new ArgumentNullException("texts");
            }

            if (sourceLanguage == null)
            {
                throw new ArgumentNullException("sourceLanguage");
            }

            if (targetLanguage == null)
            {
                throw new ArgumentNullException("targetLanguage");
            }

            // The texts sequence is passed on unenumerated, so a lazy sequence is evaluated only
            // when the task runs.
            return new Task<MultiRequestResult<TranslationResult>>(() => _textTranslator.Translate(cancellationToken, progress, texts, sourceLanguage, targetLanguage), cancellationToken);
        }

        public Task<LanguageCheckResult> CheckLanguageAsync(CancellationToken cancellationToken, string text)
        {
            if (text == null)
            {
                throw new ArgumentNullException("text");
            }

            // Blank text yields a single InvariantCulture candidate with score 0 instead of
            // calling the translator.
            if (string.IsNullOrWhiteSpace(text))
            {
                var tcs = new TaskCompletionSource<LanguageCheckResult>();
                tcs.SetResult(new LanguageCheckResult(new[] { new LanguageCheckResultItem(CultureInfo.InvariantCulture, 0) }));
                return tcs.Task;
            }

            return new Task<LanguageCheckResult>(() => _textTranslator.CheckLanguage(cancellationToken, text), cancellationToken);
        }

        public Task<MultiRequestResult<LanguageCheckResult>> CheckLanguageAsync(CancellationToken cancellationToken, IProgress<double> progress, IEnumerable<ItemWithRequestId<string>> texts)
        {
            if (progress == null)
            {
                throw new ArgumentNullException("progress");
            }

            if (texts == null)
            {
                throw new ArgumentNullException("texts");
            }

            // As with batch translation, individual texts are not checked, and the task must be
            // started by the caller.
            return new Task<MultiRequestResult<LanguageCheckResult>>(() => _textTranslator.CheckLanguage(cancellationToken, progress, texts), cancellationToken);
        }
    }
}
