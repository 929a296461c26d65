/*
 * Holds a surface chart and the up to three axes it refers to, serializing them as a surfaceChart
 * element that stores the axes as axId references. On read, each id is handed to the axis resolver
 * from the context together with a setter for the matching property, so the axis objects are
 * assigned through the resolver rather than directly. VerifyAxes pairs the first two axes as each
 * other's cross axis.
 */
using System.Collections.Generic;

namespace Office.Chart {
    public class SurfaceChart : SurfaceChartBase {
        #region Properties
        private Axis firstAxis;
        public Axis FirstAxis {
            get { return firstAxis; }
            set { firstAxis = value; }
        }

        private Axis secondAxis;
        public Axis SecondAxis {
            get { return secondAxis; }
            set { secondAxis = value; }
        }

        private Axis thirdAxis;
        public Axis ThirdAxis {
            get { return thirdAxis; }
            set { thirdAxis = value; }
        }
        #endregion

        protected override void VerifyAxes() {
            // Both the first and second axis must be set before this runs; the third axis is not
            // linked to any other.
            firstAxis.CrossAxis = SecondAxis;
            SecondAxis.CrossAxis = FirstAxis;
        }

        private ExtensionList extLst;

        #region Serialization

        internal override void ReadXmlCore( Core.Serialization.ReadContext context ) {
            using( var thisContext = context.Read( "surfaceChart" ) ) {
                ReadXmlBase( thisContext );

                // Each AddAction pairs an id with the property that receives the matching axis.
                var axisResolver = ReadContextData.GetAxisResolver( thisContext );
                // The axId elements are read in order first, second, third; the first two are
                // required and the third is optional, as WriteXmlCore writes it.
                axisResolver.AddAction( thisContext.ReadElementUIntegerAttribute( "axId" ), a => FirstAxis = a );
                axisResolver.AddAction( thisContext.ReadElementUIntegerAttribute( "axId" ), a => SecondAxis = a );
                axisResolver.AddAction( thisContext.ReadOptionalElementUIntegerAttribute( "axId" ), a => ThirdAxis = a );

                extLst = thisContext.ReadOptionalElement<ExtensionList>( "extLst" );
            }
        }

        internal override void WriteXmlCore( Core.Serialization.WriteContext context ) {
            using( var thisContext = context.Write( "surfaceChart" ) ) {
                WriteXmlBase( thisContext );
                // FirstAxis and SecondAxis must be non-null here; only ThirdAxis is checked and
                // skipped when missing.
                thisContext.WriteElementUIntegerAttribute( "axId", FirstAxis.Id );
                thisContext.WriteElementUIntegerAttribute( "axId", SecondAxis.Id );
                if( ThirdAxis != null ) thisContext.WriteElementUIntegerAttribute( "axId", ThirdAxis.Id );
                thisContext.WriteOptionalElement( extLst );
            }
        }
        #endregion

        #region Axes

        /// <summary>
        /// Yields the three axes in the order they are written; the third may be null.
        /// </summary>
        internal override IEnumerable<Axis> GetAxes() {
            yield return FirstAxis;
            yield return SecondAxis;
            yield return ThirdAxis;
        }

        #endregion

    }
}
