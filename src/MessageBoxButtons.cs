/*
 * Flag values for dialog buttons; Yes|No combines to 3.
 */
using UnityEngine;

[System.Flags]
public enum MessageBoxButtons {
	Yes = 1,
	No = 2,
}
