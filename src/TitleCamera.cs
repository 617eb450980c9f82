/*
 * Starts the looping title music and shows the Chinese or English title object based on system
 * language. It then places the camera 2.8 units right of Targets and restores that offset every
 * LateUpdate. Only x is reset at start, so the stored offset keeps the camera's own scene y and z.
 */
using UnityEngine;

public class TitleCamera : MonoBehaviour {
    public Transform Targets;
    public GameObject Chinese;
    public GameObject English;
    Vector3 follow;
    void Start()
    {
		App.MgrAudio.Play("loop_1_2_8bitdino", true);
        switch (Application.systemLanguage)
        {
            case SystemLanguage.Chinese:
            case SystemLanguage.ChineseSimplified:
                Chinese.SetActive(true);
                break;
            default:
                English.SetActive(true);
                break;
        }
        transform.position = new Vector3(Targets.position.x+2.8f, transform.position.y, transform.position.z);
        follow = transform.position - Targets.position;
    }
    void LateUpdate()
    {
        transform.position = Targets.position + follow;
    }
}
