using System.Collections.Generic;
using System.IO;

namespace I18NPortable {
    /// <summary>
    /// Locale reader interface.
    /// </summary>
    public interface ILocaleReader
    {
        /// <summary>
        /// Reads the specified stream into a dictionary
        /// </summary>
        Dictionary<string, string> Read(System.IO.Stream stream);
    }

}
