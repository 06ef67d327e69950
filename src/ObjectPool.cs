/*
 * Shared pool of inactive clones keyed by GameObject name. registrateInstance creates clones up
 * front, pop hands one out active, and push deactivates one and returns it. Lookup is by name
 * only, so objects sharing a name share a list.
 */
using UnityEngine;
using System.Collections;

public class ObjectPool
{
    private static ObjectPool _sharedPool = null;
    private Hashtable _pool;

    public	static	ObjectPool sharedPool ()	//	 singleton
    {
        if (_sharedPool == null) {
            _sharedPool = new ObjectPool ();
        }
        return _sharedPool;
    }

    /// <summary>
    /// Drops the table without destroying the clones; the next registration starts a new one.
    /// </summary>
    public void purge()
    {
        if (_pool != null)
        {
            _pool.Clear();
            _pool = null;
        }
    }

    public string registrateInstance (GameObject instance, int count = 1)
    {
        if (_pool == null) {
            _pool = new Hashtable ();
        }

        string name = instance.name;

        ArrayList instances = null;
        if (!_pool.ContainsKey (name)) {
            instances = new ArrayList ();
            _pool.Add (name, instances);
        } else {
            instances = (ArrayList)_pool [name];
        }

        while (count > 0) {
            count--;

            GameObject clone = (GameObject)Object.Instantiate (instance);
            // Renamed to the original's name so pop and push find the same list.
            clone.name = name;
            clone.active = false;
            instances.Add (clone);
        }

        return name;
    }

    public GameObject pop (GameObject instance)
    {
        string name = instance.name;
        GameObject g = null;

        // Returns null when nothing was registered or the list is empty; no object is ever created
        // here.
        if (_pool != null) {
            if (_pool.ContainsKey (name)) {
                ArrayList instances = (ArrayList)_pool [name];
                if (instances.Count > 0) {
                    g = (GameObject)instances [0];
                    g.gameObject.SetActiveRecursively (true);
                    instances.Remove (g);
                }
            }
        }

        return g;
    }

    public void push (GameObject instance)
    {
        string name = instance.name;
        if (_pool != null) {
            instance.SetActiveRecursively (false);
            // Objects tagged "hack" are deactivated but not pooled, and their tag becomes "Stone".
            // Others go to the front of the list, where pop takes them next.
            if (instance.tag != "hack") {
                ArrayList instances = (ArrayList)_pool [name];
                instances.Insert (0, instance);
            } else {
                instance.tag = "Stone";
            }
        }
    }
}
