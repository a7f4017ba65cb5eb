/*
 * Static helpers for debugging and simple math: printing lists and transform paths, console
 * tracing tagged with the calling method, field dumps, renderer size and color, and decay, spring
 * and speed functions. Trace is the shared logging path. GetPath passes stack index 1 so its
 * warning names GetPath, and CheckExist passes 2 so its warning names the method doing the check.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Reflection;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

namespace Utils
{
    public class Util
    {
        /// <summary>
        /// Each item gets a leading comma and the first comma is then cut, so [1,2,3] gives 1,2,3
        /// and an empty list gives an empty string.
        /// </summary>
        public static string PrintList<T>(List<T> list) {
            string s = string.Empty;
            foreach (var val in list)
                s += "," + val.ToString();
            if (s.Length > 0)
                return s.Substring(1);
            else
                return string.Empty;
        }
        /// <summary>
        /// Get the transform path of an object or a transform.
        /// </summary>
        /// <returns>The path.</returns>
        /// <param name="obj">Object or Transform</param>
        public static string GetPath(object obj)
        {
            Transform trans;
            if (obj is Transform)
                trans = obj as Transform;
            else if (obj is GameObject)
                trans = (obj as GameObject).transform;
            else
            {
                // Null also lands here because both type tests fail; it is replaced by text so the
                // warning shows the word null.
                if (obj == null) obj = "null";
                Trace(obj + " is not a GameObject or Transform", 1, true);
                return string.Empty;
            }
            var path = string.Empty;
            // Walks up to the root and prepends each name, so a child C under B under root A gives
            // /A/B/C.
            while (trans != null && trans.gameObject != null)
            {
                path = "/" + trans.gameObject.name + path;
                trans = trans.parent;
            }
            return path;
        }

        /// <summary>
        /// decays a value, halved every half
        /// </summary>
        /// <returns>The decay.</returns>
        /// <param name="begin">Begin.</param>
        /// <param name="half">Half.</param>
        /// <param name="u">U.</param>
        public static float Decay(float begin, float half, float u)
        {
            // Hyperbolic falloff: u = 0 gives begin, u = half gives begin/2, and u = 3*half gives
            // begin/4.
            return begin * half / (u + half);
        }

        public static Vector3 GetSize(GameObject obj, bool local = false)
        {
            // Local mode measures the sprite's pixel rect in world units and ignores scale, so a
            // 200×100 pixel sprite at 100 pixels per unit gives (2, 1, 0).
            if (local)
            {
                // from sprite
                var sr = obj.GetComponent<SpriteRenderer>();
                if (sr != null)
                {
                    return new Vector3(sr.sprite.rect.width / sr.sprite.pixelsPerUnit, sr.sprite.rect.height / sr.sprite.pixelsPerUnit, 0);
                }
                else
                {
                    Trace("cannot get size because no sprite renderer");
                    return Vector3.zero;
                }
            }
            else
            {
                var srs = obj.GetComponentsInChildren<Renderer>();
                // A new Bounds has zero size at the origin, so the first renderer with a size
                // replaces it outright and the origin is not pulled in.
                var b = new Bounds();
                foreach (var sr in srs)
                {
                    // Once the box has a size, zero-size renderers are skipped, so empty renderers
                    // never stretch it toward their position.
                    if (b.size.magnitude > 0)
                    {
                        if (sr.bounds.size.magnitude > 0)
                        {
                            // Adding the min and max corners grows the box to cover the whole
                            // renderer.
                            b.Encapsulate(sr.bounds.min);
                            b.Encapsulate(sr.bounds.max);
                        }
                    }
                    else
                        b = sr.bounds;
                }
                return b.size;
            }
        }

        /// <summary>
        /// Changes the color of all renderers in an object
        /// </summary>
        /// <param name="obj">Object.</param>
        /// <param name="color">Color.</param>
        public static void SetColor(GameObject obj, Color color)
        {
            var srs = obj.GetComponentsInChildren<Renderer>();
            foreach (var renderer in srs)
            {
                // Only sprite and line renderers are recolored, line renderers at both ends; other
                // renderer types keep their color.
                if (renderer is SpriteRenderer) 
                    (renderer as SpriteRenderer).color = color;
                else if (renderer is LineRenderer)
                    (renderer as LineRenderer).startColor = (renderer as LineRenderer).endColor = color;
            }
        }

        public static float Spring(float current, float goal, float spring)
        {
            var diff = goal - current;
            // Moves by the fraction spring*dt of the remaining gap: with a spring of 5 and dt of
            // 0.02 that is 10% per call. A rate of 1 or more snaps straight to the goal.
            var rate = spring * Time.deltaTime;
            if (rate >= 1)
            {
                Debug.Log("goal reached");
                return goal;
            }
            else
                return current + rate * diff;
        }

        public static float SpeedTo(float value, float target, float spring, float speedMax, float dt)
        {
            // This is the speed that would close the gap in one dt, scaled by spring and clamped
            // to ±speedMax. With value 0, target 10, spring 0.5 and dt 0.1 it is 50, and the step
            // is 5 when speedMax is at least 50.
            var speed = (target - value) * spring / dt;
            if (speed > speedMax)
                speed = speedMax;
            else if (speed < -speedMax)
                speed = -speedMax;
            // Speeds below 1 count as arrived and give no movement.
            if (Mathf.Abs(speed) < 1)
                return 0;
            else
                return speed * dt;
        }

        public static string Trace(string msg, int stackIndex = 1, bool warning = false)
        {
            // Index 1 is Trace's direct caller, and callers pass higher values to skip their own
            // wrapper frames.
            var method = new StackFrame(stackIndex).GetMethod();
            var color = warning ? "red" : "blue";
            msg = "<color=" + color + ">[" + method.ReflectedType + "::" + method.Name + "]</color> " + msg;
            if (warning)
                Debug.LogWarning(msg);
            else
                Debug.Log(msg);
            // The formatted message is also returned, so callers can reuse it.
            return msg;
        }
        /// <summary>
        /// Check that an object is not null.
        /// If it checks ([Serializable] private) variables one, using !==null does not work.
        /// </summary>
        /// <param name="varValue">Variable, as an object (intended to be a variable value) .</param>
        /// <param name="varName">Name of the variable, not mandatory.</param>
        public static bool CheckExist(object varValue, string varName="<unnamed>")
        {
            // Equals(null) also catches destroyed or unassigned Unity objects that a plain null
            // check on object would miss.
            if (varValue == null || varValue.Equals(null))
            {
                Trace(varName +" is undefined", 2, true);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Uses the same format as Tracer.TraceObject, but returns the text instead of logging it
        /// and has no enabled flag.
        /// </summary>
        public static string TraceObject(object obj, bool includePrivate = false, bool includeProperties = false)
        {
            BindingFlags flag = BindingFlags.Instance | BindingFlags.Public;
            if (includePrivate)
                flag |= BindingFlags.NonPublic;
            var str = "{";
            object value;
            foreach (var field in obj.GetType().GetFields(flag))
            {
                value = field.GetValue(obj);
                if (value == null || value.Equals(null))
                    value = "null";
                str += field.Name + ":" + value.ToString() + ",";
            }
			if (includeProperties) {
				foreach (var field in obj.GetType().GetProperties () ) {
					value = field.GetValue (obj, null);
					if (value == null || value.Equals (null))
						value = "null";
					str += field.Name + ":" + value.ToString () + ",";
				}
			}
            return str + "}";
        }
    }
}
