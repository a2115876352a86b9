/*
 * Spawns butterflies at random intervals. Update counts _timer down, and each time it drops below
 * zero it rearms the timer and calls CreateButterfly. CreateButterfly instantiates the prefab,
 * hands it the camera, the gold value and a random wing sprite, then places it on one of four
 * edges around the view.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Tavern.Scenes.GameMap
{
	internal class ButterflyGenerator : MonoBehaviour
	{
		[SerializeField]
		private Transform _camera;

		[SerializeField]
		private GameObject _prefab;

		[SerializeField]
		private float _timeBetween;

		[SerializeField]
		private float _randomFactor;

		[SerializeField]
		private int _gold;

		[SerializeField]
		private List<Sprite> _wings;

		private float _timer;

		private void Start()
		{
			// The first spawn uses its own delay of 10 to 40 seconds, independent of _timeBetween.
			this._timer = 20f + Random.Range(-10f, 20f);
		}

		private void Update()
		{
			this._timer -= Time.deltaTime;
			bool timeUp = this._timer < 0f;
			if (timeUp)
			{
				// Later delays are _timeBetween plus or minus _randomFactor; for example, 8 and 3
				// give 5 to 11 seconds.
				this._timer = this._timeBetween + Random.Range(-this._randomFactor, this._randomFactor);
				this.CreateButterfly();
			}
		}

		private void CreateButterfly()
		{
			// _wings must hold at least one sprite; with an empty list the index is 0 and the
			// lookup throws.
			int wingIndex = Random.Range(0, this._wings.Count);
			GameObject butterfly = Object.Instantiate(this._prefab);
			butterfly.GetComponent<Butterfly>().Init(ref this._camera, this._gold, this._wings[wingIndex]);
			int side = Random.Range(0, 4);
			switch (side)
			{
			case 0:
				butterfly.transform.position = new Vector3(this._camera.position.x + 15f, Random.Range(-9.5f, 9.5f), 0f);
				break;
			case 1:
				butterfly.transform.position = new Vector3(this._camera.position.x - 15f, Random.Range(-9.5f, 9.5f), 0f);
				break;
			case 2:
				butterfly.transform.position = new Vector3(Random.Range(-15f, 15f), 9.5f, 0f);
				break;
			case 3:
				butterfly.transform.position = new Vector3(Random.Range(-15f, 15f), -9.5f, 0f);
				break;
			}
		}
	}
}
