/*
 * The only member, IconOverlay, is 5, so the default zero names no member.
 */
namespace Overlays
{
	public enum OverlayKind
	{
		IconOverlay =5
	}
}
