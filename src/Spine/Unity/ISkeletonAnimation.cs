using UnityEngine;

namespace Spine.Unity {
	/// <summary>
	/// All three update events use this delegate and receive the animating component, so one
	/// handler can serve several skeletons.
	/// </summary>
	public delegate void UpdateBonesDelegate (ISkeletonAnimation animated);

	/// <summary>
	/// Interface for Unity components that animate a Spine.Skeleton using an Spine.AnimationState.
	/// Typical workflow:
	/// Modify Skeleton object, then AnimationState object, then use these single-frame calculations
	/// to override any properties you want to. Then the last step is to render the skeleton.
	/// In a Unity monobehaviour, use LateUpdate and render your skeleton last.
	/// </summary>
	public interface ISkeletonAnimation {
		/// <summary>Occurs after the animations are applied.
		/// This is the point where you can manipulate non-deforming attachments like bones, events, and draworder in response to animations.</summary>
		event UpdateBonesDelegate UpdateLocal;

		/// <summary>Occurs after the Skeleton's bone world space values are calculated.</summary>
		event UpdateBonesDelegate UpdateWorld;

		/// <summary>Occurs after UpdateWorld and constraint methods IK, Transform and Path.</summary>
		event UpdateBonesDelegate UpdateComplete;

		/// <summary>
		/// Same name and type as in ISkeletonComponent, so one property satisfies both.
		/// </summary>
		Skeleton Skeleton { get; }
	}
}
