/*
 * State that only has a constructor and takes all of its behaviour from its base class.
 */
using DG.Tweening;
using UnityEngine;

public class JackOMageBoxMolliInsideVinesState : JackOMageBossState
{
    public JackOMageBoxMolliInsideVinesState(BossEntity p_boss) : base(p_boss)
    {
    }
}
