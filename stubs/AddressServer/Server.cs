// Stand-in, written for this project, for the address server that 047's AddressService asks
// (the setting AddressServiceUrl names it). It listens on loopback only, answers a GET with lat and
// lon by the address of the nearest place of a small table within one kilometre, as plain text,
// and answers 404 when no place is that near, 400 when the point is missing.
using System;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace AddressServer
{
    public class Server : IDisposable
    {
        private const double EarthRadiusKm = 6371.0;
        private const double MaximumDistanceKm = 1.0;

        private static readonly Place[] Places =
        {
            new Place(52.5163, 13.3777, "Pariser Platz, 10117 Berlin, Germany"),
            new Place(48.8584, 2.2945, "5 Avenue Anatole France, 75007 Paris, France"),
            new Place(41.8902, 12.4922, "Piazza del Colosseo 1, 00184 Roma, Italy"),
            new Place(40.6892, -74.0445, "Liberty Island, New York, NY 10004, USA"),
        };

        private readonly HttpListener _listener = new HttpListener();

        private Server(int port)
        {
            Url = string.Format(CultureInfo.InvariantCulture, "http://127.0.0.1:{0}/address/", port);
            _listener.Prefixes.Add(Url);
            _listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        /// <summary>The URL to set as AddressServiceUrl.</summary>
        public string Url { get; private set; }

        /// <summary>Listens at a free loopback port.</summary>
        public static Server Start()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return new Server(port);
        }

        public void Dispose()
        {
            _listener.Close();
        }

        private void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                Answer(context);
            }
        }

        private static void Answer(HttpListenerContext context)
        {
            double lat, lon;
            string text;
            if (!TryRead(context.Request.QueryString["lat"], out lat) || !TryRead(context.Request.QueryString["lon"], out lon))
            {
                context.Response.StatusCode = 400;
                text = "lat and lon are needed";
            }
            else
            {
                Place nearest = Places.OrderBy(p => p.DistanceKm(lat, lon)).First();
                if (nearest.DistanceKm(lat, lon) > MaximumDistanceKm)
                {
                    context.Response.StatusCode = 404;
                    text = "no address near this point";
                }
                else
                {
                    text = nearest.Address;
                }
            }
            byte[] body = Encoding.UTF8.GetBytes(text);
            context.Response.ContentType = "text/plain; charset=utf-8";
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }

        private static bool TryRead(string value, out double number)
        {
            return double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number);
        }

        private class Place
        {
            private readonly double _lat;
            private readonly double _lon;

            public Place(double lat, double lon, string address)
            {
                _lat = lat;
                _lon = lon;
                Address = address;
            }

            public string Address { get; private set; }

            /// <summary>Great-circle distance by the haversine formula.</summary>
            public double DistanceKm(double lat, double lon)
            {
                double dLat = ToRadians(lat - _lat);
                double dLon = ToRadians(lon - _lon);
                double a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) +
                           Math.Cos(ToRadians(_lat)) * Math.Cos(ToRadians(lat)) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
                return 2 * EarthRadiusKm * Math.Asin(Math.Sqrt(a));
            }

            private static double ToRadians(double degrees)
            {
                return degrees * Math.PI / 180.0;
            }
        }
    }
}
