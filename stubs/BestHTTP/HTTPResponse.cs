// Stand-in for BestHTTP (BestHTTP): what the server answered. A request that got no answer has no
// response (the callback is handed null).
using System.Collections.Generic;
using System.Text;

namespace BestHTTP
{
    public class HTTPResponse
    {
        private string _dataAsText;

        internal HTTPResponse(int statusCode, byte[] data, Dictionary<string, List<string>> headers)
        {
            StatusCode = statusCode;
            Data = data;
            Headers = headers;
        }

        public int StatusCode { get; private set; }

        public bool IsSuccess => (StatusCode >= 200 && StatusCode < 300) || StatusCode == 304;

        public byte[] Data { get; private set; }

        public string DataAsText => _dataAsText ?? (_dataAsText = Encoding.UTF8.GetString(Data));

        // Header names in lower case.
        public Dictionary<string, List<string>> Headers { get; private set; }
    }
}
