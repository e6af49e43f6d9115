/*
 * Shuffles the ghost images, places each on a random side of a successive floor, and has them
 * flash their positions one after another, telling each whether it is the real ghost. When every
 * image reports finishedShowingPosition, the state switches to the attack.
 */
using UnityEngine;

public class ShowGhostPositionsState : GhostKingBossState {

    public ShowGhostPositionsState(BossEntity p_boss) : base(p_boss)
	{
	}
	
	public override void enter () {
        for (int i = 0; i < m_ghostKing.ghostImages.Count; i++)
        {
            GhostKingImage ghostImage = m_ghostKing.ghostImages[i];
            ghostImage.setDamageData(false, false);
            ghostImage.setAnimation("idle");
        }

        m_ghostKing.randomizeGhostImages();
        // Flash time grows with remaining health: health 5 gives 0.7 s, health 1 gives 0.3 clamped
        // up to 0.5, and health 18 or more gives 2 s.
        float flashTime = Mathf.Clamp(.2f + m_ghostKing.health.currentHealth * .1f, .5f, 2f);
        bool leftSideDone = false;
        int startPos = 0;
        
        for (int i = 0; i < m_ghostKing.ghostImages.Count; i++)
        {
            GhostKingImage ghostImage = m_ghostKing.ghostImages[i];
            
            // The offset is redrawn until a 1 comes up and then stays at 1, so later images move
            // up one floor; draws of 0 then 1 put the first two images on floors 0 and 2.
            if (!leftSideDone)
            {
                startPos = Random.Range(0, 2);
            }

            if(startPos > 0)
            {
                leftSideDone = true;
            }
            float xPos = Random.Range(0, 2) > 0 ? 2 : -2;
            float yPos = m_ghostKing.getFloorHeight(i + startPos);
            ghostImage.localPosition = new Vector2(xPos, yPos);
            // Image i gets a delay of (i + 1) × flashTime, so with 0.7 s the delays are 0.7, 1.4,
            // 2.1 s and so on.
            ghostImage.showGhostPosition((i + 1) * flashTime, flashTime, ghostImage == m_ghostKing.realGhost);
        }
    }

    public override void update (float p_delta) {

        bool allFinishedShowingPosition = true;
        for (int i = 0; i < m_ghostKing.ghostImages.Count; i++)
        {
            allFinishedShowingPosition = allFinishedShowingPosition && m_ghostKing.ghostImages[i].finishedShowingPosition;
        }

        if (allFinishedShowingPosition)
        {
            m_ghostKing.changeState(GhostKing.State.ATTACK_WITH_GHOSTS);
        }
    }
}
