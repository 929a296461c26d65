/*
 * Holds ten boolean lock flags for a shape and moves them to and from attributes of an element
 * that the caller has already opened. ConnectorLocking derives from it: it opens cxnSpLocks and
 * then calls these helpers.
 */
using Office.Core.Serialization;

namespace Office.Drawing
{
	/// <summary>
	/// This element specifies the permissible set of operations associated available on a non-drawing (non-group shape).
	/// </summary>
	public class Locking
	{
		/// <summary>
		/// Each flag starts as false, which matches the false default used in both ReadAttributes
		/// and WriteAttributes.
		/// </summary>
		bool noAdjustHandles;
		bool noChangeArrowheads;
		bool noChangeAspect;
		bool noChangeShapeType;
		bool noEditPoints;
		bool noGrp;
		bool noMove;
		bool noResize;
		bool noRot;
		bool noSelect;

		public bool NoGrp
		{
			get { return noGrp; }
			set { noGrp = value; }
		}

		public bool NoSelect
		{
			get { return noSelect; }
			set { noSelect = value; }
		}

		public bool NoRot
		{
			get { return noRot; }
			set { noRot = value; }
		}

		public bool NoChangeAspect
		{
			get { return noChangeAspect; }
			set { noChangeAspect = value; }
		}

		public bool NoMove
		{
			get { return noMove; }
			set { noMove = value; }
		}

		public bool NoResize
		{
			get { return noResize; }
			set { noResize = value; }
		}

		public bool NoEditPoints
		{
			get { return noEditPoints; }
			set { noEditPoints = value; }
		}

		public bool NoAdjustHandles
		{
			get { return noAdjustHandles; }
			set { noAdjustHandles = value; }
		}

		public bool NoChangeArrowheads
		{
			get { return noChangeArrowheads; }
			set { noChangeArrowheads = value; }
		}

		public bool NoChangeShapeType
		{
			get { return noChangeShapeType; }
			set { noChangeShapeType = value; }
		}

		#region Protected methods
		/// <summary>
		/// This opens no element and reads attributes only, so the context must already be
		/// positioned on the locking element. Each attribute that is absent reads as false.
		/// </summary>
		protected void ReadAttributes(ReadContext context)
		{
			// This one assigns the field instead of the property. The result is the same because
			// the property only stores the value.
			noAdjustHandles = context.GetOptionalBoolean("noAdjustHandles", false);

			NoChangeArrowheads = context.GetOptionalBoolean("noChangeArrowheads", false);
			NoChangeAspect = context.GetOptionalBoolean("noChangeAspect", false);
			NoChangeShapeType = context.GetOptionalBoolean("noChangeShapeType", false);

			NoEditPoints = context.GetOptionalBoolean("noEditPoints", false);
			NoGrp = context.GetOptionalBoolean("noGrp", false);
			NoMove = context.GetOptionalBoolean("noMove", false);
			NoResize = context.GetOptionalBoolean("noResize", false);
			NoRot = context.GetOptionalBoolean("noRot", false);
			NoSelect = context.GetOptionalBoolean("noSelect", false);
		}

		/// <summary>
		/// Call this before any child element is written, as ConnectorLocking does before extLst.
		/// It writes the same ten attributes as ReadAttributes, in a different order, which XML
		/// attributes do not depend on.
		/// </summary>
		internal void WriteAttributes(WriteContext context)
		{
			context.SetOptionalBoolean("noAdjustHandles", NoAdjustHandles, false);
			context.SetOptionalBoolean("noChangeAspect", NoChangeAspect, false);

			context.SetOptionalBoolean("noChangeArrowheads", NoChangeArrowheads, false);
			context.SetOptionalBoolean("noChangeShapeType", NoChangeShapeType, false);
			context.SetOptionalBoolean("noEditPoints", NoEditPoints, false);
			context.SetOptionalBoolean("noGrp", NoGrp, false);
			context.SetOptionalBoolean("noMove", NoMove, false);
			context.SetOptionalBoolean("noResize", NoResize, false);
			context.SetOptionalBoolean("noRot", NoRot, false);
            context.SetOptionalBoolean("noSelect", NoSelect, false);
		}
		#endregion
	}
}
