/*
 * Two in-process dispatch points: ModuleInfo broadcasts keyed events to whoever subscribed, and
 * Actions calls the single handler registered for a module name and key.
 */
using System;
using System.Collections.Generic;

namespace PELDEBEX.Client.Framework
{
    public class ModuleInfo
    {
        public event Action<string, object, object> SupportedEvent;

        public void RaiseSupportedEvent(string eventKey, object sender, object args)
        {
            // With no subscribers nothing happens; handlers run synchronously on the raising
            // thread.
            SupportedEvent?.Invoke(eventKey, sender, args);
        }
    }

    public static class ModuleInfoCollection
    {
        public static ModuleInfo DefaultModule { get; } = new ModuleInfo();
    }

    public static class Actions
    {
        private static readonly Dictionary<(string, string), Action<object, object>> s_actions =
            new Dictionary<(string, string), Action<object, object>>();

        public static void Register(string moduleName, string key, Action<object, object> action)
        {
            // Registering the same pair again replaces the earlier handler.
            s_actions[(moduleName, key)] = action;
        }

        public static void PerformAction(string moduleName, string key, object sender, object args)
        {
            // An unregistered pair throws KeyNotFoundException.
            s_actions[(moduleName, key)](sender, args);
        }
    }
}
