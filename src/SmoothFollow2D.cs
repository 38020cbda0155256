/*
 * Pins the camera to the target's x and y each frame while keeping its own z, then lets
 * GameManager apply camera limits. ShakeCamera pulses the orthographic size over eight equal
 * steps.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;

public class SmoothFollow2D : MonoBehaviour
{
    public Transform m_Target;


    //update every frame
    void Update () 
	{
        if(m_Target)
        {
            transform.position = new Vector3 (m_Target.transform.position.x, m_Target.transform.position.y, transform.position.z);

            GameManager.instance.CheckCameraLimit();
        }
    }

    public void ShakeCamera()
    {
        StartCoroutine(ShakeCameraAnim(2f));
    }

    public IEnumerator ShakeCameraAnim(float seconds)
    {
        Camera cam = GetComponent<Camera>();
        float mFixedOrtSize = cam.orthographicSize;
        float[] mNewPositions = new float[] { -0.02f, 0.01f, -0.02f, 0.01f, -0.02f, 0.01f, -0.02f, 0.01f };
        // Two seconds gives eight steps of 0.25 seconds each, alternating -0.02 and +0.01 from the
        // saved size.
        float time = seconds / 8;

        for (int i = 0; i < 8; i++)
        {
            float mElapsedTime = 0;
            float mStartingSize = cam.orthographicSize;
            float mNewSize = mStartingSize;

            mNewSize += mNewPositions[i];

            while (mElapsedTime < time)
            {
                cam.orthographicSize = Mathf.Lerp(mStartingSize, mNewSize,
                (mElapsedTime / time));
                mElapsedTime += Time.deltaTime;
                yield return null;
            }
            // Snapping back after each step keeps the offsets from adding up.
            cam.orthographicSize = mFixedOrtSize;

        }
    }
}
