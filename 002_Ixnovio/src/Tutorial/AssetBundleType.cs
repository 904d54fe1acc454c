/*
 * Names the asset bundle categories; their values are 0, 1 and 2 in declaration order.
 */
namespace Ixnovio.Tutorial
{
    public enum AssetBundleType
    {
        Tutorial,
        UI,
        Sounds
    }
}
