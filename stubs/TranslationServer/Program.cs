// Stand-in, written for this project, for the local SOAP translation server that 028's
// GalneTorPremiumTextTranslator talks to. It listens on loopback at the port that the registry
// setting ProxyPort names (HKLM\SOFTWARE\LogoMedia\TranslateDotNet Server), answers the
// Translation and GetInstalledLanguagePairs calls, and translates word by word with a small table.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml;
using Microsoft.Win32;

namespace TranslationServer
{
    public class Server : IDisposable
    {
        public const string RegistryKey = @"SOFTWARE\LogoMedia\TranslateDotNet Server";
        public const string PortValueName = "ProxyPort";

        private static readonly Dictionary<string, Dictionary<string, string>> Words = new Dictionary<string, Dictionary<string, string>>
        {
            { "en>de", Table("hello=hallo", "world=welt", "good=gut", "morning=morgen", "call=anruf", "me=mich", "the=die", "phone=telefon", "message=nachricht", "yes=ja", "no=nein") },
            { "de>en", Table("hallo=hello", "welt=world", "gut=good", "morgen=morning", "anruf=call", "mich=me", "die=the", "telefon=phone", "nachricht=message", "ja=yes", "nein=no") },
            { "en>fr", Table("hello=bonjour", "world=monde", "good=bon", "phone=téléphone", "message=message", "yes=oui", "no=non") },
        };

        private readonly TcpListener _listener;

        /// <summary>Listens at the port that the registry setting names.</summary>
        public static Server Start()
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(RegistryKey))
            {
                object port = key == null ? null : key.GetValue(PortValueName);
                if (port == null)
                {
                    throw new InvalidOperationException("No " + PortValueName + " under HKLM\\" + RegistryKey);
                }
                return new Server((int)port);
            }
        }

        private Server(int port)
        {
            _listener = new TcpListener(IPAddress.Loopback, port);
            _listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            _listener.Stop();
        }

        /// <summary>
        /// Plain HTTP/1.1 over TCP, one request per connection: the client may POST with no body and
        /// no Content-Length.
        /// </summary>
        private void Serve()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = _listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }
                using (client)
                using (NetworkStream stream = client.GetStream())
                {
                    string head = ReadHead(stream);
                    Match length = Regex.Match(head, @"^Content-Length:\s*(\d+)", RegexOptions.Multiline | RegexOptions.IgnoreCase);
                    byte[] request = new byte[length.Success ? int.Parse(length.Groups[1].Value) : 0];
                    for (int read = 0; read < request.Length; )
                    {
                        read += stream.Read(request, read, request.Length - read);
                    }
                    string command = head.Split(' ')[1].Trim('/');
                    string reply = command == "GetInstalledLanguagePairs" ? LanguagePairs() : Translate(Encoding.UTF8.GetString(request));
                    byte[] body = Encoding.UTF8.GetBytes(reply);
                    byte[] header = Encoding.ASCII.GetBytes(string.Format("HTTP/1.1 200 OK\r\nContent-Type: text/xml; charset=utf-8\r\nContent-Length: {0}\r\nConnection: close\r\n\r\n", body.Length));
                    stream.Write(header, 0, header.Length);
                    stream.Write(body, 0, body.Length);
                }
            }
        }

        private static string ReadHead(Stream stream)
        {
            StringBuilder head = new StringBuilder();
            while (!head.ToString().EndsWith("\r\n\r\n"))
            {
                int b = stream.ReadByte();
                if (b < 0)
                {
                    break;
                }
                head.Append((char)b);
            }
            return head.ToString();
        }

        private static string LanguagePairs()
        {
            return Envelope("<LanguagePairs>" + string.Concat(Words.Keys.Select(pair => string.Format("<LanguagePair Source=\"{0}\" Target=\"{1}\"/>", pair.Split('>')[0], pair.Split('>')[1]))) + "</LanguagePairs>");
        }

        private static string Translate(string request)
        {
            XmlDocument doc = new XmlDocument { XmlResolver = null };
            doc.LoadXml(request);
            string source = Text(doc, "t:sourceLang");
            string target = Text(doc, "t:targetLang");
            bool html = Option(doc, "HTML") == "1";
            string text = doc.GetElementsByTagName("sourceText")[0].InnerText.Trim();

            string detected = null;
            if (source.Length == 0 && Option(doc, "DetectSourceLanguage") == "1")
            {
                source = detected = Detect(text);
                if (source == null)
                {
                    return Envelope("<W>unknown source language for translation</W>");
                }
            }
            if (source == target)
            {
                return Envelope("<I>no translation required, as source language is same as translation language</I>");
            }
            Dictionary<string, string> table;
            if (!Words.TryGetValue(source + ">" + target, out table))
            {
                return Envelope("<W>requested language pair is not supported by this server</W>");
            }
            if (html)
            {
                return Envelope("<return>" + SecurityElement.Escape(WordByWord(text, table)) + "</return>");
            }
            StringBuilder sentences = new StringBuilder();
            if (detected != null)
            {
                sentences.AppendFormat("<SourceLanguage>{0}</SourceLanguage>", detected);
            }
            foreach (string line in text.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                sentences.AppendFormat("<Sentence><Source>{0}</Source><Translation>{1}</Translation></Sentence>",
                    SecurityElement.Escape(line.Trim()), SecurityElement.Escape(WordByWord(line.Trim(), table)));
            }
            return Envelope(sentences.ToString());
        }

        /// <summary>The source language whose words the text uses most, or null where it uses none.</summary>
        private static string Detect(string text)
        {
            string[] words = Regex.Matches(text.ToLowerInvariant(), @"\w+").Cast<Match>().Select(m => m.Value).ToArray();
            var best = Words.GroupBy(pair => pair.Key.Split('>')[0])
                .Select(g => new { Language = g.Key, Hits = words.Count(w => g.Any(pair => pair.Value.ContainsKey(w))) })
                .OrderByDescending(l => l.Hits).First();
            return best.Hits > 0 ? best.Language : null;
        }

        private static string WordByWord(string text, Dictionary<string, string> table)
        {
            return Regex.Replace(text, @"\w+", m =>
            {
                string word;
                if (!table.TryGetValue(m.Value.ToLowerInvariant(), out word))
                {
                    return m.Value;
                }
                return char.IsUpper(m.Value[0]) ? char.ToUpper(word[0]) + word.Substring(1) : word;
            });
        }

        private static string Text(XmlDocument doc, string name)
        {
            XmlNodeList nodes = doc.GetElementsByTagName(name);
            return nodes.Count > 0 ? nodes[0].InnerText.Trim() : string.Empty;
        }

        private static string Option(XmlDocument doc, string name)
        {
            return doc.GetElementsByTagName("t:Option").Cast<XmlElement>().Where(e => e.GetAttribute("Name") == name).Select(e => e.InnerText).FirstOrDefault();
        }

        private static string Envelope(string body)
        {
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?><SOAP:Envelope xmlns:SOAP=\"http://schemas.xmlsoap.org/soap/envelope/\"><SOAP:Body><TranslateResponse>"
                + body + "</TranslateResponse></SOAP:Body></SOAP:Envelope>";
        }

        private static Dictionary<string, string> Table(params string[] entries)
        {
            return entries.Select(e => e.Split('=')).ToDictionary(e => e[0], e => e[1]);
        }
    }

    public static class Program
    {
        /// <summary>Runs the server until Enter is pressed.</summary>
        public static void Main()
        {
            using (Server.Start())
            {
                Console.WriteLine("Translation server stand-in is listening; press Enter to stop.");
                Console.ReadLine();
            }
        }
    }
}
