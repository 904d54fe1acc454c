/*
 * Callback that receives the new great hall level as an unsigned integer.
 */
namespace Ixnovio.Mobile.Bridge {

    public delegate void GreatHallLevelEventHandler(uint newGreatHallLevel);
}
