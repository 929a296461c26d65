/*
 * Embeds WAV audio in an Open Packaging package. Reading follows the r:embed relationship id to
 * the audio part and copies its whole stream into the data buffer. Writing creates a new audio/wav
 * part, copies the buffer into it and stores the new relationship id. ReadXml and WriteXml use the
 * fixed wavAudioFile element name, while ReadXmlAs and WriteXmlAs take the name from the caller
 * and do the same steps. The name and builtIn attributes travel with the buffer. In this class
 * only a read fills data, so a write depends on an earlier read.
 */
using System;
using System.IO.Packaging;
using Office.Core;
using Office.Core.Serialization;

namespace Office.Drawing.Media
{
	internal sealed class EmbeddedWavAudioFile : MediaObject, IOfficeXmlSerializableAs
	{
		internal const string xmlName = "wavAudioFile";
		private string _name;
		private bool builtIn;
		private byte[] data;

		public override void ReadXml(ReadContext context)
		{
			using (var r = context.Read(xmlName))
			{
				var relId = r.GetString(OfficeConstants.RelationshipNamespace + "embed");
				var relation = r.Part.GetRelationship(relId);
				// Relationship targets can be relative, so the target is resolved against the
				// source part's URI before the package lookup.
				var audioUri = PackUriHelper.ResolvePartUri(relation.SourceUri, relation.TargetUri);
				var audioPart = r.Part.Package.GetPart(audioUri);

				using (var stream = audioPart.GetStream())
				{
					// The buffer is sized to the part's full length, and ReadFully fills all of
					// it, so the whole audio part is held in memory.
					data = new byte[stream.Length];
					StreamUtilities.ReadFully(stream, data);
				}

				_name = r.GetOptionalString("name");
				builtIn = r.GetOptionalBoolean("builtIn", false);
			}
		}

		public override void WriteXml(WriteContext context)
		{
			using (var w = context.Write(xmlName))
			{
				w.SetOptionalString("name", _name);
				w.SetOptionalBoolean("builtIn", builtIn, false);

				// Every write creates a new part from the media pattern instead of reusing the
				// part that was read. The embed id written below therefore points at this write's
				// part.
				var audioPart = context.Part.Package.CreatePart(w.GetAvailableUri("/media/wav{0}.wav"), "audio/wav");
				using (var stream = audioPart.GetStream())
					stream.Write(data, 0, data.Length);

				var relation = w.Part.CreateRelationship(audioPart.Uri, TargetMode.Internal, "http://schemas.openxmlformats.org/officeDocument/2006/relationships/audio");
				w.SetString(OfficeConstants.RelationshipNamespace + "embed", relation.Id);
			}
		}

		public void ReadXmlAs(string name, ReadContext context)
		{
			using (var r = context.Read(name))
			{
				var relId = r.GetString(OfficeConstants.RelationshipNamespace + "embed");
				var relation = r.Part.GetRelationship(relId);
				var audioUri = PackUriHelper.ResolvePartUri(relation.SourceUri, relation.TargetUri);
				var audioPart = r.Part.Package.GetPart(audioUri);

				using (var stream = audioPart.GetStream())
				{
					data = new byte[stream.Length];
					StreamUtilities.ReadFully(stream, data);
				}

				_name = r.GetOptionalString("name");
				builtIn = r.GetOptionalBoolean("builtIn", false);
			}
		}

		public void WriteXmlAs(string name, WriteContext context)
		{
			using (var w = context.Write(name))
			{
				w.SetOptionalString("name", _name);
				w.SetOptionalBoolean("builtIn", builtIn, false);

				var audioPart = context.Part.Package.CreatePart(w.GetAvailableUri("/media/wav{0}.wav"), "audio/wav");
				using (var stream = audioPart.GetStream())
					stream.Write(data, 0, data.Length);

				var relation = w.Part.CreateRelationship(audioPart.Uri, TargetMode.Internal, "http://schemas.openxmlformats.org/officeDocument/2006/relationships/audio");
				w.SetString(OfficeConstants.RelationshipNamespace + "embed", relation.Id);
			}
		}
	}
}
