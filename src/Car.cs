using UnityEngine;

public class Car : MonoBehaviour
{
    private Vector3 speedVector;

    public bool destroyCar = false;

    // Use this for initialization
    void Start()
    {
        speedVector = new Vector3(0, 0, -0.2f);
    }

    // Update is called once per frame
    void Update()
    {
        transform.Translate(speedVector);
        if (transform.position.z < -10.0f)
        {
            // The car never removes itself; GameManager.DestroyAllCars polls this flag.
            destroyCar = true;
        }
    }
}
