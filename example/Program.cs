// The example host: loads level 0 and plays the engine's part, one command a line from standard input.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Program {
	const int DefaultFrames = 50;

	public static int Main() {
		Scene.Register();
		Host.LoadLevel(0);
		string line;
		while ((line = Console.ReadLine()) != null) {
			string[] words = line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			int frames;
			if (words.Length == 0) {
				continue;
			}
			if (words.Length < 2 || !int.TryParse(words[1], out frames)) {
				frames = DefaultFrames;
			}
			string word = words[0];
			KeyCode key = KeyCode.W;
			bool isKey = word.Length == 1 && Enum.TryParse(word.ToUpperInvariant(), out key);
			if (isKey && "WASD".Contains(key.ToString())) {
				Host.held.Add(key);
				Run(frames);
				Host.held.Remove(key);
			}
			else if (isKey) {
				Host.pressed.Add(key);
				Run(frames);
			}
			else if (word == "wait") {
				Run(frames);
			}
			else if (Scene.player != null && typeof(PlayerController).GetMethod(word, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic) != null) {
				Scene.player.gameObject.SendMessage(word);
				Run(frames);
			}
			else {
				Console.WriteLine("unknown command: " + word);
				continue;
			}
			Console.WriteLine(Status());
		}
		return 0;
	}

	static void Run(int frames) {
		for (int i = 0; i < frames; i++) {
			Host.Frame();
		}
	}

	static string Status() {
		if (Application.loadedLevel == 0) {
			return string.Format("t={0:F2} loading", Time.time);
		}
		PlayerController p = Scene.player;
		SimManager sim = Scene.sim;
		string target = "-";
		if (sim.curTarget) {
			target = sim.curTarget.name + string.Format(" {0:F2}", sim.curTarget.GetComponent<EnemyAggressiveScript>().GetCurHealthPercentage());
		}
		List<string> active = new List<string>();
		foreach (GameObject c in GameObject.FindGameObjectsWithTag("Enemy")) {
			EnemyAggressiveScript a = c.GetComponent<EnemyAggressiveScript>();
			active.Add(c.name + (a.dead ? ":dead" : a.enabled ? ":aggressive" : c.GetComponent<EnemyEvasiveBehavior>().enabled ? ":evasive" : ":idle"));
		}
		List<string> shown = new string[] { "drinkButton", "EatButton", "WaterControls", "targetBar" }.Where(n => Scene.Get(n).activeSelf).ToList();
		HUDText.Entry text = new string[] { "PlayerHudText", "NoticeText", "DamageText0", "DamageText1", "DamageText2", "DamageText3" }
			.SelectMany(n => Scene.Get(n).GetComponent<HUDText>().shown).OrderBy(e => e.until).LastOrDefault();
		return string.Format("t={0:F2} pos={1} heading={2:F0} clip={3} level={4} exp={5} health={6:F0} energy={7:F0} food={8:F0} water={9:F0} target={10} creatures=[{11}] hud=[{12}] text={13}",
			Time.time, p.transform.position, p.transform.eulerAngles.y, Get<Animation>(p, "animationBody").playingClip, sim.level, sim.experience,
			sim.health, sim.energy, sim.food, sim.water, target, string.Join(" ", active), string.Join(" ", shown), text == null ? "-" : text.text);
	}

	static T Get<T>(object target, string field) {
		return (T)target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(target);
	}
}
