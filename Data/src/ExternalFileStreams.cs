using System.Collections.Generic;
using System.IO;

namespace Data
{
    /// <summary>
    /// Files a project keeps open for its data (e.g. the files of a report), closed together when
    /// the project goes.
    /// </summary>
    public class ExternalFileStreams
    {
        private readonly List<Stream> _streams = new List<Stream>();

        public void Add(Stream stream)
        {
            lock (_streams)
            {
                _streams.Add(stream);
            }
        }

        public void CloseAll()
        {
            List<Stream> streams;
            lock (_streams)
            {
                streams = new List<Stream>(_streams);
                _streams.Clear();
            }
            foreach (var stream in streams)
            {
                stream.Dispose();
            }
        }
    }
}
