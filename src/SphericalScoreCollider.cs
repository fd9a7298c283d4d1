/*
 * Holds a score of 10 while a Ball-tagged collider is inside this trigger and sets it back to 0
 * when one leaves.
 */
using UnityEngine;

public class SphericalScoreCollider : MonoBehaviour {
    public int score;

    public SphericalScoreCollider() {
    }

    void OnTriggerEnter(Collider other) {
        if(other.tag == "Ball") {
            score = 10;
        }
    }

    void OnTriggerExit(Collider other) {
        if(other.tag == "Ball") {
            score = 0;
        }
    }
}
