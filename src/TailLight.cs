/*
 * Collects its child sprite renderers in Awake and shows or hides all of them together; its local
 * position can be moved.
 */
using UnityEngine;

//テール付近のライト
public class TailLight : MonoBehaviour
{
	SpriteRenderer[] lights;

	void Awake(){
		lights = GetComponentsInChildren<SpriteRenderer> ();
	}

	public void UpdatePosition(Vector3 newPos){
		transform.localPosition = newPos;
	}

	public void UpdateState(bool isShow){
		for (int i = 0; i < lights.Length; ++i) {
			lights [i].enabled = isShow;
		}
	}
}
