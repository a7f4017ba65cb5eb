/*
 * Draws a closed circle of the given radius with a LineRenderer. It runs in edit mode too and
 * redraws on every OnGUI call.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(LineRenderer))]
public class EnemyRotLine : MonoBehaviour {

	public float radius = 100;

	LineRenderer lineRenderer;

	void Start () {
		lineRenderer = gameObject.GetComponent<LineRenderer>();
		Draw();
	}

	void OnGUI() {
		Draw();
	}

	void Draw() {
		// A negative radius is made positive.
		radius = Mathf.Abs(radius);
		// Always ceil(2π·10) = 63 points.
		int segments =  Mathf.CeilToInt((Mathf.PI * 2) * 10);
		lineRenderer.positionCount = segments;
		for(int i = 0; i < segments; i++) {
			float angle = (Mathf.PI * 2) * i / segments;
			lineRenderer.SetPosition(i, new Vector3(radius * Mathf.Cos(angle), radius * Mathf.Sin(angle), 0));
		}
		lineRenderer.loop = true;
	}
}
