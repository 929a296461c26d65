/*
 * Holds seven boolean lock flags for a group shape and serializes them as attributes of a
 * grpSpLocks element. Each flag defaults to false on both read and write. The class does not
 * derive from Locking and opens its own element, so the caller does not position it first.
 */
using Office.Core.Serialization;

namespace Office.Drawing
{
	/// <summary>
	/// This element specifies the permissible set of operations on a group level object associated with a drawing.
	/// </summary>
	public class GroupLocking : IOfficeXmlSerializable
	{
		bool noChangeAspect;

		public bool NoChangeAspect
		{
			get { return noChangeAspect; }
			set { noChangeAspect = value; }
		}

		bool noGrp;

		public bool NoGrp
		{
			get { return noGrp; }
			set { noGrp = value; }
		}

		bool noMove;

		public bool NoMove
		{
			get { return noMove; }
			set { noMove = value; }
		}

		bool noResize;

		public bool NoResize
		{
			get { return noResize; }
			set { noResize = value; }
		}

		bool noRot;

		public bool NoRot
		{
			get { return noRot; }
			set { noRot = value; }
		}

		bool noSelect;

		public bool NoSelect
		{
			get { return noSelect; }
			set { noSelect = value; }
		}

		bool noUnGrp;

		public bool NoUnGrp
		{
			get { return noUnGrp; }
			set { noUnGrp = value; }
		}

		#region IOfficeXmlSerializable Members

		void IOfficeXmlSerializable.ReadXml(ReadContext context)
		{
			using (ReadContext r = context.Read("grpSpLocks"))

			{
				NoChangeAspect = r.GetOptionalBoolean("noChangeAspect", false);
				NoGrp = r.GetOptionalBoolean("noGrp", false);
				// The attribute name is noUngrp with a lowercase g, while the property is NoUnGrp;
				// read and write use the same spelling.
				NoUnGrp = r.GetOptionalBoolean("noUngrp", false);
				NoMove = r.GetOptionalBoolean("noMove", false);
				NoResize = r.GetOptionalBoolean("noResize", false);
				NoRot = r.GetOptionalBoolean("noRot", false);
				NoSelect = r.GetOptionalBoolean("noSelect", false);
				// The ext name is passed to WarnIf on this path and on the write path; it is not
				// read or stored as data.
				r.WarnIf("ext");
			}
		}

		void IOfficeXmlSerializable.WriteXml(WriteContext context)
		{
			using (WriteContext w = context.Write("grpSpLocks"))
			{
				// False is the default here just as in the reader, so both sides treat a missing
				// attribute and a false flag the same way.
				w.SetOptionalBoolean("noChangeAspect", NoChangeAspect, false);
				w.SetOptionalBoolean("noGrp", NoGrp, false);
				w.SetOptionalBoolean("noUngrp", NoUnGrp, false);
				w.SetOptionalBoolean("noMove", NoMove, false);
				w.SetOptionalBoolean("noResize", NoResize, false);
				w.SetOptionalBoolean("noRot", NoRot, false);
				w.SetOptionalBoolean("noSelect", NoSelect, false);
				w.WarnIf("ext");
			}
		}

		#endregion
	}
}
