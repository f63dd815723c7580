/*
 * Chooses where StringExtensions.TrimPad pads: Left pads right, Right pads left, Center pads both
 * sides.
 */
namespace evdaro.Extensions;

public enum TextAlignment
{
	Left,
	Right,
	Center,
}
