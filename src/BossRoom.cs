/*
 * Unity component whose Start and Update callbacks are empty, adding no behaviour.
 */
using UnityEngine;

public class BossRoom : MonoBehaviour
{
    void Start()
    {
    
    }

    void Update()
    {
    
    }
}
