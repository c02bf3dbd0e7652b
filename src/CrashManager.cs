
/*
 * Empty component with an explicit no-argument constructor and empty Start.
 */
using UnityEngine;

using System.Diagnostics;
using Debug = UnityEngine.Debug;
public class CrashManager : MonoBehaviour {
	public CrashManager(){}
	void Start () {
		
	}
}
