/*
 * Fixes the HTTP method of BestHTTPApiRequest to Get; with the JWT constructor the token goes out
 * as Bearer auth, and an empty token makes sends fail as logged out.
 */
using BestHTTP;

namespace Ixnovio.Api.BestHTTP
{
    public class BestHTTPGetRequest : BestHTTPApiRequest
    {
        public BestHTTPGetRequest(string route, IRequestInfoService requestInfoService) 
            : base(HTTPMethods.Get, route, requestInfoService)
        {
        }
        
        public BestHTTPGetRequest(string route, string playerJwt, IRequestInfoService requestInfoService) 
            : base(HTTPMethods.Get, route, playerJwt, requestInfoService)
        {
        }
    }
}
