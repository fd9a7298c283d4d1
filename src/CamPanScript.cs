/*
 * Swings this object's local yaw back and forth along a sine wave, up to ±_Angle degrees.
 */
using UnityEngine;

public class CamPanScript : MonoBehaviour
{
    public float _Angle;
    public float _Period;

    private float _Time;

    // Update is called once per frame
    void Update()
    {
        _Time += Time.deltaTime;

        // One full swing takes 2π × _Period seconds.
        float angle = Mathf.Sin(_Time / _Period);

        transform.localRotation = Quaternion.Euler(new Vector3(0, angle * _Angle, 0));
    }
}
