/*
 * Fixes the HTTP method of BestHTTPApiRequest to Put; with the JWT constructor the token goes out
 * as Bearer auth, and an empty token makes sends fail as logged out.
 */
using BestHTTP;

namespace Ixnovio.Api.BestHTTP
{
    public class BestHTTPPutRequest : BestHTTPApiRequest
    {
        public BestHTTPPutRequest(string route, IRequestInfoService requestInfoService) 
            : base(HTTPMethods.Put, route, requestInfoService)
        {
        }
        
        public BestHTTPPutRequest(string route, string playerJwt, IRequestInfoService requestInfoService) 
            : base(HTTPMethods.Put, route, playerJwt, requestInfoService)
        {
        }
    }
}
