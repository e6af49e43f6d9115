/*
 * Declares a MonoBehaviour component type with no fields or methods.
 */
using UnityEngine;

public class SpawnSettings : MonoBehaviour {
}
