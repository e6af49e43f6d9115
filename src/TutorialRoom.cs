/*
 * Subclass of NormalRoom that adds no members or overrides of its own.
 */
using UnityEngine;

public class TutorialRoom : NormalRoom {
}
