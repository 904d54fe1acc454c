/*
 * Callback that receives the new theme as an unsigned integer.
 */
namespace Ixnovio.Mobile.Bridge {

    public delegate void ThemeEventHandler(uint newTheme);
}
