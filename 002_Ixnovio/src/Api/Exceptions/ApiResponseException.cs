/*
 * Wraps an API error type in an exception whose message names that type, and keeps the type
 * readable through ApiErrorType.
 */
using System;
using Ixnovio.Communication.Protobuf;


namespace Ixnovio.Api.Exceptions
{
    public class ApiResponseException : Exception
    {
        public ErrorTypeEnum ApiErrorType { get; private set; }

        public ApiResponseException(ErrorTypeEnum errorType) : base($"Api responded with success false and error type {errorType}")
        {
            this.ApiErrorType = errorType;
        }
    }
}
