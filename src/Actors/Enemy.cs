/*
 * Base class for enemies. At Init it gathers every EnemyBlock child and makes itself their owner.
 * It also supplies random placement and a speed multiplier chosen by variant, which subclasses
 * call from their own Init.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Actors {

	public class Enemy : GObject {
	
		[HideInInspector]
		public List<EnemyBlock> blocks;

		public float speed = 100;
		public float speedMult = 1;

		protected float flipX = 1;

		public override void Init() {
			base.Init();
			type = GameMgr.TYPE_ENEMY;
			
			blocks = new List<EnemyBlock>(gameObject.GetComponentsInChildren<EnemyBlock>());
			foreach (EnemyBlock block in blocks) {
				block.owner = this;
				block.Init();
			}
		}

		//Randomly flips scale x and/or translates by -dist
		protected void FlipOrTranslate(float dist = -1) {
			if (dist < 0) {
				dist = GameMgr.instance.trackLength / 2;
			}
			else {
				dist = Mathf.Abs(dist);
			}
			if (rand.Range(0, 1f) < .5f) {
				flipX = -1;
				transform.localScale = new Vector3(flipX, 1, 1);
			}
			float p = .5f;
			if (Mathf.Abs(transform.position.x) > GameMgr.instance.trackWidth * .9f) {
				if (transform.position.x * flipX < 0) {
					p = 0;
				}
			}
			if (rand.Range(0, 1f) < p) {
				transform.Translate(new Vector3(-flipX * dist, 0, 0), Space.Self);
			}
		}

		public virtual void Pause(bool on) {

		}

		protected void RandomizeSpeed() {
			EnableTrace();
			// Variants 0 and 1 keep speedMult as it stands, 1 by default.
			if (variant <= 1) {
				return;
			}
			// Variant 2 always picks 1.5 or 2 with equal odds; higher variants do so about two
			// times in three. The blocks are then shrunk and recoloured to match.
			if (variant == 2 || rand.Range(0, 1f) <= .6666) {
				if (rand.Range(0, 1f) <= .5f) {
					speedMult = 1.5f;
				}
				else {
					speedMult = 2f;
				}
			}
			if (speedMult > 1) {
				speed *= speedMult;
				foreach (EnemyBlock block in blocks) {
					block.UpdateSpeed(speedMult);
				}
			}
		}
	}
}
