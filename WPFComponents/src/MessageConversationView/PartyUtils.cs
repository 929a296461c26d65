/*
 * Finds which models belong to the same conversation as a given model by comparing the parties
 * they carry. ComparePair is the single matching rule. GetConversationFromTo and
 * GetConversationWith apply it through caller-supplied delegates that read the parties off each
 * model, and both treat any result above -1 as a match, so a difference in role alone never
 * excludes a model. ValidateNumber strips formatting characters from identifiers when
 * validateNumber is set, and ExtractEmail pulls lowercase addresses out of free text. Exceptions
 * raised inside either query method are logged, and the result is then a list holding only the
 * converser.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace WPFComponents.MessageConversationView
{
    public static class PartyUtils
    {
        // -1 - mismatch
        //  0 - match
        //  1 - match, with different roles
        public static int ComparePair (this Data.Models.Party field, Data.Models.Party party, ComparePartyBy compareBy, bool validateNumber = false)
        {
            // Two nulls count as a match (0), and exactly one null is a mismatch.
            if (field == null)
            {
                if (party != null)
                    return -1;
                else
                    return 0;
            }
            else if (party == null)
                return -1;

            if (compareBy == ComparePartyBy.Identifier)
            {
                // Names decide only when neither side has an identifier. If just one side has one,
                // the identifiers are still compared below.
                if (!field.Identifier.HasContent && !party.Identifier.HasContent)
                {
                    if (field.Name.ToString() != party.Name.ToString())
                        return -1;
                    else if (field.Role.Value != party.Role.Value)
                        return 1;
                    else
                        return 0;

                }
                else if (validateNumber)
                {
                    // Compares the formatting-stripped values, so "+7 (12) 34" and "71234" give 0
                    // or 1 rather than -1.
                    if (ValidateNumber(field.Identifier.Value) != ValidateNumber(party.Identifier.Value))
                        return -1;
                    else if (field.Role.Value != party.Role.Value)
                        return 1;
                    else
                        return 0;
                }

                else if (field.Identifier.ToString() != party.Identifier.ToString())
                    return -1;
                else if (field.Role.Value != party.Role.Value)
                    return 1;
                else
                    return 0;
            }
            else
            {
                // This mirrors the identifier branch. When neither side has a name, identifiers
                // decide, and they are normalized if validateNumber is set.
                if (!field.Name.HasContent && !party.Name.HasContent)
                {
                    if (validateNumber)
                    {
                        if (ValidateNumber(field.Identifier.Value) != ValidateNumber(party.Identifier.Value))
                            return -1;
                        else if (field.Role.Value != party.Role.Value)
                            return 1;
                        else
                            return 0;
                    }
                    else if (field.Identifier.ToString() != party.Identifier.ToString())
                        return -1;
                    else if (field.Role.Value != party.Role.Value)
                        return 1;
                    else
                        return 0;
                }
                else if (field.Name.ToString() != party.Name.ToString())
                {
                    return -1;
                }
                else if (field.Role.Value != party.Role.Value)
                {
                    return 1;
                }
                else
                    return 0;
            }
        }

        /// <summary>
        /// Collects the models in the same exchange as the converser, going by its From party and
        /// its To parties. The four branches below depend on whether the converser has a From party
        /// and whether it has any To party.
        /// </summary>
        public static IEnumerable<T> GetConversationFromTo<T> (this IEnumerable<T> models, 
                                                               T converser, 
                                                               Func<T, Data.Models.Party> extractFrom,
			                                                   Func<T, IEnumerable<Data.Models.Party>> extractTo,
                                                               ComparePartyBy compareBy, 
                                                               bool validateNumber = false)
            where T : Data.Models.Model
        {
            try
            {
                var partyFrom = extractFrom(converser);
                var partiesTo = new List<Data.Models.Party>();
		        partiesTo.AddRange (extractTo(converser));
                var linkedResults = new List<T>();
                
                if (partyFrom == null)
	            {
                    // Both lists are filtered once from models, but the extractor delegates are
                    // called again for each model inside the queries below.
                    var emptyFromModels = new List<T> (models.Where (m => extractFrom (m) == null));
                    var emptyToModels = new List<T>(models.Where(m => extractTo(m).Count() == 0));

                    if (partiesTo.Count() > 0) {
						// Keeps models without a From party that share at least one To party with
						// the converser.
						linkedResults.AddRange(emptyFromModels
	                                           .Select(model => new { model, modelsParties = extractTo(model) })
						                       .SelectMany(a => a.modelsParties, (a, party) => new { a, party })
						                       .Where(a => partiesTo.Any(p => ComparePair(p, a.party, compareBy, validateNumber) > -1))
						                       .Select(a => a.a.model));

						foreach (var partyTo in partiesTo)
						{
							// Takes models with no To party whose From matches one of the
							// converser's To parties. A model with a null From never passes,
							// because ComparePair returns -1 when only one side is null.
							linkedResults.AddRange (emptyToModels
							                        .Select(model => new { model, party = extractFrom(model) })
                                                    .Where(a => ComparePair(a.party, partyTo, compareBy, validateNumber) > -1).Select (a => a.model));
						}
                    }
                    else
		                linkedResults.AddRange (emptyFromModels.Where (model => !extractTo(model).Any()));
	            }
	            else
              	{
					var notEmptyFromModels = new List<T>(models.Where (model => extractFrom (model) != null));

					if (partiesTo.Count() > 0) {
	                	
						foreach (var model in notEmptyFromModels)
						{
		                	var modelTo = extractTo (model);

			                if (modelTo.Count() == 0)
			                	continue;

				            var modelFrom = extractFrom (model);

				            // Same direction: the model's From matches the converser's From, and
				            // the two To lists share at least one party.
				            if (modelFrom != null && ComparePair(modelFrom, partyFrom, compareBy, validateNumber) > -1
				                && partiesTo.Any (party => modelTo.Any (p => ComparePair (party, p, compareBy, validateNumber) > -1)))
				            {
				                linkedResults.Add (model);
				            }

				            // Reverse direction: the model was sent by one of the converser's
				            // recipients to the converser's sender.
				            if (partiesTo.Any (party => ComparePair (party, modelFrom, compareBy, validateNumber) > -1)
				                && modelTo.Any (party => ComparePair (party, partyFrom, compareBy, validateNumber) > -1))
				            {
				                linkedResults.Add (model);
				            }
	                	}
					}
					else
					{
						// When the converser has no To party, this takes models from the same
						// sender that also have no recipients.
						linkedResults.AddRange (notEmptyFromModels
						                        .Where (
                            model => extractFrom(model) != null && ComparePair(extractFrom(model), partyFrom, compareBy, validateNumber) > -1 && !extractTo(model).Any()));

						var emptyFromModels = new List<T>(models.Where(model => extractFrom(model) == null));

						// Also takes models with no sender that list the converser's From among
						// their To parties.
						linkedResults.AddRange(emptyFromModels
						                       .Select(model => new { model, parties = extractTo (model) })
						                       .Where (a => a.parties.Any (p => ComparePair (p, partyFrom, compareBy, validateNumber) > -1))
						                       .Select (a => a.model));
					}
              	}
                return linkedResults;
            }
            catch (Exception ex)
            {
                global::Services.Trace.TraceService.Trace(global::Services.Trace.TraceLevel.Error, "GetConversationWith<T> error: {1}", new object[] { ex.Message });
                global::Services.Logger.ServiceLog.Error(ex.StackTrace);
                // On failure, callers still get a list, and its only element is the original item.
                return new List<T> { converser };
            }
        }

        public static IEnumerable<T> GetConversationWith<T>(this IEnumerable<T> models, T converser, 
				                                   Func<T, IEnumerable<Data.Models.Party>> extractParties,
                                                   ComparePartyBy compareBy, 
                                                   bool validateNumber = false)
            where T : Data.Models.Model
        {
            try
            {
                var listOfConvPrties = new List<Data.Models.Party>();

                // When comparing by identifier, only parties with an identifier are used; when
                // comparing by name, only parties with a name.
                if (compareBy == ComparePartyBy.Identifier)
                {
                    listOfConvPrties.AddRange(extractParties(converser).Where(p => p.Identifier.HasContent));
                    for (int i = 0; i < listOfConvPrties.Count; i++)
                    {
                        // The digits-only form goes into a copy, so the converser's own party keeps
                        // its identifier as it was.
                        Data.Models.Party t = listOfConvPrties[i];
                        listOfConvPrties[i] = new Data.Models.Party(String.Join("", ValidateNumber(t.Identifier.Value)), t.Role.Value) { Name = { Value = t.Name.Value } };
                    }
                }
                else
                {
                    listOfConvPrties.AddRange(extractParties(converser).Where(p => p.Name.HasContent));
                }
                
                IEnumerable<T> results;

                if (listOfConvPrties.Count() == 0)
                {
                    // A converser with no usable party matches only models that have no parties at
                    // all. This query is lazy, so it runs when the caller enumerates it, outside
                    // the try.
                    results = models.Where(m => !extractParties(m).Any());
                }
                else
                {
                    // Only the first qualifying party of the converser is compared. A model that
                    // shares only the converser's second party is not returned.
                    var converserNumber = listOfConvPrties.First();
					var potentialMatches = new List<T>();
                    // Models with no party carrying the compared field cannot match, so they are
                    // filtered out first.
                    potentialMatches.AddRange(compareBy == ComparePartyBy.Identifier ? 
					                          models.Where(a=>extractParties(a).Where(c=>c.Identifier.HasContent).Any()) : 
					                          models.Where (a=>extractParties(a).Where(c=>c.Name.HasContent).Any()));

                    // Copying into a List runs the query here, inside the try, so exceptions from
                    // the extractor or ComparePair are caught.
                    results = new List<T>(potentialMatches.Where(a => extractParties(a).Any(b => ComparePair(b, converserNumber, compareBy, validateNumber) > -1)));
                }
				
                return results;
            }
            catch (Exception ex)
            {
                global::Services.Trace.TraceService.Trace(global::Services.Trace.TraceLevel.Error, "GetConversationWith<T> error: {1}", new object[] { ex.Message });
                global::Services.Logger.ServiceLog.Error(ex.StackTrace);
                return new List<T> { converser };
            }
        }
       
        /// <summary>
        /// Removes plus signs, parentheses, hyphens and spaces by splitting on them and joining the
        /// pieces. For example, "+7 (12) 34-56" splits into empty strings plus "7", "12", "34" and
        /// "56", which gives "7123456". Null or empty input is returned unchanged, and dots,
        /// letters and other characters remain.
        /// </summary>
        public static string ValidateNumber (string number) {
            if (string.IsNullOrEmpty (number))
                return number;
            var replaceCharList = new[] {'+', '(', '-', ')', ' '};
            return String.Join("", number.Split(replaceCharList));
	    }

        public static string[] ExtractEmail (string str) {
            
            var matches = Regex.Matches(str, @"\b[A-Z0-9._-]+@[A-Z0-9][A-Z0-9.-]{0,61}[A-Z0-9]\.[A-Z.]{2,6}\b", RegexOptions.IgnoreCase);
            var results = new string[matches.Count];

            int j = 0;
            foreach (Match match in matches)
            {
                results[j] = match.ToString();
                ++j;
            }

            return results.Select(s => s.ToLower()).ToArray();
        }
    }
}
