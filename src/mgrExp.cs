/*
 * Declares asset-source enums and a scene manager. Unless IsFree is set, it waits through
 * App.MgrTool.YieldMethod with 3, then asks App.MgrUnlock.CheckUnlock. If that returns false, the
 * car is stopped; the callback passed in puts the car back in CarState.Normal when it runs.
 */
using Spine.Unity;
using UnityEngine;

public enum AssetType
{
    Resource,
	Bundle,
}

public enum PrefabFrom
{
	Auto,
	Resources,
	Bundle,
}

public enum ResourceRoot
{
	Root,
	JsonRoot,
	PrefabRoot,
	AnimationRoot,
	TextureRoot,
	AudioRoot,
}

public class mgrExp : MgrScene
{
	public bool IsFree;
    void Start()
    {
		if (IsFree)
			return;
		App.MgrTool.YieldMethod(3, () =>
        {
            if (!App.MgrUnlock.CheckUnlock(() =>
            {
                if (CarController._instance != null)
                {
                    CarController._instance.carstate = CarState.Normal;
                }
            }))
            {
				if (CarController._instance != null)
				{
					CarController._instance.CarStop();
				}
            }
        });
    }
}
