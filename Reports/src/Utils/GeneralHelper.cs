/*
 * Builds a display list of the distinct target languages found in the translations of all models
 * in the project's data store, joined with the localized list separator. With no translations the
 * result is an empty string.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Services.Translation;
using Data;
using Data.Fields;
using Common.Resources;
using Data.Models;

namespace Reports.Utils
{
	public static class GeneralHelper
	{
		public static string GetTranslatedLanguages(ProjectState projectState)
		{
			var languages = new HashSet<CultureInfo>();
			foreach (var models in projectState.DataStore.Models)
			{
				for (var index = 0; index < models.Count; index++)
				{
					var model = (Model)models[index];
					IEnumerable<KeyValuePair<string, TranslationData>> translations = Model.GetTranslations(model, string.Empty);
					foreach (var kvp in translations)
					{
						// The HashSet drops repeated cultures, so each language is listed once.
						languages.Add(kvp.Value.TargetLanguage);
					}
				}
			}

			return string.Join(ResourceService.GetString("ListSeparator_D"), languages.Select(c => c.DisplayName));

		}
	}
}
