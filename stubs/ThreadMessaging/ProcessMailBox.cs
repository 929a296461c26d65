// Stand-in for ThreadMessaging, written for this project from the calls its parts make. The box is
// a file named after the mailbox in the machine's temp folder, so every process of the machine that
// opens the same name shares it (Mono keeps named mutexes and semaphores inside one process).
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;

namespace ThreadMessaging
{
    /// <summary>
    /// Named mailbox shared by the processes of one machine. A message is written to a private
    /// file and renamed onto the box file; a reader renames the box file to a private name before
    /// reading it. A rename either wins or fails whole, so one writer fills the box and one reader
    /// empties it, with no lock to leave behind if a process dies.
    /// </summary>
    public class ProcessMailBox : IMailBox
    {
        private const int PollMilliseconds = 50;

        private readonly string _boxPath;
        private readonly int _size;

        /// <param name="name">The mailbox name; processes that use the same name share the box.</param>
        /// <param name="size">The largest serialized message, in bytes, the box takes.</param>
        public ProcessMailBox(string name, int size)
        {
            if (string.IsNullOrEmpty(name))
                throw new ArgumentNullException("name");
            if (size <= 0)
                throw new ArgumentOutOfRangeException("size");

            foreach (char c in Path.GetInvalidFileNameChars())
                name = name.Replace(c, '_');

            _boxPath = Path.Combine(Path.GetTempPath(), name + ".mailbox");
            _size = size;
        }

        public object Content
        {
            get { return Take(); }
            set { Put(value); }
        }

        private void Put(object message)
        {
            byte[] bytes;
            using (var buffer = new MemoryStream())
            {
                new BinaryFormatter().Serialize(buffer, message);
                bytes = buffer.ToArray();
            }
            if (bytes.Length > _size)
                throw new ArgumentException(string.Format("The message takes {0} bytes; the mailbox holds {1}.", bytes.Length, _size));

            string privatePath = PrivatePath();
            File.WriteAllBytes(privatePath, bytes);
            try
            {
                // Waits while the box still holds the previous message.
                while (!TryMove(privatePath, _boxPath))
                    Thread.Sleep(PollMilliseconds);
            }
            finally
            {
                if (File.Exists(privatePath))
                    File.Delete(privatePath);
            }
        }

        private object Take()
        {
            string privatePath = PrivatePath();
            while (!TryMove(_boxPath, privatePath))
                Thread.Sleep(PollMilliseconds);

            try
            {
                using (var stream = new FileStream(privatePath, FileMode.Open, FileAccess.Read))
                {
                    return new BinaryFormatter().Deserialize(stream);
                }
            }
            finally
            {
                File.Delete(privatePath);
            }
        }

        private string PrivatePath()
        {
            return _boxPath + "." + Guid.NewGuid().ToString("N") + ".tmp";
        }

        /// <summary>
        /// False when the source is missing (an empty box) or the target exists (a full box).
        /// </summary>
        private static bool TryMove(string source, string target)
        {
            if (!File.Exists(source) || File.Exists(target))
                return false;
            try
            {
                File.Move(source, target);
                return true;
            }
            catch (IOException)
            {
                return false;
            }
        }
    }
}
