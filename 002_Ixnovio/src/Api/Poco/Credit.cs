/*
 * Pairs a credits heading with the names listed under it.
 */
using System.Collections.Generic;


namespace Ixnovio.Api.Poco
{
    public class Credit
    {
        public string Header { get; set; }
        public IEnumerable<string> Names { get; set; }
        
    }
}
