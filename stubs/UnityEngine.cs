// Stands in for the game's engine (namespace UnityEngine), which the infection's file names.
namespace UnityEngine;

public struct Vector3 { public float x, y, z; }
