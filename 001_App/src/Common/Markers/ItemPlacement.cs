/*
 * The single member, None, is zero, so it is also the default value.
 */
namespace Common.Markers
{
	public enum ItemPlacement
	{
        None = 0
	}
}
