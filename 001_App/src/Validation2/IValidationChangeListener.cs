/*
 * Callback contract whose ValidationExceptionsChanged method receives an int count.
 */
namespace Validation2
{
	public interface IValidationChangeListener
	{
		void ValidationExceptionsChanged(int count);
	}
}
