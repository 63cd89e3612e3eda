namespace Placement
{
	/// <summary>
	/// Unspecified is zero, the value any unset Alignment field holds.
	/// </summary>
	public enum Alignment
	{
		Unspecified=0
	}
}
