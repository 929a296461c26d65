using System;
using System.Configuration;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows;
using Zalvetor.Common.Services.Interfaces;

namespace WPFComponents.Services.Address
{
    /// <summary>
    /// Looks up street addresses at the address server that the setting AddressServiceUrl names:
    /// a GET of that URL with the point's lat and lon (invariant culture) is answered with the
    /// address as text. Without the setting the service is not available and answers every request
    /// with an error. Each request runs on a pool thread; FinishedWork follows the last answer.
    /// </summary>
    public class AddressService : IAddressService
    {
        private const string UrlSetting = "AddressServiceUrl";
        private const int ConnectTimeout = 2000;

        private readonly Uri _url;
        private int _pending;

        public AddressService()
            : this(ConfigurationManager.AppSettings[UrlSetting])
        {
        }

        public AddressService(string url)
        {
            Uri uri;
            if (Uri.TryCreate(url, UriKind.Absolute, out uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
            {
                _url = uri;
            }
        }

        public bool IsAvaliable
        {
            get { return _url != null; }
        }

        /// <summary>
        /// Whether the address server accepts a connection now.
        /// </summary>
        public bool IsAccessable
        {
            get
            {
                if (!IsAvaliable)
                {
                    return false;
                }
                try
                {
                    using (var client = new TcpClient())
                    {
                        return client.ConnectAsync(_url.Host, _url.Port).Wait(ConnectTimeout) && client.Connected;
                    }
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        public event Action FinishedWork;

        public void GetAddress(Point point, Action<AddressResultArgs> callback, Guid requestId)
        {
            if (callback == null)
            {
                throw new ArgumentNullException("callback");
            }
            Interlocked.Increment(ref _pending);
            ThreadPool.QueueUserWorkItem(state =>
            {
                AddressResultArgs result;
                try
                {
                    result = new AddressResultArgs(requestId, LookUp(point), null);
                }
                catch (Exception e)
                {
                    result = new AddressResultArgs(requestId, null, e);
                }
                try
                {
                    callback(result);
                }
                finally
                {
                    if (Interlocked.Decrement(ref _pending) == 0 && FinishedWork != null)
                    {
                        FinishedWork();
                    }
                }
            });
        }

        private string LookUp(Point point)
        {
            if (!IsAvaliable)
            {
                throw new InvalidOperationException("No address service is available: the setting " + UrlSetting + " names none.");
            }
            var request = new UriBuilder(_url);
            string query = string.Format(CultureInfo.InvariantCulture, "lat={0:R}&lon={1:R}", point.Y, point.X);
            request.Query = string.IsNullOrEmpty(request.Query) ? query : request.Query.Substring(1) + "&" + query;
            using (var client = new WebClient { Encoding = Encoding.UTF8 })
            {
                return client.DownloadString(request.Uri).Trim();
            }
        }
    }
}
