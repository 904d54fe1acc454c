// Stand-in for BestHTTP (BestHTTP): the manager that sends every request through one shared
// HttpClient and hands each result to the engine's main loop (UnityEngine.EngineHost.Post).
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto.Tls;
using UnityEngine;

namespace BestHTTP
{
    public class HTTPProxy
    {
        public HTTPProxy(Uri address)
        {
            Address = address;
        }

        public Uri Address { get; private set; }
    }

    public static class HTTPManager
    {
        private static readonly HttpRequestOptionsKey<ICertificateVerifyer> VerifierKey = new HttpRequestOptionsKey<ICertificateVerifyer>("BestHTTP.CertificateVerifyer");
        private static readonly object Gate = new object();

        private static HttpClient _client;
        private static HTTPProxy _clientProxy;

        // Used by every request sent after it is set; null sends directly (no system proxy).
        public static HTTPProxy Proxy { get; set; }

        internal static void Process(HTTPRequest request, HttpRequestMessage message)
        {
            if (request.CustomCertificateVerifyer != null)
            {
                message.Options.Set(VerifierKey, request.CustomCertificateVerifyer);
            }

            HttpClient client = GetClient();
            TimeSpan timeout = request.Timeout;
            Task.Run(() => ExchangeAsync(client, request, message, timeout));
        }

        private static async Task ExchangeAsync(HttpClient client, HTTPRequest request, HttpRequestMessage message, TimeSpan timeout)
        {
            HTTPRequestStates state;
            HTTPResponse response = null;
            Exception error = null;

            using (var cancellation = timeout > TimeSpan.Zero ? new CancellationTokenSource(timeout) : new CancellationTokenSource())
            {
                try
                {
                    using (HttpResponseMessage reply = await client.SendAsync(message, cancellation.Token).ConfigureAwait(false))
                    {
                        byte[] data = await reply.Content.ReadAsByteArrayAsync(cancellation.Token).ConfigureAwait(false);
                        response = new HTTPResponse((int)reply.StatusCode, data, ReadHeaders(reply));
                        state = HTTPRequestStates.Finished;
                    }
                }
                catch (OperationCanceledException e) when (cancellation.IsCancellationRequested)
                {
                    state = HTTPRequestStates.TimedOut;
                    error = e;
                }
                catch (Exception e)
                {
                    state = IsConnectTimeout(e) ? HTTPRequestStates.ConnectionTimedOut : HTTPRequestStates.Error;
                    error = e;
                }
                finally
                {
                    message.Dispose();
                }
            }

            EngineHost.Post(() => request.Finish(state, response, error));
        }

        private static HttpClient GetClient()
        {
            lock (Gate)
            {
                if (_client == null || _clientProxy != Proxy)
                {
                    var handler = new HttpClientHandler
                    {
                        UseProxy = Proxy != null,
                        Proxy = Proxy != null ? new WebProxy(Proxy.Address) : null,
                        ServerCertificateCustomValidationCallback = ValidateCertificate
                    };

                    // Requests still in flight on the old client finish on it; it is not disposed.
                    _client = new HttpClient(handler) { Timeout = System.Threading.Timeout.InfiniteTimeSpan };
                    _clientProxy = Proxy;
                }

                return _client;
            }
        }

        private static bool ValidateCertificate(HttpRequestMessage message, X509Certificate2 certificate, X509Chain chain, SslPolicyErrors errors)
        {
            if (!message.Options.TryGetValue(VerifierKey, out ICertificateVerifyer verifier))
            {
                return errors == SslPolicyErrors.None;
            }

            var certificates = new List<X509CertificateStructure>();
            if (chain != null && chain.ChainElements.Count > 0)
            {
                foreach (X509ChainElement element in chain.ChainElements)
                {
                    certificates.Add(X509CertificateStructure.GetInstance(Asn1Object.FromByteArray(element.Certificate.RawData)));
                }
            }
            else if (certificate != null)
            {
                certificates.Add(X509CertificateStructure.GetInstance(Asn1Object.FromByteArray(certificate.RawData)));
            }

            return verifier.IsValid(message.RequestUri, certificates.ToArray());
        }

        private static Dictionary<string, List<string>> ReadHeaders(HttpResponseMessage reply)
        {
            var headers = new Dictionary<string, List<string>>();
            foreach (KeyValuePair<string, IEnumerable<string>> header in reply.Headers)
            {
                AddHeader(headers, header);
            }

            foreach (KeyValuePair<string, IEnumerable<string>> header in reply.Content.Headers)
            {
                AddHeader(headers, header);
            }

            return headers;
        }

        private static void AddHeader(Dictionary<string, List<string>> headers, KeyValuePair<string, IEnumerable<string>> header)
        {
            string name = header.Key.ToLowerInvariant();
            if (!headers.TryGetValue(name, out var values))
            {
                values = new List<string>();
                headers.Add(name, values);
            }

            values.AddRange(header.Value);
        }

        private static bool IsConnectTimeout(Exception exception)
        {
            for (Exception e = exception; e != null; e = e.InnerException)
            {
                if (e is TimeoutException || (e is SocketException socketError && socketError.SocketErrorCode == SocketError.TimedOut))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
