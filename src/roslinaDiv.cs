using UnityEngine;
using System.Collections;

//this class controls behaviour of a tree:
//animations
//sounds
//dropping fruit and destroying trees
public class roslinaDiv : MonoBehaviour {
	Animator anim;
	public int hpOfDiv=100;
	public AudioSource aSource;
	public AudioClip[] clips;
	void Start () {
		anim = GetComponent<Animator>();
	}

	/// <summary>
	/// This is a coroutine and has to be started with StartCoroutine.
	/// </summary>
	public
    //coroutine to start being hit
    IEnumerator hitten(int amount){
        //wait to start hit animation
        yield return new WaitForSeconds(0.46f);
        //deal damage to tree
        hpOfDiv-=amount;
        //play start hitting sounds
        aSource.PlayOneShot(clips[0]);
        //start push animation
        anim.SetBool("push",true);
		if(hpOfDiv<=0){
			Destroy (GetComponent<BoxCollider>());
            //set audio source to play the clip of the tree falling
            aSource.clip = clips[1];
            aSource.Play();

            StartCoroutine(end());
            //set destroy animator to run
            anim.SetBool("destroy",true);
        }
        //wait again
        yield return new WaitForSeconds(0.1f);
        //stop pushing animation
        anim.SetBool("push",false);
    }

    public GameObject[] owoc;
	IEnumerator end(){
        //spawn fruit above the tree (random amount)
		for(int i=0;i<Random.Range(3,6);i++){
			// Each fruit spawns one unit higher than the previous one.
			GameObject owoc = Instantiate(this.owoc[Random.Range(0,this.owoc.Length)],transform.position+Vector3.up*(i+1),Quaternion.identity);
            //push each fruit away with a different force
            owoc.GetComponent<Rigidbody>().AddForce(mainCharacterCtrl.getInstance.transform.forward*(1000+i*250),ForceMode.Impulse);
            if (tutorialCtrl.getInstance != null)
            {
				Destroy (owoc.GetComponent<zniszcz>()); //uniemozliwiamy zniszczenie owocu turialu
			}
			yield return new WaitForSeconds(0.02f);
		}

		if (tutorialCtrl.getInstance != null) {
            //start tuturial coroutine
			tutorialCtrl.getInstance.progressData [4] = true;
			tutorialCtrl.getInstance.StartCoroutine ("progressUpdated");
		}

        //wait 7.3 seconds
		yield return new WaitForSeconds (7.3f);

		// Regrowth only happens when the parent carries recreateTree.
		if(transform.parent.GetComponent<recreateTree>()!=null){
			GameObject dummyObj = new GameObject();
			// The spawner goes under the grandparent because the parent is destroyed below.
			GameObject newTreeMaker = Instantiate(dummyObj,transform.position,Quaternion.identity,transform.parent.parent);
			newTreeMaker.AddComponent<recreateTree>();
			newTreeMaker.GetComponent<recreateTree>().trees = transform.parent.GetComponent<recreateTree>().trees;
			// A new tree appears about 67 seconds after the felling blow: 7.3 plus 60.
			newTreeMaker.GetComponent<recreateTree>().Invoke("createTree",60);
			newTreeMaker.name = "DRZEWO";
			// dummyObj only serves as the template for Instantiate.
			Destroy(dummyObj);
		}
        //destroy tree parent
		Destroy(transform.parent.gameObject);
	}



}
