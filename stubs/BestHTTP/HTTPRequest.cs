// Stand-in for BestHTTP (BestHTTP): the request the game builds and sends. It goes out for real
// through HTTPManager's shared HttpClient; the result comes back on the engine's main loop.
using System;
using System.Collections.Generic;
using System.Net.Http;
using Org.BouncyCastle.Crypto.Tls;
using UnityEngine;

namespace BestHTTP
{
    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);

    public delegate void OnDownloadProgressDelegate(HTTPRequest originalRequest, long downloaded, long downloadLength);

    public enum HTTPMethods
    {
        Get,
        Head,
        Post,
        Put,
        Delete,
        Patch
    }

    public enum HTTPRequestStates
    {
        Initial,
        Queued,
        Processing,
        Finished,
        Error,
        Aborted,
        ConnectionTimedOut,
        TimedOut
    }

    public class HTTPRequest
    {
        // Header names keep the order and the case they were added in; AddHeader appends a value.
        private readonly Dictionary<string, List<string>> _headers = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);

        public HTTPRequest(Uri uri, HTTPMethods methodType)
            : this(uri, methodType, null)
        {
        }

        public HTTPRequest(Uri uri, HTTPMethods methodType, OnRequestFinishedDelegate callback)
        {
            Uri = uri;
            MethodType = methodType;
            Callback = callback;
        }

        public Uri Uri { get; private set; }

        public HTTPMethods MethodType { get; set; }

        public byte[] RawData { get; set; }

        // Whole exchange, from sending to the last byte of the body; past it the state is TimedOut.
        public TimeSpan Timeout { get; set; } = TimeSpan.FromSeconds(60);

        // There is no cache here; the flag is only kept.
        public bool DisableCache { get; set; }

        public OnRequestFinishedDelegate Callback { get; set; }

        public OnDownloadProgressDelegate OnProgress;

        // Asked, for https only, to accept the server's certificates instead of the system check.
        public ICertificateVerifyer CustomCertificateVerifyer { get; set; }

        public HTTPRequestStates State { get; private set; }

        // Set when the exchange failed (Error, ConnectionTimedOut, TimedOut).
        public Exception Exception { get; private set; }

        public void AddHeader(string name, string value)
        {
            if (!_headers.TryGetValue(name, out var values))
            {
                values = new List<string>();
                _headers.Add(name, values);
            }

            values.Add(value);
        }

        /// <summary>
        /// Sends the request; the same object may be sent again once its callback has run.
        /// </summary>
        public HTTPRequest Send()
        {
            State = HTTPRequestStates.Processing;
            Exception = null;
            HTTPManager.Process(this, CreateMessage());
            return this;
        }

        internal HttpRequestMessage CreateMessage()
        {
            var message = new HttpRequestMessage(ToHttpMethod(MethodType), Uri);

            bool hasContentHeader = false;
            foreach (string name in _headers.Keys)
            {
                hasContentHeader |= name.StartsWith("Content-", StringComparison.OrdinalIgnoreCase)
                    && !name.Equals("Content-Length", StringComparison.OrdinalIgnoreCase);
            }

            if (RawData != null || hasContentHeader)
            {
                message.Content = new ByteArrayContent(RawData ?? Array.Empty<byte>());
            }

            foreach (KeyValuePair<string, List<string>> header in _headers)
            {
                // HttpClient writes Content-Length itself from the body.
                if (header.Key.Equals("Content-Length", StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }

                if (!message.Headers.TryAddWithoutValidation(header.Key, header.Value))
                {
                    message.Content?.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }
            }

            return message;
        }

        // Runs on the main loop.
        internal void Finish(HTTPRequestStates state, HTTPResponse response, Exception exception)
        {
            State = state;
            Exception = exception;

            try
            {
                if (response != null && OnProgress != null)
                {
                    OnProgress(this, response.Data.Length, response.Data.Length);
                }

                Callback?.Invoke(this, response);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        private static HttpMethod ToHttpMethod(HTTPMethods method)
        {
            switch (method)
            {
                case HTTPMethods.Head:
                    return HttpMethod.Head;
                case HTTPMethods.Post:
                    return HttpMethod.Post;
                case HTTPMethods.Put:
                    return HttpMethod.Put;
                case HTTPMethods.Delete:
                    return HttpMethod.Delete;
                case HTTPMethods.Patch:
                    return HttpMethod.Patch;
                default:
                    return HttpMethod.Get;
            }
        }
    }
}
