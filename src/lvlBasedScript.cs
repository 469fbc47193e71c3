/*
 * Configures every child spawnPoint from the level stored in PlayerPrefs under "lvl". The entry of
 * enemiesOnLevels at that index picks the unit type, and when lvlBased is set, lvl*5 extra units
 * are spread over the spawn points.
 */
using UnityEngine;

public class lvlBasedScript : MonoBehaviour {

    public bool lvlBased;
    public enum enemies {
        MC_Skins,
        Czolgi,
        Helikoptery,
        Bombowce,
        Wyrzutnie_rakiet,
        Pokemony

    };
    spawnPoint sp;
	public enemies[] enemiesOnLevels;

	void Start () {
		for(int i=0; i<this.transform.childCount; i++) {
			int unitType = 0;
            sp = this.transform.GetChild(i).GetComponent<spawnPoint>();
			switch(enemiesOnLevels[PlayerPrefs.GetInt("lvl")]) {

			case enemies.MC_Skins:
                // Integer Random.Range excludes the upper bound, so each child draws its own type:
                // from 0..3 here, and from 9..12 for Pokemony.
                unitType=Random.Range(0,4);
                break;
			case enemies.Pokemony:
				unitType=Random.Range(9,13);
				break;
			case enemies.Wyrzutnie_rakiet:
				unitType=(int)spawnPoint.rodzajJednostki.wyrzutniaRakiet;
				break;
			case enemies.Bombowce:
				unitType=(int)spawnPoint.rodzajJednostki.bombowiec;
				break;
			case enemies.Helikoptery:
				unitType=(int)spawnPoint.rodzajJednostki.helikopter;
                break;
			case enemies.Czolgi:
				unitType=(int)spawnPoint.rodzajJednostki.czolg;
				break;
			}
			sp.wyborJednostki = (spawnPoint.rodzajJednostki)unitType;
		}
		if(lvlBased) {
			int ammounts=PlayerPrefs.GetInt("lvl")*5;
			int counter=0;
			// Increments go round-robin over the children: at lvl 2 with three children, ten
			// increments give 4, 3 and 3.
			while(counter<ammounts ) {
				for(int i=0; i<this.transform.childCount; i++) {
					sp=this.transform.GetChild(i).GetComponent<spawnPoint>();
                    sp.maxIloscJednostek++;
					counter++;
					if(counter==ammounts) {
						break;
					}
				}
			}
		}
	}
}
