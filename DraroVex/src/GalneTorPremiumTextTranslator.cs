/*
 * Translates text through a local LEC translation server: it posts a SOAP envelope over HTTP to a
 * localhost port read from the registry, then parses the XML reply. The constructor resolves the
 * Translation URL once and builds a GalneTorPremiumLanguageManager whose delegates are this
 * class's static language queries, and each of those queries makes its own request to the server.
 * Initialize only makes sure the named Windows service is running and does not re-read the port.
 * The batch and single-text Translate calls funnel into the string-returning Translate, which
 * sends the request, retries once with markup characters blanked on an XML error, and maps the
 * reply to a translation and a result state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using Zalvetor.Logger;
using Common.Translation;
using DraroVex.Envelope;
using Microsoft.Win32;
using System.Net;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.ServiceProcess;
using System.Globalization;

namespace DraroVex
{
    public class GalneTorPremiumTextTranslator : ITextTranslator
    {
        /// <summary>
        /// Each wait on the response task times out after this many milliseconds so the
        /// cancellation token can be checked, so cancellation can take effect up to about a second
        /// late.
        /// </summary>
        private const int CancellationInterval = 1000;    //  one second

        /// <summary>
        /// Returned by GetVersion and attached to every TranslationLanguage built in
        /// GetInstalledLanguages.
        /// </summary>
        private const string TranslatorVersion = "1.0.0.0";

        #region LEC service and registry.

        private const String LECServiceName = "LEC TranslateDotNet Server";
        /// <summary>
        /// FindServicePort tries this path first and falls back to the Wow6432Node path, where
        /// 32-bit software's keys appear on 64-bit Windows.
        /// </summary>
        private const String LECServerRegistryKey = @"SOFTWARE\LogoMedia\TranslateDotNet Server";
        private const String LECServerRegistryKey64 = @"SOFTWARE\Wow6432Node\LogoMedia\TranslateDotNet Server";
        private const String ProxyPortRegistryValueName = "ProxyPort";

        #endregion

        #region LEC commands.

        /// <summary>
        /// Used both as the URL path segment and as the name of the child element that holds each
        /// sentence's translated text in the reply.
        /// </summary>
        private const String TranslationCommand = "Translation";
        private const String GetInstalledLanguagePairsCommand = "GetInstalledLanguagePairs";

        #endregion

        #region LEC errors

        /// <summary>
        /// These are matched by substring against English server messages in Translate, and only
        /// when the envelope's UILanguage is "en".
        /// </summary>
        private const String UnknownSourceLanguageMessage = "unknown source language for translation";
        private const String LanguagePairNotSupportedMessage = "requested language pair is not supported by this server";
        private const String NoTranslationRequiredMessage = "no translation required, as source language is same as translation language";

        #endregion

        #region instance members

        /// <summary>
        /// Matches text whose first non-whitespace characters are "&lt;html" in any case, so "
        /// &lt;HTML&gt;&lt;body&gt;" matches but "text &lt;html&gt;" does not. A match switches the
        /// envelope to HTML mode.
        /// </summary>
        private readonly Regex _htmlRegex = new Regex(@"^\s*<html.*", RegexOptions.IgnoreCase);
        private readonly ILanguageManager _languageManager;
        private readonly ILogger _logger;
        /// <summary>
        /// Resolved once in the constructor. It is null when no port is registered, and a port
        /// changed later is not picked up.
        /// </summary>
        private readonly String _translationCommandUrl;

        #endregion

        public GalneTorPremiumTextTranslator(ILogger logger)
        {
            _logger = logger;
            // The manager's delegates point at static methods, so language queries reach the
            // server on every call and share no state with this instance.
            _languageManager = new GalneTorPremiumLanguageManager(GetLicensedLanguages, GetSupportedLanguages, GetInstalledLanguages, GetVersion);
            _translationCommandUrl = GetCommandUrl(TranslationCommand);
        }

        public ILanguageManager LanguageManager
        {
            get
            {
                return _languageManager;
            }
        }

        public TranslationResult Translate(CancellationToken cancellationToken, String text, CultureInfo sourceLanguage, CultureInfo targetLanguage)
        {
            CultureInfo detectedLanguage;
            TranslationResultState resultState;
            var tanslation = Translate(text, sourceLanguage, targetLanguage, cancellationToken, out detectedLanguage, out resultState);
            List<TranslationResultItem> results = new List<TranslationResultItem>();
            // A cancelled request yields null even if a translation arrived, and the batch
            // overload uses that to drop the item. Otherwise the single result item may hold a
            // null translation, with the state explaining why.
            if (!cancellationToken.IsCancellationRequested)
            {
                results.Add(new TranslationResultItem(tanslation, -1));
                return new TranslationResult(results, detectedLanguage, resultState);
            }
            return null;
        }

        public MultiRequestResult<TranslationResult> Translate(CancellationToken cancellationToken, IProgress<double> progress, IEnumerable<ItemWithRequestId<string>> texts, CultureInfo sourceLanguage, CultureInfo targetLanguage)
        {
            // Materialized so the total count is known for progress reporting.
            ItemWithRequestId<string>[] textItems = texts.ToArray();
            List<ItemWithRequestId<TranslationResult>> results = new List<ItemWithRequestId<TranslationResult>>();
            int itemNumber = 1;
            foreach (var item in textItems)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    break;
                }
                TranslationResult translationResult = null;
                // A failure on one item is logged and recorded as an Error result with no items,
                // so the rest of the batch still runs.
                try
                {
                    translationResult = Translate(cancellationToken, item.Item, sourceLanguage, targetLanguage);
                }
                catch (Exception ex)
                {
                    translationResult = new TranslationResult(new List<TranslationResultItem>(), null, TranslationResultState.Error);
                    _logger.WriteError("Translation exception: {0}, {1}, {2}, {3}", item.RequestId, item.Item, sourceLanguage, targetLanguage);
                    _logger.WriteError(ex);
                }
                // Null means the item was cancelled. It is left out, so the result can hold fewer
                // entries than the input.
                if (translationResult != null)
                {
                    results.Add(new ItemWithRequestId<TranslationResult>(item.RequestId, translationResult));
                }
                // Dividing by Length + 1 keeps progress below 1; with three items it reports 0.25,
                // 0.5 and 0.75.
                progress.Report((double)itemNumber / (double)(textItems.Length + 1));
                itemNumber++;
            }
            return new MultiRequestResult<TranslationResult>(results);
        }

        /// <summary>
        /// Language checking is not offered; both overloads throw NotSupportedException.
        /// </summary>
        public LanguageCheckResult CheckLanguage(CancellationToken cancellationToken, String text)
        {
            throw new NotSupportedException();
        }

        public MultiRequestResult<LanguageCheckResult> CheckLanguage(CancellationToken cancellationToken, IProgress<double> progress, IEnumerable<ItemWithRequestId<string>> texts)
        {
            throw new NotSupportedException();
        }

        public bool Initialize()
        {
            // Returns true only when the LEC service ends up Running.
            return ActivateLecService();
        }

        private static bool ActivateLecService()
        {
            var started = false;
            // Looks the service up by exact ServiceName among all installed services. If it is
            // absent, that is logged and reported as false rather than thrown.
            var services = ServiceController.GetServices();
            var lecService = services.FirstOrDefault(s => s.ServiceName == LECServiceName);
            if (lecService != null)
            {
                try
                {
                    // An already running service is left alone. Otherwise it is started and given
                    // up to ten seconds to reach Running.
                    if (lecService.Status != ServiceControllerStatus.Running)
                    {
                        lecService.Start();
                        lecService.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(10));
                    }
                }
                catch (InvalidOperationException ex)
                {
                    // InvalidOperationException, which Start raises when the service cannot be
                    // started, is rethrown with context. A timeout is swallowed and judged by the
                    // status check below.
                    throw new InvalidOperationException("Could not start LEC service", ex);
                }
                catch (System.ServiceProcess.TimeoutException)
                {
                }
                // Status is read again because a timed-out WaitForStatus leaves the service
                // still starting.
                if(lecService.Status == ServiceControllerStatus.Running) 
                {
                    started = true;
                }
            }
            else
            {
                LoggerService.GetLogger("LEC").WriteInfo("LEC Service was not found");
            }
            return started;
        }

        public String Translate(String text, CultureInfo sourceLng, CultureInfo targetLng, CancellationToken cancellationToken, out CultureInfo detectedLanguage, out TranslationResultState state)
        {
            // Error is the default, so every null return below reports Error unless a more
            // specific state is set.
            state = TranslationResultState.Error;
            detectedLanguage = null;
            // Blank input returns early without contacting the server.
            if (String.IsNullOrWhiteSpace(text))
            {
                state = TranslationResultState.NoTranslationRequired;
                return null;
            }
            // The caller's source language stands as the detected one unless auto-detection runs
            // and the server names a language.
            detectedLanguage = sourceLng;
            String url = _translationCommandUrl;
            XmlDocument resultDoc = null;
            SoapEnvelope envelope = GetSoapEnvelope(text, sourceLng, targetLng);
            try
            {
                HttpWebRequest webRequest = CreateWebRequest(url);
                InsertSoapEnvelopeIntoWebRequest(webRequest, envelope);
                // Cancellation is checked after the body is written but before the response is
                // awaited, so a cancelled call never waits for a reply.
                if (cancellationToken.IsCancellationRequested)
                {
                    return null;
                }
                resultDoc = GetResponseDocument(webRequest, cancellationToken);
            }
            catch (XmlException)
            {
                // An XmlException, unwrapped by GetResponseDocument, means the reply could not be
                // parsed, so the request is rebuilt once with <, >, both quote marks and & turned
                // into spaces. A second XmlException is not caught and reaches the caller.
                text = text.Replace('<', ' ');
                text = text.Replace('>', ' ');
                text = text.Replace('\'', ' ');
                text = text.Replace('\"', ' ');
                text = text.Replace('&', ' ');
                envelope = GetSoapEnvelope(text, sourceLng, targetLng);
                HttpWebRequest retryRequest = CreateWebRequest(url);
                InsertSoapEnvelopeIntoWebRequest(retryRequest, envelope);
                if (cancellationToken.IsCancellationRequested)
                {
                    return null;
                }
                resultDoc = GetResponseDocument(retryRequest, cancellationToken);
            }
            if (resultDoc == null)
            {
                return null;
            }
            // Replies are only interpreted when the envelope's TransVersion option is 1; otherwise
            // null is returned with the Error state.
            if (envelope.OptionsDef.TransVersion != 1)
            {
                return null;
            }
            StringBuilder builder = new StringBuilder();
            // In HTML mode the whole translation is the text of the first "return" element, and
            // sentence parsing and source-language detection are skipped.
            if (envelope.OptionsDef.HTML == 1)
            {
                XmlNode returnNode = resultDoc.GetElementsByTagName("return").Cast<XmlNode>().FirstOrDefault();
                if (returnNode != null)
                {
                    builder.Append(returnNode.InnerText);
                }
            }
            else
            {
                // Auto-detection was requested only when the caller passed the invariant culture,
                // compared by reference.
                if (sourceLng == CultureInfo.InvariantCulture)
                {
                    //  check for detected source language
                    XmlNode detectedSourceLanguageNode = resultDoc.GetElementsByTagName("SourceLanguage").Cast<XmlNode>().FirstOrDefault();
                    if (detectedSourceLanguageNode != null)
                    {
                        try
                        {
                            // A code that names no known culture falls back to the invariant
                            // culture instead of failing the translation.
                            detectedLanguage = CultureInfo.GetCultureInfo(detectedSourceLanguageNode.InnerText);
                        }
                        catch (CultureNotFoundException)
                        {
                            detectedLanguage = CultureInfo.InvariantCulture;
                        }
                    }
                }
                // The Translation child of each Sentence is joined with newlines and empty ones
                // are skipped, so "Hallo", "" and "Welt" give "Hallo\nWelt".
                XmlNodeList nodes = resultDoc.GetElementsByTagName("Sentence");
                foreach (XmlElement item in nodes.Cast<XmlNode>())
                {
                    XmlElement element = item[TranslationCommand];
                    if (element != null)
                    {
                        String trans = element.InnerText;
                        if (!String.IsNullOrEmpty(trans))
                        {
                            if (builder.Length > 0)
                            {
                                builder.Append("\n" + trans);
                            }
                            else
                            {
                                builder.Append(trans);
                            }
                        }
                    }
                }
            }
            // Any text at all counts as success. When nothing was built, the reply is searched for
            // a server message explaining why.
            if (builder.Length > 0)
            {
                state = TranslationResultState.Success;
                return builder.ToString();
            }
            if (envelope.UILanguage == "en")
            {
                XmlNodeList nodeList = resultDoc.GetElementsByTagName("W");
                if (nodeList.Count > 0)
                {
                    String response = nodeList[0].InnerText;
                    if (response.Contains(UnknownSourceLanguageMessage))
                    {
                        state = TranslationResultState.SourceLanguageNotSpecified;
                    }
                    else if (response.Contains(LanguagePairNotSupportedMessage))
                    {
                        state = TranslationResultState.LanguagePairNotSupported;
                    }
                }
                else
                {
                    XmlNodeList infoList = resultDoc.GetElementsByTagName("I");
                    if (infoList.Count > 0)
                    {
                        String info = infoList[0].InnerText;
                        if (info.Contains(NoTranslationRequiredMessage))
                        {
                            state = TranslationResultState.NoTranslationRequired;
                        }
                    }
                }
            }
            return null;
        }

        //  create the SOAP envelope and assign languages
        private SoapEnvelope GetSoapEnvelope(string text, CultureInfo sourceLng, CultureInfo targetLng)
        {
            SoapEnvelope result = new SoapEnvelope(text);
            // An empty source code together with DetectSourceLanguage = 1 asks the server to
            // detect the language. Only the two-letter language part of each culture is sent, so
            // "de-AT" goes as "de".
            result.SourceLanguage = sourceLng == CultureInfo.InvariantCulture ? string.Empty : sourceLng.TwoLetterISOLanguageName;
            result.TargetLanguage = targetLng == null ? "en" : targetLng.TwoLetterISOLanguageName; // Targeting to another locale represented by language code is not supported
            // For Chinese the script choice travels as a separate option: 1 only when the target
            // culture's LCID is 4, else 0. A null target becomes "en" and never reaches this
            // branch.
            if (result.TargetLanguage == "zh")
            {
                result.OptionsDef.UseSimplifiedChineseLanguage = targetLng.LCID == 4 ? 1 : 0;
            }
            result.OptionsDef.DetectSourceLanguage = sourceLng == CultureInfo.InvariantCulture ? 1 : 0;
            if (_htmlRegex.IsMatch(text))
            {
                result.OptionsDef.HTML = 1;
            }
            return result;
        }

        private static HttpWebRequest CreateWebRequest(String url)
        {
            // Every request is a POST declaring UTF-8 XML, including the language-pair query that
            // writes no body.
            HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(url);
            webRequest.ContentType = @"text/xml;charset=""utf-8""";
            webRequest.Accept = "text/xml";
            webRequest.Method = "POST";
            return webRequest;
        }

        private static XmlDocument GetResponseDocument(HttpWebRequest httpWebRequest, CancellationToken cancellationToken)
        {
            try
            {
                // GetResponse runs on a pool task and the continuation reads and parses the reply,
                // so parse errors surface through the same Wait as network errors.
                var getResponseTask = Task.Factory.StartNew(httpWebRequest.GetResponse);
                var getResponseWithCancellationSupportTask = getResponseTask.ContinueWith(ProcessTranslationResponse);
                // Polls once per CancellationInterval. On cancellation, Abort makes the pending
                // GetResponse fail, which ends the wait with an exception; Abort is repeated each
                // second until the task completes.
                while (!getResponseWithCancellationSupportTask.Wait(CancellationInterval))
                {
                    if (cancellationToken.IsCancellationRequested)
                    {
                        httpWebRequest.Abort();
                    }
                }
                return getResponseWithCancellationSupportTask.Result;
            }
            catch (Exception ex)
            {
                // Any failure after cancellation, including the one Abort caused, is reported as
                // null rather than thrown.
                if (cancellationToken.IsCancellationRequested)
                {
                    return null;
                }
                // Flatten is needed because a network failure arrives doubly wrapped: Result
                // rethrows the antecedent's AggregateException inside the continuation. An
                // XmlException from LoadXml is rethrown bare so Translate's catch can retry, and
                // anything else propagates as the AggregateException.
                var aggregate = ex as AggregateException;
                if (aggregate != null && aggregate.Flatten().InnerException is XmlException)
                {
                    throw aggregate.Flatten().InnerException;
                }
                throw;
            }
        }

        private static XmlDocument ProcessTranslationResponse(Task<WebResponse> translationResponse)
        {
            // Reading Result rethrows the antecedent's failure as an AggregateException, which
            // faults this continuation.
            var response = translationResponse.Result;
            if (response == null)
            {
                return null;
            }
            using (Stream responseStream = response.GetResponseStream())
            {
                if (responseStream == null)
                {
                    return null;
                }
                String translation;
                using (StreamReader sr = new StreamReader(responseStream))
                {
                    translation = sr.ReadToEnd();
                }
                // An empty body gives null, which Translate reports as Error. A body that is not
                // XML makes LoadXml throw XmlException.
                if (translation != "")
                {
                    XmlDocument doc = new XmlDocument();
                    // With no resolver, external DTDs or entities referenced by the reply are not
                    // fetched.
                    doc.XmlResolver = null;
                    doc.LoadXml(translation);
                    return doc;
                }
                return null;
            }
        }

        private static void InsertSoapEnvelopeIntoWebRequest(HttpWebRequest webRequest, SoapEnvelope envelope)
        {
            using (Stream stm = webRequest.GetRequestStream())
            {
                using (StreamWriter stmw = new StreamWriter(stm))
                {
                    // The StreamWriter's default UTF-8 encoding matches the charset declared in
                    // CreateWebRequest. Disposing the writer closes the request stream before
                    // GetResponse is called.
                    stmw.Write(envelope.TransformText());
                }
            }
        }

        private static string GetCommandUrl(String command)
        {
            int port = FindServicePort() ?? int.MinValue;
            if (port == int.MinValue)
            {
                return null;
            }
            return String.Format(@"http://localhost:{0}/{1}", port, command);
        }

        private static int? FindServicePort()
        {
            RegistryKey serverKey = Registry.LocalMachine.OpenSubKey(LECServerRegistryKey);
            if (serverKey == null)
            {
                serverKey = Registry.LocalMachine.OpenSubKey(LECServerRegistryKey64);
                if (serverKey == null)
                {
                    return null;
                }
            }
            // The value is cast straight to int, so it must be stored as a DWORD; any other
            // registry type throws InvalidCastException.
            var proxyPortAsObject = serverKey.GetValue(ProxyPortRegistryValueName);
            if (proxyPortAsObject != null)
            {
                return (int)proxyPortAsObject;
            }
            return null;
        }

        private static IEnumerable<LicensedLanguage> GetLicensedLanguages()
        {
            throw new NotSupportedException();
        }


        private static IEnumerable<TranslationLanguage> GetSupportedLanguages()
        {
            // Supported and installed languages are the same list, and each is built by a fresh
            // server query.
            return GetInstalledLanguages();
        }

        private static IEnumerable<TranslationLanguage> GetInstalledLanguages()
        {
            var lngPairs = GetInstalledLanguagePairs();
            // Codes from both sides of every pair are merged into one set, and "zh" expands to
            // zh-Hans and zh-Hant; for example, pairs en to de and en to zh give en, de, zh-Hans
            // and zh-Hant. A code unknown to CultureInfo throws CultureNotFoundException.
            var fromSet = new HashSet<string>(lngPairs.Select(o => o.Key));
            var toSet = new HashSet<string>(lngPairs.Select(o => o.Value));
            fromSet.UnionWith(toSet);
            List<TranslationLanguage> result = new List<TranslationLanguage>();
            foreach (var item in fromSet)
            {
                if (item == "zh")
                {
                    result.Add(new TranslationLanguage(CultureInfo.GetCultureInfo("zh-Hans"), TranslatorVersion));
                    result.Add(new TranslationLanguage(CultureInfo.GetCultureInfo("zh-Hant"), TranslatorVersion));
                }
                else
                {
                    result.Add(new TranslationLanguage(CultureInfo.GetCultureInfo(item), TranslatorVersion));
                }
            }
            return result;
        }

        private static string GetVersion()
        {
            return TranslatorVersion;
        }

        private static IEnumerable<KeyValuePair<string, string>> GetInstalledLanguagePairs()
        {
            var url = GetCommandUrl(GetInstalledLanguagePairsCommand);
            HttpWebRequest webRequest = CreateWebRequest(url);
            // No cancellation applies here, so this waits until the server replies or the request
            // fails.
            XmlDocument resultDoc = GetResponseDocument(webRequest, CancellationToken.None);
            if (resultDoc != null)
            {
                XmlNodeList nodes = resultDoc.GetElementsByTagName("LanguagePair");
                List<KeyValuePair<string, string>> result = new List<KeyValuePair<string, string>>();
                foreach (XmlNode item in nodes.Cast<XmlNode>())
                {
                    // Only LanguagePair elements with at least two attributes count. The first
                    // attribute is taken as the source and the second as the target, by position
                    // rather than by name.
                    if (item.Attributes != null && item.Attributes.Count > 1)
                    {
                        result.Add(new KeyValuePair<string, string>(item.Attributes[0].InnerText, item.Attributes[1].InnerText));
                    }
                }
                return result;
            }
            return null;
        }
    }
}
