/*
 * Logs messages to the Unity console, prefixed in colored rich text with the calling method's type
 * and name and, optionally, the frame number. Trace and TraceObject log only when enabled; Warning
 * and Error log regardless of that flag. TraceObject lists an object's public fields, and
 * optionally its private fields and properties, inside braces.
 */
using System;
using UnityEngine;
using System.Reflection;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

namespace Utils
{
    public class Tracer
    {
        public bool enabled;
        public bool addFrameNum;
        /// <summary>
        /// This is how many frames up the stack MethodName looks; the default of 2 skips MethodName
        /// and the public Tracer method, so the header names the caller.
        /// </summary>
        int stackIndex = 2;
        public Tracer(int stackIndex=2)
        {
            this.stackIndex = stackIndex;
        }


        public void Trace(params object[] args)
        {
            if (!enabled)
                return;
            var msg = string.Empty;
            foreach (var obj in args)
                msg += (msg == string.Empty ? string.Empty : ",") + (obj == null ? "null" : obj.ToString());
            Debug.Log(MethodName() + msg);

        }
        public void Warning(string msg)
        {
            Debug.LogWarning(MethodName("red") + msg);
        }

        public void Error(string msg)
        {
            Debug.LogError(MethodName("red") + msg);

        }

        public void TraceObject(object obj, bool includePrivate = false, bool includeProperties=false)
        {
            if (!enabled)
                return;
            BindingFlags flag = BindingFlags.Instance | BindingFlags.Public;
            if (includePrivate)
                flag |= BindingFlags.NonPublic;
            var str = "{";
			object value;
			foreach (var field in obj.GetType().GetFields(flag) ) {
				value = field.GetValue (obj);
				// Equals(null) also catches destroyed Unity objects, which a plain null reference
				// check on object misses.
				if (value == null || value.Equals (null))
					value = "null";
				str += field.Name + ":" + value.ToString () + ",";
			}
			if (includeProperties) {
				foreach (var field in obj.GetType().GetProperties () ) {
					value = field.GetValue (obj, null);
					if (value == null || value.Equals (null))
						value = "null";
					str += field.Name + ":" + value.ToString () + ",";
				}
			}
            Debug.Log(MethodName() + str + "}");
        }
        protected string MethodName(string color = "blue")
        {
            // The depth is fixed at construction, so any extra wrapper frame between the caller
            // and MethodName shifts which method gets named.
            var method = new StackFrame(stackIndex).GetMethod();
            var msg = "[" + method.ReflectedType + "::" + method.Name + "]";
            if (addFrameNum)
                msg += " (" + Time.frameCount + ")";
            return "<color=" + color + ">" + msg + "</color> ";
        }
    }
}
