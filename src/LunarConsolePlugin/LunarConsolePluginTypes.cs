/*
 * Shared console-variable types: flag values, value kinds, a change callback, a gesture choice and
 * delegates that receive native messages as a string or as key-value data.
 */
using System.Collections.Generic;

namespace LunarConsolePlugin
{
    /// <summary>
    /// The values are separate bits (2 and 4), so they can be combined, and None is 0.
    /// </summary>
    public enum CFlags
    {
        None = 0,
        Hidden = 2,
        NoArchive = 4
    }

    public delegate void CVarChangedDelegate(CVar cvar);

    public enum CVarType
    {
        Boolean,
        Integer,
        Float,
        String
    }

    public enum Gesture
    {
        None,
        SwipeDown
    }

    internal delegate void LunarConsoleNativeMessageCallback(string message);

    internal delegate void LunarConsoleNativeMessageHandler(IDictionary<string, string> data);
}
