using System.Windows;

namespace Behaviors
{
	/// <summary>
	/// Base of a behaviour attached to one element of type T.
	/// </summary>
	public abstract class AttachedBehavior<T> : IAttachedBehavior where T : DependencyObject
	{
		public T AssociatedObject
		{
			get;
			private set;
		}

		DependencyObject IAttachedBehavior.AssociatedObject
		{
			get { return AssociatedObject; }
		}

		public void Attach(DependencyObject dependencyObject)
		{
			AssociatedObject = (T)dependencyObject;
			OnAttached();
		}

		public void Detach()
		{
			AssociatedObject = null;
		}

		protected abstract void OnAttached();
	}
}
