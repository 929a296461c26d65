/*
 * Stores the attributes of a reflection element as plain properties and reads or writes them,
 * pairing each optional attribute with the same default on both sides. No WPF effect is produced
 * for it.
 */
using Office.Core.Serialization;
using Office.Drawing.Serialization;

namespace Office.Drawing
{
	public class ReflectionEffect : ImageEffect
	{
		int blurRad;
		int stA, stPos, endA, endPos, dist, dir, fadeDir;
		double sx, sy;
		int kx, ky;
		RectAlignment algn;
		/// <summary>
		/// Only rotWithShape starts at its XML default. A newly built instance has StA, EndPos,
		/// FadeDir, Sx and Sy at zero. An instance read without those attributes gets 100000,
		/// 100000 and 5400000 for the first three, and the percent default for sx and sy.
		/// </summary>
		bool rotWithShape = true;
		
		public int BlurRadius { get { return blurRad; } set { blurRad = value; } }
		public int StA { get { return stA; } set { stA = value; } }
		public int StPos { get { return stPos; } set { stPos = value; } }
		public int EndA { get { return endA; } set { endA = value; } }
		public int EndPos { get { return endPos; } set { endPos = value; } }
		public int Dist { get { return dist; } set { dist = value; } }
		public int Dir { get { return dir; } set { dir = value; } }
		public int FadeDir { get { return fadeDir; } set { fadeDir = value; } }

		public double Sx { get { return sx; } set { sx = value; } }
		public double Sy { get { return sy; } set { sy = value; } }
		public int Kx { get { return kx; } set { kx = value; } }
		public int Ky { get { return ky; } set { ky = value; } }
		
		public RectAlignment Algn { get { return algn; } set { algn = value; } }

		public bool RotateWithShape { get { return rotWithShape; } set { rotWithShape = value; } }

		/// <summary>
		/// WPF has no bitmap effect that draws a reflection, so there is none.
		/// </summary>
		public override System.Windows.Media.Effects.BitmapEffect BitmapEffect(ColorScheme colorScheme)
		{
			return null;
		}
		
		internal override void ReadXmlCore (ReadContext context)
		{
			using (var r = context.Read ("reflection")) {
				BlurRadius = r.GetOptionalInteger ("blurRad", 0);
				StA = r.GetOptionalInteger ("stA", 100000);
				// Some lines assign the field and others the property. Both reach the same
				// storage, because the properties hold no other logic.
				stPos = r.GetOptionalInteger ("stPos", 0);
				endA = r.GetOptionalInteger ("endA", 0);
				endPos = r.GetOptionalInteger ("endPos", 100000);
				dist = r.GetOptionalInteger ("dist", 0);
				dir = r.GetOptionalInteger ("dir", 0);
				fadeDir = r.GetOptionalInteger ("fadeDir", 5400000);
				// Sx and Sy go through SerializationHelper's percent helpers rather than the
				// integer readers, which is why they are doubles while the other measures stay
				// int.
				sx = SerializationHelper.GetOptionalPercent (r, "sx", 100000);
				sy = SerializationHelper.GetOptionalPercent (r, "sy", 100000);
				kx = r.GetOptionalInteger ("kx", 0);
				ky = r.GetOptionalInteger ("ky", 0);
				algn = r.GetOptionalEnum ("algn", RectAlignment.Bottom);
				rotWithShape = r.GetOptionalBoolean ("rotWithShape", true);
			}
		}
	
		internal override void WriteXmlCore (WriteContext context)
		{
			using (var w = context.Write ("reflection")) {
				// These defaults match ReadXmlCore's one for one. Change them in pairs, or a value
				// at one side's default may not read back the same.
				w.SetOptionalInteger ("blurRad", BlurRadius, 0);
				w.SetOptionalInteger ("stA", StA, 100000);
				w.SetOptionalInteger ("stPos", stPos, 0);
				w.SetOptionalInteger ("endA", endA, 0);
				w.SetOptionalInteger ("endPos", endPos, 100000);
				w.SetOptionalInteger ("dist", dist, 0);
				w.SetOptionalInteger ("dir", dir, 0);
				w.SetOptionalInteger ("fadeDir", fadeDir, 5400000);
				SerializationHelper.SetOptionalPercent (w, "sx", Sx, 100000);
				SerializationHelper.SetOptionalPercent (w, "sy", Sy, 100000);
				w.SetOptionalInteger ("kx", kx, 0);
				w.SetOptionalInteger ("ky", ky, 0);
				w.SetOptionalEnum ("algn", algn, RectAlignment.Bottom);
				w.SetOptionalBoolean ("rotWithShape", rotWithShape, true);
			}
		}
	}
}
