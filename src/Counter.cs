/*
 * Shows a value in a UI Text, through the format string when one is set, otherwise through
 * ToString.
 */
using UnityEngine;
using UnityEngine.UI;

public class Counter : Monob {

	public Text field;
	public string format = "";

	public void SetValue(object value) {
		if (format != string.Empty) {
			field.text = string.Format(format, value);
		}
		else {
			field.text = value.ToString();
		}
	}

}
