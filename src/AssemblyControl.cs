/*
 * Attaches a click relay to a GameObject. Get returns the existing AssemblyControl or adds one,
 * and OnClick passes the clicked object to every delegate subscribed to OnClickEnent.
 */
using UnityEngine;

public class AssemblyControl : MonoBehaviour
{

	public OnClickDelegate OnClickEnent;

	Transform ToolsParent;

	static public AssemblyControl Get(GameObject go)
	{
		AssemblyControl comp = go.GetComponent<AssemblyControl>();
		if (comp == null)
			comp = go.AddComponent<AssemblyControl>();
		return comp;
	}

	void OnClick () 
	{
		if (OnClickEnent != null)
        {
            OnClickEnent(gameObject);
        }
	}
	
	public delegate void OnClickDelegate(GameObject go);

}
