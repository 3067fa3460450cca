// Alsanor framework stand-in: a message broker; handlers subscribe to a message type and receive
// every message of that type published. (The game imports this namespace but calls none of it.)
using System;
using System.Collections.Generic;

namespace Alsanor.Broker
{
	public static class Broker
	{
		private static readonly Dictionary<Type, Delegate> _handlers = new Dictionary<Type, Delegate>();

		public static void Subscribe<T>(Action<T> handler)
		{
			_handlers.TryGetValue(typeof(T), out Delegate current);
			_handlers[typeof(T)] = Delegate.Combine(current, handler);
		}

		public static void Unsubscribe<T>(Action<T> handler)
		{
			_handlers.TryGetValue(typeof(T), out Delegate current);
			_handlers[typeof(T)] = Delegate.Remove(current, handler);
		}

		public static void Publish<T>(T message)
		{
			_handlers.TryGetValue(typeof(T), out Delegate handlers);
			(handlers as Action<T>)?.Invoke(message);
		}
	}
}
