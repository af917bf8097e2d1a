/*
 * Spins the object about the world back axis each frame while turnedOn is set, at a rate scaled by
 * frame time.
 */
using UnityEngine;

public class RotateBall : MonoBehaviour
{
    private const float ROTATE_TIME_BALL = 0.5f;
    private const float WAIT_TIME = 0;
    private float rotationAngle = 200;

    private float timer;

    private Transform myTransform;

    public bool turnedOn = false;

    private void Awake()
    {
        myTransform = transform;
    }

    private void Update()
    {
        if (!turnedOn)
        {
            return;
        }
        timer += Time.deltaTime;
        // Subtracts whole periods so timer stays at or below ROTATE_TIME_BALL.
        while (timer > ROTATE_TIME_BALL)
        {
            timer -= ROTATE_TIME_BALL;
        }        
        if (timer < ROTATE_TIME_BALL)
        {
            // rotationAngle is the turn per ROTATE_TIME_BALL, so 400 degrees per second; a 0.02
            // second frame turns 8 degrees.
            myTransform.Rotate(Vector3.back, rotationAngle * Time.deltaTime / ROTATE_TIME_BALL, Space.World);
                
        }
    }
}
