// Stand-in for the iTween library: each tween is a script on its object that runs on frames and ends on its target.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour {
	static readonly List<iTween> running = new List<iTween>();
	string kind, onupdate;
	float time, elapsed, from, to;
	Vector3 amount, startScale;

	public static Hashtable Hash(params object[] args) {
		Hashtable hash = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) {
			hash[args[i]] = args[i + 1];
		}
		return hash;
	}

	static float Get(Hashtable args, string key) {
		return args.Contains(key) ? Convert.ToSingle(args[key]) : 0f;
	}

	static iTween Launch(GameObject target, string kind, float time) {
		iTween tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.time = time;
		running.Add(tween);
		return tween;
	}

	// "x", "y", "z" in fractions of a full turn, around the object's own axes.
	public static void RotateBy(GameObject target, Hashtable args) {
		Launch(target, "rotate", Get(args, "time")).amount = new Vector3(Get(args, "x"), Get(args, "y"), Get(args, "z")) * 360f;
	}

	public static void ShakeScale(GameObject target, Vector3 amount, float time) {
		iTween tween = Launch(target, "shake", time);
		tween.amount = amount;
		tween.startScale = target.transform.localScale;
	}

	// Sends the value to the "onupdate" method of the target's scripts each frame.
	public static void ValueTo(GameObject target, Hashtable args) {
		iTween tween = Launch(target, "value", Get(args, "time"));
		tween.from = Get(args, "from");
		tween.to = Get(args, "to");
		tween.onupdate = (string)args["onupdate"];
	}

	public static void Stop() {
		foreach (iTween tween in running.ToArray()) {
			tween.End();
		}
	}

	void End() {
		running.Remove(this);
		Destroy(this);
	}

	void Update() {
		float step = Mathf.Min(Time.deltaTime, time - elapsed);
		elapsed += step;
		float share = time > 0f ? elapsed / time : 1f;
		if (kind == "rotate") {
			transform.Rotate(time > 0f ? amount * (step / time) : amount);
		}
		else if (kind == "shake") {
			transform.localScale = share >= 1f ? startScale : startScale + Vector3.Scale(amount, new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f)));
		}
		else {
			gameObject.SendMessage(onupdate, Mathf.Lerp(from, to, share));
		}
		if (share >= 1f) {
			End();
		}
	}
}
