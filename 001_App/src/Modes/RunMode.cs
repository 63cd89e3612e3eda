namespace Modes
{
	/// <summary>
	/// Normal is 1; an unset RunMode holds 0, which is unnamed.
	/// </summary>
	public enum RunMode
	{
		Normal=1
	}

}
