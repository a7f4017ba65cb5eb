// The start: plays the host's part on the engine stand-in. Loads scene 0 ("Init", which loads
// "Game"), then steps frames, dragging the mouse in strokes, clicking PlayLevel once the win or
// lose screen has been up a second, and printing the HUD and the screen shown when they change.
// Arguments: frames to run (4000) and drag speed in pixels a frame (12).
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Play {
	public static class Program {
		public static void Main(string[] args) {
			int frames = args.Length > 0 ? int.Parse(args[0]) : 4000;
			float speed = args.Length > 1 ? float.Parse(args[1]) : 12;
			Scenes.Register();
			SceneManager.LoadScene(0);
			string last = null;
			int shown = 0;
			for (int i = 0; i < frames; i++) {
				Scenes.Drag(i, speed);
				Engine.Step();
				ScreenMgr screens = ScreenMgr.instance;
				if (screens == null || screens.inGame.levelCounter.field.text == "") {
					continue;
				}
				ScreenUI end = screens.winLevel.gameObject.activeSelf ? screens.winLevel : screens.loseLevel.gameObject.activeSelf ? screens.loseLevel : null;
				string hud = "level " + screens.inGame.levelCounter.field.text + ", coins " + screens.inGame.coinCounter.field.text
					+ ", screen " + (end != null ? end.name : "inGame");
				if (hud != last) {
					Console.WriteLine("frame " + i + ": " + hud);
					last = hud;
				}
				shown = end != null ? shown + 1 : 0;
				if (shown == 60) {
					end.OnClickButton("PlayLevel");
				}
			}
		}
	}
}
