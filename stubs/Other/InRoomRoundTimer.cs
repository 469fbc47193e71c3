// Stand-in for PUN's utility script InRoomRoundTimer: counts a round of SecondsPerTurn down from the round
// start kept in the room's custom property "st" (PhotonNetwork.time); the master client sets it when it
// joins if the room lacks it. reamingTime is the seconds left (0 once the round is over).
using ExitGames.Client.Photon;
using UnityEngine;

public class InRoomRoundTimer : MonoBehaviour
{
    const string StartTimeKey = "st";
    public int SecondsPerTurn = 5 * 60;
    public double StartTime;
    bool started;

    public float reamingTime
    {
        get
        {
            Refresh();
            if (!started) return SecondsPerTurn;
            return Mathf.Max(0f, (float)(SecondsPerTurn - (PhotonNetwork.time - StartTime)));
        }
    }

    void Refresh()
    {
        object st = PhotonNetwork.room != null ? PhotonNetwork.room.customProperties[StartTimeKey] : null;
        if (st != null) { StartTime = System.Convert.ToDouble(st); started = true; }
    }

    void StartRoundNow()
    {
        PhotonNetwork.room.SetCustomProperties(new Hashtable { { StartTimeKey, PhotonNetwork.time } });
    }

    void StartIfMaster()
    {
        if (PhotonNetwork.isMasterClient && PhotonNetwork.room.customProperties[StartTimeKey] == null) StartRoundNow();
        Refresh();
    }

    void OnJoinedRoom() { StartIfMaster(); }
    void Start() { if (PhotonNetwork.inRoom) StartIfMaster(); }

    void OnPhotonCustomRoomPropertiesChanged(Hashtable propertiesThatChanged)
    {
        if (propertiesThatChanged.ContainsKey(StartTimeKey)) Refresh();
    }
}
