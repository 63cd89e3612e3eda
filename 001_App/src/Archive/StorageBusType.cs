namespace Archive
{
	/// <summary>
	/// STORAGE_BUS_TYPE: the bus a storage device is attached by.
	/// </summary>
	public enum StorageBusType
	{
		BusTypeUsb = 7
	}
}
