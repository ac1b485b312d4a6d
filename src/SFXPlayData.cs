/*
 * One queued sound request: the effect and its no-duplicate flag.
 */
using System;
using UnityEngine;

[Serializable]
public class SFXPlayData
{
	public SFX sfx;

	public bool cannotDuplicate;
}
