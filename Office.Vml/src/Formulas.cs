/*
 * Reads and writes a formulas element as an ordered list of equation strings, one per f child and
 * its eqn attribute.
 */
using System.Collections.Generic;
using System.Text;
using Office.Core.Serialization;
using Office.Vml.Serialization;

namespace Office.Vml
{
    public class Formulas : ShapeElement
    {
        internal const string xmlName = "formulas";
        
        /// <summary>
        /// Readonly, so the list instance never changes; callers edit its contents through
        /// Equations.
        /// </summary>
        readonly List<string> _equations = new List<string>();

		#region property Equations

		public List<string> Equations
		{
			get { return _equations; }
		}

		#endregion

        internal override void ReadXmlCore(ReadContext context)
        {
            using (ReadContext element = context.Read(xmlName))
            {
                // Loops while the current child is named f, so reading stops at the first child
                // with any other name.
                while (element.ReaderLocalName == "f")
                {
                    // The child is read through the formulas element context, which advances past each f
                    // element.
                    using (ReadContext f = element.Read("f"))
                    {
                        // Equations is not cleared first, so reading into an object that already
                        // has equations appends after them.
                        Equations.Add(f.GetString("eqn"));
                    }
                }
            }
        }
        internal override void WriteXmlCore(WriteContext context)
        {
            using (WriteContext element = context.Write(xmlName))
            {
                foreach (string equals in Equations)
                {
                    using (WriteContext fElement = element.Write("f"))
                    {
                        fElement.SetString("eqn", equals);
                    }
                }
            }
        }

    }
}
