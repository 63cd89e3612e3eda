/*
 * Contract for attaching to and detaching from a WPF DependencyObject, exposing AssociatedObject.
 */
using System.Windows;

namespace Behaviors
{
	public interface IAttachedBehavior
	{
		void Attach(DependencyObject dependencyObject);
		void Detach();
		DependencyObject AssociatedObject
		{
			get;
		}
	}

}
