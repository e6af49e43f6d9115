/*
 * Places the gift ghost just outside the side of the room away from the player, then hands over to
 * the move state at once. The floor is chosen at random, avoiding both the player's floor and the
 * previous spawn floor. The hit box is re-enabled and the sprite is set to show outside the mask.
 */
using UnityEngine;

public class GhostGiftTeleportInState : GhostGiftState
{
    public const float OUTSIDE_AREA = 2.5f;

    private int m_lastFloor;

    public GhostGiftTeleportInState(EnemyEntity p_enemy)
        : base(p_enemy)
    {
        // -1 matches no floor, so the first pick only has to avoid the player's floor.
        m_lastFloor = -1;
    }

    public override void enter()
    {
        base.enter();

        Utils.setActive(m_gift.hitBox, true);
        m_gift.maskInteraction = SpriteMaskInteraction.VisibleOutsideMask;

        m_gift.lastDir = m_gameController.player.position.x < 0 ? 1 : -1;
        m_lastFloor = getFloorSpawn();
        m_gift.position = new Vector2(OUTSIDE_AREA * m_gift.lastDir, m_gameController.currentRoom.getFloorYPos(m_lastFloor));

        m_gift.animator.Play("idle");

        m_gift.changeState(GhostGift.State.MOVE);
    }

    private int getFloorSpawn()
    {
        Player player = m_gameController.player;
        int playerFloor = player.getFloor();

        int randomFloor = playerFloor;
        // This rerolls until the floor differs from both. HellRoom draws floors 0 to 2, GooeyRoom
        // 1 to 3 and other rooms 0 to 3. For example, with the player on floor 1 and the last
        // spawn on 3 in a normal room, only 0 or 2 is kept.
        while (randomFloor == playerFloor || randomFloor == m_lastFloor)
        {
            if (m_gameController.gameState.currentRoom.Equals(GameDataEditor.GDEItemKeys.Room_HellRoom))
            {
                randomFloor = Random.Range(0, 3);
            }
            else if (m_gameController.gameState.currentRoom.Equals(GameDataEditor.GDEItemKeys.Room_GooeyRoom))
            {
                randomFloor = Random.Range(1, 4);
            }
            else
            {
                randomFloor = Random.Range(0, 4);
            }
        }

        return randomFloor;
    } 
}
