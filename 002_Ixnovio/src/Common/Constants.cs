/*
 * Shared timeout in seconds; because it is a const, its value is compiled into callers.
 */
namespace Ixnovio.Common {
    public static class Constants {
        public const double TimeoutSeconds = 61d;
    }
}
