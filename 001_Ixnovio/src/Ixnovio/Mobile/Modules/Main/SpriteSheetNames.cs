/*
 * Sprite sheet identifiers; None is the last, valued 5, not 0.
 */
namespace Ixnovio.Mobile.Modules.Main
{
	public enum SpriteSheetNames
	{
		UI_Buttons,

		UI_Designs,

		UI_Icons,

		UI_Illustrations,

		UI_Backgrounds,

		None,
	}
}
