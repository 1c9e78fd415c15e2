/*
 * Lowers timeTest at half real-time speed, so 2.0 reaches zero after about four seconds and keeps
 * falling.
 */
using UnityEngine;

public class FloatTest : MonoBehaviour {

    public float timeTest = 2.0f;

    void Update () {
        timeTest -= Time.deltaTime * 0.5f;
    }
}
