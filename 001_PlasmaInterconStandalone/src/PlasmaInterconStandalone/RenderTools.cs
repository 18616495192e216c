/*
 * Builds Freezable drawing resources on demand from a factory chosen by the runtime type of the
 * key. Each result is frozen and cached by key, so equal keys share one instance. RegisterTool
 * must run for a key's type before GetTool is called with such a key.
 */
namespace PlasmaInterconStandalone
{
    using System;
    using System.Collections.Generic;
    using System.Windows;

    /// <summary>
    /// Provides mechanisms to create, cache, and cleanup tools used to set up 
    /// the drawing context for rendering.
    /// </summary>
    public sealed class RenderTools
    {
        private readonly IDictionary<Type, Func<object, Freezable>> _toolFactories = new Dictionary<Type, Func<object, Freezable>>();
        private readonly IDictionary<object, Freezable> _toolCache = new Dictionary<object, Freezable>();

        public void RegisterTool<TKey, TResult>(Func<TKey, TResult> toolFactory)
            where TResult : Freezable
        {
            // Re-registering a type replaces its factory, but tools already in the cache are kept.
            _toolFactories[typeof(TKey)] = (p => { var f = toolFactory((TKey)p); f.Freeze(); return f; });
        }

        public TResult GetTool<TResult>(object toolKey)
            where TResult : Freezable
        {
            Freezable tool;

            if (!_toolCache.TryGetValue(toolKey, out tool))
            {
                // The exact runtime type is used, so a key of a derived type needs its own
                // registration; if none exists, this throws KeyNotFoundException.
                tool = _toolFactories[toolKey.GetType()](toolKey);
                _toolCache.Add(toolKey, tool);
            }

            return (TResult)tool;
        }
    }
}
