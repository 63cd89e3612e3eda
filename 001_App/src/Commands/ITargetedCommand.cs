/*
 * Command contract exposing a Target, a value-taking Execute, and Invalidate.
 */
using System.Windows;
using System.Windows.Media.Animation;

namespace Commands
{
	public interface ITargetedCommand
	{
		object Target {get;}
		void Execute(object value);
		void Invalidate();
	}
}
