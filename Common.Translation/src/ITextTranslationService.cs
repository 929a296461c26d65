/*
 * Declares the task-based translation and language-detection contract, each in a single-text and a
 * batch form. Batch calls take texts tagged with caller-chosen request ids, report progress as a
 * double, and return results keyed by those same ids so outputs can be matched to inputs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;

namespace Common.Translation
{
    public interface ITextTranslationService
    {
        ILanguageManager LanguageManager { get; }

        Task<TranslationResult> TranslateAsync(CancellationToken cancellationToken, string text, CultureInfo sourceLanguage, CultureInfo targetLanguage);

        Task<MultiRequestResult<TranslationResult>> TranslateAsync(CancellationToken cancellationToken, IProgress<double> progress, IEnumerable<ItemWithRequestId<string>> texts, CultureInfo sourceLanguage, CultureInfo targetLanguage);

        Task<LanguageCheckResult> CheckLanguageAsync(CancellationToken cancellationToken, string text);

        Task<MultiRequestResult<LanguageCheckResult>> CheckLanguageAsync(CancellationToken cancellationToken, IProgress<double> progress, IEnumerable<ItemWithRequestId<string>> texts);
    }
}
