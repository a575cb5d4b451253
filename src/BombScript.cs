using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A laid bomb. Its Timer counts up to time, then the blast covers the bomb's cell and range
/// cells in each of the four directions, up to the first box; bombs in reach go off with it.
/// </summary>
public class BombScript : MonoBehaviour, IPauseable
{
	public float time = 3f;
	public int range = 1;
	public GameObject owner;
	public AudioClip explosionClip;

	private static string[] targetTags = { "Player", "Bot", "NetworkPlayer", "Zombie" };
	private static Vector3[] directions = { Vector3.right, Vector3.left, Vector3.forward, Vector3.back };
	private bool pause = false;

	void OnEnable()
	{
		StartCoroutine("Timer");
	}

	IEnumerator Timer()
	{
		// time is read on every frame, so a fuse shortened while it runs ends sooner.
		float elapsed = 0f;
		while (elapsed < time)
		{
			if (!pause)
				elapsed += Time.deltaTime;
			yield return 0;
		}
		Explode();
	}

	void Explode()
	{
		Explode(new List<GameObject>());
	}

	/// <summary>
	/// hit lists whoever the chain has hit so far, so a chain hits each character once.
	/// </summary>
	void Explode(List<GameObject> hit)
	{
		// Back to the pool first, so a chain coming round cannot set this bomb off twice.
		gameObject.SetActive(false);
		AudioSource.PlayClipAtPoint(explosionClip, transform.position);

		bool byPlayer = owner.tag == Tags.player;
		GameObject[] walls = GameObject.FindGameObjectsWithTag("UndestructibleBox");
		GameObject[] boxes = GameObject.FindGameObjectsWithTag("DestructibleBox");
		GameObject[] bombs = GameObject.FindGameObjectsWithTag(Tags.bomb);

		List<Vector3> cells = new List<Vector3>();
		cells.Add(transform.position);
		foreach (Vector3 direction in directions)
		{
			for (int i = 1; i <= range; i++)
			{
				Vector3 cell = transform.position + direction * i;
				if (FindInCell(walls, cell) != null)
					break;

				GameObject box = FindInCell(boxes, cell);
				if (box != null)
				{
					box.SendMessage("TakeDamage", this);
					if (byPlayer)
						GameResults.destroyedBoxes++;
					break;
				}
				cells.Add(cell);
			}
		}

		foreach (string targetTag in targetTags)
		{
			foreach (GameObject target in GameObject.FindGameObjectsWithTag(targetTag))
			{
				if (!hit.Contains(target) && cells.Exists(cell => InCell(target, cell)))
				{
					hit.Add(target);
					target.SendMessage("TakeDamage", this, SendMessageOptions.DontRequireReceiver);
				}
			}
		}

		foreach (GameObject bomb in bombs)
		{
			// A bomb set off earlier in the chain is already back in the pool.
			if (bomb.activeInHierarchy && cells.Exists(cell => InCell(bomb, cell)))
			{
				if (byPlayer)
					GameResults.destroyedBombs++;
				bomb.GetComponent<BombScript>().Explode(hit);
			}
		}
	}

	GameObject FindInCell(GameObject[] objects, Vector3 cell)
	{
		foreach (GameObject obj in objects)
		{
			if (obj.activeInHierarchy && InCell(obj, cell))
				return obj;
		}
		return null;
	}

	bool InCell(GameObject obj, Vector3 cell)
	{
		Vector3 pos = obj.transform.position;
		return Mathf.RoundToInt(pos.x) == Mathf.RoundToInt(cell.x) && Mathf.RoundToInt(pos.z) == Mathf.RoundToInt(cell.z);
	}

	public void Pause()
	{
		pause = true;
	}

	public void Resume()
	{
		pause = false;
	}
}
