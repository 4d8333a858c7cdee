// Stand-in for the GaltaNor framework's common utilities, which can't be had.
using System.Collections;
using System.Collections.Generic;

namespace GaltaNorUtilitiesCommon.Model
{
    /// <summary>
    /// Colección enumerable de elementos de configuración.
    /// </summary>
    public abstract class ConfigItems<T> : IEnumerable<T>
    {
        /// <summary>
        /// Recupera el enumerador de elementos.
        /// </summary>
        public abstract IEnumerator<T> GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
