/*
 * Drifts each cloud right at a random speed between SpeedLeftlim and SpeedRightLim, drawn anew
 * every physics step. Any cloud past RightBorder is moved back to LeftBorder.
 */
using UnityEngine;

public class Cloud : MonoBehaviour {

    public Transform[] Clouds;

    public float LeftBorder;

    public float RightBorder;

    public float SpeedLeftlim = 0.3f;

    public float SpeedRightLim = 0.9f;

    void FixedUpdate() {

        SingleCloudMove();
    }


    void SingleCloudMove() {
        foreach (Transform c in Clouds) {
            if (c.localPosition.x > RightBorder) {
                c.localPosition = new Vector3(LeftBorder, c.localPosition.y, c.localPosition.z);
            }

            c.Translate(Vector3.right * Random.Range(SpeedLeftlim, SpeedRightLim) * Time.deltaTime);
        }
    }

}
