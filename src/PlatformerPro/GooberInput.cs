/*
 * Unity component whose Start and Update callbacks are empty, adding no behaviour.
 */
using UnityEngine;

namespace PlatformerPro
{
    public class GooberInput : MonoBehaviour
    {
        void Start()
        {
        
        }

        void Update()
        {
        
        }
    }
}
