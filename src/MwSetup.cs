/*
 * Holds a compile-time switch for printing frame rate, set off.
 */
using UnityEngine;

public class MwSetup
{
	public const bool isPrintFPS = false;
}
