// Stand-in for the LeanTween library: each tween is a script on its object that runs on frames and ends on its target.
using UnityEngine;

public class LeanTween : MonoBehaviour {
	string kind;
	float from, to, time, elapsed;

	static void Launch(GameObject target, string kind, float from, float to, float time) {
		LeanTween tween = target.AddComponent<LeanTween>();
		tween.kind = kind;
		tween.from = from;
		tween.to = to;
		tween.time = time;
	}

	public static void moveY(GameObject target, float to, float time) {
		Launch(target, "moveY", target.transform.position.y, to, time);
	}

	public static void rotateY(GameObject target, float to, float time) {
		Launch(target, "rotateY", target.transform.eulerAngles.y, to, time);
	}

	// Sends the value to the named method of the target's scripts each frame.
	public static void value(GameObject target, string callOnUpdate, float from, float to, float time) {
		Launch(target, callOnUpdate, from, to, time);
	}

	public static void cancel(GameObject target) {
		foreach (LeanTween tween in target.GetComponents<LeanTween>()) {
			Destroy(tween);
		}
	}

	void Update() {
		elapsed = Mathf.Min(elapsed + Time.deltaTime, time);
		float share = time > 0f ? elapsed / time : 1f;
		Vector3 p = transform.position, e = transform.eulerAngles;
		if (kind == "moveY") {
			transform.position = new Vector3(p.x, Mathf.Lerp(from, to, share), p.z);
		}
		else if (kind == "rotateY") {
			transform.eulerAngles = new Vector3(e.x, Mathf.LerpAngle(from, to, share), e.z);
		}
		else {
			gameObject.SendMessage(kind, Mathf.Lerp(from, to, share));
		}
		if (share >= 1f) {
			Destroy(this);
		}
	}
}
