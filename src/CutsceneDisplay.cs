/*
 * A cutscene scene object that caches its Image on initialize and has empty open and close hooks,
 * which Cutscene calls when it loads and unloads the scene.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class CutsceneDisplay : ViewComponent {
    public List<GameObject> m_assets;

    Image m_main;

    public override void initialize () {
        base.initialize ();

        m_main = gameObject.GetComponent<Image> ();
    }

    public virtual void open () {

    }

    public virtual void close () {

    }
}
