using System;

namespace Quest.Schema.Common.Interfaces.Options
{
    /// <summary>
    /// How <see cref="OptionsStorage.Apply"/> copies values.
    /// </summary>
    [Flags]
    public enum ApplyConfig
    {
        None = 0,

        /// <summary>
        /// Values already held are overridden (no option raises events).
        /// </summary>
        OverrideWithoutEvents = 1,

        /// <summary>
        /// Only the options of the storage's groups are copied.
        /// </summary>
        ApplyToSet = 2,

        /// <summary>
        /// Dependencies between options are checked (no option depends on another).
        /// </summary>
        CheckDependencies = 4
    }
}
