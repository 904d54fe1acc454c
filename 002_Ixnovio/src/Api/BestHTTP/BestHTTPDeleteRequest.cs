/*
 * Fixes the HTTP method of BestHTTPApiRequest to Delete; with the JWT constructor the token goes
 * out as Bearer auth, and an empty token makes sends fail as logged out.
 */
using BestHTTP;

namespace Ixnovio.Api.BestHTTP
{
    public class BestHTTPDeleteRequest : BestHTTPApiRequest
    {
        public BestHTTPDeleteRequest(string route, IRequestInfoService requestInfoService) 
            : base(HTTPMethods.Delete, route, requestInfoService)
        {
        }
        
        public BestHTTPDeleteRequest(string route, string playerJwt, IRequestInfoService requestInfoService) 
            : base(HTTPMethods.Delete, route, playerJwt, requestInfoService)
        {
        }
    }
}
