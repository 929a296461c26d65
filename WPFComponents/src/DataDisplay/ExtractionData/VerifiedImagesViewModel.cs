/*
 * Summarises the verification states of a list of images into one state, and derives a localised
 * info text and a green, yellow or red icon from that state for binding. All three values are
 * computed on each read from Images. When the list raises CollectionChanged, Refresh raises change
 * notifications for them so bound views read them again.
 */
using System.Linq;
using Common.Resources;
using Data.Files;
using Utils.Collections;
using WPFComponents.Utils.MVVM;

namespace WPFComponents.DataDisplay.ExtractionData
{
    public class VerifiedImagesViewModel : BaseViewModel
    {
        public VerifiedImagesViewModel(ObservableList<Image> images)
        {
            Images = images;
            // Any add, remove or replace in the list re-raises notifications for the three derived
            // properties.
            Images.CollectionChanged += (sender, args) => Refresh();
        }

        public ObservableList<Image> Images { get; private set; }

        /// <summary>
        /// Recomputed from the images on every get with nothing cached, so each read of InfoText or
        /// Icon walks the whole list again.
        /// </summary>
        public VerificationState VerificationState
        {
            get
            {
                // An empty or null list yields OsNotCalculated, which InfoText maps to the
                // no-source-values text and Icon maps to yellow.
                var result = VerificationState.OsNotCalculated;
                if (Images == null || Images.Count == 0)
                {
                    return result;
                }
                // Keys on the image instance, so each image must appear in the list only once; a
                // repeated instance makes ToDictionary throw.
                var state = Images.ToDictionary(img => img, img => img.VerificationState);
                var hasVerified = state.ContainsValue(VerificationState.Verified);
                var hasFailedVerification = state.ContainsValue(VerificationState.FailedVerification);

                // States are checked in the order FailedVerification, Verified, Failure,
                // CalculatedNoSourceValues, HasDataButNotCalculated, and the first one present
                // wins. For example, images in Verified and Failure give Verified, while one
                // FailedVerification among any number of Verified images gives FailedVerification.
                if (hasFailedVerification)
                {
                    return VerificationState.FailedVerification;
                }
                if (hasVerified)
                {
                    return VerificationState.Verified;
                }
                var hasFailure = state.ContainsValue(VerificationState.Failure);
                if (hasFailure)
                {
                    return VerificationState.Failure;
                }
                var hasMissingImage = state.ContainsValue(VerificationState.CalculatedNoSourceValues);
                if (hasMissingImage)
                {
                    return VerificationState.CalculatedNoSourceValues;
                }
                var hasMissingData = state.ContainsValue(VerificationState.HasDataButNotCalculated);
                if (hasMissingData)
                {
                    return VerificationState.HasDataButNotCalculated;
                }
                // Images in the Failure state are handled above, so the summary falls back to
                // OsNotCalculated here.
                return VerificationState.OsNotCalculated;
            }
        }

        /// <summary>
        /// Raises notifications by property name, so renaming any of the three properties means
        /// updating these strings as well.
        /// </summary>
        public void Refresh()
        {
            OnPropertyChanged("VerificationState");
            OnPropertyChanged("InfoText");
            OnPropertyChanged("Icon");
        }

        public string InfoText
        {
            get
            {
                // Each case maps one summary state to a resource key, and any enum value not
                // listed here throws.
                switch (VerificationState)
                {
                    case VerificationState.Verified:
                        return ResourceService.GetString("WPFComponentsExtractionDataExtractionDataControlVerifiedText");
                    case VerificationState.HasDataButNotCalculated:
                        return ResourceService.GetString("WPFComponentsExtractionDataExtractionDataControlHoldsDataButNotCalculatedText");
                    case VerificationState.OsNotCalculated:
                        return ResourceService.GetString("WPFComponentsExtractionDataExtractionDataControlNoSourceValuesText");
                    case VerificationState.CalculatedNoSourceValues:
                        return ResourceService.GetString("WPFComponentsExtractionDataExtractionDataControlCalculatedNoSourceValuesText");
                    case VerificationState.Failure:
                        return ResourceService.GetString("WPFComponentsExtractionDataExtractionDataControlFailureInCalculationText");
                    case VerificationState.FailedVerification:
                        return ResourceService.GetString("WPFComponentsExtractionDataExtractionDataControlBadVerificationText");
                    default:
                        throw new System.ArgumentOutOfRangeException();
                }
            }
        }

        public IconType Icon
        {
            get
            {
                // Only Verified is green, both failure states are red, and every other listed
                // state is yellow; unlisted values throw, as in InfoText.
                switch (VerificationState)
                {
                    case VerificationState.Verified:
                        return IconType.Green;
                    case VerificationState.HasDataButNotCalculated:
                        return IconType.Yellow;
                    case VerificationState.OsNotCalculated:
                        return IconType.Yellow;
                    case VerificationState.CalculatedNoSourceValues:
                        return IconType.Yellow;
                    case VerificationState.Failure:
                        return IconType.Red;
                    case VerificationState.FailedVerification:
                        return IconType.Red;
                    default:
                        throw new System.ArgumentOutOfRangeException();
                }
            }
        }

        public enum IconType
        {
            Green,
            Yellow,
            Red
        }
    }
}
