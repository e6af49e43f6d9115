/*
 * Fakes a 3D spin by swinging the x scale between 0 and 1 and back at m_rotateSpeed units per
 * second, starting from a random point and growing first.
 */
using UnityEngine;

public class Rotate3DEffect : ViewComponent
{
    public float m_rotateSpeed = 1;

    private float m_rotation;
    private float m_rotationDirection;

    private void Start()
    {
        m_rotation = UnityEngine.Random.Range(0.0f, 1.0f);
        m_rotationDirection = 1;
    }

    private void Update()
    {
        transform.localScale = new Vector3(m_rotation, 1, 1);

        m_rotation += Time.deltaTime * m_rotationDirection * m_rotateSpeed;

        if (m_rotation >= 1)
        {
            m_rotationDirection = -1;
        }

        if (m_rotation <= 0)
        {
            m_rotationDirection = 1;
        }
    }
}
