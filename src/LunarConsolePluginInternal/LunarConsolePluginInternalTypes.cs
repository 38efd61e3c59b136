/*
 * Filter delegates over actions, methods and types, a listener that a registry notifies about its
 * actions and variables, and the argument kinds a persistent listener can use.
 */
using System;
using System.Reflection;
using LunarConsolePlugin;

namespace LunarConsolePluginInternal
{
    internal delegate bool CActionFilter(CAction action);

    /// <summary>
    /// Variables have registered and updated callbacks but no unregistered one, while actions have
    /// both registered and unregistered callbacks.
    /// </summary>
    public interface ICRegistryDelegate
    {
        void OnActionRegistered(CRegistry registry, CAction action);

        void OnActionUnregistered(CRegistry registry, CAction action);

        void OnVariableRegistered(CRegistry registry, CVar cvar);

        void OnVariableUpdated(CRegistry registry, CVar cvar);
    }

    public delegate bool ListMethodsFilter(MethodInfo method);

    /// <summary>
    /// Argument kinds a persistent listener may take, where Void means no argument.
    /// </summary>
    public enum LunarPersistentListenerMode
    {
        Void,
        Bool,
        Int,
        Float,
        String,
        Object
    }

    public delegate bool ReflectionTypeFilter(Type type);
}
