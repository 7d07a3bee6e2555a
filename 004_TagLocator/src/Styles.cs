using System;

namespace TagLocator
{
    /// <summary>
    /// Type of the light indicator style
    /// </summary>
    public enum Styles
    {
        /// <summary>
        /// Classic style
        /// </summary>
        Classic,

        /// <summary>
        /// Solid style
        /// </summary>
        Solid
    };
}
