/*
 * Reads and writes a value by property name, typed only as object.
 */
namespace PropertyAccess
{
    public interface IPropertyAccessor
    {
        object GetPropertyValue(string propertyName);

        void SetPropertyValue(string propertyName, object data);
    }
}
