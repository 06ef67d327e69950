/*
 * Adapts a generic enumerator of string-keyed JsonData pairs to the non-generic
 * IDictionaryEnumerator interface; every member forwards to the wrapped enumerator.
 */
using System.Collections;
using System.Collections.Generic;


namespace LitJson
{
    internal class OrderedDictionaryEnumerator : IDictionaryEnumerator, IEnumerator
    {
        IEnumerator<KeyValuePair<string, JsonData>> list_enumerator;


        /// <summary>
        /// Returns the boxed DictionaryEntry built by Entry.
        /// </summary>
        public object Current {
            get { return Entry; }
        }

        public DictionaryEntry Entry {
            // Builds a new DictionaryEntry from the current pair on every read.
            get {
                KeyValuePair<string, JsonData> curr = list_enumerator.Current;
                return new DictionaryEntry (curr.Key, curr.Value);
            }
        }

        public object Key {
            get { return list_enumerator.Current.Key; }
        }

        public object Value {
            get { return list_enumerator.Current.Value; }
        }


        public OrderedDictionaryEnumerator (
            IEnumerator<KeyValuePair<string, JsonData>> enumerator)
        {
            list_enumerator = enumerator;
        }


        public bool MoveNext ()
        {
            return list_enumerator.MoveNext ();
        }

        /// <summary>
        /// Behaves exactly as the wrapped enumerator's Reset does.
        /// </summary>
        public void Reset ()
        {
            list_enumerator.Reset ();
        }
    }
}
