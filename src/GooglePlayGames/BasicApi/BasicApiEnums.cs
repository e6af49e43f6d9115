/*
 * DataSource chooses between cache-or-network reads and network-only reads; the Gravity values are
 * Android gravity constants used for popup placement.
 */
namespace GooglePlayGames.BasicApi
{
    public enum DataSource
    {
        ReadCacheOrNetwork, ReadNetworkOnly
    }

    public enum Gravity
    {
        TOP = 48,
        BOTTOM = 80,
        LEFT = 3,
        RIGHT = 5,
        CENTER_HORIZONTAL = 1
    }
}
