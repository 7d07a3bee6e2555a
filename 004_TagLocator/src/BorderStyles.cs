using System;

namespace TagLocator
{
    /// <summary>
    /// Type of the light indicator border
    /// </summary>
    public enum BorderStyles
    {
        /// <summary>
        /// Classic border
        /// </summary>
        Classic,

        /// <summary>
        /// None border
        /// </summary>
        None
    };
}
