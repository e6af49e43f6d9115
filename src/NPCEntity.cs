/*
 * Provides the shared talk flow for NPCs. A subclass picks m_dialogueKey in setupDialogue and may
 * fill the reward fields. A grounded player touching the dialogue trigger then leads to
 * OnPlayerEntered, which hides the trigger and starts updateDialogue. That coroutine waits on
 * DialogueMenu until the text is closed and then plays any rewards one after another. Each reward
 * coroutine shows the item above the player, opens the matching reward menu and waits for it to
 * close. m_dialogueFinished becomes true only when the whole sequence ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class NPCEntity : Entity
{
    public const int ITEM_ANIM_VIBRATO = 3;
    public const float ITEM_ANIM_ELASTICITY = 0.2f;

    // cached from prefab
    public SpriteAnimation m_talkBubble;
    public Collider2D m_dialogueHitBox;

    protected string m_dialogueKey;

    protected bool m_isAdInteraction;

    protected bool m_interacted;
    protected bool m_dialogueEnabled;
    protected bool m_dialogueFinished;

    protected int m_soulReward;
    protected int m_ectoplasmReward;
    protected string m_flashlightReward;
    protected string m_charmReward;

    /// <summary>
    /// initialize sets this to 1, replacing this field default.
    /// </summary>
    public float m_targetDistance = 0.5f;

    #region Props

    public string dialogueKey { get { return m_dialogueKey; } }
    public bool isAdInteraction { get { return m_isAdInteraction; } }
    public bool interacted { get { return m_interacted; } }
    public bool dialogueEnabled { get { return m_dialogueEnabled; } }
    public bool dialogueFinished { get { return m_dialogueFinished; } }

    #endregion

    public override void initialize()
    {
        base.initialize();
        m_targetDistance = 1f;
        m_dialogueKey = string.Empty;
        m_isAdInteraction = false;
        m_interacted = false;
        m_dialogueFinished = false;
        // The bubble starts hidden, and subclasses show it in setupDialogue. The hit box starts
        // active so triggerEnter can fire.
        Utils.setActive(m_talkBubble, false);
        Utils.setActive(m_dialogueHitBox, true);
        m_animator.Play("idle");

        m_soulReward = 0;
        m_ectoplasmReward = 0;
        m_charmReward = string.Empty;
        m_flashlightReward = string.Empty;

        setDialogueEnabled(true);
    }

    public void setDialogueEnabled(bool p_enabled)
    {
        m_dialogueEnabled = p_enabled;
    }

    public virtual void setupDialogue() { }

    public override void triggerEnter(Collider2D p_other)
    {
        Entity entity = p_other.GetComponentInParent<Entity>();
        // A talk starts only for the player, only while grounded and only while dialogue is
        // enabled.
        if (entity == m_player && m_player.character.Grounded && m_dialogueEnabled)
        {
            OnPlayerEntered();
        }
    }

    protected virtual void OnPlayerEntered()
    {
        m_gameController.currentNPC = this;
        m_interacted = true;
        Utils.setActive(m_talkBubble, false);
        // Hiding the dialogue hit box stops triggerEnter from firing again during the talk. In
        // this class only initialize turns it back on.
        Utils.setActive(m_dialogueHitBox, false);
        m_stateController.changeState(StateDefinition.TALK_TO_NPC);

        StartCoroutine(updateDialogue());
    }

    public virtual Vector2 getTalkingSpot()
    {
        // The spot lies behind the facing direction by m_targetDistance. For example, at x = 10
        // with dialogueFaceDir = -1 and a distance of 1, the spot is at x = 11.
        return new Vector2(position.x - dialogueFaceDir * m_targetDistance, position.y);
    }

    public virtual IEnumerator updateDialogue()
    {
        GameDataEditor.GDEDialogueData dialogue = new GameDataEditor.GDEDialogueData(m_dialogueKey);

        DialogueMenu.instance.openDialogue(dialogue, this);

        // The talk animation starts half a second after the menu opens. The loop then polls once
        // per frame until the menu reports finished.
        yield return new WaitForSeconds(0.5f);
        m_animator.Play("talk");

        while (!DialogueMenu.instance.finished)
        {
            yield return null;

        }
        m_animator.Play("idle");

        // Either amount being positive is enough; a reward with only souls or only ectoplasm is still given.
        if (m_soulReward > 0 || m_ectoplasmReward > 0)
        {
            // Rewards run in a fixed order, souls and ectoplasm, then flashlight, then charm, and
            // each is awaited so they never overlap.
            yield return StartCoroutine(givePlayerSoulAndEctoReward(m_soulReward, m_ectoplasmReward));
        }
        if (!string.IsNullOrEmpty(m_flashlightReward))
        {
            yield return StartCoroutine(givePlayerFlashlightReward(m_flashlightReward));
        }
        if (!string.IsNullOrEmpty(m_charmReward))
        {
            yield return StartCoroutine(givePlayerCharmReward(m_charmReward));
        }

        // Set only after every reward is done, so anything polling dialogueFinished sees the whole
        // exchange as complete.
        m_dialogueFinished = true;
    }

    public virtual IEnumerator givePlayerSoulAndEctoReward(int p_souls, int p_ecto)
    {
        // On keyframe 5 of get-item-start the icon appears above the player, with a sound and an
        // upward punch of 0.5 units over one second.
        m_player.animator.PlayWithOnKeyFrameEvent("get-item-start", (int f) =>
        {
            if (f == 5)
            {
                AudioController.Play("GetItem");
                m_player.m_item.sprite = Resources.Load<Sprite>("Rewards/soul-ectoplasm-reward-icon");
                Utils.setActive(m_player.m_item, true);
                m_player.m_item.transform.DOPunchPosition(Vector3.up * 0.5f, 1f, ITEM_ANIM_VIBRATO, ITEM_ANIM_ELASTICITY);
            }
        });
        // The length is read right after get-item-start is played, so the wait covers that clip
        // before the reward menu opens at the item's position.
        float time = m_player.animator.GetCurrentAnimationLength();
        yield return new WaitForSeconds(time);

        DialogueMenu.instance.openSoulAndEctoplasmGet(p_souls, p_ecto, m_player.m_item.transform.position);
        while (!DialogueMenu.instance.finished)
        {
            yield return null;
        }

        // The item is hidden and the end animation plays only after the player closes the reward
        // menu.
        Utils.setActive(m_player.m_item, false);
        m_player.animator.Play("get-item-end");
    }

    public virtual IEnumerator givePlayerFlashlightReward(string p_flashlightId)
    {
        GameDataEditor.GDEFlashlightData flashlight = new GameDataEditor.GDEFlashlightData(p_flashlightId);

        m_player.animator.PlayWithOnKeyFrameEvent("get-item-start", (int f) =>
        {
            if (f == 5)
            {
                AudioController.Play("GetItem");
                m_player.m_item.sprite = Utils.ToSprite(string.Format("{0}-icon", flashlight.spritePath));
                Utils.setActive(m_player.m_item, true);
                m_player.m_item.transform.DOPunchPosition(Vector3.up * 0.5f, 1f, ITEM_ANIM_VIBRATO, ITEM_ANIM_ELASTICITY);
            }
        });
        float time = m_player.animator.GetCurrentAnimationLength();
        yield return new WaitForSeconds(time);

        DialogueMenu.instance.openFlashlightGet(p_flashlightId);
        while (!DialogueMenu.instance.finished)
        {
            yield return null;
        }

        Utils.setActive(m_player.m_item, false);
        m_player.animator.Play("get-item-end");
    }

    public virtual IEnumerator givePlayerCharmReward(string p_charmId)
    {
        GameDataEditor.GDECharmData charm = new GameDataEditor.GDECharmData(p_charmId);

        m_player.animator.PlayWithOnKeyFrameEvent("get-item-start", (int f) =>
        {
            if (f == 5)
            {
                AudioController.Play("GetItem");
                m_player.m_item.sprite = Utils.ToSprite(charm.icon);
                Utils.setActive(m_player.m_item, true);
                m_player.m_item.transform.DOPunchPosition(Vector3.up * 0.5f, 1f, ITEM_ANIM_VIBRATO, ITEM_ANIM_ELASTICITY);
            }
        });
        float time = m_player.animator.GetCurrentAnimationLength();
        yield return new WaitForSeconds(time);

        DialogueMenu.instance.openCharmGet(p_charmId);
        while (!DialogueMenu.instance.finished)
        {
            yield return null;
        }

        // For charms the item stays visible an extra half second after the menu closes.
        yield return new WaitForSeconds(0.5f);

        Utils.setActive(m_player.m_item, false);
        m_player.animator.Play("get-item-end");
    }
}
