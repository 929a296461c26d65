/*
 * Declares the blocking counterpart of the task-based service, with the same single-text and batch
 * shapes for translation and language detection. TranslationManager wraps an implementation of it
 * and runs its calls inside tasks; Initialize reports success as a bool.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;

namespace Common.Translation
{
    public interface ITextTranslator
    {
        ILanguageManager LanguageManager { get; }

        TranslationResult Translate(CancellationToken cancellationToken, string text, CultureInfo sourceLanguage, CultureInfo targetLanguage);

	    MultiRequestResult<TranslationResult> Translate(CancellationToken cancellationToken, IProgress<double> progress, IEnumerable<ItemWithRequestId<string>> texts, CultureInfo sourceLanguage, CultureInfo targetLanguage);

        LanguageCheckResult CheckLanguage(CancellationToken cancellationToken, string text);

        MultiRequestResult<LanguageCheckResult> CheckLanguage(CancellationToken cancellationToken, IProgress<double> progress, IEnumerable<ItemWithRequestId<string>> texts);

        bool Initialize();
    }
}
