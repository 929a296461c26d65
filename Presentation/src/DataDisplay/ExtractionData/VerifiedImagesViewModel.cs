/*
 * Summarises the verification states of a list of images into one overall state, with a localized
 * text and a traffic-light icon for it. Any change to the list raises change notifications for all
 * three, so bound views re-read them. A change to the state of an image already in the list raises
 * nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Data.Files;
using Utils.Collections;
using VerificationState = Data.Files.VerificationState;

namespace Presentation.DataDisplay.ExtractionData
{
  public class VerifiedImagesViewModel : WPFComponents.Utils.MVVM.BaseViewModel
  {
    public VerifiedImagesViewModel(ObservableList<Image> images)
    {
      Images = images;
      // Subscribing here ties the notifications to list changes only.
      Images.CollectionChanged += (sender, args) => Refresh();
    }

    public ObservableList<Image> Images { get; private set; }

    /// <summary>
    /// VerificationStatusBad wins, then Verified, then CanNotVerifyNoTestValue, then
    /// CanNotVerifyTestValueButDoesNotHoldData. Anything else, a null or empty list included, gives
    /// Unknown. For example, Verified plus CanNotVerifyNoTestValue gives Verified, and adding one
    /// bad image gives VerificationStatusBad. Images that are all HasDataPartialyAccessed give
    /// Unknown.
    /// </summary>
    public VerificationState VerificationState
    {
      get
      {
        var verificationState = VerificationState.Unknown;
        if (Images == null ||
            Images.Count == 0)
          return verificationState;
        // ToDictionary throws ArgumentException if the same Image appears twice in the list.
        Dictionary<Image, VerificationState> imageVerificationStateMap = Images.ToDictionary(img => img, img => img.VerificationState);
        bool containsVerified = imageVerificationStateMap.ContainsValue(VerificationState.Verified);
        bool containsVerificationStatusBad = imageVerificationStateMap.ContainsValue(VerificationState.VerificationStatusBad);
        // The bad state is checked before Verified, so one bad image outweighs any number of
        // verified ones.
        if (containsVerificationStatusBad)
          return VerificationState.VerificationStatusBad;
        if (containsVerified)
          return VerificationState.Verified;
        bool containsCanNotVerifyNoTestValue = imageVerificationStateMap.ContainsValue(VerificationState.CanNotVerifyNoTestValue);
        if (containsCanNotVerifyNoTestValue)
          return VerificationState.CanNotVerifyNoTestValue;
        bool containsCanNotVerifyTestValueButDoesNotHoldData = imageVerificationStateMap.ContainsValue(VerificationState.CanNotVerifyTestValueButDoesNotHoldData);
        if (containsCanNotVerifyTestValueButDoesNotHoldData)
          return VerificationState.CanNotVerifyTestValueButDoesNotHoldData;
        return VerificationState.Unknown;
      }
    }

    /// <summary>
    /// Raises changes for the state and for the two values derived from it.
    /// </summary>
    public void Refresh()
    {
      OnPropertyChanged("VerificationState");
      OnPropertyChanged("InfoText");
      OnPropertyChanged("Icon");
    }

    /// <summary>
    /// Maps each state to a localized resource text. A state not listed throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public string InfoText
    {
      get
      {
        switch (VerificationState)
        {
          case VerificationState.Verified:
            return Common.Resources.ResourceService.GetString("WPFComponentsExtractionDataExtractionDataControlVerifiedText");
          case VerificationState.CanNotVerifyTestValueButDoesNotHoldData:
            return Common.Resources.ResourceService.GetString("WPFComponentsExtractionDataExtractionDataControlHoldsDataButNotCalculatedText");
          case VerificationState.Unknown:
            return Common.Resources.ResourceService.GetString("WPFComponentsExtractionDataExtractionDataControlNoSourceValuesText");
          case VerificationState.CanNotVerifyNoTestValue:
            return Common.Resources.ResourceService.GetString("WPFComponentsExtractionDataExtractionDataControlCalculatedNoSourceValuesText");
          case VerificationState.HasDataPartialyAccessed:
            return Common.Resources.ResourceService.GetString("WPFComponentsExtractionDataExtractionDataControlFailureInCalculationText");
          case VerificationState.VerificationStatusBad:
            return Common.Resources.ResourceService.GetString("WPFComponentsExtractionDataExtractionDataControlBadVerificationText");
          default:
            throw new ArgumentOutOfRangeException();
        }
      }
    }

    /// <summary>
    /// Verified shows green, while bad verification and partly accessed data show red. The
    /// remaining listed states show yellow, and unlisted states throw.
    /// </summary>
    public IconType Icon
    {
      get
      {
        switch (VerificationState)
        {
          case VerificationState.Verified:
            return IconType.Green;
          case VerificationState.CanNotVerifyTestValueButDoesNotHoldData:
            return IconType.Yellow;
          case VerificationState.Unknown:
            return IconType.Yellow;
          case VerificationState.CanNotVerifyNoTestValue:
            return IconType.Yellow;
          case VerificationState.HasDataPartialyAccessed:
            return IconType.Red;
          case VerificationState.VerificationStatusBad:
            return IconType.Red;
          default:
            throw new ArgumentOutOfRangeException();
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
