namespace Ixnovio.Battle
{
  /// <summary>
  /// Star event ids passed with OnStarEarnedEvent, in the order the stars are shown.
  /// </summary>
  public static class Reward
  {
    public const int Tower = 0;
    public const int FiftyPercent = 1;
    public const int HundredPercent = 2;
  }
}
