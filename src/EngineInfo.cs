/*
 * Lists the EngineClass components of the engines in one array.
 */
using UnityEngine;

public class EngineInfo : MonoBehaviour {
	public EngineClass[] engineClass;
}
