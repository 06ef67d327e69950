/*
 * Holds one parsed JSON value in one of three slots: a scalar in inst_value, an array in
 * inst_array, or an object in inst_object, with object_list keeping member order. Which slot is
 * used depends only on the internal constructor that built the value. The indexers and explicit
 * casts read it back and throw InvalidOperationException or InvalidCastException on the wrong
 * kind. The OrDefault helpers cover optional object keys.
 */
using System;
using System.Collections.Generic;


namespace LitJson
{
    /// <summary>
    /// A parsed JSON value: an object (members kept in order), an array, a string, a number
    /// (int, long or double) or a boolean. JSON null is a null reference.
    /// </summary>
    public class JsonData
    {
        object inst_value;
        IList<JsonData> inst_array;
        IDictionary<string, JsonData> inst_object;
        IList<KeyValuePair<string, JsonData>> object_list;


        /// <summary>
        /// An array gives its element count. Any other value must be an object, so a string or
        /// number throws.
        /// </summary>
        public int Count {
            get {
                if (inst_array != null)
                    return inst_array.Count;
                return EnsureObject ().Count;
            }
        }

        public bool IsString {
            get { return inst_value is string; }
        }

        public JsonData this[string prop_name] {
            // A missing key throws KeyNotFoundException.
            get { return EnsureObject ()[prop_name]; }
        }

        public JsonData this[int index] {
            get {
                if (inst_array == null)
                    throw new InvalidOperationException ("Instance of JsonData is not an array");
                return inst_array[index];
            }
        }


        internal JsonData (object value)
        {
            inst_value = value;
        }

        internal JsonData (IList<JsonData> array)
        {
            inst_array = array;
        }

        internal JsonData ()
        {
            inst_object = new Dictionary<string, JsonData> ();
            object_list = new List<KeyValuePair<string, JsonData>> ();
        }


        public static explicit operator int (JsonData data)
        {
            object value = ValueOf (data);
            // Only an exact int passes; 3.0 stored as a double, or a long, throws.
            if (! (value is int))
                throw new InvalidCastException ("Instance of JsonData doesn't hold an int");
            return (int) value;
        }

        public static explicit operator float (JsonData data)
        {
            // An int or long widens, a double narrows to float, and null data or a non-number
            // throws.
            object value = ValueOf (data);
            if (value is int)
                return (int) value;
            if (value is long)
                return (long) value;
            if (value is double)
                return (float) (double) value;
            throw new InvalidCastException ("Instance of JsonData doesn't hold a number");
        }

        public static explicit operator string (JsonData data)
        {
            object value = ValueOf (data);
            if (! (value is string))
                throw new InvalidCastException ("Instance of JsonData doesn't hold a string");
            return (string) value;
        }

        public static explicit operator bool (JsonData data)
        {
            object value = ValueOf (data);
            if (! (value is bool))
                throw new InvalidCastException ("Instance of JsonData doesn't hold a boolean");
            return (bool) value;
        }


        public bool containsKey (string key)
        {
            return EnsureObject ().ContainsKey (key);
        }

        public float floatValueWithKeyOrDefault (string key, float default_value)
        {
            // A missing key returns the default. A present key of the wrong kind throws, and
            // calling this on a non-object throws.
            return containsKey (key) ? (float) this[key] : default_value;
        }

        public string stringValueWithKeyOrDefault (string key, string default_value)
        {
            return containsKey (key) ? (string) this[key] : default_value;
        }


        internal void SetMember (string key, JsonData value)
        {
            // A repeated key keeps its first place and takes the last value.
            if (inst_object.ContainsKey (key)) {
                // Replaces the entry in place so the key keeps its original position in the order.
                for (int i = 0; i < object_list.Count; i++) {
                    if (object_list[i].Key == key)
                        object_list[i] = new KeyValuePair<string, JsonData> (key, value);
                }
            } else {
                object_list.Add (new KeyValuePair<string, JsonData> (key, value));
            }
            inst_object[key] = value;
        }

        IDictionary<string, JsonData> EnsureObject ()
        {
            if (inst_object == null)
                throw new InvalidOperationException ("Instance of JsonData is not a dictionary");
            return inst_object;
        }

        static object ValueOf (JsonData data)
        {
            // Null data yields null, which fails every type check in the casts.
            return data == null ? null : data.inst_value;
        }
    }
}
