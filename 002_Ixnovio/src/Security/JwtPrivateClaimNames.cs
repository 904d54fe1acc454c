/*
 * Holds a private JWT claim name as a const; being const, its value is copied at compile time into
 * each assembly that reads it.
 */
namespace Ixnovio.Security
{
    public struct JwtPrivateClaimNames
    {
        public const string Route = "unirt";
    }
}
