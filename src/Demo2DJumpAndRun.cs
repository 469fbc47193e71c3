using UnityEngine;

/// <summary>
/// A simple demo scene where the room master spawns 6 physics boxes.
/// </summary>
public class Demo2DJumpAndRun : MonoBehaviour {
	
	/// <summary>
	/// Photon callback run when this client joins a room.
	/// </summary>
	private void OnJoinedRoom()
	{
		// Only the Master Client instantiates the boxes, as scene objects of the room.
		if (PhotonNetwork.isMasterClient == true) {

			// Scene objects belong to the room rather than a player, so the boxes stay when the
			// master leaves; three stacked on each side at x = ±4.5.
			PhotonNetwork.InstantiateSceneObject("Physics Box", new Vector3 (-4.5f, 5.5f, 0.0f), Quaternion.identity, 0, null);
			PhotonNetwork.InstantiateSceneObject("Physics Box", new Vector3 (-4.5f, 4.5f, 0.0f), Quaternion.identity, 0, null);
			PhotonNetwork.InstantiateSceneObject("Physics Box", new Vector3 (-4.5f, 3.5f, 0.0f), Quaternion.identity, 0, null);
			PhotonNetwork.InstantiateSceneObject("Physics Box", new Vector3 (4.5f, 5.5f, 0.0f), Quaternion.identity, 0, null);
			PhotonNetwork.InstantiateSceneObject("Physics Box", new Vector3 (4.5f, 4.5f, 0.0f), Quaternion.identity, 0, null);
			PhotonNetwork.InstantiateSceneObject("Physics Box", new Vector3 (4.5f, 3.5f, 0.0f), Quaternion.identity, 0, null);
		}
	}
}
