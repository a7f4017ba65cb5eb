/*
 * Turns vertical drags, by mouse or one tracked touch, into a signed speed that eases toward the
 * drag velocity while pressed and decays by drag when released, clamped to ±speedMax. Update reads
 * input once per frame and does nothing while GameMgr.deltaTime is zero. SetAutoMode replaces
 * input with a fixed target speed, and a touch begin or mouse press fires onPress.
 */
using UnityEngine;
using System;

public class InputMotor : Monob {
	public float accRatio = 0.3f;
	[HideInInspector]
	public float speed;
	public float speedMax = 700;
	public float drag = 0.005f;
	public bool reverse = true;

	public Action onPress;

	private float cameraScale;
	private float beginTouchY;
	private float endTouchY;
	private float prevTouchY;
	private float touchSpeed;
	private bool touchPressed;
	private uint touchFrames;

	/// <summary>
	/// A negative value means manual input.
	/// </summary>
	private float autoRatio = -1;
	private int currentFinger = -1;


	//======================================
	public void SetAutoMode(float speedRatio){
		// Auto mode never targets less than the current speed, e.g. speed 420 with speedMax 700
		// and ratio 0.5 becomes 0.6.
		autoRatio = speedRatio;
		if (speed > autoRatio * speedMax)
			autoRatio = speed / speedMax;
	}

	void OnEnable(){
		Vector3 p1 = Camera.main.ScreenToWorldPoint (new Vector3 (0, 0, 0));
		Vector3 p2 = Camera.main.ScreenToWorldPoint (new Vector3 (0, Screen.height, 0));
		// World units per screen pixel; negating it under reverse flips the sign of the drag
		// speed.
		cameraScale = (p2.y - p1.y) / Screen.height;
		if (reverse)
			cameraScale *= -1;
	}

	Touch GetTouch(){
		// Prefers a touch that just began, then the tracked finger, then the first touch.
		foreach (Touch touch in Input.touches) {
			if (touch.phase == TouchPhase.Began) {
				return touch;
			}
		}
		if (currentFinger >= 0){
			foreach (Touch touch in Input.touches) {
				if (touch.fingerId == currentFinger) {
					return touch;
				}
			}
		}
		return Input.touches [0];
	}

	bool InvalidTouch(Touch t){
		// A touch from another finger drops tracking and is ignored until a new touch begins.
		if (t.fingerId != currentFinger){
			currentFinger = -1;
			return true;
		}
		return false;
	}
	private void Update(){
		if (GameMgr.deltaTime <= 0){
			return;
		}
		bool touching = false;
		if (autoRatio >= 0) {
			touchSpeed = speedMax * autoRatio;
			touching = true;
		} else {
			touching = Input.touchSupported ? HandleTouch() : HandleMouse ();
		}
		
		float sacc = 0;
		if (touching) {
			sacc += (touchSpeed - speed) * accRatio;
		}else{
			sacc -= drag * speed;
		}
		// Scaled by deltaTime / fixedDeltaTime so accRatio applies per fixed step: with speed 0,
		// touchSpeed 500, accRatio 0.3 and equal times, speed becomes 150.
		speed += sacc * GameMgr.deltaTime / Time.fixedDeltaTime;
		if (speed > speedMax)
			speed = speedMax;
		else if (speed < -speedMax)
			speed = -speedMax;
	}


	bool HandleTouch(){
		if (Input.touchCount > 0) {
			Touch touch = GetTouch ();
			GameMgr.instance.Console (touch.fingerId + "," + touch.phase);
			switch (touch.phase) {
			// The press frame returns false, so speed decays by drag on that frame.
			case TouchPhase.Began: 
				currentFinger = touch.fingerId;
				touchPressed = true;
				beginTouchY = cameraScale * touch.position.y;
				endTouchY = prevTouchY = beginTouchY;
				touchSpeed = 0;
				touchFrames = 0;
				if (onPress != null)
					onPress ();
				break;
			case TouchPhase.Moved: case TouchPhase.Stationary: 
				if (InvalidTouch (touch))
					return false;
				touchFrames ++;
				endTouchY = cameraScale * touch.position.y;
				// Finger movement since the last frame, in world units per second.
				touchSpeed = (prevTouchY - endTouchY) / GameMgr.deltaTime;
				prevTouchY = endTouchY;
				return true;
			case TouchPhase.Ended: 
				if (InvalidTouch (touch))
					return false;
				touchPressed = false;
				endTouchY = cameraScale * touch.position.y;
				touchSpeed = 0;
				break;
			}
		}else if (touchPressed){
			touchPressed = false;
			currentFinger = -1;
		}
		return false;
	}

	bool HandleMouse(){
		if (Input.GetMouseButton (0)) {
			if (!touchPressed) {
				touchPressed = true;
				beginTouchY = cameraScale * Input.mousePosition.y;
				endTouchY = prevTouchY = beginTouchY;
				touchSpeed = 0;
				touchFrames = 0;
				if (onPress != null)
					onPress ();
			} else {
				touchFrames ++;
				endTouchY = cameraScale * Input.mousePosition.y;
				touchSpeed = (prevTouchY - endTouchY) / GameMgr.deltaTime;
				prevTouchY = endTouchY;
				return true;
			}
		} else if (touchPressed) {
			touchPressed = false;
			endTouchY = cameraScale * Input.mousePosition.y;
			touchSpeed = 0;
		}
		return false;
	}

	string FormatVect(Vector3 v){
		return "[" + Mathf.Floor (v.x) + "," + Mathf.Floor (v.y) + "]";
	}
}
