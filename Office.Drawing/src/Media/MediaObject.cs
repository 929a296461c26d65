using Office.Core.Serialization;

namespace Office.Drawing.Media
{
	/// <summary>
	/// A base class that represents the media used to create a media object.
	/// </summary>
	public abstract class MediaObject : IOfficeXmlSerializable
	{
		#region IOfficeXmlSerializable Members

		/// <summary>
		/// Reads the XML object representation.
		/// </summary>
		/// <param name="context">The context.</param>
		public abstract void ReadXml(ReadContext context);

		/// <summary>
		/// Writes the XML object representation.
		/// </summary>
		/// <param name="context">The context.</param>
		public abstract void WriteXml(WriteContext context);

		#endregion

		/// <summary>
		/// Chooses the media type by local name. An unlisted name returns null and nothing is read,
		/// so callers can treat the media element as absent.
		/// </summary>
		internal static MediaObject ReadOptionalMedia(ReadContext context)
		{
			switch (context.ReaderLocalName)
			{
				case "videoFile":
					return context.ReadElement<VideoFile>();
				case "audioFile":
					return context.ReadElement<AudioFile>();
				case "wavAudioFile":
					return context.ReadElement<EmbeddedWavAudioFile>();
				case "quickTimeFile":
					return context.ReadElement<QuickTimeFile>();
				case "audioCD":
					return context.ReadElement<AudioCD>();
				default:
					return null;
			}
		}
	}
}
