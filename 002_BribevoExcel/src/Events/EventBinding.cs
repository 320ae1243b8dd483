/*
 * Disposable contracts that pair a bindable object, set up against a target, with a binding whose
 * events can be switched on or off.
 */
using System;
using System.Diagnostics.Contracts;

namespace Bribevo.Excel.Events
{
	public interface IEventBindable<Target> : IDisposable
		where Target : class, IEventBinding
	{
		void Setup(Target target);
	}


	public interface IEventBinding : IDisposable
	{
		void SetupEventBinding();

		bool EventsEnabled { get; set; }
	}
}
