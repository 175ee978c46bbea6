using System;
using System.Collections.Generic;

namespace Privobex
{
    /// <summary>
    /// Represents a read-only view over several dictionaries, searched in the order given. The
    /// dictionaries are kept by reference, so later additions to them show through this view.
    /// </summary>
    /// <typeparam name="TKey">Type of the keys.</typeparam>
    /// <typeparam name="TValue">Type of the values.</typeparam>
    public sealed class MultilevelReadOnlyDictionary<TKey, TValue>
    {
        private readonly IDictionary<TKey, TValue>[] levels;

        /// <summary>
        /// Initializes a new instance of the <see cref="MultilevelReadOnlyDictionary&lt;TKey, TValue&gt;"/> class.
        /// </summary>
        /// <param name="levels">Dictionaries to search, the first taking precedence.</param>
        public MultilevelReadOnlyDictionary( params IDictionary<TKey, TValue>[] levels )
        {
            if( levels == null )
                throw new ArgumentNullException( "levels" );

            this.levels = levels;
        }

        /// <summary>
        /// Gets each key's visible value once; a key in an earlier level hides the same key in
        /// later ones.
        /// </summary>
        public IEnumerable<TValue> Values
        {
            get
            {
                var seen = new HashSet<TKey>();
                foreach( var level in this.levels )
                {
                    foreach( var pair in level )
                    {
                        if( seen.Add( pair.Key ) )
                            yield return pair.Value;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the value of the first level that holds the specified key.
        /// </summary>
        /// <param name="key">Key to look up.</param>
        /// <param name="value">Value found, or the default value if no level holds the key.</param>
        /// <returns>True if a level holds the key; otherwise false.</returns>
        public bool TryGetValue( TKey key, out TValue value )
        {
            foreach( var level in this.levels )
            {
                if( level.TryGetValue( key, out value ) )
                    return true;
            }

            value = default( TValue );
            return false;
        }
    }
}
