using UnityEngine;

namespace Spine.Unity {
	/// <summary>
	/// Interface for UnityEngine.Components that hold and render a Spine.AnimationState along with a Spine.Skeleton.
	/// </summary>
	public interface IAnimationStateComponent {
		/// <summary>Returns the attached Spine AnimationState object.</summary>
		AnimationState AnimationState { get; }
	}
}
