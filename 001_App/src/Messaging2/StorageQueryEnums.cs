namespace Messaging2
{
	/// <summary>
	/// STORAGE_PROPERTY_ID: which property an IOCTL_STORAGE_QUERY_PROPERTY query asks for.
	/// </summary>
	public enum StoragePropertyId
	{
		StorageDeviceProperty = 0
	}

	/// <summary>
	/// STORAGE_QUERY_TYPE: PropertyStandardQuery asks for the property's descriptor.
	/// </summary>
	public enum StorageQueryType
	{
		PropertyStandardQuery = 0
	}
}
