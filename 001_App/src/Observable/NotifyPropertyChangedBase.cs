/*
 * Provides property-change notification for subclasses. Both raising paths fire PropertyChanged
 * and then call the PropertyChangedCompleted hook. OnPropertyChanged always calls the hook.
 * RaisePropertyChanged calls it only when there is a subscriber and the expression is a member
 * access.
 */
namespace Observable
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Linq.Expressions;

    public abstract class NotifyPropertyChangedBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The Conditional attribute strips calls to this method from builds where DEBUG is not
        /// defined.
        /// </summary>
        [Conditional("DEBUG")]
        [DebuggerStepThrough]
        public void EnsurePropertyExists(string propertyName)
        {
            var propertyDescriptor = TypeDescriptor.GetProperties(this)[propertyName];
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
            PropertyChangedCompleted(propertyName);
        }
        public void RaisePropertyChanged<T>(Expression<Func<T>> expr)
        {
            if (PropertyChanged != null)
            {
                // For example, () => Name raises "Name". Any other expression body raises nothing.
                if (expr.Body is MemberExpression me)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(me.Member.Name));
                    PropertyChangedCompleted(me.Member.Name);
                }
            }
        }
        /// <summary>
        /// Does nothing by default. Subclasses override it to react after listeners have run.
        /// </summary>
        protected virtual void PropertyChangedCompleted(string propertyName) { }
    }
}
