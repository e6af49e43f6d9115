/*
 * Shows a treasure item. initialize records the origin and runs a DOTween sequence that raises the
 * item 0.5 over 0.5 s and lowers it back over 0.75 s, then bobs it indefinitely. setTreasure
 * stores the data and shows its icon as the sprite. vanish deactivates the item and fades it out.
 * update and updateShadow are empty, so the base per-frame logic does not run.
 */
using GameDataEditor;
using DG.Tweening;
using UnityEngine;

public class Treasure : Entity
{
    [Header("Bob Settings")]
    [SerializeField] protected float m_bobbingHeight;
    [SerializeField] protected float m_bobbingSpeed;

    protected GDETreasureData m_treasure;

    public GDETreasureData treasure
    {
        get { return m_treasure; }
    }

    private float m_delta = 0.0f;
    private Vector2 originPosition;

    public override void initialize()
    {
        base.initialize();

        originPosition = position;

        Sequence s = DOTween.Sequence();
        s.Append(base.transform.DOMoveY(position.y + 0.5f, 0.5f));
        s.Append(base.transform.DOMoveY(originPosition.y, 0.75f));
        s.OnUpdate(() =>
        {
            Vector3 temp = base.transform.position;
            temp.x += Mathf.Sin(GameTime.time * 10.0f) * 0.25f;
        });

        s.OnComplete(() => 
        {
            // SetLoops(-1, Yoyo) repeats without end, moving up 0.25 over 1 s and back down again.
            base.transform.DOMoveY(position.y + 0.25f, 1.0f).SetLoops(-1, LoopType.Yoyo);
        });

    }

    public override void update(float p_deltaTime)
    {

    }

    public override void updateShadow(float p_deltaTime)
    {
    }

    public void vanish()
    {
        m_active = false;
        m_renderer.DOFade(0, 0.25f);
    }

    public void setTreasure(GDETreasureData p_treasure)
    {
        m_treasure = p_treasure;
        updateRenderer();
    }

    public void updateRenderer()
    {
        m_renderer.sprite = Utils.ToSprite(m_treasure.icon);
    }
}
