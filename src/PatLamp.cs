/*
 * Flashing lamp pair. Activate hides every child sprite, restarts the flash coroutine and turns on
 * billboarding, which turns each lamp toward the camera every frame. Deactivate stops both and
 * hides the lamps. The flash alternates the first two child lamps, so at least two are required.
 */
using UnityEngine;
using System.Collections;
using Dralavel;

public class PatLamp : MonoBehaviour
{
    [SerializeField]
    float lampInterval = 0.25f;
	SpriteMapObject[] lamps;
	Coroutine cor;
	CameraProvider provider;
	bool isBillBoard;

	void Awake(){
		lamps = GetComponentsInChildren<SpriteMapObject> ();
	}

	void Init(){
		for (int i = 0; i < lamps.Length; ++i) {
			lamps [i].Hide ();
		}
	}

	public void Activate()
	{
		Init ();
		if (cor != null) {
			StopCoroutine (cor);
		}
		cor = StartCoroutine (Play ());
		if (provider == null) {
			provider = SingletonMonoBehaviour<CameraProvider>.Instance;
		}
		isBillBoard = true;
	}

	public void Deactivate()
	{
		if (cor != null) {
			StopCoroutine (cor);
		}
		isBillBoard = false;
		Init ();
	}

	/// <summary>
	/// Takes effect at the next Activate, because Play caches the wait when it starts.
	/// </summary>
	public void UpdateFrashInterval(float interval){
		lampInterval = interval;
	}

	void Update(){
		if (isBillBoard == false) {
			return;
		}
		Vector3 camPos = provider.transform.position;
		// Using the lamp's own x turns lamps only within the y–z plane toward the camera.
		camPos.x = transform.position.x;
		for (int i = 0; i < lamps.Length; ++i) {
			lamps [i].transform.LookAt (camPos);
		}
	}

	IEnumerator Play()
	{
		WaitForSeconds interval = new WaitForSeconds (lampInterval);
		// Lamps past the second stay lit while the first two alternate.
		for (int i = 0; i < lamps.Length; ++i) {
			lamps [i].Show ();
		}
		while (true) {
			lamps [0].Show ();
			lamps [1].Hide ();
			yield return interval;
			lamps [1].Show ();
			lamps [0].Hide ();
			yield return interval;
		}
	}
}
