/*
 * Holds per-speed-level visibility flags for one Hydrexz head.
 */
using UnityEngine;
using System.Collections.Generic;

public class HydrexzHead : MonoBehaviour {
	public List<bool> OnSwitches = new List<bool>();
}
