/*
 * Moves each cloud right at a speed re-rolled every physics step between SpeedLeftlim and
 * SpeedRightLim. Past RightBorder, a cloud's TweenAlpha plays forward; once its sprite alpha
 * reaches 0.05 or less, the cloud jumps to LeftBorder and the tween plays in reverse.
 */
using UnityEngine;

public class SelectCloud : MonoBehaviour {
    public Transform[] Clouds;
    public float SpeedLeftlim = 0.3f;
    public float SpeedRightLim = 0.9f;
    public float LeftBorder;
    public float RightBorder;

	void FixedUpdate () {
        foreach(var cloud in Clouds)
        {
            if (cloud.localPosition.x>RightBorder)
            {
                cloud.GetComponent<TweenAlpha>().PlayForward();
                if(cloud.GetComponent<SpriteRenderer>().color.a<=0.05f)
                {
                    cloud.localPosition = new Vector3(LeftBorder, cloud.localPosition.y, cloud.localPosition.z);
                    cloud.GetComponent<TweenAlpha>().PlayReverse();
                }
            }
            cloud.Translate(Vector3.right * UnityEngine.Random.Range(SpeedLeftlim, SpeedRightLim) * Time.deltaTime);
        }
	}
}
