/*
 * Registers components per GameObject in static tables keyed by instance ID, so lookups are plain
 * table reads. There is one general table plus three typed ones for Kaboomed, CustomFont and
 * SinusoidalDrop. Entries stay until purge destroys every registered component and empties all
 * four tables.
 */
using UnityEngine;
using System.Collections;

public static class UnityExtensions
{
    private static Hashtable _hashTable = new Hashtable ();
    private static Hashtable _hashTableSinusoidal = new Hashtable ();
    private static Hashtable _hashTableCustomFont = new Hashtable ();
    private static Hashtable _hashTableKaboomed = new Hashtable ();

    public static void purge()
    {
        foreach (Component c in _hashTable.Values)
        {
            // DestroyImmediate removes each component at once rather than at the end of the frame.
            Object.DestroyImmediate (c);
        }
        _hashTable.Clear ();
        
        foreach (Component c in _hashTableSinusoidal.Values)
        {
            Object.DestroyImmediate (c);
        }
        _hashTableSinusoidal.Clear ();
        
        foreach (Component c in _hashTableCustomFont.Values)
        {
            Object.DestroyImmediate (c);
        }
        _hashTableCustomFont.Clear ();
        
        foreach (Component c in _hashTableKaboomed.Values)
        {
            Object.DestroyImmediate (c);
        }
        _hashTableKaboomed.Clear ();
    }

    public static object objectForTable (Hashtable table, GameObject go)
    {
        // Null objects and unregistered ones both give null.
        if (go == null)
            return null;
        object o = null;
        // Keys are instance IDs, so an entry outlives its GameObject until purge.
        int hash = go.GetInstanceID ();
        if (table.ContainsKey (hash)) {
            o = table [hash];
        }
        return o;
    }
	
    public static void setComponentForObjectAtTable (Hashtable table, GameObject go, Component v)
    {
        if (go == null)
            return;
        int hash = go.GetInstanceID ();
        // Typed tables allow one registration per object; a second throws UnityException, while a
        // null object is ignored.
        if (!table.ContainsKey (hash)) {
            table [hash] = v;
        } else {
            throw new UnityException ("Component already exist!");
        }
    }

    /// <summary>
    /// Casts the stored entry, so one of another type makes the cast throw InvalidCastException.
    /// </summary>
    public static Kaboomed kaboomedComponent (this GameObject go)
    {
        return (Kaboomed)UnityExtensions.objectForTable (_hashTableKaboomed, go);
    }

    public static void setKaboomedComponent (this GameObject go, Component v)
    {
        UnityExtensions.setComponentForObjectAtTable (_hashTableKaboomed, go, v);
    }

    public static CustomFont customFontComponent (this GameObject go)
    {
        return (CustomFont)UnityExtensions.objectForTable (_hashTableCustomFont, go);
    }
	
    public static void setCustomFontComponent (this GameObject go, Component v)
    {
        UnityExtensions.setComponentForObjectAtTable (_hashTableCustomFont, go, v);
    }
	
    public static SinusoidalDrop sinusoidalComponent (this GameObject go)
    {
        return (SinusoidalDrop)UnityExtensions.objectForTable (_hashTableSinusoidal, go);
    }
	
    public static void setSinusoidalComponent (this GameObject go, Component v)
    {
        UnityExtensions.setComponentForObjectAtTable (_hashTableSinusoidal, go, v);
    }

    public static T mainComponent<T>(this GameObject go)
    {
        if (go == null)
            return default(T);
        object obj = null;
        int hash = go.GetInstanceID ();
        // A stored component of another type gives the same result as no entry.
        if (_hashTable.ContainsKey (hash)) {
            object o = _hashTable [hash];
            if (o is T) {
                obj = o;
            }
        }

        return (T)obj;
    }

    public static void setMainComponent(this GameObject go, Component v)
    {
        go.setMainComponent (v, false);
    }

    public static void setMainComponent(this GameObject go, Component v, bool force)
    {
        if (go == null)
            return;
        int hash = go.GetInstanceID ();
        // Without force the first registration stays; force replaces it.
        if (force || !_hashTable.ContainsKey (hash)) {
            _hashTable [hash] = v;
        }
    }

    public static bool hasMainComponent(this GameObject go)
    {
        if (go == null)
            return false;
        // True for any stored entry, whatever its type.
        return _hashTable.ContainsKey (go.GetInstanceID ());
    }
}
