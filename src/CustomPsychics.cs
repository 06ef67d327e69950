using UnityEngine;
using System.Collections;

/// <summary>
/// The live CustomPhysX bodies of the scene; purge() empties the list at a scene change.
/// </summary>
public class CustomPsychics {
	private static ArrayList _bodies = new ArrayList();
	
	public static void register(CustomPhysX body) {
		_bodies.Add(body);
	}
	
	public static void purge() {
		_bodies.Clear();
	}
}
