/*
 * Fixes the HTTP method of BestHTTPApiRequest to Patch; with the JWT constructor the token goes
 * out as Bearer auth, and an empty token makes sends fail as logged out.
 */
using BestHTTP;

namespace Ixnovio.Api.BestHTTP
{
    public class BestHTTPPatchRequest : BestHTTPApiRequest
    {
        public BestHTTPPatchRequest(string route, IRequestInfoService requestInfoService) 
            : base(HTTPMethods.Patch, route, requestInfoService)
        {
        }
        
        public BestHTTPPatchRequest(string route, string playerJwt, IRequestInfoService requestInfoService) 
            : base(HTTPMethods.Patch, route, playerJwt, requestInfoService)
        {
        }
    }
}
