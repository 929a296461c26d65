using Office.Core.Serialization;

namespace Office.Drawing
{
	/// <summary>
	/// Lock flags of a shape (spLocks): those of every drawing object plus noTextEdit.
	/// </summary>
	/// <para>ECMA-376 Part 1:20.1.2.2.34</para>
	public class ShapeLocking : Locking, IOfficeXmlSerializable
	{
		bool noTextEdit;

		public bool NoTextEdit
		{
			get { return noTextEdit; }
			set { noTextEdit = value; }
		}

		#region IOfficeXmlSerializable Members

		void IOfficeXmlSerializable.ReadXml(ReadContext context)
		{
			using (ReadContext r = context.Read("spLocks"))
			{
				ReadAttributes(r);
				NoTextEdit = r.GetOptionalBoolean("noTextEdit", false);
				r.WarnIf("extLst");
			}
		}

		void IOfficeXmlSerializable.WriteXml(WriteContext context)
		{
			using (WriteContext w = context.Write("spLocks"))
			{
				WriteAttributes(w);
				w.SetOptionalBoolean("noTextEdit", NoTextEdit, false);
			}
		}

		#endregion
	}
}
