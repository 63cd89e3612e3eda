/*
 * One member, None, which is zero and so the default value.
 */
namespace Storage4
{
	public enum ItemState
	{
		None=0,
	}
}
