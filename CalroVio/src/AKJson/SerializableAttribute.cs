using System;

namespace AKJson
{
    [Flags]
    public enum SerializableModes
    {
        None = 0,
        /// <summary>
        /// Keys are member names with the first letter lower-cased.
        /// </summary>
        LowerCaseFirst = 1,
        OptIn = 2,
        Input = 4,
        Output = 8
    }

    /// <summary>
    /// Marks a class and its members for Json; the class's modes name its keys.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public class SerializableAttribute : Attribute
    {
        public readonly SerializableModes Modes;

        public SerializableAttribute(SerializableModes modes = SerializableModes.None)
        {
            Modes = modes;
        }
    }
}
