/*
 * Exception that pairs a caller-supplied message with an HTTP status code, which is exposed
 * read-only through StatusCode.
 */
using System;

namespace Ixnovio.Api.Exceptions
{
    public class HTTPErrorException : Exception
    {
        public int StatusCode { get; private set; }
        
        public HTTPErrorException(int statusCode, string message) : base(message)
        {
            this.StatusCode = statusCode;
        }
    }
}
