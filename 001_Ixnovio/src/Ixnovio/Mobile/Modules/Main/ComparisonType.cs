/*
 * Four comparison kinds, valued 0 to 3: equality, inequality, ordering.
 */
namespace Ixnovio.Mobile.Modules.Main
{
    public enum ComparisonType
    {
        EqualTo,
        NotEqualTo,
        GreaterThan,
        LessThan
    }

}
