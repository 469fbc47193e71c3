using UnityEngine;

/// <summary>
/// Holds the tree prefabs that recreateTree picks from when a felled tree grows back.
/// </summary>
public class itemsToCreate : MonoBehaviour {
	public GameObject[] trees;
}
