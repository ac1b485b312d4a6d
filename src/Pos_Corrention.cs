using System;
using UnityEngine;

// Offsets of a character's parts for one number; a struct, so each list entry is its own copy.
[Serializable]
public struct Pos_Corrention
{
    public Vector3 FacePos;
    public Vector3 EyePos;
    public Vector3 MouthPos;
    public Vector3 BodyPos;
    public Vector3 NumPos;
    public Vector3 NumSize;
    public Color color;
}
