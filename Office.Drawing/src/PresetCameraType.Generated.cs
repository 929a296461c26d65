/*
 * Maps every preset camera to the text XmlSerializer reads and writes for a prst element in the
 * DrawingML namespace. The 62 members fall into runs: legacy oblique, legacy perspective, one
 * orthographic view, isometric, isometric off-axis, oblique and perspective. Values follow
 * declaration order. They run from LegacyObliqueTopLeft at 0, which is also the default of an
 * unset field, to PerspectiveRelaxedModerately at 61.
 */
using System;
using System.Xml.Serialization;

namespace Office.Drawing
{
    /// <remarks/>
    [Serializable]
    [XmlType(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    [XmlRoot(ElementName="prst", Namespace="http://schemas.openxmlformats.org/drawingml/2006/main", IsNullable = false)]
    public enum PresetCameraType {
        /// <summary>
        /// Nine legacy oblique views take values 0 to 8: one per compass position, plus Front in
        /// the middle of the list.
        /// </summary>
        [XmlEnum(Name="legacyObliqueTopLeft")]
        LegacyObliqueTopLeft,

        [XmlEnum(Name="legacyObliqueTop")]
        LegacyObliqueTop,

        [XmlEnum(Name="legacyObliqueTopRight")]
        LegacyObliqueTopRight,

        [XmlEnum(Name="legacyObliqueLeft")]
        LegacyObliqueLeft,

        [XmlEnum(Name="legacyObliqueFront")]
        LegacyObliqueFront,

        [XmlEnum(Name="legacyObliqueRight")]
        LegacyObliqueRight,

        [XmlEnum(Name="legacyObliqueBottomLeft")]
        LegacyObliqueBottomLeft,

        [XmlEnum(Name="legacyObliqueBottom")]
        LegacyObliqueBottom,

        [XmlEnum(Name="legacyObliqueBottomRight")]
        LegacyObliqueBottomRight,

        /// <summary>
        /// Legacy perspective views repeat the same nine positions in the same order, so each sits
        /// exactly 9 above its oblique counterpart; for example, LegacyPerspectiveTop is 10.
        /// </summary>
        [XmlEnum(Name="legacyPerspectiveTopLeft")]
        LegacyPerspectiveTopLeft,

        [XmlEnum(Name="legacyPerspectiveTop")]
        LegacyPerspectiveTop,

        [XmlEnum(Name="legacyPerspectiveTopRight")]
        LegacyPerspectiveTopRight,

        [XmlEnum(Name="legacyPerspectiveLeft")]
        LegacyPerspectiveLeft,

        [XmlEnum(Name="legacyPerspectiveFront")]
        LegacyPerspectiveFront,

        [XmlEnum(Name="legacyPerspectiveRight")]
        LegacyPerspectiveRight,

        [XmlEnum(Name="legacyPerspectiveBottomLeft")]
        LegacyPerspectiveBottomLeft,

        [XmlEnum(Name="legacyPerspectiveBottom")]
        LegacyPerspectiveBottom,

        [XmlEnum(Name="legacyPerspectiveBottomRight")]
        LegacyPerspectiveBottomRight,

        /// <summary>
        /// The single orthographic view sits at value 18, between the legacy runs and the isometric
        /// ones.
        /// </summary>
        [XmlEnum(Name="orthographicFront")]
        OrthographicFront,

        /// <summary>
        /// From here through isometricOffAxis4Bottom the member names begin lowercase, matching the
        /// XML text exactly, and code referring to them must use that spelling. These eight run
        /// from 19 to 26.
        /// </summary>
        [XmlEnum(Name="isometricTopUp")]
        isometricTopUp,

        [XmlEnum(Name="isometricTopDown")]
        isometricTopDown,

        [XmlEnum(Name="isometricBottomUp")]
        isometricBottomUp,

        [XmlEnum(Name="isometricBottomDown")]
        isometricBottomDown,

        [XmlEnum(Name="isometricLeftUp")]
        isometricLeftUp,

        [XmlEnum(Name="isometricLeftDown")]
        isometricLeftDown,

        [XmlEnum(Name="isometricRightUp")]
        isometricRightUp,

        [XmlEnum(Name="isometricRightDown")]
        isometricRightDown,

        /// <summary>
        /// Twelve off-axis views, three per group numbered 1 to 4, take values 27 to 38. Groups 1
        /// and 2 end in Top, and groups 3 and 4 end in Bottom.
        /// </summary>
        [XmlEnum(Name="isometricOffAxis1Left")]
        isometricOffAxis1Left,

        [XmlEnum(Name="isometricOffAxis1Right")]
        isometricOffAxis1Right,

        [XmlEnum(Name="isometricOffAxis1Top")]
        isometricOffAxis1Top,

        [XmlEnum(Name="isometricOffAxis2Left")]
        isometricOffAxis2Left,

        [XmlEnum(Name="isometricOffAxis2Right")]
        isometricOffAxis2Right,

        [XmlEnum(Name="isometricOffAxis2Top")]
        isometricOffAxis2Top,

        [XmlEnum(Name="isometricOffAxis3Left")]
        isometricOffAxis3Left,

        [XmlEnum(Name="isometricOffAxis3Right")]
        isometricOffAxis3Right,

        [XmlEnum(Name="isometricOffAxis3Bottom")]
        isometricOffAxis3Bottom,

        [XmlEnum(Name="isometricOffAxis4Left")]
        isometricOffAxis4Left,

        [XmlEnum(Name="isometricOffAxis4Right")]
        isometricOffAxis4Right,

        [XmlEnum(Name="isometricOffAxis4Bottom")]
        isometricOffAxis4Bottom,

        /// <summary>
        /// Eight oblique views, values 39 to 46, cover the compass positions with no Front member,
        /// unlike the legacy oblique run.
        /// </summary>
        [XmlEnum(Name="obliqueTopLeft")]
        ObliqueTopLeft,

        [XmlEnum(Name="obliqueTop")]
        ObliqueTop,

        [XmlEnum(Name="obliqueTopRight")]
        ObliqueTopRight,

        [XmlEnum(Name="obliqueLeft")]
        ObliqueLeft,

        [XmlEnum(Name="obliqueRight")]
        ObliqueRight,

        [XmlEnum(Name="obliqueBottomLeft")]
        ObliqueBottomLeft,

        [XmlEnum(Name="obliqueBottom")]
        ObliqueBottom,

        [XmlEnum(Name="obliqueBottomRight")]
        ObliqueBottomRight,

        /// <summary>
        /// Fifteen perspective views take values 47 to 61. Left and right facing variants come in
        /// adjacent pairs, so partners differ by one; for example, PerspectiveHeroicLeftFacing is
        /// 56 and PerspectiveHeroicRightFacing is 57.
        /// </summary>
        [XmlEnum(Name="perspectiveFront")]
        PerspectiveFront,

        [XmlEnum(Name="perspectiveLeft")]
        PerspectiveLeft,

        [XmlEnum(Name="perspectiveRight")]
        PerspectiveRight,

        [XmlEnum(Name="perspectiveAbove")]
        PerspectiveAbove,

        [XmlEnum(Name="perspectiveBelow")]
        PerspectiveBelow,

        [XmlEnum(Name="perspectiveAboveLeftFacing")]
        PerspectiveAboveLeftFacing,

        [XmlEnum(Name="perspectiveAboveRightFacing")]
        PerspectiveAboveRightFacing,

        [XmlEnum(Name="perspectiveContrastingLeftFacing")]
        PerspectiveContrastingLeftFacing,

        [XmlEnum(Name="perspectiveContrastingRightFacing")]
        PerspectiveContrastingRightFacing,

        [XmlEnum(Name="perspectiveHeroicLeftFacing")]
        PerspectiveHeroicLeftFacing,

        [XmlEnum(Name="perspectiveHeroicRightFacing")]
        PerspectiveHeroicRightFacing,

        [XmlEnum(Name="perspectiveHeroicExtremeLeftFacing")]
        PerspectiveHeroicExtremeLeftFacing,

        [XmlEnum(Name="perspectiveHeroicExtremeRightFacing")]
        PerspectiveHeroicExtremeRightFacing,

        [XmlEnum(Name="perspectiveRelaxed")]
        PerspectiveRelaxed,

        /// <summary>
        /// As the last member, this holds the highest value; members appended after it leave every
        /// existing value unchanged.
        /// </summary>
        [XmlEnum(Name="perspectiveRelaxedModerately")]
        PerspectiveRelaxedModerately,
    }
}
