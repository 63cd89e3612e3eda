/*
 * The only member, False, is 1, so the default zero names no member.
 */
namespace Toggles
{
	public enum ToggleState
	{
		False=1
	}
}
