// Stand-in for NGUI's HUDText add-on: floating numbers and notices, each kept for its stay time.
using System.Collections.Generic;
using UnityEngine;

public class HUDText : MonoBehaviour {
	public class Entry {
		public object text;
		public Color color;
		public float until;
	}

	[System.NonSerialized] public List<Entry> shown = new List<Entry>();

	public void Add(object obj, Color c, float stayDuration, bool stack) {
		shown.Add(new Entry { text = obj, color = c, until = Time.time + stayDuration });
	}

	void Update() {
		shown.RemoveAll(e => e.until < Time.time);
	}
}
