/*
 * Declares the revive state with no members, so it behaves as a plain CnCState.
 */
using EasyMobile;
using UnityEngine;

public class GameReviveState : CnCState
{
}
