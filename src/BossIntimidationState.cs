using UnityEngine;

/// <summary>
/// Empty MonoBehaviour; it holds no behaviour.
/// </summary>
public class BossIntimidationState : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
