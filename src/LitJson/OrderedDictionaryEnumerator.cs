/*
 * Adapts a generic enumerator of string-to-JsonData pairs to the non-generic IDictionaryEnumerator
 * interface, so that non-generic dictionary enumeration sees each pair as a DictionaryEntry. Every
 * member forwards to the wrapped enumerator, so position and reset behavior are that enumerator's
 * own.
 */
using System.Collections;
using System.Collections.Generic;


namespace LitJson
{
    internal class OrderedDictionaryEnumerator : IEnumerator,
                                                 IDictionaryEnumerator
    {
        IEnumerator<KeyValuePair<string, JsonData>> list_enumerator;
        

        public object Current {
            // Current returns the boxed DictionaryEntry, so a non-generic foreach yields entries
            // rather than key-value pairs.
            get { return Entry; }
        }

        public DictionaryEntry Entry { 
            get { 
                // Each read builds a new DictionaryEntry from the wrapped enumerator's current
                // pair.
                KeyValuePair<string, JsonData> curr = list_enumerator.Current;
                return new DictionaryEntry(curr.Key, curr.Value); 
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
        
        public void Reset ()
        {
            list_enumerator.Reset ();
        }
    }
}
