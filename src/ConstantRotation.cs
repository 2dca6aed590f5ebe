/*
 * Rotates the object about its z axis by Speed degrees every fixed update, with Clockwise choosing
 * the sign.
 */
using UnityEngine;

public class ConstantRotation : MonoBehaviour
{
    public bool Clockwise;
    public float Speed = 0.3f;

    private void FixedUpdate()
    {
        if (Clockwise)
        {
            transform.Rotate(new Vector3(0, 0, Speed));
        }
        else
        {
            transform.Rotate(new Vector3(0, 0, Speed * -1));
        }
    }
}
