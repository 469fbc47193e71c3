/*
 * Grants any Photon ownership request: the array holds the PhotonView and requesting player, and
 * ownership passes to that player's ID.
 */
using UnityEngine;

public class transferOwnershipPhoton : MonoBehaviour
{
    public void OnOwnershipRequest(object[] viewAndPlayer)
    {
        PhotonView view = viewAndPlayer[0] as PhotonView;
        PhotonPlayer requestingPlayer = viewAndPlayer[1] as PhotonPlayer;

        Debug.Log("OnOwnershipRequest(): Player " + requestingPlayer + " requests ownership of: " + view + ".");

        view.TransferOwnership(requestingPlayer.ID);
    }
}
