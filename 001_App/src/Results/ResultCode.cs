namespace Results
{
	/// <summary>
	/// None is zero, so an unset ResultCode field reads as None.
	/// </summary>
	public enum ResultCode
	{
		None=0
	}
}
