/*
 * Spawns prefabs from a list onto a 20-unit grid at start. create walks the x by z cells and
 * places an object in each cell, or in one cell in five at random when randomize is set, until
 * objectsToCreate have been kept. createObj instantiates a random prefab from selectRange and
 * hides its first child. The object is kept and that child shown again only if checkArea's upward
 * raycasts around the cell hit nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class generator : MonoBehaviour
{
	private void Start()
	{
		// Random.Range with ints excludes max, so capping max at the list size keeps the index in
		// range. min is not checked.
		if (this.selectRange.max > this.objects.Count)
		{
			this.selectRange.max = this.objects.Count;
		}
		base.StartCoroutine("create");
	}

	private IEnumerator create()
	{
		// The outer loop repeats the whole sweep so that skipped or rejected cells get more
		// chances. The count check stops spawning once enough objects are kept, but break only
		// leaves the z loop.
		for (int i = 0; i < this.objectsToCreate; i++)
		{
			for (int j = 0; j < this.sizeOfGrid.x; j++)
			{
				for (int k = 0; k < this.sizeOfGrid.z; k++)
				{
					if (this.createdObjs.Count < this.objectsToCreate)
					{
						if (this.randomize)
						{
							if (UnityEngine.Random.Range(0, 5) == 1)
							{
								this.createObj(j, k);
							}
						}
						else
						{
							this.createObj(j, k);
						}
					}
					else
					{
						break;
					}
				}
			}
		}
		// Runs to the end in one frame, since nothing yields before this line.
		yield break;
	}

	private void createObj(int cellX, int cellZ)
	{
		GameObject created = UnityEngine.Object.Instantiate<GameObject>(this.objects[UnityEngine.Random.Range(this.selectRange.min, this.selectRange.max)], Vector3.zero, Quaternion.identity);
		// For example, cell (2, 3) lands at (40, 0, 60).
		created.transform.position = new Vector3(cellX * 20f, 0f, cellZ * 20f);
		created.transform.GetChild(0).gameObject.SetActive(false);
		if (this.checkArea(created))
		{
			this.createdObjs.Add(created);
			created.transform.GetChild(0).gameObject.SetActive(true);
		}
		else
		{
			UnityEngine.Object.Destroy(created);
		}
	}

	private bool checkArea(GameObject candidate)
	{
		RaycastHit raycastHit;
		for (int i = -10; i < 20; i += 10)
		{
			// Casts 10-unit rays upward from 1 unit below the object at x offsets -10, 0 and 10,
			// first at z offset 0 and then at z offsets -10, 0 and 10. Any hit rejects the spot,
			// and each ray is drawn in green for one second.
			Physics.Raycast(new Vector3(candidate.transform.position.x + i, candidate.transform.position.y - 1f, candidate.transform.position.z), candidate.transform.up, out raycastHit, 10f);
			Debug.DrawRay(new Vector3(candidate.transform.position.x + i, candidate.transform.position.y - 1f, candidate.transform.position.z), candidate.transform.up * 10f, Color.green, 1f);
			if (raycastHit.collider != null)
			{
				return false;
			}
			for (int j = -10; j < 20; j += 10)
			{
				Physics.Raycast(new Vector3(candidate.transform.position.x + i, candidate.transform.position.y - 1f, candidate.transform.position.z + j), candidate.transform.up, out raycastHit, 10f);
				Debug.DrawRay(new Vector3(candidate.transform.position.x + i, candidate.transform.position.y - 1f, candidate.transform.position.z + j), candidate.transform.up * 10f, Color.green, 1f);
				if (raycastHit.collider != null)
				{
					return false;
				}
			}
		}
		return true;
	}

	[Space(5f)]
	[Header("2.W jakim zakresie? Z listy obiektów. ---------------------------")]
	[Space(5f)]
	public generator.rangeValues selectRange;

	[Header("3.Długość i głębokość siatki X/Z -------------------------------")]
	[Space(5f)]
	public generator.gridSize sizeOfGrid;

	[Header("1.Ile obiektów stworzyć? ---------------------------------------")]
	public int objectsToCreate = 10;

	[Header("4.Czy obiekty układać w sposób losowy? -------------------------------")]
	[Space(5f)]
	public bool randomize = true;

	[Header("5.Lista obiektów do stworzenia ---------------------------------")]
	[Space(5f)]
	public List<GameObject> objects = new List<GameObject>();

	private List<GameObject> createdObjs = new List<GameObject>();

	/// <summary>
	/// Serializable makes these fields editable in the Inspector. max is the exclusive bound passed
	/// to Random.Range.
	/// </summary>
	[Serializable]
	public class rangeValues
	{
		public int min;

		public int max = 5;
	}

	[Serializable]
	public class gridSize
	{
		public int x = 10;

		public int z = 10;
	}
}
