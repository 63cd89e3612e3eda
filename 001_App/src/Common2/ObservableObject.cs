/*
 * Base for objects that report property changes through INotifyPropertyChanged. PropertyChanged is
 * raised either from a property name string or from a lambda that names the property.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using ErrorResponses;
namespace Common2
{
    public abstract class ObservableObject : System.ComponentModel.INotifyPropertyChanged
    {
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged(string propertyName)
        {
            RaisePropertyChanged(propertyName);
        }

        public void RaisePropertyChanged(string propertyName)
        {
            // With no subscribers the event is null, so nothing is raised.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        public void NotifyExpressionChanged<X>(Expression<Func<X>> raiser)
        {
            if (this.PropertyChanged != null)
            {
                // Only a plain member access such as () => IsChecked yields a name, here
                // "IsChecked"; any other lambda body raises nothing.
                var body = raiser.Body as MemberExpression;
                if (body != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs(body.Member.Name));
                }
            }
        }
    }
}
