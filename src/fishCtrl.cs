/*
 * Shows and animates a fish while the player is inside this trigger, and hides it on exit. On
 * entry the child fish gets back full hp, its start pose and the "enemy" tag, then swims in a
 * circle. atakowany lowers hp: a hit flashes the fish red, and death turns it into a pickup tagged
 * "fish_klocek" with a zbierzItem and rolls it over.
 */
using System;
using System.Collections;
using UnityEngine;

public class fishCtrl : MonoBehaviour
{
	private void Start()
	{
		this.startPos = base.transform.position;
		base.transform.GetChild(0).gameObject.SetActive(false);
		this.smr = base.transform.GetChild(0).GetComponent<MeshRenderer>();
	}

	private void OnTriggerEnter(Collider coll)
	{
		if (coll.tag == "Player")
		{
			base.transform.GetChild(0).tag = "enemy";
			this.hp = 100;
			// The collider stays solid while the fish is alive and is turned back into a trigger
			// in die.
			base.transform.GetChild(0).GetComponent<BoxCollider>().isTrigger = false;
			base.transform.position = this.startPos;
			base.transform.localEulerAngles = Vector3.zero;
			base.transform.GetChild(0).localEulerAngles = new Vector3(90f, 0f, 90f);
			base.StartCoroutine("play");
			base.transform.GetChild(0).gameObject.SetActive(true);
		}
	}

	private void OnTriggerExit(Collider coll)
	{
		if (coll.tag == "Player")
		{
			// Stops the swim, death and flash coroutines and removes any zbierzItem, so the next
			// entry starts with a live fish.
			base.StopAllCoroutines();
			UnityEngine.Object.Destroy(base.transform.GetChild(0).GetComponent<zbierzItem>());
			base.transform.GetChild(0).gameObject.SetActive(false);
		}
	}

	private IEnumerator play()
	{
		float speed = UnityEngine.Random.Range(2f, 5f);
		// Speed is random from 2 to 5 units per second and the turn direction is random. Turning
		// 45 degrees per second while moving forward traces a circle; at speed 4 its radius is 4 /
		// (π/4), about 5.1 units.
		Vector3 dir = (UnityEngine.Random.Range(0, 2) != 0) ? (-Vector3.up) : Vector3.up;
		while (this.live)
		{
			base.transform.position += base.transform.forward * speed * Time.deltaTime;
			base.transform.RotateAround(base.transform.position, dir, 45f * Time.deltaTime);
			yield return null;
		}
		yield break;
	}

	public void atakowany(int amount)
	{
		this.hp -= amount;
		base.GetComponent<AudioSource>().Play();
		if (this.hp <= 0)
		{
			// Stops the swim by name. This works because OnTriggerEnter started it by string.
			base.StopCoroutine("play");
			base.StartCoroutine("die");
		}
		else
		{
			base.StartCoroutine(this.changeTex());
		}
	}

	private IEnumerator die()
	{
		base.transform.GetChild(0).GetComponent<BoxCollider>().isTrigger = true;
		base.transform.GetChild(0).tag = "fish_klocek";
		base.transform.GetChild(0).gameObject.AddComponent<zbierzItem>();
		while (base.transform.rotation.z < 180f)
		{
			base.transform.RotateAround(base.transform.position, base.transform.forward, 45f * Time.deltaTime);
			yield return null;
		}
		yield break;
	}

	private IEnumerator changeTex()
	{
		// Switches to a shader that shows the tint, starts at red, and raises green and blue by 2
		// per second. The flash fades back to white in about half a second, then the mobile shader
		// is restored.
		this.smr.material.shader = Shader.Find("Legacy Shaders/Diffuse");
		this.smr.material.color = Color.red;
		while (this.smr.material.color.g < 1f)
		{
			this.smr.material.color = new Color(this.smr.material.color.r, Mathf.Clamp01(this.smr.material.color.g + Time.deltaTime * 2f), Mathf.Clamp01(this.smr.material.color.b + Time.deltaTime * 2f), 1f);
			yield return null;
		}
		this.smr.material.shader = Shader.Find("Mobile/Diffuse");
		yield break;
	}

	private MeshRenderer smr;

	private Vector3 startPos;

	private bool live = true;

	[HideInInspector]
	public int hp = 100;
}
