/*
 * Turns either a raw error string or a BestHTTP request state with an optional status code into a
 * user-facing Message. The manifest download in RequestInfoServiceBridge uses the state form when
 * its retries run out.
 */
using BestHTTP;
namespace Ixnovio.Api
{
    public class HTTPRequestErrorHandler
    {
        public string Message { get; set; }

        public HTTPRequestErrorHandler(string errorDetails)
        {
            Message = errorDetails;
        }

        /// <summary>
        /// States not listed here, such as a request still in progress, leave Message null. A
        /// status of 200 drops the number: 404 gives "An error 404 has occured!...", while 200
        /// gives "An error  has occured!..." with a double space. A null code also prints nothing,
        /// because an empty Nullable formats as an empty string.
        /// </summary>
        public HTTPRequestErrorHandler(HTTPRequestStates state, int? statusCode = 200)
        {
            switch (state)
            {
                case HTTPRequestStates.Error:
                    Message = $"An error {(statusCode == 200 ? "" : statusCode.ToString())} has occured! Sorry! Please Try again.";
                    break;
                case HTTPRequestStates.Aborted:
                    Message = "Cancelled by User.";
                    break;
                case HTTPRequestStates.ConnectionTimedOut:
                case HTTPRequestStates.TimedOut:
                    Message = "User Connection Timed Out! Please check connection then try again. Sorry!";
                    break;
                case HTTPRequestStates.Finished:
                    Message = $"An error {(statusCode == 200 ? "" : statusCode.ToString())} has occured! Sorry! Please Try again.";
                    break;
                default:
                    break;
            }
        }
    }
}
