/*
 * Groups child effects under an element with an optional name and a type that defaults to Sibling.
 * The element is cont on the Effect path; on the As interface the caller supplies the name.
 * Reading collects effects one at a time until Effect.ReadEffect returns null. Writing emits the
 * name, then the type, then each child effect in list order.
 */
using System;
using System.Collections.Generic;
using Office.Core.Serialization;

namespace Office.Drawing
{
	public class EffectContainer : Effect, IOfficeXmlSerializableAs
	{
		#region Fields
		List<Effect> effects = new List<Effect>();
		string name;
		EffectContainerType type;
		#endregion

		#region Properties
		public List<Effect> Effects
		{
			get { return this.effects; }
			set { this.effects = value; }
		}

		public string Name
		{
			get { return this.name; }
			set { this.name = value; }
		}

		public EffectContainerType Type
		{
			get { return this.type; }
			set { this.type = value; }
		}
		#endregion

		#region operators
		#endregion

		#region Protected methods
		#endregion

		#region Effect methods
		internal override void ReadXmlCore(ReadContext context)
		{
            using (ReadContext r = context.Read("cont"))
			{
				Name = r.GetOptionalString("name");
				Type = r.GetOptionalEnum<EffectContainerType>("type",
					EffectContainerType.Sibling);

				// The loop stops at the first null, so the first child that ReadEffect does not
				// turn into an effect ends the collection. New effects are appended, so reading
				// into a container that already holds effects keeps the old ones.
				Effect effect = Effect.ReadEffect(r);
				while (effect != null)
				{
					Effects.Add(effect);
					effect = Effect.ReadEffect(r);
				}
			}
		}

		internal override void WriteXmlCore(WriteContext context)
		{
			using (WriteContext w = context.Write("cont"))
			{
				w.SetOptionalString("name", Name);
				// Sibling is the default here as well, matching the reader.
				w.SetOptionalEnum<EffectContainerType>("type", Type, EffectContainerType.Sibling);
				foreach (Effect e in Effects)
				{
					w.WriteElement(e);
				}
			}
		}
		#endregion

		#region Public methods
		/// <summary>
		/// This is the same reading logic as ReadXmlCore, except that the element name comes from
		/// the caller instead of being fixed to cont.
		/// </summary>
		void IOfficeXmlSerializableAs.ReadXmlAs(string name, ReadContext context)
		{
			using (ReadContext r = context.Read(name))
			{
				this.Name = r.GetOptionalString("name");
				this.Type = r.GetOptionalEnum<EffectContainerType>("type", EffectContainerType.Sibling);

				Effect effect = Effect.ReadEffect(r);
				while (effect != null)
				{
					Effects.Add(effect);
					effect = Effect.ReadEffect(r);
				}
			}
		}

		void IOfficeXmlSerializableAs.WriteXmlAs(string name, WriteContext context)
		{
			using (WriteContext w = context.Write(name))
			{
				w.SetOptionalString("name", Name);
				w.SetOptionalEnum<EffectContainerType>("type", Type, EffectContainerType.Sibling);
				foreach (Effect e in Effects)
				{
					w.WriteElement(e);
				}
			}
		}
		#endregion
	}
}
