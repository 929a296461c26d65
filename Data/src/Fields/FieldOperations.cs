/*
 * Reads null-terminated strings from a memory range into fields, together with the memory they
 * came from, and joins several string/source pairs into one string with the combined source
 * chunks. The Read overloads default to little endianness and unlimited length. They all go
 * through ReadNullTerminatedStringToSVP, which records the start position, reads the string and
 * cuts a sub-range of its encoded byte length. JoinStringFields accepts Python tuples and several
 * value/source pair types, so script and C# callers share one path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Data.Memory;
using Utils;
using Utils.Data;
using Utils.Streams;
using Encoding = System.Text.Encoding;
using System.Collections;
using IronPython.Runtime;
namespace Data.Fields
{
    public static class FieldOperations
    {
        #region Public Methods

        /// <summary>
        /// An empty or missing string leaves the field untouched and returns string.Empty;
        /// otherwise the value and source are set together.
        /// </summary>
        public static string ReadNullTerminatedStringToField(Field<string> field, MemoryRange mem, TextEncoding encoding, Endianity endianity, int maxLength)
        {
            var stringPair = ReadNullTerminatedStringToSVP(mem, encoding, endianity, maxLength);

            if (stringPair == null)
                return string.Empty;
            
            field.Value = stringPair.Value;
            field.Source = stringPair.Source;
            
            return stringPair.Value;
        }

        public static string ReadNullTerminatedStringToField(Field<string> field, MemoryRange mem, TextEncoding encoding, int maxLength)
        {
            return ReadNullTerminatedStringToField(field, mem, encoding, Endianity.Little, maxLength);
        }

        public static string ReadNullTerminatedStringToField(Field<string> field, MemoryRange mem, TextEncoding encoding, Endianity endianity)
        {
            return ReadNullTerminatedStringToField(field,mem, encoding, endianity, int.MaxValue);
        }

        public static string ReadNullTerminatedStringToField(Field<string> field, MemoryRange mem, TextEncoding encoding)
        {
            return ReadNullTerminatedStringToField(field, mem, encoding, Endianity.Little);
        }

        public static string ReadNullTerminatedStringToMultiField(MultiField<string> field, MemoryRange mem, TextEncoding encoding, Endianity endianity, int maxLength)
        {
            var stringPair = ReadNullTerminatedStringToSVP(mem, encoding, endianity, maxLength);

            if (stringPair == null)
                return string.Empty;

            // Appends rather than replaces, so repeated reads build up entries in the multi-field.
            field.Add(stringPair);

            return stringPair.Value;
        }

        public static string ReadNullTerminatedStringToMultiField(MultiField<string> field, MemoryRange mem, TextEncoding encoding, int maxLength)
        {
            return ReadNullTerminatedStringToMultiField(field, mem, encoding, Endianity.Little, maxLength);
        }

        public static string ReadNullTerminatedStringToMultiField(MultiField<string> field, MemoryRange mem, TextEncoding encoding, Endianity endianity)
        {
            return ReadNullTerminatedStringToMultiField(field, mem, encoding, endianity, int.MaxValue);
        }

        public static string ReadNullTerminatedStringToMultiField(MultiField<string> field, MemoryRange mem, TextEncoding encoding)
        {
            return ReadNullTerminatedStringToMultiField(field, mem, encoding, Endianity.Little);
        }

        public static SourceValuePair<string> JoinStringFields(IList strings, IList sources)
        {
            return JoinStringFields(strings, sources, " ");
        }

        public static SourceValuePair<string> JoinStringFields(IList strings, IList sources, string sep)
        {
            var tuples = new IronPython.Runtime.PythonList();
            // Pairs are built only up to the length of the shorter list, so extra strings or
            // sources are dropped.
            for (int i = 0; i < Math.Min(strings.Count, sources.Count); i++)
            {
                tuples.append(new PythonTuple(new object[] { strings[i], sources[i] }));
            }

            return JoinStringFields(tuples, sep);
        }

        public static SourceValuePair<string> JoinStringFields(IList tuples)
        {
            return JoinStringFields(tuples, " ");
        }

		/// <summary>
		/// Each item may be a PythonTuple (string, source), an ISourceValuePair, an
		/// IChunkListValuePair or an IChunkStreamValuePair, and other items are skipped. For
		/// example, items ("a", chunkA), ("", chunkB), ("b", null) give "a b" with a source of only
		/// chunkA.
		/// </summary>
		public static SourceValuePair<string> JoinStringFields(IList tuples, string sep)
		{
            var chunks = new List<Chunk>();
		    var sb = new StringBuilder();
			foreach (var tupleObject in tuples)
			{
			    string evidenceString;
                object evidence;

                var tuple = tupleObject as PythonTuple;
                if (tuple != null)
                {
                    evidenceString = tuple[0] as string;
                    evidence = tuple[1];
                }
                else
                {
                    var svp = tupleObject as ISourceValuePair;
                    if (svp != null)
                    {
                        evidenceString = svp.Value as string;
                        evidence = svp.Source;
                    }
                    else
                    {
                        var svp2 = tupleObject as IChunkListValuePair;
                        if (svp2 != null)
                        {
                            evidenceString = svp2.Value as string;
                            // A chunk-list source is wrapped in a MemoryRange so the flattening
                            // below handles it like the other sources.
                            evidence = new MemoryRange(svp2.Source);
                        }
                        else
                        {
                            var svp3 = tupleObject as IChunkStreamValuePair;
                            if (svp3 == null)
                                continue;

                            evidenceString = svp3.Value as string;
                            evidence = svp3.Source;
                        }
                    }
                }

			    // Empty or non-string values are skipped along with their source, so they add no
			    // separator and no evidence.
			    if (string.IsNullOrEmpty(evidenceString))
			        continue;
			    
                // The separator goes only between appended values, never before the first.
                if (sb.Length != 0)
			        sb.Append(sep);
			    sb.Append(evidenceString);
			    // A value with no source still contributes its text.
			    if (evidence == null) 
			        continue;

                // Sources are flattened into chunks: a single Chunk, a MemoryRange's chunks, a
                // List<Chunk>, or a ChunkStream's chunks. Other source types add no chunks.
                var c = evidence as Chunk;
			    if (c != null)
			    {
			        chunks.Add(c);
			    }
			    else
			    {
			        var m = evidence as MemoryRange;
			        if (m != null)
			        {
			            chunks.AddRange(m.Chunks);
			        }
                    else
			        {
			            var chunkList = evidence as List<Chunk>;
			            if (chunkList != null)
			                chunks.AddRange(chunkList);
			            else
			            {
			                var stream = evidence as ChunkStream;
			                if (stream != null)
			                    chunks.AddRange(stream.Chunks);
			            }
			        }
			    }
			}
			// The result range is built from the chunks in the order their values were appended.
			return new SourceValuePair<string>(sb.ToString(), new MemoryRange(chunks));
		}
	
	    #endregion
        #region Strings
        /// <summary>
        /// Gives the byte length of the read string, not counting the terminator, and is used to
        /// size the source range. ASCII and BINARY count one byte per character, while UTF8 and
        /// Unicode (UTF-16) use the encoder, so "ab" is 2 bytes in UTF8 and 4 in Unicode. Other
        /// encodings give 0.
        /// </summary>
        private static int GetStringByteCount(string s, TextEncoding encoding)
        {
            switch (encoding)
            {
                case TextEncoding.ASCII:
                case TextEncoding.BINARY:
                    return s.Length;
                case TextEncoding.UTF8:
                    return Encoding.UTF8.GetByteCount(s);
                case TextEncoding.Unicode:
                    return Encoding.Unicode.GetByteCount(s);
                default:
                    return 0;
            }
        }

        private static SourceValuePair<string> ReadNullTerminatedStringToSVP(MemoryRange mem, TextEncoding encoding, Endianity endianity, int maxLength)
        {
            // The position is taken before reading so the source range starts at the first
            // character.
            var pos = mem.tell();
            var s = TextOperations.ReadNullTerminatedString(mem, encoding, endianity, maxLength);

            // Null and empty results both yield null, which the public callers treat as nothing
            // read.
            if (String.IsNullOrEmpty(s))
                return null;

            return new SourceValuePair<string> { Value = s, Source = mem.GetSubRange(pos, GetStringByteCount(s, encoding)) };
        }
        #endregion
    }
}
