/*
 * Exposes WPF commands and helpers that translate ITranslatable items, switch them between
 * original and translated text, delete translations and install a translation package. Translate
 * picks a target language and checks its license. It then flattens each item's fields into
 * TranslationRequest objects and runs them through a modal progress window, whose view model holds
 * the results once the dialog closes. Those results drive an optional keep-or-discard prompt after
 * a cancel and one combined error message. SetTranslationState sets the show-original flag on an
 * item and its fields and raises change notifications.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using Common.Resources;
using Zalvetor.Common.Services.Infrastructure;
using WPFComponents.Utils.MVVM;
using Zalvetor.Logger;
using ICSharpCode.SharpZipLib.Zip;
using Services.Application;
using Services.Translation;
using Services.UILocalization;
using WPFComponents.ConfigurationSettings.ViewModels;
using WPFComponents.Workspace;

namespace WPFComponents.Translation
{
    static class TranslationCommands
    {
        /// <summary>
        /// Base name, without extension, of the executable that InstallPackage starts from the
        /// folder the zip is extracted into.
        /// </summary>
        public const string TranslationPackageFileName = "TranslationSetup";

        /// <summary>
        /// Only TranslateCommand gets a CanExecute check, so the show-original and show-translated
        /// commands are always enabled.
        /// </summary>
        static TranslationCommands()
        {
            TranslateCommand = new ActionCommand<object>(ExecuteTranslateCommand, CanExecuteTranslateCommand);
            ShowOriginalCommand = new ActionCommand<ITranslatable>(ExecuteShowOriginalCommand);
            ShowTranslatedCommand = new ActionCommand<ITranslatable>(ExecuteShowTranslatedCommand);
        }

        /// <summary>
        /// Disabled for null or non-ITranslatable parameters, when TranslationService cannot
        /// translate, or when the WorkspaceManager flag checked here is true.
        /// </summary>
        private static bool CanExecuteTranslateCommand(object arg)
        {
            ITranslatable itemToTranslate = arg as ITranslatable;
            if (itemToTranslate == null)
                return false;

            return TranslationService.CanTranslate && !WorkspaceManager.IsUFEDReader;
        }

        public static ICommand TranslateCommand { get; private set; }

        public static ICommand ShowOriginalCommand { get; private set; }

        public static ICommand ShowTranslatedCommand { get; private set; }

        /// <summary>
        /// Both show commands wrap the single item in an array and pass the inverse flag: false
        /// shows the translation, true shows the original.
        /// </summary>
        private static void ExecuteShowTranslatedCommand(ITranslatable item)
        {
            SetTranslationState(new[] { item }, false);
        }

        private static void ExecuteShowOriginalCommand(ITranslatable item)
        {
            SetTranslationState(new[] { item }, true);
        }

        private static void ExecuteTranslateCommand(object item)
        {
            ITranslatable itemToTranslate = item as ITranslatable;
            if (itemToTranslate == null)
                return;

            Translate(new[] { itemToTranslate });
        }

        public static void Translate(IEnumerable<ITranslatable> enumerableItems)
        {
            // Materialised once because the items are counted, iterated and may later be passed to
            // DeleteTranslation.
            ITranslatable[] itemsToTranslate = enumerableItems.ToArray();
            int itemCount = itemsToTranslate.Length;
            CultureInfo targetLanguage = ConfigurationHelper.ViewsConfiguration.TranslationLanguage;
            // An InvariantCulture setting falls back to the current UI culture as the target
            // language.
            if (targetLanguage == CultureInfo.InvariantCulture)
            {
                targetLanguage = UILocalizationService.CurrentCultureInfo;
            }
            // A license check that throws gets a different message than a negative answer, and
            // both stop before any request is built.
            try
            {
                if (!TranslationService.IsLicensedLanguage(targetLanguage, false))
                {
                    string messageText = ResourceService.GetString("TranslationNoTargetLicenseError_DF0",
                        UILocalizationService.GetLanguageNameInCurrentCulture(targetLanguage));
                    MessageBox.Show(messageText,
                        ResourceService.GetString("TranslationProgressWindowTitle_D", itemCount), MessageBoxButton.OK,
                        MessageBoxImage.Error);
                    return;
                }
            }
            catch (Exception)
            {
                MessageBox.Show(ResourceService.GetString("TranslationGetLicensedLanguagesError_MSG"),
                    ServiceManager.Get<ApplicationService>().Product, MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            // Each field key yields one request per string pair in its value, with the item Id as
            // owner, the field Id, and invariant as source language; e.g. one item with fields
            // holding three and one strings gives four requests.
            List<TranslationRequest> requestsForService = new List<TranslationRequest>();
            HashSet<ITranslatable> itemsToReApply = new HashSet<ITranslatable>();
            foreach (var item in itemsToTranslate)
            {
                var fieldsToTranslate = item.GetFieldsToTranslate();
                foreach (var fieldsForItem in fieldsToTranslate)
                {
                    foreach (KeyValuePair<string, string> valueTuple in fieldsForItem.Value)
                    {
                        itemsToReApply.Add(fieldsForItem.Key);
                        requestsForService.Add(
                            new TranslationRequest(item.Id, fieldsForItem.Key.Id, valueTuple.Key, valueTuple.Value,
                                CultureInfo.InvariantCulture, targetLanguage));
                    }
                }
            }
            if (requestsForService.Count > 0)
            {
                TranslationProgressViewModel vm = new TranslationProgressViewModel()
                {
                    ItemCount = itemCount,
                };
                TranslationProgressWindow window = new TranslationProgressWindow()
                {
                    Owner = WorkspaceManager.MainWindow,
                    DataContext = vm
                };

                // Order is Initialize, StartTranslation, then ShowDialog, which blocks until the
                // window closes; Result and IsCancelled are read only after it returns.
                window.Initialize();

                vm.StartTranslation(requestsForService);
                window.ShowDialog();

                // A null or empty Result produces no prompt and no message.
                if (vm.Result != null && vm.Result.Any())
                {
                    // After a cancel, No deletes translations for every requested item and
                    // returns, while Yes and Cancel both keep partial results and go on to the
                    // error report.
                    if (vm.IsCancelled)
                    {
                        MessageBoxResult r =
                            MessageBox.Show(ResourceService.GetString("TranslationKeepTranslatedItemsMessage_MSG"),
                                ResourceService.GetString("TranslationProgressWindowTitle_D", itemCount),
                                MessageBoxButton.YesNoCancel, MessageBoxImage.Question);
                        if (r == MessageBoxResult.No)
                        {
                            TranslationService.DeleteTranslation(itemsToTranslate);
                            return;
                        }
                    }

                    // With one item the error appears only if every result failed; with several,
                    // it appears if any owner's requests all failed, e.g. owner A with two
                    // successes and owner B with two failures gives the plural message.
                    string message = null;
                    if (itemCount == 1)
                    {
                        if (vm.Result.All(r => r.TranslationResultStatus != TranslationResultStatus.Success))
                        {
                            message = ResourceService.GetString("TranslationItemGeneralError_MSG");
                        }
                    }
                    else if (vm.Result.GroupBy(r => r.TranslationRequest.OwnerID)
                        .Any(g => g.All(r => r.TranslationResultStatus != TranslationResultStatus.Success)))
                    {
                        message = ResourceService.GetString("TranslationItemsGeneralError_MSG");
                    }

                    // Unlicensed source languages are listed once each by display name, joined
                    // with the localized separator, and appended after any general error with a
                    // blank line between.
                    IEnumerable<TranslationRequestResult> noLicensedResults = vm.Result.Where(r =>
                        r.TranslationResultStatus == TranslationResultStatus.NoLicenseForSource);
                    if (noLicensedResults.Any())
                    {
                        var noLicencedLanguages = noLicensedResults.Select(a => a.DetectedLanguage.DisplayName).Distinct();
                        if (message == null)
                        {
                            message = ResourceService.GetString("TranslationNoLicenseError_DF0",
                                string.Join(ResourceService.GetString("ListSeparator_D"), noLicencedLanguages));
                        }
                        else
                        {
                            message += "\n\n" + ResourceService.GetString("TranslationNoLicenseError_DF0",
                                           string.Join(ResourceService.GetString("ListSeparator_D"), noLicencedLanguages));
                        }
                    }

                    if (message != null)
                    {
                        MessageBox.Show(message,
                            ResourceService.GetString("TranslationProgressWindowTitle_D", itemCount), MessageBoxButton.OK,
                            MessageBoxImage.Error);
                    }
                }
            }
        }

        /// <summary>
        /// The item's own data is updated only when its flag differs, while each field with data is
        /// always set and notified; the item itself is notified even without translation data.
        /// </summary>
        public static void SetTranslationState(IEnumerable<ITranslatable> items, bool showOriginal)
        {
            foreach (var item in items)
            {
                var itemData = TranslationService.GetItemTranslationData(item.Id);
                if (itemData != null)
                {
                    if (showOriginal != itemData.ShowOriginal)
                    {
                        itemData.SetShowOriginal(showOriginal);
                    }
                }
                var fieldsToTranslate = item.GetFieldsToTranslate();
                foreach (var field in fieldsToTranslate.Keys)
                {
                    itemData = TranslationService.GetItemTranslationData(field.Id);
                    if (itemData != null)
                    {
                        itemData.SetShowOriginal(showOriginal);
                        field.RaiseTranslationChanged();
                    }
                }
                item.RaiseTranslationChanged();
            }
        }

        public static void DeleteTranslation(IEnumerable<ITranslatable> items)
        {
            TranslationService.DeleteTranslation(items.ToArray());
        }

        /// <summary>
        /// Returns false after logging if extraction or launch throws; the zip is deleted only on
        /// success and when asked, and a failed delete is ignored without changing the true result.
        /// </summary>
        public static bool InstallPackage(string fileName, bool deleteZip)
        {
            try
            {
                string directoryName = Path.GetDirectoryName(fileName);
                FastZip zip = new FastZip();
                zip.ExtractZip(fileName, directoryName, null);
                Process.Start(Path.Combine(directoryName, TranslationPackageFileName + ".exe"));
            }
            catch (Exception ex)
            {
                LoggerService.WriteError("An error occured while installing translation package.");
                LoggerService.WriteError(ex);
                return false;
            }
            if (deleteZip)
            {
                try
                {
                    File.Delete(fileName);
                }
                catch (Exception)
                {
                }
            }

            return true;
        }
    }
}
