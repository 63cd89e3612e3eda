/*
 * Counts the validation errors raised under the attached element and reports the running count to
 * the element's data context whenever that context implements IValidationChangeListener.
 */
namespace Behaviors
{
    using System.Windows;
    using System.Windows.Controls;
    using Validation2;

    public class ValidationErrorBehavior : AttachedBehavior<FrameworkElement>
    {
        private int errorCount = 0;
        protected override void OnAttached()
        {
            AssociatedObject.AddHandler(Validation.ErrorEvent, new System.EventHandler<ValidationErrorEventArgs>(OnValidationError));
        }
        private void OnValidationError(object sender, ValidationErrorEventArgs e)
        {
            // Errors without an exception, such as those from IDataErrorInfo, are skipped.
            if (e.Error.Exception == null)
                return;

            // Any action other than Added counts as a removal.
            if (e.Action == ValidationErrorEventAction.Added)
                errorCount++;
            else
                errorCount--;
            if (AssociatedObject.DataContext is IValidationChangeListener)
                ((IValidationChangeListener)AssociatedObject.DataContext).ValidationExceptionsChanged(errorCount);
        }
    }
}
