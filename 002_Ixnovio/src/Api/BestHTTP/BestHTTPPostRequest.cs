/*
 * Fixes the HTTP method of BestHTTPApiRequest to Post; with the JWT constructor the token goes out
 * as Bearer auth, and an empty token makes sends fail as logged out.
 */
using BestHTTP;

namespace Ixnovio.Api.BestHTTP
{
    public class BestHTTPPostRequest : BestHTTPApiRequest
    {
        public BestHTTPPostRequest(string route, IRequestInfoService requestInfoService) 
            : base(HTTPMethods.Post, route, requestInfoService)
        {
        }
        
        public BestHTTPPostRequest(string route, string playerJwt, IRequestInfoService requestInfoService) 
            : base(HTTPMethods.Post, route, playerJwt, requestInfoService)
        {
        }
    }
}
