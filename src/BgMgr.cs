/*
 * Keeps the screen covered with background tiles that wrap around as the camera moves. The tiles
 * are stacked up from the first child. When the top of the last tile comes into view, the bottom
 * tile moves to the top, and the reverse happens at the bottom edge.
 */
using UnityEngine;

//Gérer l'affichage de tiles en fond d'écran
public class BgMgr : Monob {
	
	System.Collections.Generic.List<GameObject> tiles;

	void OnEnable () {
		tiles = new System.Collections.Generic.List<GameObject>();
		// Collects the children in hierarchy order.
		for (int i = transform.childCount-1; i >= 0; i--) {
			tiles.Insert(0, transform.GetChild(i).gameObject);
		}
		if (tiles.Count < 2) {
			Debug.LogError("not enough bg");
			return;
		}
		// Stacks each tile above the one before it.
		for (int i = 1; i < tiles.Count; i++) {
			MoveIndex(i, -1);
		}
	}

	//inc par rapport à index
	void MoveIndex(int index, int inc) {
		Trace("-      --------------------- update!!!");
		// Offset by half the sum of the two GetSize heights; inc -1 places the tile above its
		// neighbour, +1 below.
		float dy = Utils.Util.GetSize(tiles[index]).y+Utils.Util.GetSize(tiles[index+inc]).y;
		tiles[index].transform.localPosition = tiles[index+inc].transform.localPosition + new Vector3 (0, -inc * dy * .5f, 0);
	}

	void LateUpdate () {
		
		Vector3 max = tiles[tiles.Count-1].gameObject.GetComponent<Renderer>().bounds.max;
		// Viewport y of 1 or less means the top edge of the stack is on screen.
		if (Camera.main.WorldToViewportPoint(max).y <= 1) {
			tiles.Add(tiles[0]);
			tiles.RemoveAt(0);
			MoveIndex(tiles.Count-1, -1);
			return;//wait NEXT update for the opposite update
		}
		Vector3 min = tiles[0].gameObject.GetComponent<Renderer>().bounds.min;
		// Viewport y of 0 or more means the bottom edge of the stack is on screen.
		if (Camera.main.WorldToViewportPoint(min).y >= 0) {
			tiles.Insert(0, tiles[tiles.Count-1]);
			tiles.RemoveAt(tiles.Count-1);
			MoveIndex(0, 1);
		}
	}
}
