using UnityEngine;

/// <summary>
/// Spawn point: keeps producing the chosen kind of unit at its position while its own count and
/// the kind's global count in globalData.dane are under their limits. przeciwnikCtrl counts both
/// down again when the unit is removed.
/// </summary>
public class spawnPoint : MonoBehaviour {
	// The numbers are the ones lvlBasedScript casts: 0-3 MC skins, 5-8 machines, 9-12 pokemon.
	[System.Serializable]
	public enum rodzajJednostki { mcSkin1, mcSkin2, mcSkin3, mcSkin4, czolg = 5, helikopter, bombowiec, wyrzutniaRakiet, pokemon1, pokemon2, pokemon3, pokemon4 }

	public rodzajJednostki wyborJednostki;
	public int maxIloscJednostek;
	public int aktualnaIloscJednostek;
	[Tooltip("Prefab każdej jednostki pod numerem jej rodzaju.")]public GameObject[] jednostki;

	void Start () {
		// The first unit comes after 1 s, once lvlBasedScript has set the kind and the limit.
		InvokeRepeating ("stworzJednostke", 1f, 3f);
	}

	void stworzJednostke(){
		if (aktualnaIloscJednostek >= maxIloscJednostek) {
			return;
		}
		// MC skins and pokemon share the zombie counter (instalujDane stores the MC skins limit
		// in maxIloscZombie); machines use the counters named after them.
		switch (wyborJednostki) {
		case rodzajJednostki.czolg:
			if (globalData.dane.aktualnaIloscCzolgow >= globalData.dane.maxIloscCzolgow)
				return;
			globalData.dane.aktualnaIloscCzolgow++;
			break;
		case rodzajJednostki.helikopter:
			if (globalData.dane.aktualnaIloscHelikopterow >= globalData.dane.maxIloscHelikopterow)
				return;
			globalData.dane.aktualnaIloscHelikopterow++;
			break;
		case rodzajJednostki.bombowiec:
			if (globalData.dane.aktualnaIloscBombowcow >= globalData.dane.maxIloscBombowcow)
				return;
			globalData.dane.aktualnaIloscBombowcow++;
			break;
		case rodzajJednostki.wyrzutniaRakiet:
			if (globalData.dane.aktualnaIloscWyrzutni >= globalData.dane.maxIloscWyrzutni)
				return;
			globalData.dane.aktualnaIloscWyrzutni++;
			break;
		default:
			if (globalData.dane.aktualnaIloscZombie >= globalData.dane.maxIloscZombie)
				return;
			globalData.dane.aktualnaIloscZombie++;
			break;
		}
		GameObject jednostka = Instantiate (jednostki [(int)wyborJednostki], transform.position, Quaternion.identity);
		jednostka.GetComponent<przeciwnikCtrl> ().sp = this;
		aktualnaIloscJednostek++;
	}
}
