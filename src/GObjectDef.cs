/*
 * Serializable description of an object to place: the GameObject, its variant and an id, with
 * variant 0 and id "" by default.
 */
using System;
using UnityEngine;

[Serializable]
public class GObjectDef {
	
	public GObjectDef(GameObject obj, int variant = 0, string id = "") {
		this.obj = obj;
		this.variant = variant;
		this.id = id;
	}

	public int variant;
	public GameObject obj;
	public string id = "";
}
